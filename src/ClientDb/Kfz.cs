/*
 * Holds one Kfz record keyed by Pkwnr. It has many nullable columns: the Zu* and ZuAt* field
 * groups, test and due dates, leasing, tank card, oil and price values. Navigation properties link
 * it to Marken, Modelle, Bauarten and a Fuhrpark record, and to collections of Kalender, KfzInfo,
 * Leasing and Schaeden rows. Knummer and Active are excluded from the mapping. Active is computed
 * from three flags on Fuhrpark, so Fuhrpark must be loaded before Active is read.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations.Schema;

namespace ClientDb;

public class Kfz
{
    /// <summary>
    /// Pkwnr is the one non-nullable int. Every other mapped numeric, date and flag column here is
    /// nullable.
    /// </summary>
    public int Pkwnr { get; set; }

    public bool? Loc { get; set; }

    public bool? Ontour { get; set; }

    public string Nutzlast { get; set; }

    public bool? Partikelfilter { get; set; }

    public string Kaufbei { get; set; }

    public string LeasGeberInfo { get; set; }

    public int? KeyFahrerlaubnis { get; set; }

    public bool? Importiert { get; set; }

    public bool? ImpGepflegt { get; set; }

    public string VerkAuftragsnummer { get; set; }

    public string TransponderId { get; set; }

    public string Funkrufname { get; set; }

    public string TankKartebez { get; set; }

    public DateTime? TankGültigBis { get; set; }

    public string TankPin { get; set; }

    public bool? Dpg { get; set; }

    public string Bereich { get; set; }

    public bool? GanzjahresReifen { get; set; }

    public int? FeinstaubPlakette { get; set; }

    public int? ZuHerstCode { get; set; }

    public DateTime? ZuDatum { get; set; }

    public string ZuTvvprüf { get; set; }

    public string ZuTvv { get; set; }

    public string ZuFahrzklasse { get; set; }

    public string ZuFahrzIdprüf { get; set; }

    public string ZuHandelzbez { get; set; }

    public string ZuHerstkurz { get; set; }

    public string ZuEgschad { get; set; }

    public string ZuEmissklasse { get; set; }

    public string ZuKraftstoffcode { get; set; }

    public string ZuSchadcode { get; set; }

    public int? ZuTankTankvol { get; set; }

    public int? ZuStützlastKg { get; set; }

    public int? ZuKraftradKwKg { get; set; }

    public double? ZuCo2GKm { get; set; }

    public int? ZuTzgesmStaatl { get; set; }

    public int? ZuMaxlastAchse1 { get; set; }

    public int? ZuMaxlastAchse2 { get; set; }

    public int? ZuMaxlastAchse3 { get; set; }

    public int? ZuMaxlaststAchse1 { get; set; }

    public int? ZuMaxlaststAchse2 { get; set; }

    public int? ZuMaxlaststAchse3 { get; set; }

    public int? ZuDreMin1 { get; set; }

    public int? ZuHängelastKgG { get; set; }

    public int? ZuHängelastKgU { get; set; }

    public string ZuStehp { get; set; }

    public string ZuFarbcode { get; set; }

    public string ZuAbe { get; set; }

    public DateTime? ZuAbedate { get; set; }

    public string ZuMerkmal { get; set; }

    public string ZuNummerteil2 { get; set; }

    public string ZuSonstverm { get; set; }

    public DateTime? ZuGebam { get; set; }

    public string ZuEinleitungsbremse { get; set; }

    public string ZuZweileitungsbremse { get; set; }

    public string ZuAnhängerFormGrösse { get; set; }

    public int? ZuAnhängerPrüfzeichen { get; set; }

    public int? ZuRadGleisketten { get; set; }

    public bool? DigitalerTacho { get; set; }

    public bool? BlueTec { get; set; }

    public bool? GenPapier { get; set; }

    public string GenAz { get; set; }

    public DateTime? GenEnde { get; set; }

    public bool? GasPruefen { get; set; }

    public DateTime? GasLetztePruef { get; set; }

    /// <summary>
    /// GasNaechstePruef is stored, not derived from GasLetztePruef plus GasInterval, so changing
    /// one does not update the others. The same holds for EulizNaechste, UvvBgvd29Naechste,
    /// UvvLadebordwandNaechste and LaermNaechste.
    /// </summary>
    public int? GasInterval { get; set; }

    public DateTime? GasNaechstePruef { get; set; }

    public bool? LaermArtzert { get; set; }

    public DateTime? LaermAusgest { get; set; }

    public bool? Euliz { get; set; }

    public DateTime? EulizAusgest { get; set; }

    public DateTime? EulizNaechste { get; set; }

    /// <summary>
    /// Vorsteuerabzug here and Vorsteuerabzugsberechtigt further down are independent flags, and
    /// nothing keeps them in step.
    /// </summary>
    public bool? Vorsteuerabzug { get; set; }

    public DateTime? Lastview { get; set; }

    public DateTime? LoTime { get; set; }

    public string LoCpu { get; set; }

    public int? LoMaid { get; set; }

    public string ZuReifenV { get; set; }

    public string ZuReifenM { get; set; }

    public string ZuReifenH { get; set; }

    public short? ZuAltNeu { get; set; }

    public string ZuNenndrehzahlMin { get; set; }

    public string ZuFahrzKlasseAufbau { get; set; }

    public int? IdAdressenVersich { get; set; }

    public int? IdAdressenAutohaus { get; set; }

    public int? IdAdressenLeasing { get; set; }

    public int? IdAdressenFinazamt { get; set; }

    /// <summary>
    /// Listenpreis and FlottenrabattProzent are separate doubles, and no discounted price is
    /// computed from them here.
    /// </summary>
    public double? Listenpreis { get; set; }

    public string ZuReifenMh { get; set; }

    public int? IdAdressenFzschein { get; set; }

    public double? FlottenrabattProzent { get; set; }

    public int? IdEigentuemer { get; set; }

    public DateTime? InDienstGestellt { get; set; }

    public int? KmNinspeck { get; set; }

    public double? AktuellesGewicht { get; set; }

    public DateTime? GewogenAm { get; set; }

    public bool? FaBankeinzug { get; set; }

    public string LeasingVertragsnr { get; set; }

    public DateTime? LeasingAbgabetag { get; set; }

    public double? LeasingAnzahlung { get; set; }

    public bool? Wegfahrsperre { get; set; }

    public string VersHinweis { get; set; }

    public DateTime? UvvBgvd29 { get; set; }

    public DateTime? UvvBgvd29Naechste { get; set; }

    public DateTime? UvvLadebordwand { get; set; }

    public DateTime? UvvLadebordwandNaechste { get; set; }

    public DateTime? LaermNaechste { get; set; }

    public double? Gez { get; set; }

    public int? Getriebe { get; set; }

    public string ZuAtBegplakette { get; set; }

    public int? ZuAtHöchstgeschw { get; set; }

    public string ZuAtLeistunggewicht { get; set; }

    public string ZuAtAbgasverhalten { get; set; }

    public double? ZuAtCo { get; set; }

    public double? ZuAtHc { get; set; }

    public double? ZuAtKraftstoffverbrauch { get; set; }

    public string ZuAtVermerke { get; set; }

    public double? ZuAtNox { get; set; }

    public double? ZuAtHcnox { get; set; }

    public string ZuAtDvrnr { get; set; }

    public string ZuAtFirmenbuchnr { get; set; }

    public string ZuAtVerwendungsbestimmungen { get; set; }

    public string ZuAtGenehmigungsgrundlage { get; set; }

    public string ZuAtGenehmigungsnr { get; set; }

    public string ZuAtMotortyp { get; set; }

    public string ZuAtAuflagenanmerkungen { get; set; }

    public string ZuAufbau { get; set; }

    public string ZuNrteil1 { get; set; }

    public string ZuAtAntragsteller { get; set; }

    public double? ZuAtKorrabsor { get; set; }

    public string ZuAtPartikel2 { get; set; }

    /// <summary>
    /// These are the raw keys that Kalender reads through its Kfz property. Kalender turns a null
    /// IdMarken or IdModelle into 0 but passes a null IdBauarten on unchanged.
    /// </summary>
    public int? IdBauarten { get; set; }

    public int? IdMarken { get; set; }

    public int? IdModelle { get; set; }

    public int? IdTreibstoffe { get; set; }

    public bool? Vorsteuerabzugsberechtigt { get; set; }

    public byte? FzNeuGebr { get; set; }

    public bool? AutomatikGetriebe { get; set; }

    public bool? Navigation { get; set; }

    public bool? NaviEinbau { get; set; }

    public bool? Wartungsvertrag { get; set; }

    public bool? OelWartung { get; set; }

    public double? OelLiter { get; set; }

    public double? OelPreis { get; set; }

    public string OelBezeichnung { get; set; }

    public int? OelIdAdresseLieferant { get; set; }

    public double? GezBetrag { get; set; }

    /// <summary>
    /// The class sets no initial values, so these references and collections stay null until
    /// assigned or loaded.
    /// </summary>
    public virtual Marken Marken { get; set; }

    public virtual Modelle Modelle { get; set; }

    public virtual Bauarten Bauarten { get; set; }

    public virtual Fuhrpark Fuhrpark { get; set; }

    /// <summary>
    /// Each Kalender in Termine points back to this record through Kalender.Kfz.
    /// </summary>
    public virtual ICollection<Kalender> Termine { get; set; }

    public virtual ICollection<KfzInfo> KfzInfo { get; set; }

    public virtual ICollection<Leasing> Leasing { get; set; }

    public virtual ICollection<Schaeden> Schaedens { get; set; }

    /// <summary>
    /// Knummer is kept out of the mapping, so it stays null unless code sets it after loading.
    /// </summary>
    [NotMapped]
    public string Knummer { get; set; }

    /// <summary>
    /// Active is true only when none of FdVerkauft, FdStatStillgelegt and Inaktiv on Fuhrpark is
    /// true. GetValueOrDefault turns a null flag into false, so unset flags count as active. For
    /// example, FdVerkauft null, FdStatStillgelegt false and Inaktiv null give true, while Inaktiv
    /// true alone gives false. Fuhrpark is dereferenced without a null check, so reading Active
    /// with Fuhrpark null throws a NullReferenceException.
    /// </summary>
    [NotMapped]
    public bool Active
    {
        get =>
            Fuhrpark.FdVerkauft.GetValueOrDefault() == false &&
            Fuhrpark.FdStatStillgelegt.GetValueOrDefault() == false &&
            Fuhrpark.Inaktiv.GetValueOrDefault() == false;
    }
}
