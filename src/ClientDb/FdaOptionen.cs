/*
 * Data holder joining IdKalender, IdFda and IdFdaOpt integers with a nullable Status flag.
 */
namespace ClientDb;

public partial class FdaOptionen
{
    public int Id { get; set; }

    public int IdKalender { get; set; }

    public int IdFda { get; set; }

    public int IdFdaOpt { get; set; }

    public bool? Status { get; set; }
}
