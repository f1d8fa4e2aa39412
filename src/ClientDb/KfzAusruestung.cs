/*
 * Records a short Anzahl of one IdAusruestung against a Pkwnr, with Bemerkung, ErfasstVon and
 * ErfasstAm, a change time, a Pruefdatum and Historie.
 */
using System;

namespace ClientDb;

public class KfzAusruestung
{
    public int Id { get; set; }

    public int? Pkwnr { get; set; }

    public int? IdAusruestung { get; set; }

    public short? Anzahl { get; set; }

    public string Bemerkung { get; set; }

    public string ErfasstVon { get; set; }

    public DateTime? ErfasstAm { get; set; }

    public DateTime? Geaendert { get; set; }

    public DateTime? Pruefdatum { get; set; }

    public string Historie { get; set; }
}
