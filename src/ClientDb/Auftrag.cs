/*
 * Stores one vehicle order: the requester, vehicle, start and target locations and driver, each
 * kept as a nullable id plus a separate name string. It also holds start and end date and time,
 * notes, change histories, status flags, and a trailing block of date fields from FeDatum to
 * Audatum. The name strings are not derived from the ids, so both must be set together.
 */
using System;

namespace ClientDb;

public partial class Auftrag
{
    public int Id { get; set; }

    public int? IdAnwender { get; set; }

    /// <summary>
    /// Required strings are initialized with null!, so a new instance still holds null here until
    /// assigned.
    /// </summary>
    public string Anwendername { get; set; } = null!;

    public int? IdPkwnr { get; set; }

    public string? PkwAnzeige { get; set; }

    public int? IdStandort { get; set; }

    public string Standortname { get; set; } = null!;

    public int? IdZielstandort { get; set; }

    public string Zielstandortname { get; set; } = null!;

    public int? IdFahrer { get; set; }

    public string Fahrername { get; set; } = null!;

    public string KfzAusruestung { get; set; } = null!;

    public DateTime? StartDatum { get; set; }

    /// <summary>
    /// Time of day is kept apart from StartDatum; the same split applies to EndeDatum and
    /// EndeUhrzeit.
    /// </summary>
    public DateTime? StartUhrzeit { get; set; }

    public DateTime? EndeDatum { get; set; }

    public DateTime? EndeUhrzeit { get; set; }

    public string Hinweiszumauftrag { get; set; } = null!;

    public bool? Aktiv { get; set; }

    /// <summary>
    /// Nachtrag and Fahrerwechsel each have a companion ...Historie string, separate from the
    /// order's overall Historie.
    /// </summary>
    public string Nachtrag { get; set; } = null!;

    public string NachtragHistorie { get; set; } = null!;

    public string Fahrerwechsel { get; set; } = null!;

    public string FahrerwechselHistorie { get; set; } = null!;

    public string Historie { get; set; } = null!;

    public DateTime? Angelegtam { get; set; }

    public DateTime? Geandert { get; set; }

    public bool? Kritisch { get; set; }

    public bool? Abgeschlossen { get; set; }

    public bool? Nichteinsatzbereit { get; set; }

    public string Bauart { get; set; } = null!;

    public string Bezeichnung { get; set; } = null!;

    public string Schaeden { get; set; } = null!;

    public DateTime? FeDatum { get; set; }

    public DateTime? Sonderprüfung { get; set; }

    public DateTime? Tachodatum { get; set; }

    public DateTime? Inspektiondatum { get; set; }

    public DateTime? Hudatum { get; set; }

    public DateTime? Audatum { get; set; }
}
