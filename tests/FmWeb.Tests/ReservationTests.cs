/*
 * Tests the WebRes reservation flow. It covers the NewReservation wizard, the free-vehicle query,
 * joining an offered ride, the manager workflow, the manager's edit page and the utilisation
 * schedule. The drivers sign in as Max (1, "max") or Erika (2, "erika", manager). Settings stores
 * the WebResSettings row along with the request template 1 and the append template 3. FillTripData
 * fills the first wizard step for a three-hour trip from Start. Each test then checks the
 * reservations, mails and driving-service rows through a fresh tenant context.
 */
using Bunit;
using ClientDb;
using FmWeb.Blazor.Components.Pages.Applications.Drivers.WebRes;
using FmWeb.Blazor.Extensions;
using FmWeb.Blazor.Models.WebRes;
using FmWeb.Core.Enums.WebRes;
using Microsoft.AspNetCore.SignalR.Client;
using Microsoft.EntityFrameworkCore;
using Microsoft.Extensions.DependencyInjection;
using Xunit;

namespace FmWeb.Tests;

public class ReservationTests : DriverTestHost
{
    /// <summary>
    /// Start is three days ahead at 09:00, inside the 90-day window that Seed.Settings allows. The
    /// seeded reservations are placed relative to Start so that they overlap the trip or stay clear
    /// of it.
    /// </summary>
    private static readonly DateTime Start = DateTime.Today.AddDays(3).AddHours(9);

    /// <summary>
    /// Settings turns on the request and append mails and links them to templates 1 and 3. The
    /// test's change runs last, so it can override any of these.
    /// </summary>
    private void Settings(Action<WebResSettings> change)
    {
        Seed.Template(TenantDb, 1, "{fahrername} möchte {kennzeichen} reservieren");
        Seed.Template(TenantDb, 3, "{mitfahrername} fährt bei {fahrername} mit");
        Seed.Settings(TenantDb, s =>
        {
            s.ShouldSendReservationRequestMail = true;
            s.ReservationRequestMailTemplateId = 1;
            s.ShouldSendAppendReservationMail = true;
            s.AppendReservationMailTemplateId = 3;
            change(s);
        });
    }

    private static void FillTripData(IRenderedComponent<FmWeb.Blazor.Shared.Drivers.DriverLayout> layout, string location)
    {
        layout.WaitForAssertion(() => Assert.Contains("Dateneingabe", layout.Markup));
        Input(layout, "Startzeit:", Start.ToString("yyyy-MM-ddTHH:mm"));
        Input(layout, "Endzeit:", Start.AddHours(3).ToString("yyyy-MM-ddTHH:mm"));
        Input(layout, "Fahrtziel", location);
        Input(layout, "Betreff", "Kundenbesuch");
    }

    [Fact]
    public async Task Driver_reserves_a_free_vehicle_the_managers_get_the_request_mail_and_a_broadcast()
    {
        Settings(s => { s.LocationIsNotOptional = true; });
        var broadcasts = new List<string>();
        // The listener is started before the reservation is made, so it catches the single
        // Broadcast the reservation sends.
        await using var listener = new HubConnectionBuilder().WithUrl(HubBase + "newreservationhub").Build();
        listener.On<string>("Broadcast", broadcasts.Add);
        await listener.StartAsync();

        var layout = await SignInAndOpen<NewReservation>(1, "max");
        FillTripData(layout, "Kiel");
        await Click(layout, "Weiter");
        // All three seeded vehicles are free for Max in this window.
        layout.WaitForAssertion(() => Assert.Equal(3, layout.FindAll(".sf-grid-row").Count));
        await ClickOn(layout, ".sf-grid-row", r => r.TextContent.Contains("HH-102"));
        await Click(layout, "Weiter");
        layout.WaitForAssertion(() => Assert.Contains("Fahrtziel: Kiel", layout.Find(".mud-tabs-panels").TextContent));
        await Click(layout, "Fahrzeug reservieren");

        layout.WaitForAssertion(() => Assert.Equal("/applications/webres/dashboard", Path));
        using var db = NewTenantDb(1);
        var reservation = db.Kalenders.Single();
        // A new reservation is stored as Requested on vehicle 102 for driver 1. Its country is the
        // seeded Deutschland.
        Assert.Equal((102, 1, (int)ReservationState.Requested, "Deutschland"), (reservation.IdFuhrpark, reservation.IdFahrer, reservation.ResStatus, reservation.Country));
        Assert.Equal(Start, reservation.StartDateTime);
        var mail = db.Emails.Single();
        // The request mail goes to the manager Erika, with the template's placeholders filled.
        Assert.Equal(("erika@example.org", "Max Muster möchte HH-102 reservieren"), (mail.Mailadresse, mail.Nachricht));
        layout.WaitForAssertion(() => Assert.Single(broadcasts));
    }

