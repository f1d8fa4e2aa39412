/*
 * Data holder for one entry with required integer ids, start and arrival times, place texts, and
 * odometer and kilometre counts.
 */
using System;

namespace ClientDb;

public partial class Fbuch
{
    public int Id { get; set; }

    public string? Fahrername { get; set; }

    public int IdFahrer { get; set; }

    public string? Kennzeichen { get; set; }

    public int IdKfz { get; set; }

    public int IdFbGrund { get; set; }

    public int IdFbKategorie { get; set; }

    public int IdKalender { get; set; }

    /// <summary>
    /// Start and Ankunft are non-nullable, so an unset value is DateTime.MinValue rather than null.
    /// </summary>
    public DateTime Start { get; set; }

    public string? StartOrt { get; set; }

    public string? StartStr { get; set; }

    public string? StartLoc { get; set; }

    public int StartKm { get; set; }

    public string? ViaOrt { get; set; }

    public string? ViaStr { get; set; }

    public DateTime Ankunft { get; set; }

    public string? AnkunftOrt { get; set; }

    public string? AnkunftStr { get; set; }

    public string? EndeLoc { get; set; }

    public int EndeKm { get; set; }

    /// <summary>
    /// Kilometer and the split KmPrivat, KmGesch and KmDienst are plain stored ints; nothing here
    /// checks that they add up.
    /// </summary>
    public int Kilometer { get; set; }

    public int KmPrivat { get; set; }

    public int KmGesch { get; set; }

    public int KmDienst { get; set; }

    public bool? Verbucht { get; set; }

    public string? Checkey { get; set; }

    public string? Stornokey { get; set; }

    public string? Line { get; set; }
}
