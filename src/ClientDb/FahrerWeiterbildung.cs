/*
 * Data holder tying a nullable IdFahrer and IdWeiterbildung to block start and end dates, a check
 * day and notes.
 */
using System;

namespace ClientDb;

public partial class FahrerWeiterbildung
{
    public int Id { get; set; }

    public int? IdFahrer { get; set; }

    public int? IdWeiterbildung { get; set; }

    public DateTime? BlockStart { get; set; }

    public DateTime? BlockEnde { get; set; }

    public DateTime? Prueftag { get; set; }

    public string? Hinweis { get; set; }

    public DateTime? Angelegt { get; set; }

    public DateTime? Geaendert { get; set; }

    public int? GeaendertDurch { get; set; }

    /// <summary>
    /// Virtual navigation that stays null until the related Weiterbildung row is loaded or
    /// assigned.
    /// </summary>
    public virtual Weiterbildung? Weiterbildung { get; set; }
}
