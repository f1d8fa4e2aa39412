/*
 * Data holder with an Id, a nullable description text and a nullable integer Km.
 */
namespace ClientDb;

public partial class Fahrtziele
{
    public int Id { get; set; }

    public string? Beschreibung { get; set; }

    public int? Km { get; set; }
}
