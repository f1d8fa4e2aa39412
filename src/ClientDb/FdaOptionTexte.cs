/*
 * Data holder for a non-nullable label with creation stamps.
 */
using System;
using System.ComponentModel.DataAnnotations.Schema;

namespace ClientDb;

public partial class FdaOptionTexte
{
    public int Id { get; set; }

    public string Bezeichnung { get; set; } = null!;

    public DateTime? AngelegtAm { get; set; }

    public int? AngelegtDurch { get; set; }

    /// <summary>
    /// NotMapped, so Active is never persisted and is false again on each load.
    /// </summary>
    [NotMapped]
    public bool Active { get; set; }
}
