/*
 * Data holder for a date span tied to one Fahrer by a required IdFahrer, with a day count, an
 * approval flag and stamps.
 */
using System;

namespace ClientDb;

public partial class FahrerUrlaub
{
    public int Count { get; set; }

    public int IdFahrer { get; set; }

    public DateTime? Start { get; set; }

    public DateTime? Ende { get; set; }

    public int? Tage { get; set; }

    public bool? Genehmigt { get; set; }

    public string? Notiz { get; set; }

    public DateTime? Angelegt { get; set; }

    public int? AngelegtDurch { get; set; }

    public DateTime? Geaendert { get; set; }

    public int? GeaendertDurch { get; set; }

    /// <summary>
    /// Declared non-nullable but initialized to null!, so it holds null until Entity Framework or
    /// code assigns it.
    /// </summary>
    public virtual Fahrer Fahrer { get; set; } = null!;
}
