/*
 * Stores Hsn and Tsn codes as strings with a Typbezeichnung, integer power and Hubraum values, and
 * double consumption figures; Pkwnr and IdFahrer optionally link it to other rows.
 */
namespace ClientDb;

public class HsnTsn
{
    public int Id { get; set; }

    public string? Hsn { get; set; }

    public string? Tsn { get; set; }

    public string? Typbezeichnung { get; set; }

    /// <summary>
    /// LeistungPs and LeistungKw are held separately, and nothing in this class derives one from
    /// the other.
    /// </summary>
    public int? LeistungPs { get; set; }

    public int? LeistungKw { get; set; }

    public int? Hubraum { get; set; }

    public string? Motorart { get; set; }

    public double? HInnerorts { get; set; }

    public double? HAusserorts { get; set; }

    public double? HKombiniert { get; set; }

    public int? Pkwnr { get; set; }

    public double? RealDurchschnitt { get; set; }

    public double? VorgabeEinzelfz { get; set; }

    public int? IdFahrer { get; set; }

    public double? DuchschnittBest { get; set; }

    public int? ZaehlerBelege { get; set; }
}
