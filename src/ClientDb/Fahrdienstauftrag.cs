/*
 * Data holder for one record with an integer Id, nullable integer references, start and end
 * timestamps, free text fields and nullable option flags. Nothing here computes or validates
 * values, so each property only stores what is assigned to it.
 */
using System;
using System.ComponentModel.DataAnnotations.Schema;

namespace ClientDb;

public partial class Fahrdienstauftrag
{
    public int Id { get; set; }

    public int? IdFachbereich { get; set; }

    public int? IdStartorte { get; set; }

    public int? IdReisezwecke { get; set; }

    public string? Telefon { get; set; }

    public string? Zimmer { get; set; }

    public DateTime? DateStart { get; set; }

    public DateTime? DateEnde { get; set; }

    public string? Abfahrt { get; set; }

    public string? Fahrziel { get; set; }

    public string? PlzOrt { get; set; }

    public string? StrasseNr { get; set; }

    public string? Abfahrtort { get; set; }

    public string? Mitfahrer { get; set; }

    public string? HinweisRz { get; set; }

    public string? VeranstStart { get; set; }

    public string? VeranstEnde { get; set; }

    public string? Rueckkehr { get; set; }

    public string? Anmerkung { get; set; }

    public string? FreiA { get; set; }

    public string? FreiB { get; set; }

    /// <summary>
    /// Nullable bools give three states: true, false, or null when no choice was stored.
    /// </summary>
    public bool? OptKraftfahrer { get; set; }

    public bool? OptUnterlagen { get; set; }

    public bool? OptKeinKfEinsatz { get; set; }

    public bool? OptFrei { get; set; }

    public DateTime? Angelegt { get; set; }

    public int? DurchIdFahrer { get; set; }

    public DateTime? Geaendert { get; set; }

    public int? GeaendertDurch { get; set; }

    public string? HinweisBm { get; set; }

    public string? Protokoll { get; set; }

    public bool? OptSelbstfahrer { get; set; }

    public string? Ansprechpartner { get; set; }

    /// <summary>
    /// NotMapped tells Entity Framework to skip this property. It is never read from or written to
    /// the table, so after loading it stays null unless code sets it.
    /// </summary>
    [NotMapped]
    public DateTime? AbfahrtDateTime { get; set; }
}
