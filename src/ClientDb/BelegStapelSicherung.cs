/*
 * Keeps one buffered receipt line. Mileage, quantity, gross, net, VAT, time and most other values
 * are held as strings rather than numbers, so any arithmetic needs conversion first.
 */
using System;

namespace ClientDb;

public partial class BelegStapelSicherung
{
    public int Id { get; set; }

    /// <summary>
    /// Pkwnr is an int here, while Kmstand and the amount fields below are text.
    /// </summary>
    public int? Pkwnr { get; set; }

    public DateTime? Datum { get; set; }

    public string? Kmstand { get; set; }

    public string Equipmentnr { get; set; } = null!;

    public string Kostenart { get; set; } = null!;

    /// <summary>
    /// Menge, Brutto, Netto and Mwst are required strings; the type does not stop empty or
    /// malformed text.
    /// </summary>
    public string Menge { get; set; } = null!;

    public string Brutto { get; set; } = null!;

    public string Netto { get; set; } = null!;

    public string Mwst { get; set; } = null!;

    public string Rechnung { get; set; } = null!;

    public string Massnahme { get; set; } = null!;

    public string Hinweis { get; set; } = null!;

    public string Import { get; set; } = null!;

    public string TkId { get; set; } = null!;

    public string? Liefnr { get; set; }

    public string? ORt { get; set; }

    public string? Buhrzeit { get; set; }

    public DateTime? Erfasst { get; set; }

    public DateTime? Geaendert { get; set; }

    public string? Knummer { get; set; }

    public int? IdBenutzer { get; set; }

    public string? Warensorte { get; set; }
}
