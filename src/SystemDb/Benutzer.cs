/*
 * Plain data holder with no behaviour: Kartnr is the only non-nullable member, and every other
 * property is a nullable short, int, string, bool or DateTime that can stay unset.
 */
using System;

namespace SystemDb;

public class Benutzer
{
    /// <summary>
    /// A new instance has Kartnr at 0, not null, so an unset value looks the same as a real 0.
    /// </summary>
    public int Kartnr { get; set; }

    public short? Mandant { get; set; }

    public string? Benutzer1 { get; set; }

    public short? Level { get; set; }

    public string? Kennwort { get; set; }

    public string? Beschreibung { get; set; }

    public DateTime? Angelegt { get; set; }

    public DateTime? Geaendert { get; set; }

    public string? Log { get; set; }

    public int? KeyStandort { get; set; }

    /// <summary>
    /// Each bool? flag has three states, and null is distinct from false, so readers must decide
    /// how to treat it.
    /// </summary>
    public bool? Leiter { get; set; }

    public bool? Gesperrt { get; set; }

    public bool? MailEmpfänger { get; set; }

    public bool? BerichteEmail { get; set; }

    public string? EmailAdresse { get; set; }

    public string? CcemailAdresse { get; set; }

    public bool? KennwortAendern { get; set; }

    public bool? Fpmaskenurlesen { get; set; }

    public bool? CioDarfFreigeben { get; set; }

    public bool? CioIsAdmin { get; set; }

    public bool? CioIsDispo { get; set; }

    public bool? CioIsGse { get; set; }

    public string? Hinweise { get; set; }

    public DateTime? KennwortZuletztGeaendert { get; set; }

    public bool? SperreBelegLoeschen { get; set; }

    public bool? SperreDispo { get; set; }

    public bool? SperreSuchenAlle { get; set; }

    public bool? SperreSuchenFilter { get; set; }

    public string? Telefon { get; set; }

    public int? Sprache { get; set; }
}
