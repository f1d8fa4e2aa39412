/*
 * Declares plain data classes, from FsKlassen to SqlDirect. Each is a set of public get/set
 * auto-properties with no constructors, methods or validation, so it holds whatever a caller
 * assigns. Under #nullable disable, string properties may hold null without compiler warnings, and
 * value-type properties written with ? are nullable as well. A property left unset keeps its type
 * default: null, zero, false, or DateTime.MinValue for a plain DateTime. Records refer to each
 * other only through id-valued properties such as ImportSessionId, ImportBelegId and
 * ImportDefinitionId, and no class here checks that such a value matches an existing record. There
 * is no shared state and no required call order.
 */
using System;
using Microsoft.EntityFrameworkCore;

#nullable disable

namespace SystemDb;

/// <summary>
/// Every property except Id is nullable, so a new instance has only Id set, to zero. IdLand has the
/// same int type as Laender.Id, and Mindesalter accepts any int, including negative values.
/// </summary>
public class FsKlassen
{
    public int Id { get; set; }

    public int? IdLand { get; set; }

    public string Fsk { get; set; }

    public string BeschreibungDe { get; set; }

    public string BeschreibungGb { get; set; }

    public DateTime? AngelegtAm { get; set; }

    public int? AngelegtDurch { get; set; }

    public DateTime? GeaendertAm { get; set; }

    public int? GeaendertDurch { get; set; }

    public int? Icon { get; set; }

    public string HinweisDe { get; set; }

    public string HinweisGb { get; set; }

    public int? Mindesalter { get; set; }
}

/// <summary>
/// Id is the one non-nullable member. Angelegt stays null until a caller sets it, because this
/// class fills in no timestamps.
/// </summary>
public class Gruppen
{
    public int Id { get; set; }

    public string LevelGruppe { get; set; }

    public string Hinweis { get; set; }

    public DateTime? Angelegt { get; set; }
}

/// <summary>
/// Holds an Id, a nullable Gid, two strings, two timestamps and the flags F001 to F240, numbered
/// without gaps in three zero-padded digits. Each flag is a bool? with three states. A test like
/// F017 == true treats null as false, while F017 != false treats null as true, so any reader of
/// these flags has to choose one reading on purpose.
/// </summary>
public class Gruppenrichtlinie
{
    public int Id { get; set; }

    /// <summary>
    /// Gid is int?, so null means no value was stored, which is different from 0.
    /// </summary>
    public int? Gid { get; set; }

    public string Ebene { get; set; }

    public string Qskey { get; set; }

    public DateTime? Angelegt { get; set; }

    /// <summary>
    /// This identifier contains an umlaut, which C# allows. Other classes spell the same word
    /// Geaendert, so a search for one spelling misses the other.
    /// </summary>
    public DateTime? Geändert { get; set; }

    /// <summary>
    /// The zero padding keeps alphabetical order equal to numeric order, for example F009 before
    /// F010. A new flag would follow the same pattern as F241.
    /// </summary>
    public bool? F001 { get; set; }

    public bool? F002 { get; set; }

    public bool? F003 { get; set; }

    public bool? F004 { get; set; }

    public bool? F005 { get; set; }

    public bool? F006 { get; set; }

    public bool? F007 { get; set; }

    public bool? F008 { get; set; }

    public bool? F009 { get; set; }

    public bool? F010 { get; set; }

    public bool? F011 { get; set; }

    public bool? F012 { get; set; }

    public bool? F013 { get; set; }

    public bool? F014 { get; set; }

    public bool? F015 { get; set; }

    public bool? F016 { get; set; }

    public bool? F017 { get; set; }

    public bool? F018 { get; set; }

    public bool? F019 { get; set; }

    public bool? F020 { get; set; }

    public bool? F021 { get; set; }

    public bool? F022 { get; set; }

    public bool? F023 { get; set; }

    public bool? F024 { get; set; }

    public bool? F025 { get; set; }

    public bool? F026 { get; set; }

    public bool? F027 { get; set; }

    public bool? F028 { get; set; }

    public bool? F029 { get; set; }

    public bool? F030 { get; set; }

    public bool? F031 { get; set; }

    public bool? F032 { get; set; }

    public bool? F033 { get; set; }

    public bool? F034 { get; set; }

    public bool? F035 { get; set; }

    public bool? F036 { get; set; }

    public bool? F037 { get; set; }

    public bool? F038 { get; set; }

    public bool? F039 { get; set; }

