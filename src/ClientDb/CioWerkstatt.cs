/*
 * Lists one vehicle by Equipmentnr with Bauart, TechId and Bezeichnung, the same members as
 * CioAvailable.
 */
namespace ClientDb;

public partial class CioWerkstatt
{
    public string Bauart { get; set; } = null!;

    /// <summary>
    /// Primärschlüssel / Fremdschlüssel auf Fuhrpark->PkwNr
    /// </summary>
    public int? Equipmentnr { get; set; }

    public string TechId { get; set; } = null!;

    public string Bezeichnung { get; set; } = null!;
}
