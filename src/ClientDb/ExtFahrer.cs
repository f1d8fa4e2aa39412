/*
 * Data holder with an integer Id and four nullable string fields, and no logic.
 */
namespace ClientDb;

public partial class ExtFahrer
{
    public int Id { get; set; }

    public string? Name { get; set; }

    public string? Vorname { get; set; }

    public string? Kuerzel { get; set; }

    public string? Fuehrerscheinnr { get; set; }
}
