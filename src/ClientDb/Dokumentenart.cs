/*
 * Holds a document type label with an optional byte icon number.
 */
namespace ClientDb;

public partial class Dokumentenart
{
    public int Id { get; set; }

    public string Bezeichnung { get; set; } = null!;

    public byte? Icon { get; set; }
}
