/*
 * Data holder for one dated entry with nullable Fahrer, Fuhrpark and FazEinsatzart ids, two extra
 * time ranges, odometer values and flags.
 */
using System;

namespace ClientDb;

public partial class FazKalender
{
    public int Id { get; set; }

    public int? IdFahrer { get; set; }

    public int? IdFuhrpark { get; set; }

    public int? IdFazEinsatzart { get; set; }

    public DateTime? ZeitVon { get; set; }

    public DateTime? ZeitBis { get; set; }

    public DateTime? U1Von { get; set; }

    public DateTime? U1Bis { get; set; }

    public DateTime? U2Von { get; set; }

    public DateTime? U2Bis { get; set; }

    public int? KmStart { get; set; }

    public int? KmEnde { get; set; }

    /// <summary>
    /// KmLeistung is stored separately from KmStart and KmEnde and nothing here derives it, so the
    /// three can disagree if only some of them are updated.
    /// </summary>
    public int? KmLeistung { get; set; }

    public string? Vermerke { get; set; }

    public bool? Leihwagen { get; set; }

    public DateTime? Angelegt { get; set; }

    public DateTime? Geaendert { get; set; }

    public int? UserId { get; set; }

    public string? Historie { get; set; }

    public bool? FahrerAusgleich { get; set; }

    public bool? Dienstreise { get; set; }

    public bool? Dienstreisemü { get; set; }
}
