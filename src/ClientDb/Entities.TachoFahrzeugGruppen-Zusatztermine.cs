/*
 * Plain entity classes with public auto-properties and no methods or validation of their own. They
 * cover tachometers and their readings, fuel cards and fuel data, appointments, accidents and
 * witnesses, insurance, and assorted lookup tables. The classes never reference each other
 * directly, apart from three virtual collection properties. Links between rows are carried as
 * plain int or Guid values whose types must match the key they point to. Nullability follows the
 * C# types: in EF Core, non-nullable value types map to required columns, and `?` types to
 * optional ones.
 */
using System;
using System.Collections.Generic;
using Microsoft.EntityFrameworkCore;

namespace ClientDb
{
    /// <summary>
    /// Zuordnung Tacho zu Fahrzeuggruppen
    /// </summary>
    public class TachoFahrzeugGruppen
    {
        /// <summary>
        /// The class has no property named Id or TachoFahrzeugGruppenId, so EF Core's naming
        /// convention finds no key on it. The int and Guid pair is the only identifying data the
        /// class holds.
        /// </summary>
        public int IdTacho { get; set; }
        public Guid IdFahrzeugGruppe { get; set; }
        public DateTime? LastChange { get; set; }
    }

    /// <summary>
    /// Tachodaten
    /// </summary>
    public class Tachohi
    {
        /// <summary>
        /// Readings here use a nullable double for Wert. Tachometer and TachometerStande use int,
        /// so moving values between these classes needs an explicit conversion and rounding or
        /// truncation, such as 1234.6 becoming 1234 under a plain cast.
        /// </summary>
        public int Id { get; set; }
        public int? Pkwnr { get; set; }
        public int? Tachoart { get; set; }
        public double? Wert { get; set; }
        public string? Tachonr { get; set; }
        public DateTime? Angelegt { get; set; }
        public DateTime? Geaendert { get; set; }
        public DateTime? WechselAm { get; set; }
        public bool? UatConvert { get; set; }
        public string? Hinweis { get; set; }
    }

    /// <summary>
    /// Tachometer
    /// </summary>
    public class Tachometer
    {
        /// <summary>
        /// The Guid key is the type that TachometerStande.IdTachometer carries, so readings can be
        /// matched to this row by equal Guid values.
        /// </summary>
        public Guid Id { get; set; }
        public int IdTachometertyp { get; set; }
        public int IdFuhrpark { get; set; }
        /// <summary>
        /// EinbauDatum and EinbauWert are non-nullable, so an unset value is stored as
        /// DateTime.MinValue or 0 rather than as missing.
        /// </summary>
        public DateTime EinbauDatum { get; set; }
        public int EinbauWert { get; set; }
        /// <summary>
        /// AusbauDatum and AusbauWert are nullable, so null is the only way the class distinguishes
        /// a unit still installed from one with a removal record.
        /// </summary>
        public DateTime? AusbauDatum { get; set; }
        public int? AusbauWert { get; set; }
        public string? SerialNr { get; set; }
        /// <summary>
        /// CurrentValue and CurrentValueDatum are set independently; nothing in the class keeps
        /// them in step with the newest TachometerStande row.
        /// </summary>
        public int? CurrentValue { get; set; }
        public DateTime? CurrentValueDatum { get; set; }
    }

    /// <summary>
    /// Protokoll der Tachowechsel zu den Migrationen für Stop-Go
    /// </summary>
    public class TachometerMigrationHistory
    {
        /// <summary>
        /// All five properties are non-nullable and there is no Id, so EF Core's naming convention
        /// finds no key here. Column and Workstation are strings with no initializer.
        /// </summary>
        public int FhzId { get; set; }
        public int IdTachometerTyp { get; set; }
        public string Column { get; set; }
        public DateTime LastChange { get; set; }
        public string Workstation { get; set; }
    }

