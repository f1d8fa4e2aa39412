/*
 * Describes one equipment item with a required label and recorder name, an optional remark, an
 * active flag, timestamps and a per-piece price stored as double?.
 */
using System;

namespace ClientDb;

public partial class Ausruestung
{
    public int Id { get; set; }

    public string Bezeichnung { get; set; } = null!;

    public string? Bemerkung { get; set; }

    public string Erfasser { get; set; } = null!;

    public DateTime? Angelegt { get; set; }

    public DateTime? Geaendert { get; set; }

    public bool? Aktiv { get; set; }

    public double? PreisStk { get; set; }
}
