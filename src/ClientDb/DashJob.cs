/*
 * Defines one dashboard job with a label and description, the Chart, OhneTabelle and Fme flags,
 * and creation time and user.
 */
using System;

namespace ClientDb;

public partial class DashJob
{
    public int Id { get; set; }

    public string Bezeichnung { get; set; } = null!;

    public string Beschreibung { get; set; } = null!;

    public bool? Chart { get; set; }

    public DateTime? AngelegtAm { get; set; }

    public int? AngelegtDurch { get; set; }

    public bool? OhneTabelle { get; set; }

    public bool? Fme { get; set; }
}
