using System;

namespace ClientDb;

public partial class Berichte
{
    /// <summary>
    /// Report definition; its fields mirror Bausteine, and IdMail links to the mail text.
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

    public string Beschreibung { get; set; } = null!;

    /// <summary>
    /// Mailtext
    /// </summary>
    public int? IdMail { get; set; }

    /// <summary>
    /// Release Identifier
    /// </summary>
    public int? Idnr { get; set; }

    public bool? Import { get; set; }

    public DateTime? Angelegt { get; set; }

    public DateTime? Geaendert { get; set; }
}
