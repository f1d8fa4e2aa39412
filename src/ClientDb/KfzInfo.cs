/*
 * Holds one dated Stand of Laufleistung, leasing and Verbrauch figures for a Kfz, reachable both
 * through the IdKfz key and the Kfz navigation. Nothing here computes these values, so they
 * reflect whatever was last written.
 */
using System;

namespace ClientDb;

public class KfzInfo
{
    public int Id { get; set; }

    public int? IdKfz { get; set; }

    public DateTime? Stand { get; set; }

    public int? LaufleistungPa { get; set; }

    public int? LaufleistungPd { get; set; }

    public int? LeasingResttage { get; set; }

    public int? HochrechLeasingKm { get; set; }

    public double? LeasingNutzungsgradToday { get; set; }

    public double? LeasingNutzungsHochrechnung { get; set; }

    public bool? AlertLeasingPlusKm { get; set; }

    public double? Verbrauch100km { get; set; }

    public double? EuroProKm { get; set; }

    public double? Verbrauch3monate { get; set; }

    public double? Verbrauch46monate { get; set; }

    public double? VerbrauchTrend { get; set; }

    public int? LaufleistungImVorjahr { get; set; }

    /// <summary>
    /// Kfz.KfzInfo collects these rows on the other side of this link.
    /// </summary>
    public virtual Kfz Kfz { get; set; }
}
