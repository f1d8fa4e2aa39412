/*
 * Extension methods over Kalender reservation rows for an EF Core tenant database. The filters
 * return IQueryable, so they compose and translate to SQL until the caller materializes them; only
 * GetAllBusyVehiclesForSelection runs its query itself. UpdateStateForAppointmentForWebRes saves
 * the new state first, then loads the vehicle and driver the mails need and stores mails as Email
 * rows. SendRequestAnswerMail attaches the iCal event built by CreateICal, and each mail helper
 * saves on its own.
 */
using System.Collections;
using ClientDb;
using FmWeb.Blazor.Models.WebRes;
using FmWeb.Core.Enums.WebRes;
using Ical.Net.CalendarComponents;
using Ical.Net.DataTypes;
using Ical.Net.Serialization;
using Microsoft.EntityFrameworkCore;
using Microsoft.Extensions.Configuration;
using Newtonsoft.Json;

namespace FmWeb.Blazor.Extensions;

public static class KalenderExtensions
{
    /// <summary>
    /// Kfz is included twice because ThenInclude only continues from the last Include, so the
    /// second Include(Kfz) restarts the path to reach Bauarten alongside Modelle.
    /// </summary>
    public static IQueryable<Kalender> IncludeAllNeededProportiesForGrid(this IQueryable<Kalender> me)
    {
        return me.Include(x => x.Kfz)
            .ThenInclude(x => x.Modelle)
            .Include(x => x.Kfz)
            .ThenInclude(x => x.Bauarten)
            .Include(x => x.Fahrer)
            .Include(x => x.ReserviertVon)
            .Include(x => x.AntwortDurch)
            .Include(x => x.Fuhrpark);
    }

    public static string GetReservationStateCssClass(this Kalender me)
    {
        if (me.ResStatus != null)
        {
            // ResStatus is cast to the enum, and any state without a case here, such as Closed,
            // falls through to the empty class below.
            switch ((ReservationState?)me.ResStatus)
            {
                case ReservationState.Denied:
                case ReservationState.Canceled:
                    return "error";
                case ReservationState.Open:
                    return "open";
                case ReservationState.Approved:
                    return "success";
            }
        }

        return "";
    }

    public static IQueryable<Kalender> AddReservationFilterForPastSettings(this IQueryable<Kalender> me,
        WebResSettings settings)
    {
        // The cutoff is whole days back from today's midnight, so for 7 days on the 10th every
        // reservation starting on or after the 3rd is kept, whatever its time; 0 keeps only today
        // onward.
        var now = DateTime.Now.Date;
        var dateTimeToCheck = now.Subtract(TimeSpan.FromDays(settings.ShowReservationFromPastInDays));
        return me.Where(x => x.StartDateTime.Date >= dateTimeToCheck.Date);
    }

    public static IQueryable<Kalender> GetAllAppointmentsWithinTimespan(this IQueryable<Kalender> me, DateTime startDate,
        DateTime endDate)
    {
        // Keeps every appointment that touches the window, with inclusive bounds; for a
        // 10:00–12:00 window, 11:30–13:00 matches the third clause and 08:00–14:00 the second. In
        // SQL a null EndDateTime makes its comparisons false, so such a row matches only if it
        // starts inside the window.
        return me.Where(kalender =>
            kalender.StartDateTime >= startDate && kalender.StartDateTime <= endDate
                                                || kalender.StartDateTime <= startDate &&
                                                kalender.EndDateTime >= endDate
                                                || kalender.EndDateTime >= startDate &&
                                                kalender.StartDateTime <= endDate
                                                || kalender.EndDateTime >= startDate &&
                                                kalender.EndDateTime <= endDate);
    }

    public static IQueryable<Kalender> GetAppendableReservations(this IQueryable<Kalender> me, string countryName,
        DateTime start, int countryId, string location)
    {
        // Requires the same country name, location and calendar day as start, plus a free seat for
        // one more person. With 5 seats, 3 passengers pass (3 + 1 < 5) but 4 do not. Only approved
        // reservations qualify.
        return me.Where(kalender => kalender.Country == countryName && kalender.Location == location)
            .Where(kalender =>
                kalender.StartDateTime.Year == start.Year && kalender.StartDateTime.Month == start.Month &&
                kalender.StartDateTime.Day == start.Day)
            .Where(kalender => kalender.CountPassenger + 1 < kalender.Fuhrpark.Sitzplaetze)
            .Where(kalender => kalender.ResStatus == (int)ReservationState.Approved);
    }

