/*
 * Data holder for a dated check entry tied to a record by a nullable IdFahrer, with notes, history
 * text and change stamps.
 */
using System;

namespace ClientDb;

public partial class FahrerFskontrolle
{
    public int Id { get; set; }

    public int? IdFahrer { get; set; }

    public int? Typ { get; set; }

    public string? Hinweis { get; set; }

    public DateTime? KontrolleAm { get; set; }

    public string? Link { get; set; }

    public string? Historie { get; set; }

    public int? IdUser { get; set; }

    /// <summary>
    /// Stored as a nullable int; nothing here computes or verifies it.
    /// </summary>
    public int? Checksumme { get; set; }

    public DateTime? AngelegtAm { get; set; }

    public DateTime? GeaendertAm { get; set; }

    public int? GeaendertDurch { get; set; }

    public string? KontrolleDurch { get; set; }
}
