/*
 * Plain row of counts under a Bezeichnung; AusfallMax and Unfall are non-nullable, so both default
 * to zero.
 */
namespace ClientDb;

public class FuhrparkAdv
{
    public string? Bezeichnung { get; set; }

    public int? Anzahl { get; set; }

    public int? ImEinsatz { get; set; }

    public int? AusfallIst { get; set; }

    public int? ÜberMax { get; set; }

    public int AusfallMax { get; set; }

    public int Unfall { get; set; }
}
