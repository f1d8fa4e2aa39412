/*
 * Data holder for a date range per nullable IdFahrer, with a short type code, notes, history text,
 * an approval flag and stamps.
 */
using System;

namespace ClientDb;

public partial class Fehltage
{
    public int Id { get; set; }

    public int? IdFahrer { get; set; }

    public DateTime? DatumVon { get; set; }

    public DateTime? DatumBis { get; set; }

    public short? FehltageTyp { get; set; }

    public int? Userid { get; set; }

    public DateTime? Angelegt { get; set; }

    public DateTime? Geaendert { get; set; }

    public string? Historie { get; set; }

    public string? Hinweis { get; set; }

    public bool? Genehmigt { get; set; }
}
