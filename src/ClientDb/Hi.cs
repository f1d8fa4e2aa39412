/*
 * Holds one entry linked through KeyFuhrpark and KeyUser, with Pcname, Datum, an optional
 * Anfang..Ende span and free-text Betreff, Daten and Hinweis; only Id is non-nullable.
 */
using System;

namespace ClientDb;

public class Hi
{
    public int Id { get; set; }

    public int? KeyFuhrpark { get; set; }

    public int? HisKlasse { get; set; }

    public int? KeyUser { get; set; }

    public string? Pcname { get; set; }

    public DateTime? Datum { get; set; }

    public string? Schluessel { get; set; }

    public DateTime? Anfang { get; set; }

    public DateTime? Ende { get; set; }

    public string? Betreff { get; set; }

    public string? Daten { get; set; }

    public string? Hinweis { get; set; }
}
