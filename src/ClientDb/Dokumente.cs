using System;

namespace ClientDb;

public partial class Dokumente
{
    /// <summary>
    /// A document can be linked to a vehicle, driver, damage, receipt, fine, insurance or lease
    /// through the Key fields.
    /// </summary>
    public int Id { get; set; }

    /// <summary>
    /// auf PkwNr gesetzt
    /// </summary>
    public int? KeyFuhrpark { get; set; }

    public int? KeyFahrer { get; set; }

    /// <summary>
    /// Zugeordneter Benutzer gemäß Benutzertabelle
    /// </summary>
    public int? KeyBenutzer { get; set; }

    /// <summary>
    /// 1 = pdf, 2 = Image, 3 = OTHERS
    /// </summary>
    public short? Docart { get; set; }

    /// <summary>
    /// Dateiinformationen
    /// </summary>
    public string Bezeichnung { get; set; } = null!;

    /// <summary>
    /// Pfad is required, while PfadLocal is optional.
    /// </summary>
    public string Pfad { get; set; } = null!;

    public string? PfadLocal { get; set; }

    public int? Iconnr { get; set; }

    /// <summary>
    /// Info auf dem Dashboard-&gt;Dokumente
    /// </summary>
    public bool? Docalert { get; set; }

    public DateTime? Wiedervorlagedatum { get; set; }

    public DateTime? Angelegt { get; set; }

    public DateTime? Geaendert { get; set; }

    public string PcName { get; set; } = null!;

    /// <summary>
    ///  (Tabelle Schaedenstabelle))
    /// </summary>
    public int? KeySchaeden { get; set; }

    /// <summary>
    /// (Tabelle Dokumente)
    /// </summary>
    public int? KeyBelege { get; set; }

    public string Historie { get; set; } = null!;

    public bool? Emailversand { get; set; }

    public DateTime? Aktendatum { get; set; }

    public string Vorgangsbezeichnung { get; set; } = null!;

    public int? KeyStrafmandate { get; set; }

    public int? KeyVersicherung { get; set; }

    public int? KeyLeasing { get; set; }

    /// <summary>
    /// These Ids are set by the receipt export and import.
    /// </summary>
    public int? ExportBelegId { get; set; }

    public int? ExportHelpId { get; set; }

    public int? ImportNewBelegId { get; set; }
}
