/*
 * Has the same shape as Konfiguration: a Key, a Value and a non-nullable Geaendert.
 */
using System;

namespace ClientDb;

public class KonfigurationSystem
{
    public string Key { get; set; }

    public string Value { get; set; }

    public DateTime Geaendert { get; set; }
}
