/*
 * Pairs an integer Id with a Bezeichnung text.
 */
namespace ClientDb;

public class Karten
{
    public int Id { get; set; }

    public string Bezeichnung { get; set; }
}
