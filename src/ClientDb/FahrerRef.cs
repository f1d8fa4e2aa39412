/*
 * Data holder linking a Fahrer and a Fahrerlaubni through nullable ids and matching navigation
 * properties, plus dates and a nullable Geloescht flag.
 */
using System;

namespace ClientDb;

public partial class FahrerRef
{
    public int Id { get; set; }

    public int? IdFahrer { get; set; }

    public int? IdFahrerlaubnis { get; set; }

    public DateTime? Angelegt { get; set; }

    public DateTime? ZuletztGeprueft { get; set; }

    public DateTime? ErlaubnisSeit { get; set; }

    public DateTime? DatumErstellt { get; set; }

    public string? WoErstellt { get; set; }

    public bool? Geloescht { get; set; }

    public DateTime? GueltigBis { get; set; }

    /// <summary>
    /// Virtual navigations stay null unless the related row is loaded or assigned.
    /// </summary>
    public virtual Fahrer? Fahrer { get; set; }

    public virtual Fahrerlaubni? Fahrerlaubni { get; set; }
}
