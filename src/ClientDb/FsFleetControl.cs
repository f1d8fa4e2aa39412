using System;

namespace ClientDb;

/// <summary>
/// One driver-licence check imported from the fleet service by the FleetSync task; the table is
/// emptied and refilled on every sync.
/// </summary>
public partial class FsFleetControl
{
    public int Id { get; set; }

    public int? Typ { get; set; }

    public string? FsLabel { get; set; }

    public string? FiName { get; set; }

    public string? FiFirstname { get; set; }

    public string? FiPnumber { get; set; }

    public string? FiLicenceplate { get; set; }

    public string? FiUsermail { get; set; }

    public DateTime? FiCheckFirst { get; set; }

    public DateTime? FiCheckNext { get; set; }

    public string? FiCheckInterval { get; set; }

    public string? FiKid { get; set; }

    public string? FiStatus { get; set; }

    public DateTime? GezeigtAm { get; set; }

    public DateTime? ImportiertAm { get; set; }
}
