/*
 * Holds a Kataloge record keyed by Id: two texts, nullable creation and change times and a
 * Historie string.
 */
using System;

namespace ClientDb;

public class Kataloge
{
    public int Id { get; set; }

    public string Beschreibung { get; set; }

    public string Vermerk { get; set; }

    public DateTime? Angelegt { get; set; }

    public DateTime? Geaendert { get; set; }

    public string Historie { get; set; }
}
