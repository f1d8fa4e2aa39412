/*
 * Data holder for one entry with text fields, a short month count and the FahrerRef rows that
 * point to it.
 */
using System.Collections.Generic;

namespace ClientDb;

public partial class Fahrerlaubni
{
    public int Id { get; set; }

    public string? Klasse { get; set; }

    public string? Beschreibung { get; set; }

    public string? Mindesalter { get; set; }

    public short? KontrolleMonate { get; set; }

    public virtual ICollection<FahrerRef> FahrerRefs { get; set; }
}
