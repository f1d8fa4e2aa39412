/*
 * Data holder keyed by a Guid with a non-nullable Bezeichnung and an optional change time.
 */
using System;

namespace ClientDb;

public partial class FahrzeugGruppen
{
    public string Bezeichnung { get; set; } = null!;

    public Guid Id { get; set; }

    public DateTime? LastChange { get; set; }
}