    public static async Task<IEnumerable<int>> GetAllBusyVehiclesForSelection(this IQueryable<Kalender> me,
        DateTime startDate, DateTime endDate)
    {
        // Uses the same inclusive overlap test as GetAllAppointmentsWithinTimespan. Approved, open
        // and closed reservations make a vehicle busy, while denied or canceled ones free it.
        var vehicles = await me
            .Where(kalender =>
                kalender.StartDateTime >= startDate && kalender.StartDateTime <= endDate
                                                    || kalender.StartDateTime <= startDate &&
                                                    kalender.EndDateTime >= endDate
                                                    || kalender.EndDateTime >= startDate &&
                                                    kalender.StartDateTime <= endDate
                                                    || kalender.EndDateTime >= startDate &&
                                                    kalender.EndDateTime <= endDate)
            .Where(kalender => kalender.ResStatus == (int?)ReservationState.Approved ||                               
                               kalender.ResStatus == (int?)ReservationState.Open || 
                               kalender.ResStatus == (int?)ReservationState.Closed)
            .Where(kalender => kalender.IdFuhrpark != null)
            .Select(kalender => kalender.IdFuhrpark.Value)
            .Distinct().ToArrayAsync();
        // The ids are distinct and already loaded, so the caller gets one entry per busy vehicle
        // and no further query runs.
        return vehicles;
    }

    /// <summary>
    /// The summary and description read " - Reservierung" with nothing in front when no vehicle is
    /// loaded. EndDateTime must be set, since .Value throws InvalidOperationException on null.
    /// </summary>
    public static CalendarEvent CreateICal(this Kalender me)
    {
        var appointment = new CalendarEvent();
        appointment.Summary = me.Fuhrpark?.Knummer + " - Reservierung";
        appointment.DtStart = new CalDateTime(me.StartDateTime);
        appointment.DtEnd = new CalDateTime(me.EndDateTime.Value);
        // TRANSPARENT marks the event as not blocking free/busy time in the recipient's calendar.
        appointment.Transparency = "TRANSPARENT";
        appointment.Description = me.Fuhrpark?.Knummer + " - Reservierung";
        appointment.Location = me.Location;
        return appointment;
    }

    public static async Task UpdateStateForAppointmentForWebRes(this Kalender me, ReservationState newState,
        Flottenmanager001Context tenantDb,
        WebResSettings settings, int changedBy, IConfiguration configuration, int tenantId)
    {
        // The state and answerer are saved before any mail work, so they persist even if loading
        // the vehicle or building a mail throws later.
        me.ResStatus = (int)newState;
        me.ResAntwortDurch = changedBy;
        await tenantDb.SaveChangesAsync();
        // The vehicle is fetched only when not already loaded and the id is non-zero; FirstAsync
        // throws if no Fuhrpark has that Pkwnr.
        if (me.Fuhrpark == null && me.IdFuhrpark != null && me.IdFuhrpark != 0)
        {
            me.Fuhrpark = await tenantDb.Fuhrparks.FirstAsync(x => x.Pkwnr == me.IdFuhrpark.Value);
        }

        me.Fahrer ??= me.IdFahrer == null ? null : await tenantDb.Fahrers.FindAsync(me.IdFahrer.Value);
        // FindAsync returns null when changedBy matches no Fahrer, and that null manager is passed
        // on to the template filling.
        var manager = await tenantDb.Fahrers.FindAsync(changedBy);
        if (settings.ShouldSendReservationAnswerMail)
        {
            await SendRequestAnswerMail(me.Fuhrpark, me, me.Fahrer, newState, settings, tenantDb, manager, configuration,
                tenantId);
        }

        if (settings.ShouldSendDriverRejectReservationWithAdditionalDrivers &&
            (newState == ReservationState.Denied || newState == ReservationState.Canceled) &&
            !string.IsNullOrWhiteSpace(me.AdditionalDriverIds))
        {
            // AdditionalDriverIds holds a JSON array of driver ids; one rejection mail is queued
            // and saved per id, in that order, and a driver deleted since is skipped.
            var driverIds = JsonConvert.DeserializeObject<List<int>>(me.AdditionalDriverIds);
            foreach (var additionalDriverId in driverIds)
            {
                var additionalDriver = await tenantDb.Fahrers.FindAsync(additionalDriverId);
                if (additionalDriver is null) continue;
                await SendDriverRejectReservationWithAdditionalDriverMail(me.Fuhrpark, me, me.Fahrer,
                    additionalDriver, newState, settings, tenantDb, configuration, tenantId);
            }
        }
    }

