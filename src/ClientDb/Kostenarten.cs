/*
 * Holds a Kostenart text with a Count, an optional Fix flag, an IdMwst key and a Hinweis.
 */
namespace ClientDb;

public class Kostenarten
{
    public int Count { get; set; }

    public string Kostenart { get; set; }

    public bool? Fix { get; set; }

    public int? IdMwst { get; set; }

    public string Hinweis { get; set; }
}
