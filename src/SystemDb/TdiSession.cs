/*
 * Holds one session that references a single TdiDefinitionDatei and carries collections of
 * TdiBeleg and TdiEntscheidung rows, both empty on a new instance; its nullable summary fields
 * stay null until something sets them.
 */
using System;
using System.Collections.Generic;

namespace SystemDb;

public class TdiSession
{
    public Guid Id { get; set; }

    public string DateiPfad { get; set; }

    public string? Status { get; set; }

    public string? ErstelltVon { get; set; }

    public DateTime ErstelltAm { get; set; }

    public DateTime? GeaendertAm { get; set; }

    /// <summary>
    /// StorniertVon and StorniertAm are separate nullable values; nothing here keeps the pair in
    /// step.
    /// </summary>
    public string? StorniertVon { get; set; }

    public DateTime? StorniertAm { get; set; }

    /// <summary>
    /// Totals are decimal?, unlike the double? amounts on TdiBeleg.
    /// </summary>
    public decimal? SumLiter { get; set; }

    public decimal? SumKundeNetto { get; set; }

    public decimal? SumKundeBrutto { get; set; }

    public DateTime? ErsteBetankung { get; set; }

    public DateTime? LetzteBetankung { get; set; }

    public int? Laufleistung { get; set; }

    public int? AnzahlBetankungen { get; set; }

    public int? AnzahlFahrzeuge { get; set; }

    public Guid TdiDefinitionDateiId { get; set; }

    public virtual TdiDefinitionDatei TdiDefinitionDatei { get; set; } = null!;

    public virtual ICollection<TdiBeleg> TdiBelegs { get; set; } = new List<TdiBeleg>();

    public virtual ICollection<TdiEntscheidung> TdiEntscheidungs { get; set; } = new List<TdiEntscheidung>();
}
