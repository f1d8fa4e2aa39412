/*
 * Holds one task row for an IdKfz with creator and editor keys and times, texts, a TageVorTermin
 * count, an Erledigt flag, Rank, status key and due date.
 */
using System;

namespace ClientDb;

public class KfzTodo
{
    public int Id { get; set; }

    public int? IdKfz { get; set; }

    public int? IdAnwender { get; set; }

    public DateTime? Erstellt { get; set; }

    public int? ErstelltVon { get; set; }

    public DateTime? Geaendert { get; set; }

    public int? GeaendertDurch { get; set; }

    public string Beschreibung { get; set; }

    public string Details { get; set; }

    public string Erinnerung { get; set; }

    public short? TageVorTermin { get; set; }

    public bool? Erledigt { get; set; }

    public int? Ida { get; set; }

    public int? Rank { get; set; }

    public int? IdStatus { get; set; }

    /// <summary>
    /// Faelligkeit is a DateOnly, unlike the DateTime timestamps above, so it carries no time of
    /// day.
    /// </summary>
    public DateOnly? Faelligkeit { get; set; }
}
