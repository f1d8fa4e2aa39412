/*
 * Data holder pairing required IdFuhrpark and IdFahrer values with a dated entry, a follow-up
 * date, notes, and creation and change stamps.
 */
using System;

namespace ClientDb;

public partial class Fahrzeugeinweisung
{
    public int IdFuhrpark { get; set; }

    public int IdFahrer { get; set; }

    public DateTime? EinweisungAm { get; set; }

    public string? EingewiesenDurch { get; set; }

    public string? Vermerk { get; set; }

    public DateTime? WiedervorlageAm { get; set; }

    public DateTime? AngelegtAm { get; set; }

    public int? AngelegtDurch { get; set; }

    public DateTime? ZuletztGeaendert { get; set; }

    public int? GeaendertDurch { get; set; }
}
