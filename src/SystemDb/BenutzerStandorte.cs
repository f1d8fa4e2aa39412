/*
 * Same shape as BenutzerPool, with IdStandort where IdPool stands: three non-nullable ints
 * followed by four nullable members.
 */
using System;

namespace SystemDb;

public class BenutzerStandorte
{
    public int Count { get; set; }

    public int IdBenutzer { get; set; }

    public int IdStandort { get; set; }

    public DateTime? ZugewiesenAm { get; set; }

    public int? ZugewiesenDurch { get; set; }

    public bool? Readonly { get; set; }

    public int? IdMandant { get; set; }
}
