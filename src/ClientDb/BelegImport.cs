/*
 * Records one import run: employee, date, tank id, record count, total amount, workstation, source
 * file name and an optional note. It also has fields for when and by whom the run was cancelled.
 */
using System;

namespace ClientDb;

public partial class BelegImport
{
    public int Id { get; set; }

    public int? Mitarbeiter { get; set; }

    public DateTime? Datum { get; set; }

    public int? TankId { get; set; }

    public int? AnzahlDs { get; set; }

    public string? Renummer { get; set; }

    /// <summary>
    /// Stored as decimal?, whereas amounts on other receipt rows use double?.
    /// </summary>
    public decimal? ImportSumme { get; set; }

    public string Arbeitsplatz { get; set; } = null!;

    public DateTime? Angelegt { get; set; }

    public DateTime? Geaendert { get; set; }

    public string? Hinweis { get; set; }

    public string ImportDateiname { get; set; } = null!;

    public DateTime? StorniertAm { get; set; }

    public int? StorniertDurch { get; set; }
}
