/*
 * Ties a Fuhrpark via PkwNr to a WebResCountry for the inclusive From..To range that
 * Fuhrpark.WebResVignette checks against today's date.
 */
using System;

namespace ClientDb;

public class FuhrparkVignette
{
    public int Id { get; set; }

    public int PkwNr { get; set; }

    public int CountryId { get; set; }

    public DateOnly From { get; set; }

    public DateOnly To { get; set; }

    public int? Typ { get; set; }

    public int? KeyMautkarten { get; set; }

    public virtual WebResCountry Country { get; set; } = null!;

    public virtual Fuhrpark PkwNrNavigation { get; set; } = null!;
}