    [Fact]
    public async Task Changed_trip_data_drop_the_chosen_ride_or_vehicle_that_no_longer_fits()
    {
        Settings(s => { s.CanAppendAppointment = true; });
        // Erika's confirmed ride on 101 to Berlin runs from Start-1h to Start+3h. A Berlin trip
        // can therefore join it, and 101 is busy at Start.
        Seed.Reservation(TenantDb, 1, 2, 101, (int)ReservationState.Confirmed, Start.AddHours(-1), "Mitfahrt");
        // Erika's request on 102 a day later makes 102 busy only on that day.
        Seed.Reservation(TenantDb, 2, 2, 102, (int)ReservationState.Requested, Start.AddDays(1));
        var layout = await SignInAndOpen<NewReservation>(1, "max");
        FillTripData(layout, "Berlin");
        // Without a passenger count the first step is not complete.
        Input(layout, "Anzahl Mitfahrer", "");
        layout.WaitForAssertion(() => Assert.False(CanClick(layout, "Weiter")));
        Input(layout, "Anzahl Mitfahrer", "0");
        await Click(layout, "Weiter");
        // This chooses Erika's offered ride for the Berlin trip.
        await ClickOn(layout, ".sf-grid-row", r => r.TextContent.Contains("Erika Chefin"));
        await Click(layout, "Zurück");

        // Kiel has no ride to join: the ride chosen for Berlin is dropped.
        Input(layout, "Fahrtziel", "Kiel");
        await Click(layout, "Weiter");
        // HH-101 is missing because Erika's ride occupies it at Start.
        layout.WaitForAssertion(() => Assert.Equal(new[] { "HH-102", "HH-103" }, layout.FindAll(".sf-grid-row b").Select(b => b.TextContent)));
        await ClickOn(layout, ".sf-grid-row", r => r.TextContent.Contains("HH-102"));
        await Click(layout, "Zurück");
        // A day later HH-102 is busy: it is no longer chosen.
        Input(layout, "Startzeit:", Start.AddDays(1).ToString("yyyy-MM-ddTHH:mm"));
        Input(layout, "Endzeit:", Start.AddDays(1).AddHours(3).ToString("yyyy-MM-ddTHH:mm"));
        await Click(layout, "Weiter");
        // On the later day 101 is free again and 102 is busy. The earlier choice of HH-102 is
        // cleared, so Weiter stays disabled until a vehicle is picked.
        layout.WaitForAssertion(() => Assert.Equal(new[] { "HH-101", "HH-103" }, layout.FindAll(".sf-grid-row b").Select(b => b.TextContent)));
        Assert.False(CanClick(layout, "Weiter"));
        await ClickOn(layout, ".sf-grid-row", r => r.TextContent.Contains("HH-101"));
        await Click(layout, "Weiter");
        await Click(layout, "Fahrzeug reservieren");

        layout.WaitForAssertion(() => Assert.Equal("/applications/webres/dashboard", Path));
        using var db = NewTenantDb(1);
        // Max's only reservation is on 101, one day after Start.
        Assert.Equal((101, Start.AddDays(1)), db.Kalenders.Where(k => k.IdFahrer == 1).Select(k => new { k.IdFuhrpark, k.StartDateTime }).AsEnumerable().Select(k => (k.IdFuhrpark.Value, k.StartDateTime)).Single());
        // Erika's ride got no passenger from the ride choice that was dropped.
        Assert.Null(db.Kalenders.Find(1).AdditionalDriverIds);
    }

