/*
 * Holds only an Id and a required Bezeichnung text.
 */
namespace ClientDb;

public partial class Eigentuemer
{
    public int Id { get; set; }

    public string Bezeichnung { get; set; } = null!;
}