    public bool? F040 { get; set; }

    public bool? F041 { get; set; }

    public bool? F042 { get; set; }

    public bool? F043 { get; set; }

    public bool? F044 { get; set; }

    public bool? F045 { get; set; }

    public bool? F046 { get; set; }

    public bool? F047 { get; set; }

    public bool? F048 { get; set; }

    public bool? F049 { get; set; }

    public bool? F050 { get; set; }

    public bool? F051 { get; set; }

    public bool? F052 { get; set; }

    public bool? F053 { get; set; }

    public bool? F054 { get; set; }

    public bool? F055 { get; set; }

    public bool? F056 { get; set; }

    public bool? F057 { get; set; }

    public bool? F058 { get; set; }

    public bool? F059 { get; set; }

    public bool? F060 { get; set; }

    public bool? F061 { get; set; }

    public bool? F062 { get; set; }

    public bool? F063 { get; set; }

    public bool? F064 { get; set; }

    public bool? F065 { get; set; }

    public bool? F066 { get; set; }

    public bool? F067 { get; set; }

    public bool? F068 { get; set; }

    public bool? F069 { get; set; }

    public bool? F070 { get; set; }

    public bool? F071 { get; set; }

    public bool? F072 { get; set; }

    public bool? F073 { get; set; }

    public bool? F074 { get; set; }

    public bool? F075 { get; set; }

    public bool? F076 { get; set; }

    public bool? F077 { get; set; }

    public bool? F078 { get; set; }

    public bool? F079 { get; set; }

    public bool? F080 { get; set; }

    public bool? F081 { get; set; }

    public bool? F082 { get; set; }

    public bool? F083 { get; set; }

    public bool? F084 { get; set; }

    public bool? F085 { get; set; }

    public bool? F086 { get; set; }

    public bool? F087 { get; set; }

    public bool? F088 { get; set; }

    public bool? F089 { get; set; }

    public bool? F090 { get; set; }

    public bool? F091 { get; set; }

    public bool? F092 { get; set; }

    public bool? F093 { get; set; }

    public bool? F094 { get; set; }

    public bool? F095 { get; set; }

    public bool? F096 { get; set; }

    public bool? F097 { get; set; }

    public bool? F098 { get; set; }

    public bool? F099 { get; set; }

    public bool? F100 { get; set; }

    public bool? F101 { get; set; }

    public bool? F102 { get; set; }

    public bool? F103 { get; set; }

    public bool? F104 { get; set; }

    public bool? F105 { get; set; }

    public bool? F106 { get; set; }

    public bool? F107 { get; set; }

    public bool? F108 { get; set; }

    public bool? F109 { get; set; }

    public bool? F110 { get; set; }

    public bool? F111 { get; set; }

    public bool? F112 { get; set; }

    public bool? F113 { get; set; }

    public bool? F114 { get; set; }

    public bool? F115 { get; set; }

    public bool? F116 { get; set; }

    public bool? F117 { get; set; }

    public bool? F118 { get; set; }

    public bool? F119 { get; set; }

    public bool? F120 { get; set; }

    public bool? F121 { get; set; }

    public bool? F122 { get; set; }

    public bool? F123 { get; set; }

    public bool? F124 { get; set; }

    public bool? F125 { get; set; }

    public bool? F126 { get; set; }

    public bool? F127 { get; set; }

    public bool? F128 { get; set; }

    public bool? F129 { get; set; }

    public bool? F130 { get; set; }

    public bool? F131 { get; set; }

    public bool? F132 { get; set; }

    public bool? F133 { get; set; }

    public bool? F134 { get; set; }

    public bool? F135 { get; set; }

    public bool? F136 { get; set; }

    public bool? F137 { get; set; }

    public bool? F138 { get; set; }

    public bool? F139 { get; set; }

    public bool? F140 { get; set; }

    public bool? F141 { get; set; }

    public bool? F142 { get; set; }

    public bool? F143 { get; set; }

    public bool? F144 { get; set; }

    public bool? F145 { get; set; }

    public bool? F146 { get; set; }

    public bool? F147 { get; set; }

    public bool? F148 { get; set; }

    public bool? F149 { get; set; }

    public bool? F150 { get; set; }

    public bool? F151 { get; set; }

    public bool? F152 { get; set; }

    public bool? F153 { get; set; }

    public bool? F154 { get; set; }

    public bool? F155 { get; set; }

    public bool? F156 { get; set; }

    public bool? F157 { get; set; }

