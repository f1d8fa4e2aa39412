/*
 * Holds Id and Bezeichnung, plus a nullable Idnr, an import flag and a short KtgTyp.
 */
namespace ClientDb;

public class Kategorie
{
    public int Id { get; set; }

    public string Bezeichnung { get; set; }

    public int? Idnr { get; set; }

    public bool? Import { get; set; }

    public short? KtgTyp { get; set; }
}
