/*
 * Holds two non-nullable ints, plus a nullable DateTime and a nullable bool.
 */
using System;

namespace SystemDb;

public class BezBenMan
{
    public int KeyBenutzer { get; set; }

    public int KeyMandant { get; set; }

    public DateTime? LastLogin { get; set; }

    public bool? ManFuhrparkleiter { get; set; }
}
