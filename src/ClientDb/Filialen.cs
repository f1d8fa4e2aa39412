/*
 * Data holder with an integer Id and a nullable Filiale text.
 */
namespace ClientDb;

public partial class Filialen
{
    public int Id { get; set; }

    public string? Filiale { get; set; }
}