    /// <summary>
    /// Stände eines Tachos
    /// </summary>
    public class TachometerStande
    {
        public Guid Id { get; set; }
        /// <summary>
        /// Must hold a Tachometer.Id value for the reading to belong to a unit. Being a
        /// non-nullable Guid, an unset value is Guid.Empty.
        /// </summary>
        public Guid IdTachometer { get; set; }
        public DateTime LastChange { get; set; }
        /// <summary>
        /// Value is an int, so readings are whole numbers up to int.MaxValue (2,147,483,647).
        /// </summary>
        public int Value { get; set; }
        public string? Source { get; set; }
        public string? SourceId { get; set; }
    }

    /// <summary>
    /// Tankdaten
    /// </summary>
    public class Tankdaten
    {
        /// <summary>
        /// Like Treibstoffe, Versicherer, Versicherungsart and Zahlungen, this class exposes Count
        /// instead of Id, so EF Core's naming convention does not find a key on it.
        /// </summary>
        public int Count { get; set; }
        public int? IdSorte { get; set; }
        public string? PfadDatei { get; set; }
        public DateTime? DatumDatei { get; set; }
        public DateTime? Erkannt { get; set; }
        public DateTime? Gemeldet { get; set; }
        public DateTime? Eingelesen { get; set; }
        public int? IdUser { get; set; }
        public bool? Abgeschlossen { get; set; }
    }

    /// <summary>
    /// Tankkarten
    /// </summary>
    public class Tankkarten
    {
        public int Id { get; set; }
        public int? KeyFuhrpark { get; set; }
        public string? TankBez { get; set; }
        public string? TankNr { get; set; }
        public DateTime? Angelegt { get; set; }
        public DateTime? Geaendert { get; set; }
        /// <summary>
        /// Several states here come as a bool? flag plus a DateTime? date, such as
        /// Bestellt/BestelltAm, Zurückgegeben/ZurückgegebenAm and Abgemeldet/AbgemeldetAm. Each
        /// pair is stored separately, and nothing in the class keeps it consistent.
        /// </summary>
        public DateTime? BestelltAm { get; set; }
        public bool? Bestellt { get; set; }
        public DateTime? ErhaltenAm { get; set; }
        public DateTime? WeitergeleitetAm { get; set; }
        /// <summary>
        /// The umlaut in these names is a legal C# identifier character. Any code or query text
        /// referring to them must spell it exactly.
        /// </summary>
        public DateTime? ZurückgegebenAm { get; set; }
        public bool? Zurückgegeben { get; set; }
        public DateTime? AbgemeldetAm { get; set; }
        public bool? Abgemeldet { get; set; }
        public bool? VerlorenGestohlen { get; set; }
        public string? GrundSperrung { get; set; }
        public DateTime? GueltigVon { get; set; }
        public DateTime? GueltigBis { get; set; }
        public bool? Ersatzkarte { get; set; }
        public int? Status { get; set; }
        public int? IdAdressenLieferant { get; set; }
        public string? Hinweise { get; set; }
        public int? AngelegtDurch { get; set; }
        public int? GeaendertDurch { get; set; }
        /// <summary>
        /// Pin is a string, so leading zeros such as "0042" are kept as given.
        /// </summary>
        public string? Pin { get; set; }
        public int? Typ { get; set; }
    }

    /// <summary>
    /// Tankungsart
    /// </summary>
    public class Tankungsart
    {
        public int Id { get; set; }
        public string? TankArt { get; set; }
    }

    /// <summary>
    /// Termin Arten
    /// </summary>
    public class Terminart
    {
        public int Id { get; set; }
        public string? Terminart1 { get; set; }
        public int? Typ { get; set; }
    }

