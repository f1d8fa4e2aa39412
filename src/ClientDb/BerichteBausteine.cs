/*
 * Links a report id to a building-block id, with Rang giving the block's position within the
 * report.
 */
using System;

namespace ClientDb;

public partial class BerichteBausteine
{
    public int IdBerichte { get; set; }

    public int IdBerichteBausteine { get; set; }

    /// <summary>
    /// Reihenfolge
    /// </summary>
    public int? Rang { get; set; }

    public DateTime? Angelegt { get; set; }

    public DateTime? Geaendert { get; set; }
}
