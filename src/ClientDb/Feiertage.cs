/*
 * Data holder for one dated entry with a name, a nullable IdLand, import and Vorfesttage flags,
 * and a nullable hour value VorfesttageStd.
 */
using System;

namespace ClientDb;

public partial class Feiertage
{
    public int Id { get; set; }

    public int? Fkey { get; set; }

    public int? IdLand { get; set; }

    public DateTime? Datum { get; set; }

    public string? NameFeiertag { get; set; }

    public bool? Import { get; set; }

    public DateTime? Angelegt { get; set; }

    public DateTime? Geaendert { get; set; }

    public int? Userid { get; set; }

    public bool? Vorfesttage { get; set; }

    public double? VorfesttageStd { get; set; }
}
