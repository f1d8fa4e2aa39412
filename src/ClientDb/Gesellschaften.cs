/*
 * Plain record: an Id, an optional short KsId, and optional text fields.
 */
namespace ClientDb;

public class Gesellschaften
{
    public int Id { get; set; }

    public short? KsId { get; set; }

    public string? Bezeichnung { get; set; }

    public string? Www { get; set; }

    public string? Email { get; set; }
}
