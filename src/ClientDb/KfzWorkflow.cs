/*
 * Holds a Bezeichnung with a nullable Idl, creation and change times and Historie, keyed by Id.
 */
using System;

namespace ClientDb;

public class KfzWorkflow
{
    public int Id { get; set; }

    public string Bezeichnung { get; set; }

    public int? Idl { get; set; }

    public DateTime? Angelegt { get; set; }

    public DateTime? Geaendert { get; set; }

    public string Historie { get; set; }
}
