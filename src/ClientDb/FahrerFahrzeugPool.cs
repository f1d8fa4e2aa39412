/*
 * Data holder pairing a FahrerId with a FahrzeugPoolId and a non-nullable change timestamp.
 */
using System;

namespace ClientDb;

public partial class FahrerFahrzeugPool
{
    public int FahrerId { get; set; }

    public int FahrzeugPoolId { get; set; }

    public DateTime Geaendert { get; set; }
}
