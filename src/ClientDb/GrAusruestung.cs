/*
 * Pairs two optional integer ids under its own non-nullable Id.
 */
namespace ClientDb;

public class GrAusruestung
{
    public int? IdAusruestungsGrp { get; set; }

    public int? IdAusruestung { get; set; }

    public int Id { get; set; }
}
