/*
 * Stores an image reference Bild for a vehicle number Pkwnr, with required note and info texts and
 * a creation time; there is no separate Id.
 */
using System;

namespace ClientDb;

public partial class Bilder
{
    /// <summary>
    /// FuhrparkId
    /// </summary>
    public int Pkwnr { get; set; }

    public string Bild { get; set; } = null!;

    public string Anmerkung { get; set; } = null!;

    public DateTime? Angelegt { get; set; }

    public string Info { get; set; } = null!;
}
