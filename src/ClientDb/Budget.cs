using System;

namespace ClientDb;

public partial class Budget
{
    /// <summary>
    /// TypId points to the record chosen by Typ, either an address, a kit or a vehicle.
    /// </summary>
    public int Id { get; set; }

    /// <summary>
    /// 1= Adresse 2= Bausatz 3= Fuhrpark
    /// </summary>
    public int? Typ { get; set; }

    /// <summary>
    /// 1 für Einnahmen, 2 für Ausgaben
    /// </summary>
    public short? Status { get; set; }

    /// <summary>
    /// Jahresformat 2018
    /// </summary>
    public int? Zeitkennung { get; set; }

    /// <summary>
    /// Betrag der Gesamttabelle, wird nicht verändert
    /// </summary>
    public int? BetragSoll { get; set; }

    /// <summary>
    /// Wird in der Tabelle in den Monat hineingelaufen, wenn Budget auf Gesamt gesetzt is
    /// </summary>
    public double? BetragIst { get; set; }

    public DateTime? Angelegt { get; set; }

    public int? AngelegtDurch { get; set; }

    public DateTime? Geaendert { get; set; }

    public int? GeaendertDurch { get; set; }

    public int? TypId { get; set; }
}
