namespace FmWeb.Core.Enums.WebRes;

/// <summary>
/// State of a reservation, stored as int in Kalender.ResStatus. The code names the same state in
/// several words; members of one state share its number.
/// </summary>
public enum ReservationState
{
    Requested = 1,
    New = Requested,
    Open = Requested,

    Rejected = 2,
    Denied = Rejected,
    NotApproved = Rejected,
    Abgelehnt = Rejected,

    Canceled = 3,

    Closed = 4,

    Confirmed = 5,
    Approved = Confirmed,
    Fixed = Confirmed,
}