    /// <summary>
    /// Termine
    /// </summary>
    public class Termine
    {
        /// <summary>
        /// Dates are split over three properties: Datum is required, while Zeit and Ende are
        /// optional DateTime? values. A consumer must combine them itself.
        /// </summary>
        public int Id { get; set; }
        public int? Typ { get; set; }
        public string? TypText { get; set; }
        public DateTime Datum { get; set; }
        public DateTime? Zeit { get; set; }
        public DateTime? Ende { get; set; }
        public DateTime? LastBeleg { get; set; }
        public DateTime? NextBeleg { get; set; }
        public string? Name { get; set; }
        public string? Beschreibung { get; set; }
        public int? Standort { get; set; }
        public bool? Alarm { get; set; }
        public int? Prioritaet { get; set; }
        public int? IdFuhrpark { get; set; }
        public int? IdVorgang { get; set; }
        public string? Kostenarten { get; set; }
        public bool? Serie { get; set; }
        public DateTime? Angelegt { get; set; }
        public DateTime? Geaendert { get; set; }
        public int? UserId { get; set; }
        /// <summary>
        /// Betrag is a double, so sums of many amounts can show binary rounding, such as 0.1 + 0.2
        /// giving 0.30000000000000004.
        /// </summary>
        public double? Betrag { get; set; }
        public bool? InklAnzahlungsteil { get; set; }
        public int? IdVertrag { get; set; }
    }

    /// <summary>
    /// Tankstoffe
    /// </summary>
    public class Treibstoffe
    {
        /// <summary>
        /// Exposes Count, not Id, so EF Core's naming convention finds no key here.
        /// </summary>
        public int Count { get; set; }
        public string? Bezeichnung { get; set; }
    }

    /// <summary>
    /// Typ der Fahrt (Privat)
    /// </summary>
    public class TypFahrt
    {
        public int Id { get; set; }
        public string? Bezeichnung { get; set; }
    }

    /// <summary>
    /// Unfallaufnahme
    /// </summary>
    public class Unfallaufnahme
    {
        public int Id { get; set; }
        public int? IdFuhrpark { get; set; }
        public string? Irregulationsnr { get; set; }
        public string? Regnr { get; set; }
        public DateTime? Datum { get; set; }
        public int? UnfallSchadensaufnahme { get; set; }
        public int? Schadensart { get; set; }
        public bool? BerichtKopieZustaendigerAbteilungsleiter { get; set; }
        public bool? BerichtKopieManagerWerkstatt { get; set; }
        public bool? BerichtKopieStellvManagerWerkstatt { get; set; }
        public bool? BerichtKopieManagerVersicherungen { get; set; }
        public string? Hinweise { get; set; }
        public int? AngelegtDurch { get; set; }
        public DateTime? AngelegtAm { get; set; }
        public int? GeaendertDurch { get; set; }
        public DateTime? GeaendertAm { get; set; }
        public string? Historie { get; set; }
    }

    /// <summary>
    /// Unfallschäden
    /// </summary>
    public class UnfallaufnahmeSchaeden
    {
        /// <summary>
        /// Both link values are nullable, so a row can exist with either side unset. The Id placed
        /// last is still the conventional key.
        /// </summary>
        public int? IdUnfallaufnahme { get; set; }
        public int? IdSchaeden { get; set; }
        public int Id { get; set; }
    }

