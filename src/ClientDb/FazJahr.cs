/*
 * Data holder for hour totals keyed by a nullable IdFahrer, Monat and Jahr, with booking flags and
 * change stamps.
 */
using System;

namespace ClientDb;

public partial class FazJahr
{
    public int Id { get; set; }

    public int? IdFahrer { get; set; }

    public float? Monat { get; set; }

    public short? Jahr { get; set; }

    /// <summary>
    /// All hour fields are nullable doubles. Sums over rows must treat null as missing, because
    /// adding a null double? to any value gives null.
    /// </summary>
    public double? StdGesamt { get; set; }

    public double? StdUrlaub { get; set; }

    public double? StdKrank { get; set; }

    public double? StdNacht { get; set; }

    public double? StdSamstag { get; set; }

    public double? StdSonntag { get; set; }

    public double? StdVorfesttage { get; set; }

    public double? StdFeiertag { get; set; }

    public double? StdMonatSoll { get; set; }

    public DateTime? Erfasst { get; set; }

    public DateTime? Geaendert { get; set; }

    public int? GeaendertVon { get; set; }

    public string? Memo { get; set; }

    public string? Historie { get; set; }

    public DateTime? VerbuchtAm { get; set; }

    public bool? Verbucht { get; set; }

    public string? VerbuchtDurch { get; set; }

    /// <summary>
    /// Stored as text; nothing here computes or checks it.
    /// </summary>
    public string? Quersumme { get; set; }
}
