/*
 * Data holder with an integer Id and a nullable Bezeichnung text.
 */
namespace ClientDb;

public partial class FbGrund
{
    public int Id { get; set; }

    public string? Bezeichnung { get; set; }
}