    [Fact]
    public async Task Free_vehicles_leave_out_busy_blocked_foreign_pool_too_small_and_expiring_leasing_vehicles()
    {
        // Free queries a two-hour window from Start for the given driver and passenger count. It
        // returns the vehicle numbers sorted.
        var settings = Seed.Settings(TenantDb, s => s.ShouldUseUtilisationRateOnLeasingVehicles = true);
        async Task<int[]> Free(int driver = 1, int passengers = 0) =>
            (await TenantDb.Kfzs.GetFreeVehiclesForSelection(TenantDb, settings, Start, Start.AddHours(2), 1, passengers, driver)).Select(k => k.Pkwnr).OrderBy(p => p).ToArray();

        Assert.Equal(new[] { 101, 102, 103 }, await Free());
        // Driver 2 has no pool right, so only the pool 1 vehicles 101 and 102 are left.
        Assert.Equal(new[] { 101, 102 }, await Free(driver: 2));
        // Every vehicle is seeded with 5 seats, and 5 passengers leave none of them.
        Assert.Empty(await Free(passengers: 5));

        // The request on 101 (Start+1h to Start+5h) overlaps the window. The rejected reservation
        // on 102 does not block it. The lease on 103 ends within the window, so 103 drops out.
        Seed.Reservation(TenantDb, 1, 2, 101, (int)ReservationState.Requested, Start.AddHours(1));
        Seed.Reservation(TenantDb, 2, 2, 102, (int)ReservationState.Rejected, Start);
        TenantDb.Leasings.Add(new Leasing { IdFuhrpark = 103, VertrEnde = Start.AddHours(1) });
        TenantDb.SaveChanges();
        Assert.Equal(new[] { 102 }, await Free());

        // This maintenance entry on 102 runs from Start-2h to Start+2h and covers the whole
        // window.
        Seed.Reservation(TenantDb, 3, 2, 102, (int)ResType.Maintenance, Start.AddHours(-2));
        Assert.Empty(await Free());
    }

    [Theory]
    [InlineData("[5]", 1, "[5,1]", 2)]
    [InlineData("[5,1]", 2, "[5,1]", 2)]
    public async Task Driver_joins_an_offered_ride_and_counts_as_passenger_once(string passengers, int count, string expectedPassengers, int expectedCount)
    {
        Settings(s => { s.CanAppendAppointment = true; });
        var ride = Seed.Reservation(TenantDb, 1, 2, 101, (int)ReservationState.Confirmed, Start.AddHours(-1), "Mitfahrt");
        ride.CountPassenger = count;
        ride.AdditionalDriverIds = passengers;
        TenantDb.SaveChanges();

        var layout = await SignInAndOpen<NewReservation>(1, "max");
        FillTripData(layout, "Berlin");
        await Click(layout, "Weiter");
        layout.WaitForAssertion(() => Assert.Contains("Erika Chefin", layout.Find(".sf-grid-row").TextContent));
        await ClickOn(layout, ".sf-grid-row");
        await Click(layout, "Weiter");
        await Click(layout, "Mitfahrgelegenheit buchen");
        layout.WaitForAssertion(() => Assert.Equal("/applications/webres/dashboard", Path));

        using var db = NewTenantDb(1);
        var joined = db.Kalenders.Single();
        Assert.Equal((expectedPassengers, expectedCount), (joined.AdditionalDriverIds, joined.CountPassenger));
        // The append mail from template 3 goes to Max and names both drivers.
        Assert.Contains(db.Emails, m => m.Mailadresse == "max@example.org" && m.Nachricht == "Max Muster fährt bei Erika Chefin mit");
    }

    [Theory]
    [InlineData(false)]
    [InlineData(true)]
    public async Task Manager_assigned_workflow_files_a_request_with_a_driving_service_order_only_when_asked(bool drivingService)
    {
        // In manager mode the driver picks no vehicle. The driving-service step appears only when
        // HasDrivingServiceRequest is set.
        Settings(s => { s.VehicleSelectionType = VehicleSelectionType.WebResManager; s.HasDrivingServiceRequest = drivingService; });
        TenantDb.FdaOptionTextes.Add(new FdaOptionTexte { Id = 1, Bezeichnung = "Kindersitz" });
        TenantDb.SaveChanges();
        var layout = await SignInAndOpen<NewReservation>(1, "max");
        FillTripData(layout, "Lübeck");
        // Without an end time the first step is not complete.
        Input(layout, "Endzeit:", "");
        layout.WaitForAssertion(() => Assert.False(CanClick(layout, "Weiter")));
        Input(layout, "Endzeit:", Start.AddHours(3).ToString("yyyy-MM-ddTHH:mm"));
        await Click(layout, "Weiter");
        if (drivingService)
        {
            // The room entered here is stored on the driving-service order.
            Input(layout, "FDA_KEY_CAP_DE_3", "Zimmer 12");
            await Click(layout, "Weiter");
        }
        // A hub connection that is down skips the broadcast; the request is filed all the same.
        await layout.Instance.NewReservationHub.StopAsync();
        await Click(layout, "Fahrantrag stellen");

        layout.WaitForAssertion(() => Assert.Equal("/applications/webres/dashboard", Path));
        using var db = NewTenantDb(1);
        var request = db.Kalenders.Single();
        // The request is filed as Requested with no vehicle.
        Assert.Equal((null, (int)ReservationState.Requested), (request.IdFuhrpark, request.ResStatus));
        Assert.Equal(drivingService, request.IdFda.HasValue);
        Assert.Equal(drivingService ? new[] { "Zimmer 12" } : new string[0], db.Fahrdienstauftrags.Select(f => f.Zimmer).ToArray());
        // One option row is stored only when a driving-service order is filed.
        Assert.Equal(drivingService ? 1 : 0, db.FdaOptionens.Count());
        // With no vehicle, {kennzeichen} becomes empty, which leaves two spaces in the text.
        Assert.Equal(("erika@example.org", "Max Muster möchte  reservieren"), (db.Emails.Single().Mailadresse, db.Emails.Single().Nachricht));
    }

