using System;

namespace ClientDb;

public partial class AFazKalender
{
    /// <summary>
    /// One calendar entry per driver, vehicle and kind of use; the U1 and U2 pairs hold up to two
    /// extra time ranges next to ZeitVon and ZeitBis.
    /// </summary>
    public int Id { get; set; }

    /// <summary>
    /// Alt FAhrernummer, Fahrer der dem Kontrakt zugeordnet ist
    /// </summary>
    public int? IdFahrer { get; set; }

    /// <summary>
    /// Alt PKW, Identifier
    /// </summary>
    public int? IdFuhrpark { get; set; }

    /// <summary>
    /// 1 = Einsatz, 2 = Urlaub, 3 = Krank
    /// </summary>
    public int? IdFazEinsatzart { get; set; }

    public DateTime? ZeitVon { get; set; }

    public DateTime? ZeitBis { get; set; }

    public DateTime? U1Von { get; set; }

    public DateTime? U1Bis { get; set; }

    public DateTime? U2Von { get; set; }

    public DateTime? U2Bis { get; set; }

    /// <summary>
    /// KmLeistung is stored alongside start and end, so it is not recalculated here; for example,
    /// start 1000 and end 1250 would give 250.
    /// </summary>
    public int? KmStart { get; set; }

    public int? KmEnde { get; set; }

    public int? KmLeistung { get; set; }

    public string? Vermerke { get; set; }

    public bool? Leihwagen { get; set; }

    public DateTime? Angelegt { get; set; }

    public DateTime? Geaendert { get; set; }

    /// <summary>
    /// Alt Benutzerkey
    /// </summary>
    public int? UserId { get; set; }

    public string? Historie { get; set; }

    public bool? FahrerAusgleich { get; set; }

    public bool? Dienstreise { get; set; }

    /// <summary>
    /// The property name contains an umlaut, so the mapped column name has to match it exactly.
    /// </summary>
    public bool? Dienstreisemü { get; set; }
}
