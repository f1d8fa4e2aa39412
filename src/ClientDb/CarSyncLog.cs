/*
 * Holds one trip record: start and end time, coordinates, addresses, fuel and mileage readings,
 * driver, plate and various trip flags. Apart from Id and the two times, almost every value is a
 * nullable string, including numbers such as KmStart, Distance and Consumption. These must be
 * parsed before any calculation. Only Fmset, IdFahrer and IdKfz at the end carry bool? and int?
 * types.
 */
using System;

namespace ClientDb;

/// <summary>
/// Tabelle aus CarPloer API, CarSync
/// </summary>
public partial class CarSyncLog
{
    public int Id { get; set; }

    public string? FuelType { get; set; }

    public DateTime? TimeStart { get; set; }

    public DateTime? TimeEnd { get; set; }

    /// <summary>
    /// Coordinates are text, not numbers; convert them before computing positions or distances.
    /// </summary>
    public string? LatStart { get; set; }

    public string? LongStart { get; set; }

    public string? LatEnd { get; set; }

    public string? LongEnd { get; set; }

    public string? Consumption { get; set; }

    public string? FuelStart { get; set; }

    public string? FuelEnd { get; set; }

    public string? FuelRefill { get; set; }

    public string? CountryStart { get; set; }

    public string? CountryEnd { get; set; }

    public string? PostalCodeStart { get; set; }

    public string? PostalCodeEnd { get; set; }

    public string? CityStart { get; set; }

    public string? CityEnd { get; set; }

    public string? StreetStart { get; set; }

    public string? StreetEnd { get; set; }

    public string? DriveId { get; set; }

    /// <summary>
    /// External driver id as text, distinct from the int IdFahrer at the end.
    /// </summary>
    public string? DriverId { get; set; }

    public string? DriverName { get; set; }

    public string? LicensePlate { get; set; }

    public string? KmStart { get; set; }

    public string? KmEnd { get; set; }

    public string? Distance { get; set; }

    public string? Country { get; set; }

    /// <summary>
    /// OpenTrip, ClosedFlag, Closed and Merged are strings, not bools, so they must be compared as
    /// text.
    /// </summary>
    public string? OpenTrip { get; set; }

    public string? Signal { get; set; }

    public string? ClosedFlag { get; set; }

    public string? Contact { get; set; }

    public string? Company { get; set; }

    public string? Occasion { get; set; }

    public string? Merged { get; set; }

    public string? DriversEmailIsValid { get; set; }

    public string? ObuId { get; set; }

    public string? HwId { get; set; }

    public string? TripType { get; set; }

    public string? MotherTrip { get; set; }

    public string? OriginalDriver { get; set; }

    public string? Closed { get; set; }

    public string? Comment { get; set; }

    public string? Complaint { get; set; }

    /// <summary>
    /// Typed as bool? and int?, unlike the text fields above.
    /// </summary>
    public bool? Fmset { get; set; }

    public int? IdFahrer { get; set; }

    public int? IdKfz { get; set; }
}
