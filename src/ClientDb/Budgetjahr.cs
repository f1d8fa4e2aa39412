using System;

namespace ClientDb;

public partial class Budgetjahr
{
    /// <summary>
    /// Once Abgeschlossen is set, the year counts as fixed and should not be changed.
    /// </summary>
    public int Id { get; set; }

    /// <summary>
    /// 1 für Einnahmen auf der Tabelle, 2 für Ausgaben
    /// </summary>
    public short? Status { get; set; }

    public int? Jahr { get; set; }

    /// <summary>
    /// Vorgabe des Budget, leicht korrigierbar
    /// </summary>
    public int? BetragSoll { get; set; }

    /// <summary>
    /// Berechnung der Verbräuche im Budget, wird im Kostenblatt eingetragen
    /// </summary>
    public double? BetragIst { get; set; }

    public DateTime? Angelegt { get; set; }

    public int? AngelegtDurch { get; set; }

    public DateTime? Geaendert { get; set; }

    public int? GeaendertDurch { get; set; }

    public bool? Genehmigt { get; set; }

    /// <summary>
    /// Abschlussmarker für das Budgetjahr, Einnahmen, Kosten oder Gewinn, alles was ausgewiesen wird -&gt; Checkbox an, nicht änderbar ab diesem Zeitpunkt
    /// </summary>
    public bool? Abgeschlossen { get; set; }
}
