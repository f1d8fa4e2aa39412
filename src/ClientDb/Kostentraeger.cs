/*
 * Pairs an integer Id with an Abteilung text.
 */
namespace ClientDb;

public class Kostentraeger
{
    public int Id { get; set; }

    public string Abteilung { get; set; }
}
