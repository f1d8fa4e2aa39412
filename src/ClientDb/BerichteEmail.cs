using System;

namespace ClientDb;

public partial class BerichteEmail
{
    /// <summary>
    /// Primarykey
    /// </summary>
    public int Id { get; set; }

    /// <summary>
    /// Berichtstabelle
    /// </summary>
    public int? IdBerichte { get; set; }

    /// <summary>
    /// Mo-So 0-8, 0 = nichts
    /// </summary>
    public int? WocheTagZeit { get; set; }

    public string? Mailtext { get; set; }

    /// <summary>
    /// 0 = Wiederholung, 1 = Einmalig, 2 = manuell
    /// </summary>
    public short? Typ { get; set; }

    /// <summary>
    /// Typ Woche = W, Monat = M, Quartal = Q, Jahr = J, Datumsbereich = S
    /// </summary>
    public string? TypArt { get; set; }

    /// <summary>
    /// --wird nicht mehr gefüllt
    /// </summary>
    public DateTime? VersandAm { get; set; }

    /// <summary>
    /// bei Überschreiben mit manuell
    /// </summary>
    public DateTime? VersandNaechster { get; set; }

    public DateTime? Angelegt { get; set; }

    public DateTime? Geaendert { get; set; }
}
