using System;
using System.Collections.Generic;

namespace ClientDb;

public partial class Adressen
{
    /// <summary>
    /// Key of the address; Strafmandates and HistorieVersicherungen hang off this row.
    /// </summary>
    public int Id { get; set; }

    /// <summary>
    /// 1 Lief 2 Kunde 3 Kreditkartenanbieter 4 Kraftstoffeinkaufsstellen Fuhrpark 5 Mobilfunk 6 Vermieter 7 Versicherungen
    /// </summary>
    public short? Typ { get; set; }

    /// <summary>
    /// FMS: Firmenname
    /// </summary>
    public string Name { get; set; } = null!;

    /// <summary>
    /// FMS: Adreszusatz, Zusatz Schlüssel + Firmenname oder sonstige Informationen
    /// </summary>
    public string Name2 { get; set; } = null!;

    /// <summary>
    /// FMS: Adresse
    /// </summary>
    public int? KeyLand { get; set; }

    /// <summary>
    /// Declared non-nullable with null! as a placeholder, so a value must be set before saving,
    /// while Plz and Ort may stay null.
    /// </summary>
    public string Strassenr { get; set; } = null!;

    public string? Plz { get; set; }

    public string? Ort { get; set; }

    /// <summary>
    /// Verteilt, da nur 30 Zeichen gleichzeitig gelesen werden können
    /// </summary>
    public string Postfach { get; set; } = null!;

    public string? Postfachplz { get; set; }

    public string? Ansprechpartner { get; set; }

    public string? Telefon { get; set; }

    public string? Telefax { get; set; }

    public string? Email { get; set; }

    public string Liefernummer { get; set; } = null!;

    public DateTime? Angelegt { get; set; }

    public DateTime? Geaendert { get; set; }

    public int? GeandertDurch { get; set; }

    public DateTime? Lastview { get; set; }

    /// <summary>
    /// Ausgewiesen
    /// </summary>
    public DateTime? LoTime { get; set; }

    /// <summary>
    /// Ausgewiesen
    /// </summary>
    public string? LoCpu { get; set; }

    /// <summary>
    /// Ausgewiesen
    /// </summary>
    public int? LoMaid { get; set; }

    /// <summary>
    /// The Vers fields and KfzKennzeichen hold insurance data on the same row, so one address can
    /// also describe a policy.
    /// </summary>
    public string? VersName { get; set; }

    public string? VersNehmer { get; set; }

    public string? VersNummer { get; set; }

    public string? KfzKennzeichen { get; set; }

    public string? VersTel { get; set; }

    public string? VersAdresse { get; set; }

    /// <summary>
    /// Both flags are nullable, so code reading them has to treat null as a third state next to
    /// true and false.
    /// </summary>
    public bool? Inaktiv { get; set; }

    public bool? Annonym { get; set; }

    /// <summary>
    /// The null! initializer means this collection is null until it is loaded or assigned, unlike
    /// Email.EmailAttachments, which starts as an empty list.
    /// </summary>
    public virtual ICollection<Strafmandate> Strafmandates { get; set; } = null!;

    public virtual ICollection<HisVersicherung> HistorieVersicherungen { get; set; } = null!;
}
