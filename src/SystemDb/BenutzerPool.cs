/*
 * Holds three non-nullable ints and then a nullable DateTime, two nullable ints and a nullable
 * bool.
 */
using System;

namespace SystemDb;

public class BenutzerPool
{
    public int Count { get; set; }

    public int IdBenutzer { get; set; }

    public int IdPool { get; set; }

    public DateTime? ZugewiesenAm { get; set; }

    public int? ZugewiesenDurch { get; set; }

    public bool? Readonly { get; set; }

    public int? IdMandant { get; set; }
}