    /// <summary>
    /// Unfalldetails
    /// </summary>
    public class Unfalldetail
    {
        /// <summary>
        /// The A-prefixed and B-prefixed properties form two parallel groups. Several field names
        /// repeat in both, such as Personenschaden, ArtUmfangBeschaedigung,
        /// VerkehrsunfallAngeschnallt and VerkehrsunfallBenutzungHandy. A change to one group
        /// usually has a counterpart in the other.
        /// </summary>
        public int Id { get; set; }
        public int? IdUnfallaufnahme { get; set; }
        public string? AFahrerAbteilung { get; set; }
        public int? AIdFahrer { get; set; }
        public string? AAusweisnrZeitarbeitsunternehmen { get; set; }
        public DateTime? AUnfalltagZeitpunkt { get; set; }
        public string? AUnfallort { get; set; }
        public bool? APersonenschaden { get; set; }
        public string? AArtUmfangBeschaedigung { get; set; }
        public bool? AAufnahmeAirportsecurity { get; set; }
        public string? AVorgangsnr { get; set; }
        public bool? AVerkehrsunfallAngeschnallt { get; set; }
        public bool? AVerkehrsunfallBenutzungHandy { get; set; }
        public bool? AFotoaufnahme { get; set; }
        public bool? AFotoaufnahmeInAnlageZuBericht { get; set; }
        /// <summary>
        /// BIdFahrer is an int? like AIdFahrer, while BNameVorname and BFirmaAbteilungTelefon are
        /// free text. The B side can therefore be described without a linked id.
        /// </summary>
        public int? BUnfallBeteiligter { get; set; }
        public string? BFirmaAbteilungTelefon { get; set; }
        public string? BNameVorname { get; set; }
        public int? BIdFahrer { get; set; }
        public bool? BPersonenschaden { get; set; }
        public string? BArtUmfangBeschaedigung { get; set; }
        public bool? BVerkehrsunfallAngeschnallt { get; set; }
        public bool? BVerkehrsunfallBenutzungHandy { get; set; }
        public string? BUnfallhergang { get; set; }
        public string? Hinweise { get; set; }
        public int? AngelegtDurch { get; set; }
        public DateTime? AngelegtAm { get; set; }
        public int? GeaendertDurch { get; set; }
        public DateTime? GeaendertAm { get; set; }
        /// <summary>
        /// Historie is a single free-text string, kept separately from the AngelegtDurch/AngelegtAm
        /// and GeaendertDurch/GeaendertAm audit fields.
        /// </summary>
        public string? Historie { get; set; }
    }

    /// <summary>
    /// Unfalldetails Zeugentabelle
    /// </summary>
    public class UnfalldetailUnfallZeugen
    {
        /// <summary>
        /// Same shape as UnfallaufnahmeSchaeden: two nullable links and an Id that serves as the
        /// conventional key.
        /// </summary>
        public int? IdUnfalldetail { get; set; }
        public int? IdUnfallZeugen { get; set; }
        public int Id { get; set; }
    }

    /// <summary>
    /// Unfallzeugen
    /// </summary>
    public class UnfallZeugen
    {
        public int Id { get; set; }
        public string? BZeugenName { get; set; }
        public string? BZeugenFirma { get; set; }
        public string? BZeugenTele { get; set; }
        public string? BUnfallhergang { get; set; }
        public string? Vorname { get; set; }
        public string? Strasse { get; set; }
        public string? Plz { get; set; }
        public string? Ort { get; set; }
        public string? Hinweis { get; set; }
        public int? AngelegtDurch { get; set; }
        public DateTime? AngelegtAm { get; set; }
        public int? GeaendertDurch { get; set; }
        public DateTime? GeaendertAm { get; set; }
        public string? Historie { get; set; }
    }

    /// <summary>
    /// Ordnungswidrigkeitenkataklog / Bußgeldkatalog
    /// </summary>
    public class Vergkatalog
    {
        /// <summary>
        /// The audit properties here are named AngDurch and GeaDurch, unlike AngelegtDurch and
        /// GeaendertDurch in other classes. Queries must use each class's own names.
        /// </summary>
        public int Id { get; set; }
        public string? Tatvorwurf { get; set; }
        public string? Vermerk { get; set; }
        public DateTime? Angelegt { get; set; }
        public int? AngDurch { get; set; }
        public DateTime? Geaendert { get; set; }
        public int? GeaDurch { get; set; }
        /// <summary>
        /// Virtual with no initializer, so on a newly constructed instance the collection is null
        /// until assigned or loaded. Calling Add on it first throws a NullReferenceException.
        /// WebResCountry, by contrast, starts its collection as an empty List.
        /// </summary>
        public virtual ICollection<Strafmandate> Strafmandates { get; set; }
    }

    /// <summary>
    /// Versicherer
    /// </summary>
    public class Versicherer
    {
        /// <summary>
        /// Exposes Count, not Id, so EF Core's naming convention finds no key here.
        /// </summary>
        public int Count { get; set; }
        public string? Bezeichnung { get; set; }
    }

