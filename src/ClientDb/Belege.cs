using System;

namespace ClientDb;

public partial class Belege
{
    /// <summary>
    /// Zaehler serves as the receipt number; Pkwnr links to Fuhrpark via the navigation at the
    /// bottom.
    /// </summary>
    public int Zaehler { get; set; }

    public int? Pkwnr { get; set; }

    /// <summary>
    /// Originaldatum im Beleg
    /// </summary>
    public DateTime? Belegdatum { get; set; }

    public string Kostenart { get; set; } = null!;

    public double? LtrKraftstoff { get; set; }

    /// <summary>
    /// Dm and Euro are separate amounts, so old records may carry either one.
    /// </summary>
    public double? Dm { get; set; }

    public double? Euro { get; set; }

    public string VermSonstiges { get; set; } = null!;

    public int? Kmstand { get; set; }

    public string Rechnung { get; set; } = null!;

    public string Massnahme { get; set; } = null!;

    public bool? Import { get; set; }

    public string Warensorte { get; set; } = null!;

    /// <summary>
    /// Hersteller
    /// </summary>
    public int? Hersteller { get; set; }

    public string? Ort { get; set; }

    public DateTime? Erfasst { get; set; }

    public DateTime? Geaendert { get; set; }

    public bool? Gas { get; set; }

    public string? Liefernummer { get; set; }

    /// <summary>
    /// (Tabelle Schaedendokumente)
    /// </summary>
    public int? KeySchaeden { get; set; }

    /// <summary>
    /// (Tabelle Dokumente)
    /// </summary>
    public int? KeyDokumente { get; set; }

    /// <summary>
    /// (Tabelle Tankungsart)
    /// </summary>
    public int? KeyTankungsart { get; set; }

    /// <summary>
    /// aus der Belegimporttabelle
    /// </summary>
    public int? KeyBelegImport { get; set; }

    /// <summary>
    /// Anwender
    /// </summary>
    public int? KeyBenutzer { get; set; }

    /// <summary>
    /// Errorcode, mit dem der Beleg im Import abgelehnt wurde
    /// </summary>
    public int? Fehlercode { get; set; }

    public double? Verbrauch100km { get; set; }

    public int? IdAdresse { get; set; }

    public bool? Leihwagen { get; set; }

    public int? IdKostenarten { get; set; }

    /// <summary>
    /// Mwst is a whole percent, so with 19 a net amount of 100 gives a gross of 119.
    /// </summary>
    public double? NettoBetrag { get; set; }

    /// <summary>
    /// Nettetage vom Leaseprogramm, 15 = 15%
    /// </summary>
    public int? Mwst { get; set; }

    /// <summary>
    /// Zur Tankung oder sonstiger Beleg
    /// </summary>
    public int? BelegTyp { get; set; }

    /// <summary>
    /// Mitarbeiter Key
    /// </summary>
    public int? IdFahrer { get; set; }

    /// <summary>
    /// Verbrauch100km and Durchschnittsverbrauch are stored values and are not recomputed from
    /// liters and km here.
    /// </summary>
    public double? Durchschnittsverbrauch { get; set; }

    /// <summary>
    /// Historie
    /// </summary>
    public string His { get; set; } = null!;

    /// <summary>
    /// Job 202 Bh Stand
    /// </summary>
    public double? Bhstand { get; set; }

    /// <summary>
    /// Zum Zeitpunkt des Import gespeichert, für Job 205
    /// </summary>
    public double? Startsstand { get; set; }

    /// <summary>
    /// Works alongside Bhstand and Startsstand as a second stored reading.
    /// </summary>
    public double? Bh2stand { get; set; }

    public bool? Auslandtankung { get; set; }

    public string? LandKennung { get; set; }

    public double? AuslandtankungMwst { get; set; }

    public string? Beleguhrzeit { get; set; }

    public int? IdKostenstelle { get; set; }

    /// <summary>
    /// Elektro receipts use AktLadestand, KwhZuladung and AktReichweite instead of LtrKraftstoff.
    /// </summary>
    public bool? Elektro { get; set; }

    public int? AktLadestand { get; set; }

    public double? KwhZuladung { get; set; }

    /// <summary>
    /// in km
    /// </summary>
    public int? AktReichweite { get; set; }

    public int? Strommix { get; set; }

    /// <summary>
    /// Zur Information das Buchung VonZufahrzeug, Einnahmebuchung
    /// </summary>
    public bool? Einnahme { get; set; }

    /// <summary>
    /// aus LCO = Tankkartenecrypt
    /// </summary>
    public string? TKartenNr { get; set; }

    /// <summary>
    /// This is optional, so a receipt may exist without a vehicle.
    /// </summary>
    public virtual Fuhrpark? Fuhrpark { get; set; }
}
