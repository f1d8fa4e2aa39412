/*
 * Data holder with an integer Id, a nullable text label and nullable creation stamp fields.
 */
using System;

namespace ClientDb;

public partial class Fachbereich
{
    public int Id { get; set; }

    public string? Bezeichnung { get; set; }

    public DateTime? AngelegtAm { get; set; }

    public int? AngelegtDurch { get; set; }
}