    /// <summary>
    /// Same inclusive overlap test, further limited to rows with a vehicle whose id is in
    /// vehicleIds. Contains becomes an SQL IN list, and an empty array matches nothing.
    /// </summary>
    public static IQueryable<Kalender> GetAllAppointmentsWithinTimespanForVehicles(this IQueryable<Kalender> me,
        DateTime startDate, DateTime endDate, int[] vehicleIds)
    {
        return me.Where(kalender =>
            (kalender.StartDateTime >= startDate && kalender.StartDateTime <= endDate
                                                 || kalender.StartDateTime <= startDate &&
                                                 kalender.EndDateTime >= endDate
                                                 || kalender.EndDateTime >= startDate &&
                                                 kalender.StartDateTime <= endDate
                                                 || kalender.EndDateTime >= startDate &&
                                                 kalender.EndDateTime <= endDate) &&
            (kalender.IdFuhrpark.HasValue && vehicleIds.Contains(kalender.IdFuhrpark.Value)));
    }

    private static async Task SendDriverRejectReservationWithAdditionalDriverMail(Fuhrpark fuhrpark,
        Kalender kalender,
        Fahrer fahrer, Fahrer mitfahrer, ReservationState webResState, WebResSettings settings,
        Flottenmanager001Context tenantDb, IConfiguration configuration, int tenantId)
    {
        // A template id of 0 turns this mail off; any other id must exist, or FirstAsync throws.
        if (settings.DriverRejectReservationWithAdditionalDriversMailTemplateId == 0)
        {
            return;
        }

        var mailTemplate = await tenantDb.EmailVorlagens.FirstAsync(x =>
            x.Id == settings.DriverRejectReservationWithAdditionalDriversMailTemplateId);
        // Both the booking driver and the additional driver are passed for the text marks, but the
        // mail is addressed to the additional driver.
        var emailText = Blazor.Helpers.MailHelper.FillMailTextmarks(mailTemplate.Bodytext, fuhrpark, kalender,
            fahrer, mitfahrer, null, webResState,
            tenantId, configuration);
        // Status 0 is how the row is stored. This mail has no attachment, unlike the answer mail.
        var email = new Email()
        {
            Betreff = mailTemplate.Betreff,
            Nachricht = emailText,
            Status = 0,
            Mailadresse = mitfahrer.Email,
            Erstellt = DateTime.Now,
            Absender = "webres@mailer.example"
        };
        await tenantDb.Emails.AddAsync(email);
        await tenantDb.SaveChangesAsync();
    }

    private static async Task SendRequestAnswerMail(Fuhrpark fuhrpark, Kalender kalender, Fahrer fahrer,
        ReservationState webResState, WebResSettings settings, Flottenmanager001Context tenantDb, Fahrer manager,
        IConfiguration configuration, int tenantId)
    {
        // As with the rejection mail, template id 0 skips sending and a missing template makes
        // FirstAsync throw.
        if (settings.ReservationAnswerMailTemplateId == 0)
        {
            return;
        }

        var mailTemplate =
            await tenantDb.EmailVorlagens.FirstAsync(x => x.Id == settings.ReservationAnswerMailTemplateId);
        var emailText = Blazor.Helpers.MailHelper.FillMailTextmarks(mailTemplate.Bodytext, fuhrpark, kalender, fahrer,
            null, manager, webResState, tenantId, configuration);

        // The reservation goes into a one-event calendar, which is serialized to iCalendar text.
        // It is then stored as UTF-8 bytes in Dokument under the name Termin.ics.
        var icalEvent = CreateICal(kalender);

        var calendar = new Ical.Net.Calendar();

        calendar.Events.Add(icalEvent);

        var serializer = new CalendarSerializer();
        var serializedCalendar = serializer.SerializeToString(calendar);

        var bytes = System.Text.Encoding.UTF8.GetBytes(serializedCalendar);
        // The recipient is the booking driver, so fahrer must be non-null here.
        var email = new Email()
        {
            Betreff = mailTemplate.Betreff,
            Nachricht = emailText,
            Status = 0,
            Mailadresse = fahrer.Email,
            Erstellt = DateTime.Now,
            Absender = "webres@mailer.example",
            Dokument = bytes,
            Dateianlage = "Termin.ics",
        };
        await tenantDb.Emails.AddAsync(email);
        await tenantDb.SaveChangesAsync();
    }
}
