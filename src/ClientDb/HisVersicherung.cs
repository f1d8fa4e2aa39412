/*
 * Records amounts, flags and text for a Fuhrpark referenced by IdFuhrpark, along with the Adressen
 * row reached through Versicherungsadresse. Every property except Id is optional, so readers must
 * handle null.
 */
using System;

namespace ClientDb;

public class HisVersicherung
{
    public int Id { get; set; }

    public int? IdFuhrpark { get; set; }

    public int? IdAdressenVersich { get; set; }

    /// <summary>
    /// These Id-prefixed values are strings, unlike the int? IdFuhrpark and IdAdressenVersich, so
    /// they cannot be compared with integer ids directly.
    /// </summary>
    public string? IdVersicherungsart { get; set; }

    public string? IdVersicherungsart2 { get; set; }

    public string? IdSf1 { get; set; }

    public string? IdSf2 { get; set; }

    public decimal? Sf1Betrag { get; set; }

    public decimal? Sf2Betrag { get; set; }

    /// <summary>
    /// Stored in its own right; nothing in this class computes it from Sf1Betrag and Sf2Betrag, so
    /// changing those amounts leaves it as it was.
    /// </summary>
    public decimal? SfGesamt { get; set; }

    public decimal? Sb1Betrag { get; set; }

    public decimal? Sb2Betrag { get; set; }

    /// <summary>
    /// The Sb1 and Sb2 flags and their Betrag amounts are separate properties, and neither is
    /// derived from the other here.
    /// </summary>
    public bool? Sb1 { get; set; }

    public bool? Sb2 { get; set; }

    public string? Vertrnr { get; set; }

    public string? VersHinweis { get; set; }

    public string? IdZahlungsweise { get; set; }

    public string? IdVkonto { get; set; }

    public string? SpeditionVers { get; set; }

    public int? AngelegtDurch { get; set; }

    public DateTime? AngelegtAm { get; set; }

    public string? Vertrnr2 { get; set; }

    public bool? Schutzbrief { get; set; }

    public bool? Fahrerschutz { get; set; }

    public bool? RabattRetter { get; set; }

    public bool? GapDeckung { get; set; }

    public bool? Auslandschadenschutz { get; set; }

    public bool? WirdAbgebucht { get; set; }

    public string? Mandatreferenz { get; set; }

    public decimal? SchutzbriefBetrag { get; set; }

    public decimal? FahrerschutzBetrag { get; set; }

    public decimal? RabattRetterBetrag { get; set; }

    public decimal? AuslandschadenschutzBetrag { get; set; }

    public decimal? GapDeckungBetrag { get; set; }
    /// <summary>
    /// Has no initializer, so it is null on a new instance until it is assigned or loaded.
    /// </summary>
    public virtual Adressen Versicherungsadresse { get; set; }
}
