/*
 * Data holder with an integer Id and two nullable text fields.
 */
namespace ClientDb;

public partial class FbKategorie
{
    public int Id { get; set; }

    public string? Bezeichnung { get; set; }

    public string? Beschreibung { get; set; }
}
