/*
 * Holds one record tied to a single TdiSession by TdiSessionId and the TdiSession reference, with
 * two parallel sets of optional amounts and optional string identifiers; TdiEntscheidung rows can
 * point back at it.
 */
using System;
using System.Collections.Generic;

namespace SystemDb;

public class TdiBeleg
{
    public Guid Id { get; set; }

    public Guid TdiSessionId { get; set; }

    public DateTime ErstelltAm { get; set; }

    public DateTime? GeaendertAm { get; set; }

    public string? Kennzeichen { get; set; }

    /// <summary>
    /// Amounts are double?, while TdiSession keeps its totals as decimal?, so carrying a value
    /// across needs an explicit conversion.
    /// </summary>
    public double? LandBrutto { get; set; }

    public double? LandNetto { get; set; }

    public double? LandUst { get; set; }

    public double? LandUstSatz { get; set; }

    public double? KundeBrutto { get; set; }

    public double? KundeNetto { get; set; }

    public double? KundeUst { get; set; }

    public double? KundeUstSt { get; set; }

    public double? Liter { get; set; }

    public int? KmStand { get; set; }

    public string? Rechnung { get; set; }

    public string? Warensorte { get; set; }

    public DateTime? Datum { get; set; }

    public string? BelegId { get; set; }

    public string? FahrzeugId { get; set; }

    public string? KraftstoffId { get; set; }

    public string? KostenartId { get; set; }

    public string? MandantId { get; set; }

    /// <summary>
    /// null! only silences the nullable warning; the reference stays null until assigned.
    /// </summary>
    public virtual TdiSession TdiSession { get; set; } = null!;

    public virtual ICollection<TdiEntscheidung> TdiEntscheidungs { get; set; } = new List<TdiEntscheidung>();
}