    public bool? F158 { get; set; }

    public bool? F159 { get; set; }

    public bool? F160 { get; set; }

    public bool? F161 { get; set; }

    public bool? F162 { get; set; }

    public bool? F163 { get; set; }

    public bool? F164 { get; set; }

    public bool? F165 { get; set; }

    public bool? F166 { get; set; }

    public bool? F167 { get; set; }

    public bool? F168 { get; set; }

    public bool? F169 { get; set; }

    public bool? F170 { get; set; }

    public bool? F171 { get; set; }

    public bool? F172 { get; set; }

    public bool? F173 { get; set; }

    public bool? F174 { get; set; }

    public bool? F175 { get; set; }

    public bool? F176 { get; set; }

    public bool? F177 { get; set; }

    public bool? F178 { get; set; }

    public bool? F179 { get; set; }

    public bool? F180 { get; set; }

    public bool? F181 { get; set; }

    public bool? F182 { get; set; }

    public bool? F183 { get; set; }

    public bool? F184 { get; set; }

    public bool? F185 { get; set; }

    public bool? F186 { get; set; }

    public bool? F187 { get; set; }

    public bool? F188 { get; set; }

    public bool? F189 { get; set; }

    public bool? F190 { get; set; }

    public bool? F191 { get; set; }

    public bool? F192 { get; set; }

    public bool? F193 { get; set; }

    public bool? F194 { get; set; }

    public bool? F195 { get; set; }

    public bool? F196 { get; set; }

    public bool? F197 { get; set; }

    public bool? F198 { get; set; }

    public bool? F199 { get; set; }

    public bool? F200 { get; set; }

    public bool? F201 { get; set; }

    public bool? F202 { get; set; }

    public bool? F203 { get; set; }

    public bool? F204 { get; set; }

    public bool? F205 { get; set; }

    public bool? F206 { get; set; }

    public bool? F207 { get; set; }

    public bool? F208 { get; set; }

    public bool? F209 { get; set; }

    public bool? F210 { get; set; }

    public bool? F211 { get; set; }

    public bool? F212 { get; set; }

    public bool? F213 { get; set; }

    public bool? F214 { get; set; }

    public bool? F215 { get; set; }

    public bool? F216 { get; set; }

    public bool? F217 { get; set; }

    public bool? F218 { get; set; }

    public bool? F219 { get; set; }

    public bool? F220 { get; set; }

    public bool? F221 { get; set; }

    public bool? F222 { get; set; }

    public bool? F223 { get; set; }

    public bool? F224 { get; set; }

    public bool? F225 { get; set; }

    public bool? F226 { get; set; }

    public bool? F227 { get; set; }

    public bool? F228 { get; set; }

    public bool? F229 { get; set; }

    public bool? F230 { get; set; }

    public bool? F231 { get; set; }

    public bool? F232 { get; set; }

    public bool? F233 { get; set; }

    public bool? F234 { get; set; }

    public bool? F235 { get; set; }

    public bool? F236 { get; set; }

    public bool? F237 { get; set; }

    public bool? F238 { get; set; }

    public bool? F239 { get; set; }

    public bool? F240 { get; set; }
}

/// <summary>
/// Id, ErstelltAm and IstGemeinkosten are non-nullable, so a new instance starts with their type
/// defaults rather than null. The other properties are nullable and stay null until assigned.
/// </summary>
public class ImportBeleg
{
    public Guid Id { get; set; }

    public DateTime ErstelltAm { get; set; }

    public DateTime? GeaendertAm { get; set; }

    public string Kennzeichen { get; set; }

    /// <summary>
    /// Liter and the amount fields below are double?, while the ImportSession totals are decimal?.
    /// </summary>
    public double? Liter { get; set; }

    public int? KmStand { get; set; }

    public string Rechnung { get; set; }

    public string Warensorte { get; set; }

    public DateTime? Datum { get; set; }

    public string FahrzeugId { get; set; }

    public string Buchungstext { get; set; }

    public bool IstGemeinkosten { get; set; }

    public string BelegId { get; set; }

    public string KraftstoffId { get; set; }

    public string KostenartId { get; set; }

    public string MandantId { get; set; }

    /// <summary>
    /// The amounts come in a Land group and a Kunde group, and nothing here ties them together. For
    /// example, LandNetto 100 and LandUst 19 do not make LandBrutto 119 unless a caller sets it so.
    /// </summary>
    public double? LandBrutto { get; set; }

