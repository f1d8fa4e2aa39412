/*
 * Data holder pairing an integer IdFuhrpark with a Guid IdFahrzeugGruppe and an optional change
 * time.
 */
using System;

namespace ClientDb;

public partial class FahrzeugGruppenFuhrpark
{
    public int IdFuhrpark { get; set; }

    public Guid IdFahrzeugGruppe { get; set; }

    public DateTime? LastChange { get; set; }
}
