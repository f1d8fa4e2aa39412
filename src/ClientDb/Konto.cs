/*
 * Pairs an int Count with a Bezeichnung text and has no separate Id.
 */
namespace ClientDb;

public class Konto
{
    public int Count { get; set; }

    public string Bezeichnung { get; set; }
}