    public double? LandNetto { get; set; }

    public double? LandUst { get; set; }

    public double? LandUstSatz { get; set; }

    public double? KundeBrutto { get; set; }

    public double? KundeNetto { get; set; }

    public double? KundeUst { get; set; }

    public double? KundeUstSt { get; set; }

    /// <summary>
    /// This is nullable, so an ImportBeleg can exist without any ImportSession reference.
    /// </summary>
    public Guid? ImportSessionId { get; set; }
}

/// <summary>
/// There is no property named Id or ImportConfigId, so EF Core's naming convention finds no key
/// here. ConfigItem and Value are unrestricted strings.
/// </summary>
public class ImportConfig
{
    public string ConfigItem { get; set; }

    public string Value { get; set; }
}

/// <summary>
/// XmlContent keeps the whole content in one string. DllName and Clzz are plain strings that this
/// class neither loads nor checks. ErstellDatum is non-nullable and reads DateTime.MinValue if
/// never set.
/// </summary>
public class ImportDefinition
{
    public Guid Id { get; set; }

    public string Hersteller { get; set; }

    public string DefinitionsVersion { get; set; }

    public string XmlContent { get; set; }

    public DateTime ErstellDatum { get; set; }

    public string DllName { get; set; }

    public string Clzz { get; set; }
}

/// <summary>
/// ImportSessionId is a non-nullable Guid, while ImportBelegId is nullable. Each instance therefore
/// carries a session value but may point at no ImportBeleg. Bearbeitet starts as false.
/// </summary>
public class ImportEntscheidung
{
    public Guid Id { get; set; }

    public DateTime ErstelltAm { get; set; }

    public DateTime? GeaendertAm { get; set; }

    public string ProblemKreis { get; set; }

    public string Hinweis { get; set; }

    public string Antwort { get; set; }

    public bool Bearbeitet { get; set; }

    public Guid ImportSessionId { get; set; }

    public Guid? ImportBelegId { get; set; }
}

/// <summary>
/// The Sum fields are decimal?, while ImportBeleg.Liter and its amounts are double?. C# converts
/// double to decimal only with an explicit cast, so totals built from those rows need one. Casting
/// NaN, infinity or a value beyond decimal's range throws OverflowException. Status is a free
/// string with no fixed set of values here.
/// </summary>
public class ImportSession
{
    public Guid Id { get; set; }

    public string DateiPfad { get; set; }

    public string Status { get; set; }

    public string ErstelltVon { get; set; }

    public DateTime? ErstelltAm { get; set; }

    public DateTime? GeaendertAm { get; set; }

    public string StorniertVon { get; set; }

    public DateTime? StorniertAm { get; set; }

    public decimal? SumLiter { get; set; }

    public decimal? SumKundeNetto { get; set; }

    public decimal? SumKundeBrutto { get; set; }

    /// <summary>
    /// ErsteBetankung and LetzteBetankung are independent nullable values, and nothing here keeps
    /// the first on or before the last.
    /// </summary>
    public DateTime? ErsteBetankung { get; set; }

    public DateTime? LetzteBetankung { get; set; }

    public int? Laufleistung { get; set; }

    /// <summary>
    /// AnzahlBetankungen and AnzahlFahrzeuge are stored counts. Nothing recomputes them from the
    /// ImportBeleg rows, so they change only when assigned.
    /// </summary>
    public int? AnzahlBetankungen { get; set; }

    public int? AnzahlFahrzeuge { get; set; }

    public Guid? ImportDefinitionId { get; set; }
}

/// <summary>
/// Like ImportConfig, this has no Id-named property, so EF Core's convention finds no key. Both
/// members are strings.
/// </summary>
public class ImportWarenCode
{
    public string WarenCode { get; set; }

    public string KostenartName { get; set; }
}

/// <summary>
/// Key and Value are strings with no length or null rule here. Geaendert is non-nullable and reads
/// DateTime.MinValue if never set.
/// </summary>
public class Konfiguration
{
    public string Key { get; set; }

    public string Value { get; set; }

    public DateTime Geaendert { get; set; }
}

/// <summary>
/// Adds AnwenderId to the Key, Value and Geaendert shape of Konfiguration. Geaendert has the same
/// DateTime.MinValue default.
/// </summary>
public class KonfigurationUser
{
    public string Key { get; set; }

    public string AnwenderId { get; set; }

    public string Value { get; set; }

    public DateTime Geaendert { get; set; }
}