    /// <summary>
    /// Versicherung
    /// </summary>
    public class Versicherung
    {
        public int Id { get; set; }
        public int? IdFuhrpark { get; set; }
        public int? IdAdressenVersich { get; set; }
        public int? IdVersicherungsart { get; set; }
        public int? IdSf1 { get; set; }
        public int? IdSf2 { get; set; }
        /// <summary>
        /// The Sf and Sb amounts are decimal?, while the Gap, Schutzbrief, Fahrerschutz,
        /// RabattRetter and Auslandschadenschutz amounts are double?. C# has no implicit conversion
        /// between decimal and double, so adding one to the other needs an explicit cast.
        /// </summary>
        public decimal? Sf1Betrag { get; set; }
        public decimal? Sf2Betrag { get; set; }
        public decimal? SfGesamt { get; set; }
        public decimal? Sb1Betrag { get; set; }
        public decimal? Sb2Betrag { get; set; }
        /// <summary>
        /// Sb1 and Sb2 are bool? flags stored next to Sb1Betrag and Sb2Betrag. A flag and its
        /// amount can disagree, because nothing in the class ties them together.
        /// </summary>
        public bool? Sb1 { get; set; }
        public bool? Sb2 { get; set; }
        public string? Vertrnr { get; set; }
        public string? VersHinweis { get; set; }
        public int? IdZahlungsweise { get; set; }
        public string? SpeditionVers { get; set; }
        public int? AngelegtDurch { get; set; }
        public DateTime? AngelegtAm { get; set; }
        public int? GeaendertDurch { get; set; }
        public DateTime? GeaendertAm { get; set; }
        public int? IdVkonto { get; set; }
        /// <summary>
        /// A second contract type and number sit beside IdVersicherungsart and Vertrnr, so one row
        /// can hold two of each.
        /// </summary>
        public int? IdVersicherungsart2 { get; set; }
        public string? Vertrnr2 { get; set; }
        public bool? Schutzbrief { get; set; }
        public bool? Fahrerschutz { get; set; }
        public bool? RabattRetter { get; set; }
        public bool? GapDeckung { get; set; }
        public bool? Branchenpolice { get; set; }
        public double? GapBetrag { get; set; }
        public double? SchutzbriefBetrag { get; set; }
        public double? FahrerschutzBetrag { get; set; }
        public double? RabattRetterBetrag { get; set; }
        public bool? WirdAbgebucht { get; set; }
        public string? Mandatreferenz { get; set; }
        public bool? Auslandschadenschutz { get; set; }
        public double? AuslandschadenschutzBetrag { get; set; }
        public bool? PrivatZusatz { get; set; }
        public int? Nutzerkreis { get; set; }
        public int? FahrleistungPa { get; set; }
        public DateTime? WechselDatum { get; set; }
        public int? IdVorversicherung { get; set; }
    }

    /// <summary>
    /// Versicherungsart
    /// </summary>
    public class Versicherungsart
    {
        /// <summary>
        /// Exposes Count, not Id, so EF Core's naming convention finds no key here.
        /// </summary>
        public int Count { get; set; }
        public string? Bezeichnung { get; set; }
    }

    /// <summary>
    /// Vignettentypen
    /// </summary>
    public class Vignette
    {
        public int Id { get; set; }
        public string? Bezeichnung { get; set; }
        /// <summary>
        /// CountryId is a non-nullable int of the same type as WebResCountry.Id. An unset value is
        /// 0 rather than null.
        /// </summary>
        public int CountryId { get; set; }
    }

    /// <summary>
    /// Betriebstankstellen
    /// </summary>
    public class VwBetriebstankstellen
    {
        public int Id { get; set; }
        public string? BtNr { get; set; }
        public int? IdLieferant { get; set; }
        public string? Hinweis { get; set; }
        public DateTime? AngelegtAm { get; set; }
        public DateTime? GeaendertAm { get; set; }
        public int? BtAdresse { get; set; }
        /// <summary>
        /// MaxLtr, WarnungMin and AktLtr are independent double? values. Any comparison, such as
        /// AktLtr below WarnungMin, must first handle null, because a lifted comparison with null
        /// yields false.
        /// </summary>
        public double? MaxLtr { get; set; }
        public double? WarnungMin { get; set; }
        public double? AktLtr { get; set; }
        public string? Tanksorte { get; set; }
    }