    [Fact]
    public async Task Manager_changes_driver_and_vehicle_of_a_reservation()
    {
        Seed.Settings(TenantDb);
        Seed.Reservation(TenantDb, 1, 1, 101, (int)ReservationState.Requested, Start);
        // Erika, as manager, opens Max's request 1.
        var layout = await SignInAndOpen<EditReservation>(2, "erika", ("ReservationId", 1));
        layout.WaitForAssertion(() => Assert.Contains("HH-103", layout.Markup));
        // Choosing the first option in the select hides HH-103, which is in pool 2, from the
        // vehicle grid.
        layout.Find("select").Change("0");
        layout.WaitForAssertion(() => Assert.DoesNotContain("HH-103", layout.Find(".sf-grid").TextContent));
        await ClickOn(layout, ".sf-grid-row", r => r.TextContent.Contains("HH-102"));
        await Click(layout, "Speichern");

        // After saving, the reservation holds driver 2 and vehicle 102. The wait is longer here,
        // five seconds.
        layout.WaitForAssertion(() => Assert.Equal((2, 102), NewTenantDb(1).Kalenders.Select(k => new { k.IdFahrer, k.IdFuhrpark }).AsEnumerable().Select(k => (k.IdFahrer.Value, k.IdFuhrpark.Value)).Single()), TimeSpan.FromSeconds(5));
    }

    [Fact]
    public async Task Edit_reservation_sends_a_driver_who_is_no_manager_back_to_the_dashboard()
    {
        Seed.Settings(TenantDb);
        Seed.Reservation(TenantDb, 1, 1, 101, (int)ReservationState.Requested, Start);
        var layout = await SignInAndOpen<EditReservation>(1, "max", ("ReservationId", 1));
        // Max is not a manager, so the edit page sends him to the dashboard.
        layout.WaitForAssertion(() => Assert.Equal("/applications/webres/dashboard", Path));
    }

    [Fact]
    public async Task Vehicle_utilisation_shows_the_pool_vehicles_reservations_grouped_and_in_each_view()
    {
        Seed.Settings(TenantDb);
        // Today's confirmed reservation on 103, which is in pool 2, is labelled Pool zwei.
        Seed.Reservation(TenantDb, 1, 2, 103, (int)ReservationState.Confirmed, DateTime.Today.AddHours(10), "Pool zwei");
        var layout = await SignInAndOpen<VehicleUtilization>(2, "erika");
        // Erika has no pool 2 right. She sees the pool 1 vehicles grouped by brand VW, but not
        // HH-103.
        layout.WaitForAssertion(() => Assert.Contains("HH-101", layout.Find(".sf-schedule-timeline").TextContent));
        Assert.Contains("VW", layout.Find(".sf-schedule-group").TextContent);
        Assert.DoesNotContain("HH-103", layout.Markup);

        var plain = await SignInAndOpen<VehicleUtilization>(1, "max");
        // Max has the pool 2 right, so the reservation on 103 appears in his schedule.
        plain.WaitForAssertion(() => Assert.Contains("Pool zwei", plain.Find(".sf-schedule-timeline").TextContent));
        await ClickOn(plain, "input[type=radio]", r => r.Closest("label")?.TextContent.Contains("Ohne Gruppierung") == true);
        // Choosing Ohne Gruppierung removes every group row. The Agenda view still lists the
        // reservation.
        plain.WaitForAssertion(() => Assert.Empty(plain.FindAll(".sf-schedule-group")));
        await ClickOn(plain, ".sf-schedule-toolbar button", b => b.TextContent == "Agenda");
        plain.WaitForAssertion(() => Assert.Contains("Pool zwei", plain.Find(".sf-schedule-agenda").TextContent));
    }
}
