/*
 * Holds Id, Bezeichnung and Info, and Kalender.Kostenstelle navigates to this type.
 */
namespace ClientDb;

public class Kostenstellen
{
    public int Id { get; set; }

    public string Bezeichnung { get; set; }

    public string Info { get; set; }
}
