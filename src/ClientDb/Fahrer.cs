/*
 * Wide data holder for one person record: an integer Id, many nullable contact, licence, date and
 * flag fields, and navigation properties to a Standort and to collections of FahrerUrlaub,
 * FahrerRef, Email and Schaeden rows. The only computed member is DisplayName, which joins two of
 * the stored strings and is excluded from mapping. Because nullable types are used throughout, a
 * missing value arrives as null rather than a default, so callers must check HasValue or null
 * before using it.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations.Schema;

namespace ClientDb;

public partial class Fahrer
{
    public int Id { get; set; }

    public string? Name { get; set; }

    public string? Vorname { get; set; }

    public string? NameAnzeige { get; set; }

    public string? Strasse { get; set; }

    public string? Plz { get; set; }

    public string? Ort { get; set; }

    public string? Handy { get; set; }

    public string? TelPrivat { get; set; }

    public string? Versichernungsnr { get; set; }

    public string? Hinweis { get; set; }

    public DateTime? Geburtsdatum { get; set; }

    public string? Kennwort { get; set; }

    public DateTime? FahrerlaubnisSeit { get; set; }

    public string? FahrerlaubnisNr { get; set; }

    public bool? FahrerlaubnisEu { get; set; }

    /// <summary>
    /// A short? holds only the Int16 range, so assigning an int value here needs an explicit cast.
    /// </summary>
    public short? FahrerlaubnisPruefmon { get; set; }

    public DateTime? Angelegt { get; set; }

    public DateTime? Geaendert { get; set; }

    public string? Protokoll { get; set; }

    public string? Email { get; set; }

    public DateTime? Einweisungdatum { get; set; }

    public string? Zugehoehrigkeit { get; set; }

    public DateTime? FahrersperreDatum { get; set; }

    public bool? Fahrersperre { get; set; }

    public int? FahrersperreDurch { get; set; }

    public DateTime? ZuletztVorgelegtAm { get; set; }

    public DateTime? Gesundheitspruefung { get; set; }

    public int? GesundheitsWiederholung { get; set; }

    public string? TransponderId { get; set; }

    public int? FuehrerscheinIntervall { get; set; }

    public string? Anrede { get; set; }

    public DateTime? NaechsteFpruefung { get; set; }

    public DateTime? NaechsteGpruefung { get; set; }

    public string? Personalnr { get; set; }

    public string? Ausweisnr { get; set; }

    /// <summary>
    /// Nullable flag: null means neither active nor inactive, so filters must decide how to treat
    /// it.
    /// </summary>
    public bool? Inaktiv { get; set; }

    public string? Geburtsort { get; set; }

    public int? IdUser { get; set; }

    public string? Text10 { get; set; }

    public int? KeyKostenstellen { get; set; }

    public bool? Loc { get; set; }

    public bool? DigFahererkarte { get; set; }

    public DateTime? DigAusgest { get; set; }

    public DateTime? DigAblauf { get; set; }

    public bool? Arbeitserlaubnis { get; set; }

    public DateTime? ArbeitserlaubnisVon { get; set; }

    public DateTime? ArbeitserlaubnisBis { get; set; }

    public bool? Adr { get; set; }

    public string? AdrNr { get; set; }

    public DateTime? AdrAusgest { get; set; }

    public string? AdrAusstort { get; set; }

    public DateTime? AdrAblauf { get; set; }

    public string? AdrVermerk { get; set; }

    public bool? PersonalReisepass { get; set; }

    public string? PersonalReisepassNr { get; set; }

    public DateTime? PersonalReisepassAusgest { get; set; }

    public string? PersonalReisepassOrt { get; set; }

    public DateTime? PersonalReisepassGueltig { get; set; }

    public bool? WeiterbildungEu { get; set; }

    public DateTime? WeiterbildungEuAm { get; set; }

    public DateTime? WeiterbildungEuBis { get; set; }

    public bool? EuBescheinigung { get; set; }

    public DateTime? EuBescheinigungVon { get; set; }

    public DateTime? EuBescheinigungBis { get; set; }

    public DateTime? LoTime { get; set; }

    public string? LoCpu { get; set; }

    public int? LoMaid { get; set; }

    /// <summary>
    /// Plain doubles store fractional values as binary floating point, so some decimal inputs do
    /// not round-trip exactly.
    /// </summary>
    public double? HMonatSoll { get; set; }

    public double? HTagesSoll { get; set; }

    public bool? Baggerfs { get; set; }

    public DateTime? BaggerfsAusgestettAm { get; set; }

    public string? BaggerfsNr { get; set; }

    public bool? Kranfs { get; set; }

    public DateTime? KranfsAusgestelltAm { get; set; }

    public string? KranfsNr { get; set; }

    public double? KmHomeWork { get; set; }

    public double? KmHwCent { get; set; }

    public double? KmHwBetrag { get; set; }

    public string? Abteilung { get; set; }

    public bool? KennwortAendern { get; set; }

    public string? GabelstRegNr { get; set; }

    public DateTime? GabelstErstelltAm { get; set; }

    public string? GabelstArt { get; set; }

    public string? GabelstBauartHerstellerTyp { get; set; }

    public string? GabelstAastt { get; set; }

    public DateTime? GabelstJaehrlicheUnterweisung { get; set; }

    public bool? Gabelstf { get; set; }

    public bool? ResManager { get; set; }

    public string? Kuerzel { get; set; }

    public int? IdStandort { get; set; }

    public string? ActiveDirectoryId { get; set; }

    public string? FleetId { get; set; }

    public bool? KeineRundmail { get; set; }

    public bool? Selbstfahrer { get; set; }

    /// <summary>
    /// Raw bytes with no format check here. Null means no bytes are stored, which is different from
    /// an empty array.
    /// </summary>
    public byte[]? Bild { get; set; }

    public bool? KeineRundbriefe { get; set; }

    public string? Notizen { get; set; }

    public double? BenefitSumme { get; set; }

    public double? Einprozentregelung { get; set; }

    public string? VispironId { get; set; }

    public bool? PbsVorhanden { get; set; }

    public DateTime? PbsZuletzt { get; set; }

    public int? PbsIntervallTage { get; set; }

    public DateTime? PbsNextDate { get; set; }

    public string? PbsMemo { get; set; }

    public DateTime? LastMailUvv { get; set; }

    public DateTime? LastMailFsk { get; set; }

    public string? Sehhilfe12 { get; set; }

    public string? AdUsername { get; set; }

    public bool? Privatnutzung { get; set; }

    public double? KmZurArbeit { get; set; }

    public int? Prozentregel { get; set; }

    public int? AnzSchaeden { get; set; }

    public DateTime? AsStandVom { get; set; }

    /// <summary>
    /// NotMapped keeps Entity Framework from treating this as a column, and the value is recomputed
    /// on every read. String concatenation turns null into empty text: Vorname "Ana" with Name null
    /// gives "Ana ", and both null give a single space, never null.
    /// </summary>
    [NotMapped]
    public string DisplayName => this.Vorname + " " + this.Name;

    /// <summary>
    /// Virtual so Entity Framework proxies can override it for lazy loading; it stays null unless
    /// the related row is loaded or assigned.
    /// </summary>
    public virtual Standort? Standort { get; set; }

    /// <summary>
    /// No initializer is given here, so before adding items, code must make sure the collection has
    /// been assigned, for example by Entity Framework when it loads related rows.
    /// </summary>
    public virtual ICollection<FahrerUrlaub> Urlaubs { get; set; }

    /// <summary>
    /// FahrerRef carries an IdFahrer and a Fahrer navigation back to this type.
    /// </summary>
    public virtual ICollection<FahrerRef> FahrerRefs { get; set; }

    public virtual ICollection<Email> Emails { get; set; }

    public virtual ICollection<Schaeden> Schaedens { get; set; }
}
