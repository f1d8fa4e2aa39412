/*
 * Holds one day of working-time figures for a driver. It stores the date and weekday, and hour
 * values split into total, vacation, sickness, night, Saturday, Sunday, holiday and pre-holiday
 * hours. It also keeps the day's target hours, audit fields and booking fields. Every member
 * except Id is nullable, so readers must handle missing values.
 */
using System;

namespace ClientDb;

public partial class AFazMonat
{
    public int Id { get; set; }

    public int? IdFahrer { get; set; }

    /// <summary>
    /// Tagesdatum
    /// </summary>
    public DateTime? Datum { get; set; }

    public string? Wochentag { get; set; }

    public double? StdGesamt { get; set; }

    public double? StdUrlaub { get; set; }

    public double? StdKrank { get; set; }

    public double? StdNacht { get; set; }

    public double? StdSamstag { get; set; }

    public double? StdSonntag { get; set; }

    public double? StdFeiertag { get; set; }

    /// <summary>
    /// wird nicht von der Summe gerechnet
    /// </summary>
    public bool? StdFreizeit { get; set; }

    public double? StdVorfesttage { get; set; }

    /// <summary>
    /// Infozeile für den Tag 
    /// </summary>
    public string? StdInfo { get; set; }

    /// <summary>
    /// Sollstunden des Tages
    /// </summary>
    public double? StdMonatSoll { get; set; }

    public DateTime? Erfasst { get; set; }

    public DateTime? Geaendert { get; set; }

    /// <summary>
    /// Benutzer
    /// </summary>
    public int? GeaendertVon { get; set; }

    public string? Memo { get; set; }

    public string? Historie { get; set; }

    public DateTime? VerbuchtAm { get; set; }

    /// <summary>
    /// Booking flag; VerbuchtAm and VerbuchtDurch hold when it was booked and who booked it, the
    /// latter as text, while GeaendertVon is an int.
    /// </summary>
    public bool? Verbucht { get; set; }

    public string? VerbuchtDurch { get; set; }

    public string? Quersumme { get; set; }
}
