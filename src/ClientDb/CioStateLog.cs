/*
 * Logs one vehicle state change by a driver: old and new state as byte codes, the time it
 * happened, and an optional release flag, releasing user and release time.
 */
using System;

namespace ClientDb;

/// <summary>
/// wird nicht mehr gefüllt, Historie eines Fahrzeugs
/// </summary>
public partial class CioStateLog
{
    /// <summary>
    /// Key is long, unlike the int keys elsewhere.
    /// </summary>
    public long Id { get; set; }

    public int DriverId { get; set; }

    public byte OldState { get; set; }

    public byte NewState { get; set; }

    public DateTime CreatedOn { get; set; }

    public int PkwNr { get; set; }

    public bool? Freigegeben { get; set; }

    public int? FreigegebenVon { get; set; }

    public DateTime? ReleasedOn { get; set; }
}
