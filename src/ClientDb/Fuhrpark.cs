/*
 * Models one vehicle record as a flat set of mostly nullable scalar properties, with virtual
 * navigation properties to Kfz, Standort and Pool and collections of related rows such as
 * FuhrparkVignettes and CioVehicles. Nearly every value is optional, so code reading it has to
 * handle null instead of relying on defaults. Two [NotMapped] members are computed in memory from
 * related data: WebResVignette from FuhrparkVignettes and their Country, and IdMarken from Kfz.
 * Both reflect only what was loaded or assigned with the entity, so those relations must be
 * populated before either is read.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations.Schema;
using System.Linq;

namespace ClientDb;

public class Fuhrpark
{
    /// <summary>
    /// The only non-nullable scalar in the class, so a new instance holds 0 here until it is set;
    /// FuhrparkVignette.PkwNr with its PkwNrNavigation refers back to a Fuhrpark.
    /// </summary>
    public int Pkwnr { get; set; }

    public string? Knummer { get; set; }

    /// <summary>
    /// Like every bool? in this class it has three states, so a filter on false does not match rows
    /// where the value is null.
    /// </summary>
    public bool? Kat { get; set; }

    public string? Fgestell { get; set; }

    public string? AhTele { get; set; }

    public string? AhApart { get; set; }

    public int? Anzkeys { get; set; }

    public string? Keynr { get; set; }

    /// <summary>
    /// The date properties are DateTime? and can carry a time of day, so compare their .Date when
    /// only the day matters.
    /// </summary>
    public DateTime? Nitermin { get; set; }

    public DateTime? Tüv { get; set; }

    public DateTime? Asu { get; set; }

    public int? Versorg { get; set; }

    public int? Baujahr { get; set; }

    public DateTime? Kaufdatum { get; set; }

    /// <summary>
    /// Held as double next to the decimal KaufbetragEur; nothing in this class converts between the
    /// two, so writing one leaves the other unchanged.
    /// </summary>
    public double? Kaufbetrag { get; set; }
    public decimal? KaufbetragEur { get; set; }


    /// <summary>
    /// A string, while FinanziertEur holds a decimal; the class never parses one into the other.
    /// </summary>
    public string? Finanziert { get; set; }
    public decimal? FinanziertEur { get; set; }

    /// <summary>
    /// Text here, whereas HsnTsn.Hubraum is an int?, so copying a value between the two needs
    /// parsing or formatting.
    /// </summary>
    public string? Hubraum { get; set; }

    public string? Kostenstelle { get; set; }

    public DateTime? Erstzulassung { get; set; }

    public string? Fahrer { get; set; }

    public string? Tacho { get; set; }

    public string? Bemerkungen { get; set; }

    public string? HöchstKmh { get; set; }

    public string? Leergewicht { get; set; }

    public string? ZulGesGewicht { get; set; }

    public string? ReifenTyp { get; set; }

    public int? AnzAchsen { get; set; }

    public int? GetrAchsen { get; set; }

    public string? ReifengrV { get; set; }

    public string? ReifengrM { get; set; }

    public string? ReifengrH { get; set; }

    public bool? Anhänger { get; set; }

    public string? AnhängerLast { get; set; }

    public string? Länge { get; set; }

    public string? Breite { get; set; }

    public string? Höhe { get; set; }

    public string? NutzAufliegerLast { get; set; }

    public DateTime? LetzteInspektion { get; set; }

    public string? SpeditionVers { get; set; }

    public bool? Feuerlösch { get; set; }

    public bool? Verbandkast { get; set; }

    public bool? TankkAral { get; set; }

    public bool? TankkDkv { get; set; }

    public bool? TankkSec { get; set; }

    public bool? AutobVignette { get; set; }

    public string? NnBehSchaeden { get; set; }

    public string? ZtBehSchaeden { get; set; }

    /// <summary>
    /// A string, unlike the int? HsnTsn.LeistungKw, so numeric comparisons need parsing first.
    /// </summary>
    public string? LeistungKw { get; set; }

    /// <summary>
    /// Stored as float, so code that needs a whole number has to round or cast it.
    /// </summary>
    public float? Sitzplaetze { get; set; }

    public int? AnhängerlastMb { get; set; }

    public float? Standgeräusch { get; set; }

    public float? Fahrgeräusch { get; set; }

    public string? Farbe { get; set; }

    public bool? Leasing { get; set; }

    public DateTime? LeasingStart { get; set; }

    public DateTime? LeasingEnde { get; set; }

    public DateTime? LeasingAuslieferung { get; set; }

    public decimal? LeasingFahrzeugpreis { get; set; }

    public decimal? LeasingWertWunschausstattung { get; set; }

    public decimal? LeasingGesamtpreis { get; set; }

    public int? LeasingLlKm { get; set; }

    public float? LeasingLlMonate { get; set; }

    public decimal? LeasingRestwert { get; set; }

    public int? LeasAbweichKm { get; set; }

    /// <summary>
    /// This and the next three LlPfgkm values are double, while the other leasing amounts are
    /// decimal; C# has no implicit conversion between double and decimal, so arithmetic mixing them
    /// needs an explicit cast.
    /// </summary>
    public double? LeasNbFinanzLlPfgkm { get; set; }

    public double? LeasNbServiceLlPfgkm { get; set; }

    public double? LeasEsFinanzLlPfgkm { get; set; }

    public double? LeasEsServiceLlPfgkm { get; set; }

    public string? AdacMitgliedNr { get; set; }

    public string? BenzinkartenNr { get; set; }

    public string? BenzinkartenTxt { get; set; }

    public int? InspeckInterval { get; set; }

    public int? Linspeck { get; set; }

    public bool? StSteuerbefreit { get; set; }

    public DateTime? StSteuerfreiBis { get; set; }

    public DateTime? StNextPay { get; set; }

    public decimal? StNextBetrag { get; set; }

    public string? StFinanzamt { get; set; }

    public decimal? LeasKostUeberfuehr { get; set; }

    public decimal? LeasKostZulassung { get; set; }

    public decimal? LeasBetrFinanzleasing { get; set; }

    public decimal? LeasBetrTechnikService { get; set; }

    public int? LeasJahreslaufleistung { get; set; }

    public bool? TankkSchell { get; set; }

    public bool? TankkSonstige { get; set; }

    public DateTime? TachoChkAm { get; set; }

    public DateTime? TachoChkZuletzt { get; set; }

    public string? TachoChkText { get; set; }

    public DateTime? SondChkAm { get; set; }

    public DateTime? SondChkZuletzt { get; set; }

    public string? SondChkText { get; set; }

    public DateTime? FeuerChkAm { get; set; }

    public DateTime? FeuerChkZuletzt { get; set; }

    public string? FeuerChkText { get; set; }

    public string? ReifWechselHinweis { get; set; }

    public DateTime? ReifWechselVlAm { get; set; }

    public int? ReifWechselVlKm { get; set; }

    public DateTime? ReifWechselVrAm { get; set; }

    public int? ReifWechselVrKm { get; set; }

    public DateTime? ReifWechselHlAm { get; set; }

    public int? ReifWechselHlKm { get; set; }

    public DateTime? ReifWechselHrAm { get; set; }

    /// <summary>
    /// Held as a string, unlike the int? ReifWechselVlKm, ReifWechselVrKm and ReifWechselHlKm, so
    /// numeric checks over all four sides need parsing for this one.
    /// </summary>
    public string? ReifWechselHrKm { get; set; }

    public DateTime? ReifWechselAlertAm { get; set; }

    public int? ReifWechselAlertKm { get; set; }

    public string? ReifSommer { get; set; }

    public decimal? ReifSommerKosten { get; set; }

    public string? ReifWinter { get; set; }

    public decimal? ReifWinterKosten { get; set; }

    public int? IdKostenstelle { get; set; }

    public int? IdFiliale { get; set; }

    public bool? PkwOffenGeschlossen { get; set; }

    public DateTime? UniTermin { get; set; }

    public short? UniVorlauf { get; set; }

    public string? UniText { get; set; }

    public string? ReifSommerLager { get; set; }

    public string? ReifWinterLager { get; set; }

    public string? FdEquipmentnr { get; set; }

    public string? FdTechId { get; set; }

    public string? FdFahrzeugart { get; set; }

    public int? FdFahrzeugId { get; set; }

    public bool? FdStandheizung { get; set; }

    public bool? FdKlimaanlage { get; set; }

    public bool? FdHybridantrieb { get; set; }

    public bool? FdStatInwerkst { get; set; }

    public DateTime? FdStatInwerkstSeit { get; set; }

    public string? FdStatInwerkstHinweis { get; set; }

    public bool? FdStatStillgelegt { get; set; }

    public DateTime? FdStatStillgelegtSeit { get; set; }

    public int? FdBetriebsstunden { get; set; }

    /// <summary>
    /// A double, unlike the int? FdBetriebsstunden and FdBetriebstAlert, so comparisons between
    /// them promote the int side to double.
    /// </summary>
    public double? FdBetriebstAlle { get; set; }

    public int? FdBetriebstAlert { get; set; }

    public int? FdStarts { get; set; }

    public int? FdStartsAlle { get; set; }

    public int? FdStartsAlert { get; set; }

    public short? FdInstekAlleMon { get; set; }

    public string? FdStandort { get; set; }

    public string? AnlagenKey { get; set; }

    public DateTime? FdGewaerleistungEnde { get; set; }

    public int? FdMotorUmdrehungenMin { get; set; }

    public short? FdMotorZylinder { get; set; }

    public string? FdMotorHersteller { get; set; }

    public string? FdMotorNr { get; set; }

    public short? FdBauMonat { get; set; }

    public string? FdBetriebsbereich { get; set; }

    public string? FdHerstLand { get; set; }

    public DateTime? FdVersicherungSeit { get; set; }

    public string? FdVersicherungMemo { get; set; }

    public string? FdTankkartenInfo { get; set; }

    public bool? FdVerkauft { get; set; }

    public DateTime? FdVerkauftAm { get; set; }

    public string? FdVerkaufInfo { get; set; }

    public string? FdGeraeteBez { get; set; }

    public string? AhTelefax { get; set; }

    public string? RText2 { get; set; }

    public DateTime? FdGewaehrleistbis { get; set; }

    public string? FdBestellnr { get; set; }

    public DateTime? FdUvvFgst { get; set; }

    public DateTime? FdUvvElektr { get; set; }

    public string? FdAutotelefon { get; set; }

    public string? TankId { get; set; }

    public int? FdLetztStart { get; set; }

    public int? FdLetztStd { get; set; }

    public decimal? Abschreibung { get; set; }

    public string? EgGenehmigungsnummer { get; set; }

    public DateTime? Eichamt { get; set; }

    public string? TaxameterNr { get; set; }

    public int? IdSf { get; set; }

    /// <summary>
    /// Inaktiv and InaktivSeit are independent properties; setting the flag does not fill the date,
    /// and clearing it does not reset the date.
    /// </summary>
    public bool? Inaktiv { get; set; }

    public short? FdWerkstattTage { get; set; }

    public DateTime? InaktivSeit { get; set; }

    public int? Tachoart { get; set; }

    public int? IdFahrer { get; set; }

    public bool? Tripon { get; set; }

    public string? SchluesselNr1 { get; set; }

    public string? SchluesselNr2 { get; set; }

    public string? SchluesselNr3 { get; set; }

    public string? Achsnr1 { get; set; }

    public string? Achsnr2 { get; set; }

    public string? Achsnr3 { get; set; }

    public string? AchseHersteller { get; set; }

    public bool? Todelete { get; set; }

    public int? Fahrzeugpool { get; set; }

    /// <summary>
    /// Nothing in this class fills Angelegt, Geaendert or GeaendertId; they stay null until some
    /// caller assigns them.
    /// </summary>
    public DateTime? Angelegt { get; set; }

    public DateTime? Geaendert { get; set; }

    public int? GeaendertId { get; set; }

    public bool? WHofAusgang { get; set; }

    public bool? WBuehne { get; set; }

    public string? VersAnprechpartner { get; set; }

    public string? VersAnsprechTele { get; set; }

    public string? VersAnsprechFax { get; set; }

    public string? VersAnsprechEmail { get; set; }

    public int? IdStandort { get; set; }

    public string? FahrzeugVschlüssel { get; set; }

    /// <summary>
    /// Buchwert and Afa are double, while Abschreibung is decimal, so combining them needs an
    /// explicit conversion.
    /// </summary>
    public double? Buchwert { get; set; }

    public double? Afa { get; set; }

    public string? Deakey { get; set; }

    public DateTime? KmUpdate { get; set; }

    public int? Ninspeck { get; set; }

    public int? AktKm { get; set; }

    public int? KaufKm { get; set; }

    public string? ZuBemerkung { get; set; }

    public string? ZollSteuerNr { get; set; }

    public int? Bh2 { get; set; }

    public int? Bh2Alle { get; set; }

    public int? Bh2Alert { get; set; }

    public DateTime? Bh2Vom { get; set; }

    public DateTime? FdBetriebsstundenVom { get; set; }

    public DateTime? FdStartsVom { get; set; }

    public int? Bh2Letzte { get; set; }

    public int? Bh1Wechselsumme { get; set; }

    public int? Bh2Wechselsumme { get; set; }

    public int? StaWechselsumme { get; set; }

    public int? KmWechselsumme { get; set; }

    public bool? Sponsorenfahrzeug { get; set; }

    public string? SponsorenHinweis { get; set; }

    public bool? TachoBh1 { get; set; }

    public bool? TachoBh2 { get; set; }

    public bool? TachoStarts { get; set; }

    public bool? KmAus { get; set; }

    public string? SKarte2Name { get; set; }

    public string? SKarte2Nr { get; set; }

    public string? SKarte2Pin { get; set; }

    public string? SKarte3Name { get; set; }

    public string? SKarte3Nr { get; set; }

    public string? SKarte3Pin { get; set; }

    public DateTime? SKarte3Bis { get; set; }

    public DateTime? SKarte2Bis { get; set; }

    public bool? Anhaengerkupplung { get; set; }

    /// <summary>
    /// The only DateOnly? here; compare it with the DateTime? properties by converting them through
    /// DateOnly.FromDateTime.
    /// </summary>
    public DateOnly? AfaEnde { get; set; }

    public int? FzStatus { get; set; }

    public bool? VertraegeOn { get; set; }

    public int? Antriebsart { get; set; }

    public string? Auslieferungsort { get; set; }

    public string? FahrzeugbriefBei { get; set; }

    public bool? LkwTollcollect { get; set; }

    public bool? LkwTelepass { get; set; }

    public double? LkwAbstand { get; set; }

    public double? LkwTonne { get; set; }

    public int? LkwContainKlein { get; set; }

    public int? LkwContainGross { get; set; }

    public int? LkwContainMix { get; set; }

    public int? LkwAdrBeklebung { get; set; }

    public string? AnhaengerkupplungInfo { get; set; }

    public DateTime? DatumLieferziel { get; set; }

    public int? LkwAdrFahrgestell { get; set; }

    public decimal? LkwBetragFahrgestell { get; set; }

    public string? LkwTelemetrie { get; set; }

    public int? LkwAufbauart { get; set; }

    public decimal? LkwBetragAufbau { get; set; }

    public int? LkwAdrLieferAufbau { get; set; }

    public int? LkwAdrAufbauer { get; set; }

    public int? RefKfzId { get; set; }

    public bool? PluginHybrid { get; set; }

    public int? ExportMandant { get; set; }

    public bool? Export { get; set; }

    public string? Marke { get; set; }

    public string? Model { get; set; }

    public string? Bauart { get; set; }

    public string? Kraftstoff { get; set; }

    public string? Autohaus { get; set; }

    public string? Versich { get; set; }

    public string? Vart { get; set; }

    public double? Vprämie { get; set; }

    public string? Vzweise { get; set; }

    public string? Vkonto { get; set; }

    public int? PlanLieferKw { get; set; }

    public bool? LkwRechtsabbiegesystem { get; set; }

    public int? IdTelemetriesystem { get; set; }

    public bool? Allrad { get; set; }

    public int? ExportNewId { get; set; }

    public int? ExportHelpId { get; set; }

    public string? Vertrnr { get; set; }

    public string? WrDotNr { get; set; }

    public string? ReifErsatz { get; set; }

    public string? SrDotNr { get; set; }

    public string? ErDotNr { get; set; }

    public double? ReifErKosten { get; set; }

    public string? ReifErLager { get; set; }

    public DateTime? ReifenkitBis { get; set; }

    public double? AdblueMaxLiter { get; set; }

    public int? NachfolgerFzId { get; set; }

    public int? FzErsetztId { get; set; }

    public bool? Vermietung { get; set; }

    public int? LebensMonate { get; set; }

    public DateTime? EolDatum { get; set; }

    public int? Halter { get; set; }

    /// <summary>
    /// Virtual navigation that IdMarken reads through; while it is null, IdMarken returns null as
    /// well.
    /// </summary>
    public virtual Kfz? Kfz { get; set; }

    public virtual Standort? Standort { get; set; }

    /// <summary>
    /// Computed on each read and never stored. It runs in-memory LINQ over FuhrparkVignettes,
    /// keeping entries whose Country is set and whose From..To range contains today's local date,
    /// with both ends inclusive. For each match it takes the Country's Code, or its Name when Code
    /// is null or whitespace, drops duplicates and joins the result with " | ". Example: two
    /// current vignettes for Code "AT" plus one with a blank Code and Name "X" yield AT and X once
    /// each; an expired vignette is skipped. With no matches the result is an empty string.
    /// DateTime.Now is read per element, so a read that spans midnight can judge entries against
    /// different days.
    /// </summary>
    [NotMapped]
    public string? WebResVignette => string.Join(" | ",
        this.FuhrparkVignettes
            .Where(c => c.Country != null && c.From <= DateOnly.FromDateTime(DateTime.Now) &&
                        c.To >= DateOnly.FromDateTime(DateTime.Now)).Select(vig => vig.Country)
            .Select(c => string.IsNullOrWhiteSpace(c.Code) ? c.Name : c.Code).Distinct()
    );

    /// <summary>
    /// No initializer, unlike CioVehicles and FuhrparkVignettes, so on a new instance this stays
    /// null until it is assigned or loaded; the same applies to Strafmandates and Belege.
    /// </summary>
    public virtual ICollection<Schaeden> Schaedens { get; set; }

    public virtual ICollection<Strafmandate> Strafmandates { get; set; }

    /// <summary>
    /// null! only silences the nullable warning; the property is still null on a new instance until
    /// Pool is assigned or loaded.
    /// </summary>
    public virtual Pool Pool { get; set; } = null!;

    public virtual ICollection<Belege> Belege { get; set; }

    /// <summary>
    /// Not stored: it passes Kfz.IdMarken through and gives null whenever Kfz is null.
    /// </summary>
    [NotMapped]
    public int? IdMarken => this.Kfz?.IdMarken;

    public virtual ICollection<CioVehicle> CioVehicles { get; set; } = new List<CioVehicle>();

    /// <summary>
    /// Starts as an empty list, so WebResVignette returns an empty string when no vignettes were
    /// loaded; assigning null here would make WebResVignette throw.
    /// </summary>
    public virtual ICollection<FuhrparkVignette> FuhrparkVignettes { get; set; } = new List<FuhrparkVignette>();
}
