using System;

namespace ClientDb;

public partial class Bausteine
{
    /// <summary>
    /// Report building block; MasterId points to the master design used for standard print
    /// templates.
    /// </summary>
    public int Id { get; set; }

    /// <summary>
    /// Gewünschte Bezeichnung 1-12
    /// </summary>
    public int? BezeichnungIntern { get; set; }

    /// <summary>
    /// Format der Ausgabe
    /// </summary>
    public string? Llform { get; set; }

    /// <summary>
    /// Gewünschte Bezeichnung im Bericht
    /// </summary>
    public string? BezeichnungExtern { get; set; }

    /// <summary>
    /// Alt LL Masterdesign
    /// </summary>
    public bool? Master { get; set; }

    /// <summary>
    /// Masterdesign für Standarddrucktemplates
    /// </summary>
    public int? MasterId { get; set; }

    /// <summary>
    /// Release Identifier
    /// </summary>
    public int? Idnr { get; set; }

    public bool? Import { get; set; }

    public DateTime? Angelegt { get; set; }

    public DateTime? Geaendert { get; set; }

    /// <summary>
    /// ErrorCode is non-nullable and must be set even when there is no error.
    /// </summary>
    public bool? Beglaubigt { get; set; }

    public string ErrorCode { get; set; } = null!;

    public string? Beschreibung { get; set; }

    public bool? Favoritenliste { get; set; }
}
