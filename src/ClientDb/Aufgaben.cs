using System;

namespace ClientDb;

public partial class Aufgaben
{
    /// <summary>
    /// Typ selects where the task shows, using the code list below, for example 6 for outgoing
    /// e-mails.
    /// </summary>
    public int Id { get; set; }

    public string Beschreibung { get; set; } = null!;

    public string? Vermerk { get; set; }

    public DateTime? Angelegt { get; set; }

    public DateTime? Geaendert { get; set; }

    public string? Historie { get; set; }

    /// <summary>
    /// 1=Dashboard, 2=Dokumente, 3=Alle, 4=Kostenstelle, 5=Dokument ohne Historie, 6=Ausgehende EMails
    /// </summary>
    public int? Typ { get; set; }
}
