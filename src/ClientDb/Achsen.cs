namespace ClientDb;

public partial class Achsen
{
    /// <summary>
    /// Key of the row; the class has no navigation to a vehicle, so KfzId is a string that is only
    /// matched by value.
    /// </summary>
    public int Id { get; set; }

    /// <summary>
    /// Fahrzeugnummer, vergibt FME beim Import zu verspannende Tabellen
    /// </summary>
    public string KfzId { get; set; } = null!;

    /// <summary>
    /// Getriebeidentifikator
    /// </summary>
    public int? GetriebeId { get; set; }

    /// <summary>
    /// 1 = Front 2= Heck
    /// </summary>
    public byte? Achsenposition { get; set; }
}
