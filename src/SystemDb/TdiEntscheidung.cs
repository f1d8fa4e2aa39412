/*
 * Holds one item with a required ProblemKreis and optional Hinweis and Antwort, tied to a
 * TdiSession and optionally to one TdiBeleg.
 */
using System;

namespace SystemDb;

public class TdiEntscheidung
{
    public Guid Id { get; set; }

    public DateTime ErstelltAm { get; set; }

    public DateTime? GeaendertAm { get; set; }

    public string ProblemKreis { get; set; }

    public string? Hinweis { get; set; }

    public string? Antwort { get; set; }

    /// <summary>
    /// Starts false on a new instance.
    /// </summary>
    public bool Bearbeitet { get; set; }

    public Guid TdiSessionId { get; set; }

    public Guid? TdiBelegId { get; set; }

    public virtual TdiBeleg? TdiBeleg { get; set; }

    public virtual TdiSession TdiSession { get; set; } = null!;
}
