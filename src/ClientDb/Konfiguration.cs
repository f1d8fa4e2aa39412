/*
 * Stores one string Value under a string Key. Geaendert is non-nullable, so it reads as
 * DateTime.MinValue when unset.
 */
using System;

namespace ClientDb;

public class Konfiguration
{
    public string Key { get; set; }

    public string Value { get; set; }

    public DateTime Geaendert { get; set; }
}
