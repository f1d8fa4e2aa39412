/*
 * Data holder with no Id property, only nullable text fields, a nullable integer code and two
 * nullable dates; nothing is computed.
 */
using System;

namespace ClientDb;

public partial class FahrerFuerFahrzeug
{
    public string? Kennzeichen { get; set; }

    public string? Name { get; set; }

    public string? Vorname { get; set; }

    public string? Personalnr { get; set; }

    public string? Marke { get; set; }

    public string? Modell { get; set; }

    public string? Bezeichnung { get; set; }

    public int? VertrTyp { get; set; }

    public DateTime? LeasingStart { get; set; }

    public DateTime? LeasingEnde { get; set; }
}
