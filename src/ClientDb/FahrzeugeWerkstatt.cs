/*
 * Data holder pairing a nullable IdFuhrpark with a non-nullable integer Anzahl.
 */
namespace ClientDb;

public partial class FahrzeugeWerkstatt
{
    public int? IdFuhrpark { get; set; }

    public int Anzahl { get; set; }
}
