/*
 * Holds column settings tied to a GridId, a UserId and a string ColumnIndex, which starts as null!
 * and must be set; every other value except LastChange is nullable.
 */
using System;

namespace ClientDb;

public class GridSettingsColumn
{
    public Guid GridId { get; set; }

    public int UserId { get; set; }

    public string ColumnIndex { get; set; } = null!;

    public int? DisplayIndex { get; set; }

    public DateTime LastChange { get; set; }

    public string? Caption { get; set; }

    public int? Type { get; set; }

    public string? TypeDetail { get; set; }

    public bool? Visible { get; set; }

    public int? Width { get; set; }

    public string? Footer { get; set; }
}
