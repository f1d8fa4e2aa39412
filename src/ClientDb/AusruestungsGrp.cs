/*
 * Holds just an Id and a required Bezeichnung text.
 */
namespace ClientDb;

public partial class AusruestungsGrp
{
    public int Id { get; set; }

    public string Bezeichnung { get; set; } = null!;
}
