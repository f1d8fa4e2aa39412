/*
 * Holds one definition entry with string fields and a date-only ErstellDatum; any number of
 * TdiSession rows can reference it.
 */
using System;
using System.Collections.Generic;

namespace SystemDb;

public class TdiDefinitionDatei
{
    public Guid Id { get; set; }

    public string Tankdatenhersteller { get; set; }

    public string DefinitionsVersion { get; set; }

    public string XmlDatei { get; set; }

    public DateOnly ErstellDatum { get; set; }

    public virtual ICollection<TdiSession> TdiSessions { get; set; } = new List<TdiSession>();
}
