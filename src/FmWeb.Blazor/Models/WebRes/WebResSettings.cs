/*
 * Per-tenant reservation settings: booking windows, mail templates with their send switches, and
 * rules for leasing vehicle utilisation. The two enum properties each have an int twin that reads
 * and writes the same underlying value.
 */
namespace FmWeb.Blazor.Models.WebRes;

using System.ComponentModel.DataAnnotations.Schema;

public class WebResSettings
{
    public int CanReserveForFutureInDays { get; set; }
    public int ShowReservationsFFutureInDays { get; set; }
    public int ShowReservationFromPastInDays { get; set; }
    public int PoolId { get; set; }
    public VehicleSelectionType VehicleSelectionType { get; set; }
    /// <summary>
    /// Excluded from mapping, so only the enum property is stored. The setter casts without a range
    /// check, so an undefined int is kept as an enum value.
    /// </summary>
    [NotMapped]
    public int VehicleSelectionTypeAsInt
    {
        get
        {
            return (int)this.VehicleSelectionType;
        }
        set
        {
            this.VehicleSelectionType = (VehicleSelectionType)value;
        }
    }
    public bool CanAppendAppointment { get; set; }
    public bool LocationIsNotOptional { get; set; }
    /// <summary>
    /// Each mail template id has a matching Should... flag that decides whether that mail is sent.
    /// </summary>
    public int ReservationRequestMailTemplateId { get; set; }
    public int ReservationAnswerMailTemplateId { get; set; }
    public int AppendReservationMailTemplateId { get; set; }
    public int DriverRejectReservationWithAdditionalDriversMailTemplateId { get; set; }
    public bool ShouldSendReservationRequestMail { get; set; }
    public bool ShouldSendReservationAnswerMail { get; set; }
    public bool ShouldSendAppendReservationMail { get; set; }
    public bool UseSingleSignOn { get; set; }
    public bool ShouldSendDriverRejectReservationWithAdditionalDrivers { get; set; }
    public int AppendedReservationRejectedByPassengerMailTemplateId { get; set; }
    public bool ShouldSendAppendedReservationRejectedByPassengerMail { get; set; }
    public bool DriverCanExtendReservationsNotFinishedNow { get; set; }
    public bool ShouldUseUtilisationRateOnLeasingVehicles { get; set; }
    public LeasingRateUtilisationType LeasingRateUtilisationType { get; set; }
    /// <summary>
    /// Same int view as above, for the leasing utilisation type, with no check of the value.
    /// </summary>
    [NotMapped]
    public int LeasingRateUtilisationTypeAsInt
    {
        get
        {
            return (int)this.LeasingRateUtilisationType;
        }
        set
        {
            this.LeasingRateUtilisationType = (LeasingRateUtilisationType)value;
        }
    }
    public bool HideOverusedLeasingVehicles { get; set; }
    /// <summary>
    /// Percentage threshold above which a leasing vehicle counts as overused.
    /// </summary>
    public int OverusedRateInPercentageForLeasingVehicles { get; set; }
    public int OverusedDaysSinceLastReservation { get; set; }
    public bool HasDrivingServiceRequest { get; set; }
    public int MinTimeInFutureInMinutesForReservation { get; set; }
    public bool ShowOnlyVehiclesForLocation { get; set; }
    public int HowManyMinutesAfterBookingElectronicCar { get; set; }
    public bool ShowVehicleUtilisation { get; set; }
}
