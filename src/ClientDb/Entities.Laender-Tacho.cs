/*
 * Declares Entity Framework Core entity classes: plain auto-properties that EF Core maps column by
 * column, with no logic of their own. Nullable value types and string? properties become optional
 * columns. Non-nullable ones, including strings initialised with null!, are treated as required.
 * Most classes get their key from a property named Id through EF Core's naming convention, and a
 * few use [Key] on a differently named property. Leasing, Schaeden, Strafmandate, Pool, Standort
 * and SchaedenMelder also carry navigation properties to other entities, and every class is
 * partial, so other declarations of the same class can add members.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using Microsoft.EntityFrameworkCore;

namespace ClientDb;

public partial class Laender
{
    /// <summary>
    /// Holds fleet-manager contact fields (Fl prefix), mail server fields (Mail prefix) and four
    /// tax rates in one row. KeyLaender is a separate nullable number that nothing in this class
    /// ties to Id.
    /// </summary>
    public int Id { get; set; }

    public int? KeyLaender { get; set; }

    public string? Fuhrparkleiter { get; set; }

    public string? FlTelefon { get; set; }

    public string? FlTelefax { get; set; }

    public string? FlNotfallhandy { get; set; }

    public string? FlEmail { get; set; }

    public string? FlMemo { get; set; }

    public DateTime? Geaendert { get; set; }

    public int? UserId { get; set; }

    public string? MailSmtpServer { get; set; }

    public string? MailPopServer { get; set; }

    public string? MailPostfachname { get; set; }

    public string? MailPostfachkennwort { get; set; }

    public int? MailKomprimierung { get; set; }

    public string? MailAbsenderDefault { get; set; }

    /// <summary>
    /// The four rates are double, so a value such as 19.0 or 0.19 is held in binary floating point,
    /// and nothing here fixes whether a rate is a percentage or a fraction.
    /// </summary>
    public double? Steuersatz1 { get; set; }

    public double? Steuersatz2 { get; set; }

    public double? Steuersatz3 { get; set; }

    public double? Steuersatz4 { get; set; }
}

public partial class Leasing
{
    /// <summary>
    /// Money amounts in this class use decimal, while Rabatt and LeasFaktor use double. Decimal
    /// keeps base-10 values exact, so 0.1m + 0.2m equals 0.3m, whereas the same sum in double does
    /// not.
    /// </summary>
    public int Id { get; set; }

    public int? IdFuhrpark { get; set; }

    public int? IdAdressen { get; set; }

    public int? VertrTyp { get; set; }

    public string? VertrNr { get; set; }

    public DateTime? VertrStart { get; set; }

    public DateTime? VertrEnde { get; set; }

    public DateTime? Abgabetag { get; set; }

    /// <summary>
    /// A short holds at most 32767, far above any month count; LaufJahr and LaufKmSumme are int.
    /// </summary>
    public short? LaufMonate { get; set; }

    public int? LaufJahr { get; set; }

    public int? LaufKmSumme { get; set; }

    public DateTime? Auslieferung { get; set; }

    public decimal? VertrBetrag { get; set; }

    public double? Rabatt { get; set; }

    public decimal? FzListenpreis { get; set; }

    public decimal? FzGrundgpreis { get; set; }

    public decimal? FzWunschausstattung { get; set; }

    public decimal? FzGesamtPreis { get; set; }

    public decimal? FzAnzahlung { get; set; }

    public decimal? FzKostUeberfuehrung { get; set; }

    public decimal? FzKostZulassung { get; set; }

    public decimal? FzVertrKmPlus { get; set; }

    public decimal? FzVertrKmMinus { get; set; }

    public int? FzVertrKmMax { get; set; }

    public decimal? FzRestwert { get; set; }

    public decimal? MaEigenanteilMonat { get; set; }

    /// <summary>
    /// A bool? has three states, so null here is distinct from false, and a caller must decide how
    /// to treat it.
    /// </summary>
    public bool? MeEigenanteilAbziehen { get; set; }

    public string? VertrMemo { get; set; }

    public DateTime? Angelegt { get; set; }

    public DateTime? Geaendert { get; set; }

    public string? Historie { get; set; }

    public short? Vertragsform { get; set; }

    public bool? RueckverguetungBegrenzt { get; set; }

    public int? MaxRueckKm { get; set; }

    public string? LeasKunum { get; set; }

    public double? LeasFaktor { get; set; }

    public DateTime? SpaetestensKuendigen { get; set; }

    public string? Hinweise { get; set; }

    public int? MonateKuendigen { get; set; }

    /// <summary>
    /// Navigation to the vehicle. It is virtual, so EF Core lazy-loading proxies, when enabled, can
    /// override it; otherwise it stays null until loaded by Include or explicit loading.
    /// </summary>
    public virtual Kfz? Kfz { get; set; }
}

public partial class LeasingDokumente
{
    /// <summary>
    /// Join row pairing one Leasing id with one document id. Both sides are nullable and Id is the
    /// key, so nothing in this class stops the same pair from appearing in more than one row.
    /// </summary>
    public int? IdLeasing { get; set; }

    public int? IdDokumente { get; set; }

    public int Id { get; set; }
}

public partial class LmMeldung
{
    public int Id { get; set; }

    public short? Typ { get; set; }

    public int? KalenderId { get; set; }

    public string? Personalnr { get; set; }

    public string? Ausweisnr { get; set; }

    public DateTime? Zeitpunk { get; set; }

    public string? Transponderid { get; set; }

    /// <summary>
    /// Mileage is stored as text, unlike the int km fields elsewhere, so reading it as a number
    /// needs parsing, and nothing here rejects a non-numeric value.
    /// </summary>
    public string? KmStand { get; set; }

    public string? Zusatzinfo { get; set; }

    public bool? Verbucht { get; set; }

    public int? SvrWorked { get; set; }

    public string? Meldetext { get; set; }

    public bool? Fahruntuechtig { get; set; }

    public DateTime? LetzteVerarbeitungAm { get; set; }

    public short? Schaden { get; set; }

    public int? AdhocTerminId { get; set; }
}

public partial class LmMessage
{
    /// <summary>
    /// Shares Personalnr, Transponderid and Meldetext with LmMeldung, but this class has no
    /// navigation or key linking the two.
    /// </summary>
    public int Id { get; set; }

    public DateTime? Angelegt { get; set; }

    public string? Personalnr { get; set; }

    public string? Transponderid { get; set; }

    public string? Meldetext { get; set; }

    public bool? LmVerbucht { get; set; }

    public DateTime? LmDatum { get; set; }
}

public partial class Marken
{
    /// <summary>
    /// [Key] is needed because Count is neither Id nor MarkenId, so EF Core's naming convention
    /// would not pick it as the key.
    /// </summary>
    [Key]
    public int Count { get; set; }

    public string? Bezeichnung { get; set; }
}

public partial class Mautkarten
{
    [Key]
    public int Id { get; set; }

    public int? CountryId { get; set; }

    public string? Name { get; set; }

    /// <summary>
    /// DateOnly holds a calendar day with no time part, unlike the DateTime AngelegtAm. Nothing
    /// here checks that From comes before To.
    /// </summary>
    public DateOnly? From { get; set; }

    public DateOnly? To { get; set; }

    public DateTime? AngelegtAm { get; set; }

    public int? AngelegtDurch { get; set; }

    public string? Artikelnr { get; set; }

    public decimal? Kosten { get; set; }
}

public partial class Meldungen
{
    public int Id { get; set; }

    public string? Meldung { get; set; }

    public DateTime? AngelegtAm { get; set; }

    public int? AngelegtDurch { get; set; }

    /// <summary>
    /// Non-nullable int, so an instance whose Typ was never set is saved as 0, not as null.
    /// </summary>
    public int Typ { get; set; }
}

public partial class Modelle
{
    /// <summary>
    /// [Key] is needed for the same reason as on Marken: Count does not match the Id or ModelleId
    /// convention.
    /// </summary>
    [Key]
    public int Count { get; set; }

    public string? Bezeichnung { get; set; }

    public int? MaxKmPrivat { get; set; }

    public double? Monkostpausch { get; set; }

    public short? ZuzUeberMaxJeKm { get; set; }
}

public partial class Mwst
{
    public int Id { get; set; }

    /// <summary>
    /// Both bounds are nullable, and nothing here orders them or stops two rows for the same IdLand
    /// from overlapping.
    /// </summary>
    public DateTime? GueltigVon { get; set; }

    public DateTime? GueltigBis { get; set; }

    public string? Vermerk { get; set; }

    /// <summary>
    /// A string, unlike the int ids in other classes, so matching it against a numeric id needs a
    /// conversion.
    /// </summary>
    public string? IdLand { get; set; }

    public double? MwstSatz { get; set; }

    public DateTime? Geaendert { get; set; }
}

public partial class Option
{
    public int OptionsId { get; set; }

    public DateTime? SaveDateTime { get; set; }

    /// <summary>
    /// XML held as one string; nothing in this class parses or validates it.
    /// </summary>
    public string? Xmldata { get; set; }
}

public partial class Plz
{
    public int Id { get; set; }

    /// <summary>
    /// Stored as int, so leading zeros are lost: a value written as 0123 comes back as 123.
    /// </summary>
    public int? Plz1 { get; set; }

    public string? Land { get; set; }

    public string? Ortname { get; set; }
}

public partial class Pool
{
    [Key]
    public int Id { get; set; }

    public string? Bezeichnung { get; set; }

    public DateTime? Angelegt { get; set; }

    public bool? DispoOpen { get; set; }

    /// <summary>
    /// Has no initializer, so on a newly constructed Pool the collection is null, and calling Add
    /// on it throws until it is assigned or loaded by EF Core.
    /// </summary>
    public virtual ICollection<Fuhrpark> Fuhrparks { get; set; }
}

public partial class Projekte
{
    [Key]
    public int Id { get; set; }

    public string? Name { get; set; }

    public string? Beschreibung { get; set; }

    public DateTime? AngelegtAm { get; set; }

    public int? AngelegtDurch { get; set; }

    public DateTime? GeaendertAm { get; set; }

    public int? GeaendertDurch { get; set; }
}

public partial class Protokolle
{
    public int Id { get; set; }

    /// <summary>
    /// Non-nullable DateTime, so if it is never set it holds DateTime.MinValue rather than null.
    /// </summary>
    public DateTime Zeitpunkt { get; set; }

    public int Typ { get; set; }

    public int Taetigkeit { get; set; }

    public int User { get; set; }

    /// <summary>
    /// The null! initializer only silences the nullable warning. The value is still null at
    /// runtime, so a new instance needs Vorgang set before saving, because EF Core treats a
    /// non-nullable string as required.
    /// </summary>
    public string Vorgang { get; set; } = null!;

    public int? Status { get; set; }
}

public partial class Reifen
{
    public int Id { get; set; }

    public int? FuhrparkId { get; set; }

    public double? DruckV { get; set; }

    public double? DruckH { get; set; }

    public double? WMinimumProfiltiefe { get; set; }

    public double? SMinimumProfiltiefe { get; set; }

    public double? GMinimumProfiltiefe { get; set; }
}

public partial class Reifenhistorie
{
    public int Id { get; set; }

    public int? ReifenId { get; set; }

    /// <summary>
    /// A byte? limits values to 0 through 255, or null.
    /// </summary>
    public byte? Aktion { get; set; }

    public string? Beschreibung { get; set; }

    public int? Kmstand { get; set; }

    public DateTime? Datum { get; set; }

    public double? Profiltiefe { get; set; }
}

public partial class Reifenprofile
{
    public int Id { get; set; }

    /// <summary>
    /// KfzId and AnwenderId are non-nullable ints, so an unset value is saved as 0.
    /// </summary>
    public int KfzId { get; set; }

    public DateTime Datum { get; set; }

    public int? KmStand { get; set; }

    public int AnwenderId { get; set; }

    /// <summary>
    /// The four pressure values are separate double? fields, so any one of them can be null while
    /// the others hold readings.
    /// </summary>
    public double? PVl { get; set; }

    public double? PVr { get; set; }

    public double? PHl { get; set; }

    public double? PHr { get; set; }

    public string? Hinweis { get; set; }

    public bool? Neubreifung { get; set; }

    public bool? His { get; set; }

    public byte? RTyp { get; set; }

    public DateTime? Angelegt { get; set; }

    public DateTime? Geaendert { get; set; }

    public int? GeaendertDurch { get; set; }

    public int? Laufleistung { get; set; }
}

public partial class Reifensaetze
{
    public int Id { get; set; }

    /// <summary>
    /// A string here, whereas Reifenprofile.KfzId is int, so relating rows of the two classes needs
    /// a conversion.
    /// </summary>
    public string KfzId { get; set; } = null!;

    public string? Bezeichnung { get; set; }
}

public partial class Reifentypen
{
    [Key]
    public int Id { get; set; }

    public string? Bezeichnung { get; set; }
}

public partial class Reisekosten
{
    /// <summary>
    /// Holds stored values only. GesamtBetrag is not computed from ProKm or the km fields, so a row
    /// with ProKm 0.30 and 100 km keeps whatever total the caller set, not 30.00, and KmStart and
    /// KmEnde do not fill KmPrivat or KmDienst.
    /// </summary>
    public int Id { get; set; }

    public int? IdFahrer { get; set; }

    public int? IdFuhrpark { get; set; }

    public DateTime? Datum { get; set; }

    public double? Dauer { get; set; }

    public double? KmPrivat { get; set; }

    public double? KmDienst { get; set; }

    public DateTime? Angelegt { get; set; }

    public DateTime? Geaendert { get; set; }

    public int? KmStart { get; set; }

    public int? KmEnde { get; set; }

    public int? IdUserImport { get; set; }

    public bool? Import { get; set; }

    public decimal? ProKm { get; set; }

    public decimal? GesamtBetrag { get; set; }

    public string? Hinweise { get; set; }

    /// <summary>
    /// C# allows the non-ASCII letter in this identifier, and by convention EF Core uses the
    /// property name as the column name.
    /// </summary>
    public decimal? ÜbernPauschale { get; set; }

    public decimal? Verpflegung { get; set; }

    public string? Reiseziel { get; set; }
}

public partial class Reisezwecke
{
    /// <summary>
    /// Like Pool, the key carries an explicit [Key] even though Id already matches the naming
    /// convention.
    /// </summary>
    [Key]
    public int Id { get; set; }

    public string? Bezeichnung { get; set; }

    public DateTime? AngelegtAm { get; set; }

    public int? AngelegtDurch { get; set; }
}

public partial class Report
{
    public int Id { get; set; }

    public int Typ { get; set; }

    public int User { get; set; }

    /// <summary>
    /// Uberschrift, Nachricht and IFahrerMail use null! and count as required, so they must be set
    /// before saving.
    /// </summary>
    public string Uberschrift { get; set; } = null!;

    public string Nachricht { get; set; } = null!;

    /// <summary>
    /// Held as int, not DateTime; this class does no conversion between the number and a date.
    /// </summary>
    public int SerialDate { get; set; }

    public int? IdFahrer { get; set; }

    public int? IdFahrzeug { get; set; }

    public string? IFahrer { get; set; }

    public string? IFahrzeug { get; set; }

    public string? Infos { get; set; }

    /// <summary>
    /// Non-nullable bool, so an unset value is saved as false.
    /// </summary>
    public bool Titel { get; set; }

    public string IFahrerMail { get; set; } = null!;

    public int Status { get; set; }
}

public partial class Schadstoffklassen
{
    public int Id { get; set; }

    public short? Nr { get; set; }

    public string? Bezeichnung { get; set; }

    public string? Beschreibung { get; set; }
}

public partial class Schaeden
{
    /// <summary>
    /// One wide damage row. It holds workshop fields (W prefix), Cc flags, insurance fields (Vs
    /// prefix), repair release fields and export ids. Almost all are nullable, so a partly filled
    /// record is valid at this level.
    /// </summary>
    public int Id { get; set; }

    public int? IdFuhrpark { get; set; }

    public int? IdFahrer { get; set; }

    public DateTime? SDatum { get; set; }

    public string? Kurztext { get; set; }

    public int? Kmstand { get; set; }

    public DateTime? MDatum { get; set; }

    /// <summary>
    /// Cost amounts here are double, unlike the decimal amounts in Leasing and Strafmandate, so
    /// sums can carry binary rounding error.
    /// </summary>
    public double? KostenSumme { get; set; }

    public double? KostenEigenanteil { get; set; }

    public DateTime? Kostenausgleich { get; set; }

    public bool? Fremdverschulden { get; set; }

    public bool? Erledigt { get; set; }

    public string? Hinweise { get; set; }

    public DateTime? Angelegt { get; set; }

    public DateTime? Geaendert { get; set; }

    public string? Protokoll { get; set; }

    public int? IdBenutzer { get; set; }

    public bool? Behoben { get; set; }

    public string? Restschaden { get; set; }

    public bool? Unfall { get; set; }

    public bool? OpenRep { get; set; }

    public string? Auftrnr { get; set; }

    public DateTime? SchadMeldezeit { get; set; }

    public string? Schadensmeldenummer { get; set; }

    public bool? WUvv { get; set; }

    public bool? WWartung { get; set; }

    public bool? WTuevAuSp { get; set; }

    public string? WBemerkung { get; set; }

    public string? WMonteurname { get; set; }

    /// <summary>
    /// Each workshop event keeps its date and its time in two separate DateTime? fields. Nothing in
    /// this class combines them, so a full timestamp exists only where a caller joins the pair.
    /// </summary>
    public DateTime? WEingangDate { get; set; }

    public DateTime? WEingangTime { get; set; }

    public DateTime? WAusgangDate { get; set; }

    public DateTime? WAusgangTime { get; set; }

    public DateTime? WGeplantFertigDate { get; set; }

    public DateTime? WGeplantFertigTime { get; set; }

    public bool? WAuftrAbgeschlossen { get; set; }

    public bool? WCcinout { get; set; }

    public double? Ausfallzeit { get; set; }

    public int? KeyKalender { get; set; }

    public bool? Vorfindeschaden { get; set; }

    public string? StandortAusfall { get; set; }

    public DateTime? GewaehrleistungBis { get; set; }

    public bool? CcWHofAusgang { get; set; }

    public bool? CcWBuehne { get; set; }

    public bool? CcFdStatInwerkst { get; set; }

    public bool? CcInaktiv { get; set; }

    public DateTime? CcInaktivSeit { get; set; }

    public DateTime? CcInaktivBis { get; set; }

    public string? CcHistorie { get; set; }

    public int? IdAdresse { get; set; }

    public bool? Eigenverschulden { get; set; }

    public bool? NeuZugangUnfallschaden { get; set; }

    public bool? WauftragExtern { get; set; }

    public int? BhStand { get; set; }

    public int? Bh2Stand { get; set; }

    public int? StartsStand { get; set; }

    public double? Vorsteuer { get; set; }

    public int? IdMelder { get; set; }

    public bool? MelderTel { get; set; }

    public string? Prioritaet { get; set; }

    public string? Schluessel { get; set; }

    public bool? Released { get; set; }

    public int? ReleasedBy { get; set; }

    public int? IdVersicherung { get; set; }

    public string? VsSchadennummer { get; set; }

    public string? VsNotiz { get; set; }

    public double? VsDiffFehlbetrag { get; set; }

    public double? AusgleichVersicherung { get; set; }

    public DateTime? RepFreigabeAm { get; set; }

    public int? RepFreigabeDurch { get; set; }

    public bool? RepFreigabe { get; set; }

    public string? RepFreigabeHinweise { get; set; }

    public int? ExportHelpId { get; set; }

    public int? ExportBelegId { get; set; }

    public int? ImportNewBelegId { get; set; }

    public int? IdProjekt { get; set; }

    /// <summary>
    /// This navigation and SchaedenMelder.Schaedens are the two ends of one relationship. EF Core
    /// pairs them by convention because each type has exactly one navigation to the other.
    /// </summary>
    public virtual SchaedenMelder? IdMelderNavigation { get; set; }

    /// <summary>
    /// Fahrer, Kfz and Fuhrpark are virtual navigations that stay null until loaded, or until a
    /// lazy-loading proxy fills them when one is in use.
    /// </summary>
    public virtual Fahrer? Fahrer { get; set; }

    public virtual Kfz? Kfz { get; set; }

    public virtual Fuhrpark? Fuhrpark { get; set; }
}

public partial class SchaedenAdressen
{
    /// <summary>
    /// Join row between a Schaeden id and an address id. Both are nullable, and nothing here
    /// prevents duplicate pairs.
    /// </summary>
    public int? IdSchaeden { get; set; }

    public int? IdAdressen { get; set; }

    public int Id { get; set; }
}

public partial class SchaedenMelder
{
    [Key]
    public int Id { get; set; }

    public string? Name { get; set; }

    /// <summary>
    /// Starts as an empty List, so Add works on a new SchaedenMelder before any load. EF Core adds
    /// to this same collection the Schaeden rows whose IdMelderNavigation points here.
    /// </summary>
    public virtual ICollection<Schaeden> Schaedens { get; set; } = new List<Schaeden>();
}

public partial class Schedule
{
    public int Scheduleid { get; set; }

    public string Name { get; set; } = null!;

    public string? CustomPropertiesXmldata { get; set; }

    /// <summary>
    /// Held as a string, not a DateTime, so any text is accepted.
    /// </summary>
    public string? Midified { get; set; }
}

public partial class SchemaMigration
{
    /// <summary>
    /// MigrationStep and MigrationDate are non-nullable, so an unset instance carries 0 and
    /// DateTime.MinValue, and Version and Workstation must be set before saving.
    /// </summary>
    public int MigrationStep { get; set; }

    public DateTime MigrationDate { get; set; }

    public string Version { get; set; } = null!;

    public string Workstation { get; set; } = null!;
}

public partial class Serientermine
{
    /// <summary>
    /// Recurrence settings held as raw ints. UseEnd and IsEveryWeekDay are int? rather than bool?,
    /// and DayMask is an int whose bit meanings this class does not define.
    /// </summary>
    public int RecurrencePattern { get; set; }

    public DateTime? PatternStartdate { get; set; }

    public DateTime? PatternEndDate { get; set; }

    public DateTime? StartDateTime { get; set; }

    public int? Duration { get; set; }

    public int? EndAfterOccurrence { get; set; }

    public int? UseEnd { get; set; }

    public int? Rtype { get; set; }

    public int? Occurrence { get; set; }

    public int? DayofWeek { get; set; }

    public int? DayofMonth { get; set; }

    public int? MonthofYear { get; set; }

    public int? IsEveryWeekDay { get; set; }

    public int? DayOccurrence { get; set; }

    public int? DayMask { get; set; }

    public int? MasterEventId { get; set; }

    public string? CostumProperties { get; set; }
}

public partial class Serverice
{
    /// <summary>
    /// Cpu is a required string, Status is limited to a byte, and LastError holds free text.
    /// </summary>
    public int Id { get; set; }

    public string Cpu { get; set; } = null!;

    public int? Skey { get; set; }

    public byte? Status { get; set; }

    public DateTime? LastStart { get; set; }

    public DateTime? LastOk { get; set; }

    public double? DauerMin { get; set; }

    public string? LastError { get; set; }
}

public partial class Setting
{
    public int Id { get; set; }

    public int Typ { get; set; }

    public string Bezeichnung { get; set; } = null!;

    public string? BeschreibungT { get; set; }

    public int Kat { get; set; }
}

public partial class Sf
{
    /// <summary>
    /// Apart from Id and IdNr, every field here is a nullable string, so values such as
    /// PkwHaftpflicht are stored as text, not as numbers.
    /// </summary>
    public int Id { get; set; }

    public int? IdNr { get; set; }

    public string? Klasse { get; set; }

    public string? Bezeichnung { get; set; }

    public string? PkwHaftpflicht { get; set; }

    public string? PkwVollkasko { get; set; }

    public string? AndereHaftpflicht { get; set; }

    public string? AndereVollkasko { get; set; }

    public string? Land { get; set; }
}

public partial class Sm
{
    /// <summary>
    /// Start date and start time are split across StartDatum and StartUhrzeit. Status and Versuche
    /// are short, so each is capped at 32767.
    /// </summary>
    public int Id { get; set; }

    public DateTime? Erstellt { get; set; }

    public int? User { get; set; }

    public string? Smsnr { get; set; }

    public DateTime? StartDatum { get; set; }

    public DateTime? StartUhrzeit { get; set; }

    public short? Status { get; set; }

    public short? Versuche { get; set; }

    public string? Text { get; set; }

    public DateTime? LetzteAktion { get; set; }

    public string? LetzteRückmeldung { get; set; }

    public double? Preis { get; set; }

    public bool? Ereldigt { get; set; }

    public bool? Fplan { get; set; }

    public DateTime? FplanDate { get; set; }
}

public partial class SqlDirect
{
    /// <summary>
    /// The key is a non-nullable Guid. LastRun is required, while LastSuccessRun and its
    /// affected-row count are nullable, so a row can record a run that has no recorded success.
    /// </summary>
    public Guid Id { get; set; }

    public string Name { get; set; } = null!;

    public string RunMode { get; set; } = null!;

    public string Workstation { get; set; } = null!;

    public DateTime LastRun { get; set; }

    public DateTime? LastSuccessRun { get; set; }

    public int? LastSuccessRunAffectedRows { get; set; }

    public string? Exception { get; set; }
}

public partial class Standort
{
    [Key]
    public int Id { get; set; }

    public string? Bezeichnung { get; set; }

    public DateTime? Angelegt { get; set; }

    public string? KeyLand { get; set; }

    /// <summary>
    /// Has no initializer, just like Pool.Fuhrparks, so it is null on a new Standort until assigned
    /// or loaded.
    /// </summary>
    public virtual ICollection<Fahrer> Fahrers { get; set; }
}

public partial class Startorte
{
    public int Id { get; set; }

    public string? Bezeichnung { get; set; }

    public DateTime? AngelegtAm { get; set; }

    public int? AngelegtDurch { get; set; }
}

public partial class Status
{
    /// <summary>
    /// Bezeichnung is required through null!, while Wert and Produktiv may be null.
    /// </summary>
    public int Id { get; set; }

    public string Bezeichnung { get; set; } = null!;

    public short? Wert { get; set; }

    public bool? Produktiv { get; set; }
}

public partial class Strafmandate
{
    public int Id { get; set; }

    public int? IdFuhrpark { get; set; }

    public int? IdFahrer { get; set; }

    public DateTime? Eingang { get; set; }

    public DateTime? Antwort { get; set; }

    public int? IdAdresse { get; set; }

    public int? IdVergkatalog { get; set; }

    public decimal? Busgeld { get; set; }

    public short? Punkte { get; set; }

    public string? Aktenzeichen { get; set; }

    public DateTime? Angelegt { get; set; }

    public int? AngelegtVon { get; set; }

    public DateTime? Geaendert { get; set; }

    public int? GeaendertDurch { get; set; }

    public bool? Erledigt { get; set; }

    /// <summary>
    /// Historie and Vermerk are non-nullable strings initialised with null!, so each new instance
    /// needs both set before saving.
    /// </summary>
    public string Historie { get; set; } = null!;

    public string Vermerk { get; set; } = null!;

    public bool? Fahrverbot { get; set; }

    /// <summary>
    /// Nothing here derives FahrverbotBis from FahrverbotVon and FahrverbotWochen. A start plus 2
    /// weeks gives an end 14 days later only if a caller computes and stores it.
    /// </summary>
    public int? FahrverbotWochen { get; set; }

    public DateTime? FahrverbotVon { get; set; }

    public DateTime? FahrverbotBis { get; set; }

    public virtual Fuhrpark? Fuhrpark { get; set; }

    /// <summary>
    /// Adressen and Vergkatalog are not virtual, unlike Fuhrpark, so a lazy-loading proxy cannot
    /// override them. They stay null until Include or explicit loading fills them.
    /// </summary>
    public Adressen? Adressen { get; set; }

    public Vergkatalog? Vergkatalog { get; set; }
}

public partial class StromMix
{
    /// <summary>
    /// [Key] is needed because Count is neither Id nor StromMixId.
    /// </summary>
    [Key]
    public int Count { get; set; }

    public string? Bezeichnung { get; set; }

    public bool? Green { get; set; }

    public double? Wert { get; set; }

    public DateTime? AngelegtAm { get; set; }

    public DateTime? GeaendertAm { get; set; }

    public int? GeaendertDurch { get; set; }

    public double? GrCo2Kwh { get; set; }
}

public partial class SysEinstellungen
{
    public int Id { get; set; }

    /// <summary>
    /// All eleven non-nullable strings here use null!, so a new instance holds null in each of them
    /// until it is assigned, and EF Core still treats them as required.
    /// </summary>
    public string Keyword { get; set; } = null!;

    public string Modulbereich { get; set; } = null!;

    public string Sektion { get; set; } = null!;

    public string Key { get; set; } = null!;

    public int? Gruppe { get; set; }

    public string Wert { get; set; } = null!;

    public string Bereichstext { get; set; } = null!;

    public string Gruppentext { get; set; } = null!;

    public string Feldtext { get; set; } = null!;

    public string Tooltiptext { get; set; } = null!;

    public DateTime? GeaendertAm { get; set; }

    public int? GeaendertVon { get; set; }

    public string Historie { get; set; } = null!;

    /// <summary>
    /// A string, like Wert, so both hold text, and nothing in this class decides which of the two a
    /// given setting uses.
    /// </summary>
    public string Bigwert { get; set; } = null!;
}

public partial class Tacho
{
    /// <summary>
    /// Small row with a key, a text label and LastChange. Nothing in this class sets LastChange, so
    /// it changes only when a caller assigns it.
    /// </summary>
    public int Id { get; set; }

    public string? Bezeichnung { get; set; }

    public DateTime? LastChange { get; set; }
}