/// <summary>
/// Has no Id-named property. Timestamp is non-nullable, while Name, Computer and Benutzer are
/// unrestricted strings.
/// </summary>
public class Konvertierungen
{
    public string Name { get; set; }

    public string Computer { get; set; }

    public DateTime Timestamp { get; set; }

    public string Benutzer { get; set; }
}

/// <summary>
/// Apart from Id and IdDefMwst, every member is a string that this class stores without parsing or
/// checking. IdDefMwst is int?, so a record may carry no value there.
/// </summary>
public class Laender
{
    public int Id { get; set; }

    public string Land { get; set; }

    public string Kuerzel { get; set; }

    public string Hu { get; set; }

    public string Au { get; set; }

    public string Adac { get; set; }

    public string Kfz { get; set; }

    public string Kennzeichenmuster { get; set; }

    public string Vorwahl { get; set; }

    public string Waehrung { get; set; }

    public string Waehrungkuerzel { get; set; }

    public int? IdDefMwst { get; set; }
}

/// <summary>
/// Log here is a DateTime?, while Mandanten.Log is a string. The shared name does not mean a shared
/// type.
/// </summary>
public class Lizenzen
{
    public int Id { get; set; }

    public string Sn { get; set; }

    public string Pid { get; set; }

    public DateTime? Log { get; set; }

    public int? Count { get; set; }

    public string Key { get; set; }

    public string Uid { get; set; }

    public int? Typ { get; set; }
}

/// <summary>
/// The first member is Kartnr rather than Id, so EF Core's convention does not pick it as a key by
/// name. Nr is a short?, limited to -32768 through 32767. Most settings below are nullable, so a
/// caller must decide what null means for each flag.
/// </summary>
public class Mandanten
{
    public int Kartnr { get; set; }

    public string Bezeichnung { get; set; }

    public short? Nr { get; set; }

    public string Syskey { get; set; }

    public DateTime? Angelegt { get; set; }

    public DateTime? Geaendert { get; set; }

    public string Log { get; set; }

    public string Firma { get; set; }

    public string Name2 { get; set; }

    public string Strasse { get; set; }

    public string Plz { get; set; }

    public string Ort { get; set; }

    public string Telefon { get; set; }

    public string Telefax { get; set; }

    public string Ansprechpartner { get; set; }

    public string Webadress { get; set; }

    public string Email { get; set; }

    public string Notiz { get; set; }

    public string BravoviaKunummer { get; set; }

    public bool? Inaktiv { get; set; }

    public string Reaktivierungscode { get; set; }

    public int? IdLaender { get; set; }

    public double? GezBetrag { get; set; }

    public string UpdateVersion { get; set; }

    public short? Betragsart { get; set; }

    /// <summary>
    /// ConnectionString is held per record as a plain string. This class neither parses nor opens
    /// it.
    /// </summary>
    public string ConnectionString { get; set; }

    public bool? MehrLaenderverwaltung { get; set; }

    /// <summary>
    /// AlertMaxKm1 and AlertMaxKm2 are independent int? values with no ordering or range rule.
    /// </summary>
    public int? AlertMaxKm1 { get; set; }

    public int? AlertMaxKm2 { get; set; }

    public bool? DmAlternativ { get; set; }

    public string DmBasispfad { get; set; }

    public bool? DmBereich { get; set; }

    public string DmBereichOrdner { get; set; }

    public bool? DmCheckDoubleName { get; set; }

    public bool? DmDelSourcedoc { get; set; }

    public bool? DmEquipmentnr { get; set; }

    public bool? DmJahr { get; set; }

    public bool? DmKennzeichen { get; set; }

    public bool? DmMandant { get; set; }

    public bool? MdOrdnerExist { get; set; }

    public bool? BakAutoAktiv { get; set; }

    /// <summary>
    /// BakGen is an int? with no range check. BakLast and BakPfad are set independently of it.
    /// </summary>
    public int? BakGen { get; set; }

    public DateTime? BakLast { get; set; }

    public string BakPfad { get; set; }

    /// <summary>
    /// The Checkout fields are separate nullable values. Setting CheckoutReady does not set
    /// CheckoutDate or any of the ids.
    /// </summary>
    public DateTime? CheckoutDate { get; set; }

    public int? CheckoutMandant { get; set; }

    public int? CheckoutNewMaId { get; set; }

    public bool? CheckoutReady { get; set; }

    public int? CheckoutUser { get; set; }

    public bool? DmOhneDragdrop { get; set; }
}