    /// <summary>
    /// Warensorte
    /// </summary>
    public class Warensorte
    {
        public int Id { get; set; }
        public string? WsSchluessel { get; set; }
        public string? Bezeichnung { get; set; }
        public int? HerstellerId { get; set; }
        public bool? Tankbeleg { get; set; }
    }

    /// <summary>
    /// Lookup-Tabelle Länder
    /// </summary>
    public class WebResCountry
    {
        public int Id { get; set; }
        public string? Name { get; set; }
        public string? Code { get; set; }
        /// <summary>
        /// Initialized to an empty List, so items can be added to a new instance straight away,
        /// unlike the uninitialized collections on Vergkatalog and Weiterbildung.
        /// </summary>
        public virtual ICollection<FuhrparkVignette> FuhrparkVignettes { get; set; } = new List<FuhrparkVignette>();
    }

    /// <summary>
    /// Webressource Zuordnung zur WebresKat
    /// </summary>
    public class Webresdef
    {
        public int Id { get; set; }
        public int? IdMailvorlage { get; set; }
    }

    /// <summary>
    /// Weiterbildungsarten
    /// </summary>
    public class Weiterbildung
    {
        public int Id { get; set; }
        public string? Bezeichnung { get; set; }
        public string? Hinweis { get; set; }
        /// <summary>
        /// Virtual and not initialized, so this is null on a new instance until set or loaded.
        /// </summary>
        public virtual ICollection<FahrerWeiterbildung> FahrerWeiterbildungs { get; set; }
    }

    /// <summary>
    /// Hilfstabelle für Services
    /// </summary>
    public class Zaehler
    {
        public int Id { get; set; }
        public string? Bezeichnung { get; set; }
        /// <summary>
        /// Sperre, SperreAm and SperreDurch are set independently, and the class itself does no
        /// locking. LaufendeNummer is a string, so any numeric increment requires parsing and
        /// formatting back.
        /// </summary>
        public bool? Sperre { get; set; }
        public DateTime? SperreAm { get; set; }
        public string? SperreDurch { get; set; }
        public string? LaufendeNummer { get; set; }
        public DateTime? GeaendertAm { get; set; }
        /// <summary>
        /// GeaendertDurch and SperreDurch are strings here, whereas most other classes store
        /// AngelegtDurch and GeaendertDurch as int?.
        /// </summary>
        public string? GeaendertDurch { get; set; }
    }

    /// <summary>
    /// Zahlungen
    /// </summary>
    public class Zahlungen
    {
        /// <summary>
        /// Exposes Count, not Id, so EF Core's naming convention finds no key here.
        /// </summary>
        public int Count { get; set; }
        public string? Bezeichnung { get; set; }
    }

    /// <summary>
    /// Zusatztermine
    /// </summary>
    public class Zusatztermine
    {
        public int Id { get; set; }
        /// <summary>
        /// Typ, IdKfz and IdMeldungen are non-nullable, so an unset value is stored as 0.
        /// </summary>
        public int Typ { get; set; }
        public int IdKfz { get; set; }
        public int IdMeldungen { get; set; }
        /// <summary>
        /// MeldenAmDate and MeldenAmKm are both nullable, so a row may carry a date, a kilometre
        /// value, both or neither. Nothing in the class requires one of them.
        /// </summary>
        public DateTime? MeldenAmDate { get; set; }
        public int? MeldenAmKm { get; set; }
        public DateTime? AngelegtAm { get; set; }
        public int? AngelegtDurch { get; set; }
        public string? Hinweis { get; set; }
        /// <summary>
        /// Erledigt, ErledigtAm and ErledigtDurch are separate nullable values. A true flag does
        /// not guarantee that the date or user is filled.
        /// </summary>
        public bool? Erledigt { get; set; }
        public DateTime? ErledigtAm { get; set; }
        public int? ErledigtDurch { get; set; }
    }
}
