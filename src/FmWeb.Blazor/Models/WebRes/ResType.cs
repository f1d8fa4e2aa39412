using FmWeb.Core.Enums.WebRes;

namespace FmWeb.Blazor.Models.WebRes
{
    /// <summary>
    /// The entries of Kalender.ResStatus that block a vehicle. The column is shared with
    /// ReservationState, so the numbers are those of the blocking reservation states.
    /// </summary>
    public enum ResType
    {
        Reservierung = (int)ReservationState.Open,
        Geblockt = (int)ReservationState.Approved,
        Maintenance = (int)ReservationState.Closed,
    }
}