/// <summary>
/// The text property is called Meldung1 because C# forbids a member with the same name as its
/// enclosing type. Mandant is a short? while Mnr is an int?, and the class has no Id-named
/// property.
/// </summary>
public class Meldung
{
    public DateTime Datum { get; set; }

    public string User { get; set; }

    public string Client { get; set; }

    public short? Mandant { get; set; }

    public int? Mnr { get; set; }

    public string Meldung1 { get; set; }
}

/// <summary>
/// Regdate is the one non-string member. With no Id-named property, EF Core's convention finds no
/// key.
/// </summary>
public class MySysFp
{
    public DateTime? Regdate { get; set; }

    public string Lizkey { get; set; }

    public string Typ { get; set; }

    public string Keytext { get; set; }

    public string Qkey { get; set; }
}

/// <summary>
/// Lizenzcount is a short?, so it cannot exceed 32767. Lizenzvon and Lizenzbis are independent, and
/// nothing keeps the start before the end.
/// </summary>
public class Registriertelizenzen
{
    public int Id { get; set; }

    public short? Lizenztyp { get; set; }

    public string Lizenzname { get; set; }

    public short? Lizenzcount { get; set; }

    public DateTime? Lizenzvon { get; set; }

    public DateTime? Lizenzbis { get; set; }

    public string Hash { get; set; }
}

/// <summary>
/// The bool? members Doregistering, Aktiv and Hwh each have three states, null, false and true.
/// LizenzStatus is a short?, and no allowed values are defined here.
/// </summary>
public class Registrierung
{
    public int Id { get; set; }

    public string Kundennr { get; set; }

    public string Aktivierungskey { get; set; }

    public string Hardwarehash { get; set; }

    public string Mainhash { get; set; }

    public bool? Doregistering { get; set; }

    public string Firma { get; set; }

    public string Name2 { get; set; }

    public string Strasse { get; set; }

    public string Plz { get; set; }

    public string Ort { get; set; }

    public string Telefon { get; set; }

    public string Telefax { get; set; }

    public string Ansprechpartner { get; set; }

    public string Email { get; set; }

    public bool? Aktiv { get; set; }

    public short? LizenzStatus { get; set; }

    public string Bpknr { get; set; }

    public bool? Hwh { get; set; }

    public string WebResKey { get; set; }

    public string Wvnr { get; set; }
}

/// <summary>
/// Has no Id-named property. MigrationStep and MigrationDate are non-nullable and default to 0 and
/// DateTime.MinValue.
/// </summary>
public class SchemaMigration
{
    public int MigrationStep { get; set; }

    public DateTime MigrationDate { get; set; }

    public string Version { get; set; }

    public string Workstation { get; set; }
}

/// <summary>
/// Status is a byte?, so it holds null or 0 through 255.
/// </summary>
public class Service
{
    public int Id { get; set; }

    public string Cpu { get; set; }

    public bool? Server { get; set; }

    public string Skey { get; set; }

    /// <summary>
    /// Inside this class, the simple name Guid binds to this string property. Code added here that
    /// needs the System type must therefore write System.Guid.
    /// </summary>
    public string Guid { get; set; }

    public byte? Status { get; set; }

    public DateTime? LastStart { get; set; }

    public DateTime? LastOk { get; set; }

    /// <summary>
    /// DauerMin and Interval are int? values that this class does not relate to LastStart or
    /// LastOk.
    /// </summary>
    public int? DauerMin { get; set; }

    public string LastError { get; set; }

    public short? Mandant { get; set; }

    public int? Interval { get; set; }

    public string Version { get; set; }

    public string IpAdresse { get; set; }
}

/// <summary>
/// LastRun is non-nullable while LastSuccessRun is nullable. A record thus has a LastRun value,
/// DateTime.MinValue if unset, and may have no successful run. LastSuccessRunAffectedRows is
/// likewise nullable.
/// </summary>
public class SqlDirect
{
    public Guid Id { get; set; }

    public string Name { get; set; }

    public string RunMode { get; set; }

    public string Workstation { get; set; }

    public DateTime LastRun { get; set; }

    public DateTime? LastSuccessRun { get; set; }

    public int? LastSuccessRunAffectedRows { get; set; }

    /// <summary>
    /// This string property shares its name with System.Exception. Inside this class, the simple
    /// name Exception refers to the property, so the type has to be written System.Exception.
    /// </summary>
    public string Exception { get; set; }
}
