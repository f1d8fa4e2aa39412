/*
 * Holds Name, Computer and Benutzer strings with a non-nullable Timestamp.
 */
using System;

namespace ClientDb;

public class Konvertierungen
{
    public string Name { get; set; }

    public string Computer { get; set; }

    public DateTime Timestamp { get; set; }

    public string Benutzer { get; set; }
}
