/*
 * Data holder for one day's hour figures for a nullable IdFahrer, with a stored weekday text,
 * booking flags and stamps.
 */
using System;

namespace ClientDb;

public partial class FazMonat
{
    public int Id { get; set; }

    public int? IdFahrer { get; set; }

    /// <summary>
    /// Wochentag is stored as its own string rather than derived from Datum, so both must be set
    /// together to stay consistent.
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
    /// Unlike the other Std fields, StdFreizeit is a nullable bool, not an hour count.
    /// </summary>
    public bool? StdFreizeit { get; set; }

    public double? StdVorfesttage { get; set; }

    public string? StdInfo { get; set; }

    public double? StdMonatSoll { get; set; }

    public DateTime? Erfasst { get; set; }

    public DateTime? Geaendert { get; set; }

    public int? GeaendertVon { get; set; }

    public string? Memo { get; set; }

    public string? Historie { get; set; }

    public DateTime? VerbuchtAm { get; set; }

    public bool? Verbucht { get; set; }

    public string? VerbuchtDurch { get; set; }

    public string? Quersumme { get; set; }
}
