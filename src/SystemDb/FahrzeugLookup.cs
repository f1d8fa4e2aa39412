/*
 * Plain data holder with no behaviour: Id is the only non-nullable member, and every other
 * property is a nullable string, int or double, so any of them can be absent. No System import is
 * needed because no DateTime is used.
 */
namespace SystemDb;

public class FahrzeugLookup
{
    public int Id { get; set; }

    public string? HerstellerName { get; set; }

    public string? ModellName { get; set; }

    public int? FahrzeugId { get; set; }

    public string? Name { get; set; }

    public string? Typ { get; set; }

    public string? Form { get; set; }

    public string? EgNummer { get; set; }

    public string? Antriebsachse { get; set; }

    public int? AchslastVa { get; set; }

    public int? AchslastHa { get; set; }

    public int? ZulaessigesGesamtgewicht { get; set; }

    public int? Laenge { get; set; }

    public int? Breite { get; set; }

    public int? Hoehe { get; set; }

    public int? Stuetzlast { get; set; }

    public int? AnhaengelastGebremst { get; set; }

    public int? AnhaengelastUngebremst { get; set; }

    public string? Treibstoff { get; set; }

    public string? Motor { get; set; }

    public string? Motorcode { get; set; }

    /// <summary>
    /// Oelmenge is the only floating-point member; every other numeric property is an int.
    /// </summary>
    public double? Oelmenge { get; set; }

    /// <summary>
    /// Ps and Kw are separate settable values and neither is computed from the other, so they agree
    /// only if callers set both.
    /// </summary>
    public int? Ps { get; set; }

    public int? Kw { get; set; }

    public int? LeistungBeiUmdrehungen { get; set; }

    public int? Hubraum { get; set; }

    public int? Co2EmissionsWert { get; set; }

    public int? Leergewicht { get; set; }

    public int? MaxKmh { get; set; }

    public int? Sitzanzahl { get; set; }

    public int? Tueranzahl { get; set; }

    /// <summary>
    /// These four production fields are separate nullable ints rather than DateTime values, so each
    /// month or year can be set or left null on its own.
    /// </summary>
    public int? ProdMonatVon { get; set; }

    public int? ProdJahrVon { get; set; }

    public int? ProdMonatBis { get; set; }

    public int? ProdJahrBis { get; set; }

    public string? Hsn { get; set; }

    public string? Tsn { get; set; }

    public string? Vsn { get; set; }
}
