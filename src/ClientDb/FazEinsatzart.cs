/*
 * Data holder with an Id, a nullable short type number and a text label.
 */
namespace ClientDb;

public partial class FazEinsatzart
{
    public int Id { get; set; }

    public short? EinsatzTypenNr { get; set; }

    public string? EinsatzBez { get; set; }
}
