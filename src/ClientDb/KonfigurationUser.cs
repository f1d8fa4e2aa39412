/*
 * Works like Konfiguration, but each Key/Value pair also carries an AnwenderId, so values can
 * differ per AnwenderId.
 */
using System;

namespace ClientDb;

public class KonfigurationUser
{
    public string Key { get; set; }

    public string AnwenderId { get; set; }

    public string Value { get; set; }

    public DateTime Geaendert { get; set; }
}
