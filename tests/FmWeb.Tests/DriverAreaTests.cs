/*
 * Tests the driver pages rendered inside DriverLayout. DriverTestHost starts a SignalR hub and
 * seeds the demo drivers and vehicles. The tests use driver 1 ("max") as a plain driver and driver
 * 2 ("erika") as a manager. The constructor adds mail template 2 and settings that send an answer
 * mail with it when a reservation is answered. Tests act through menus, grids, dialogs, hub
 * broadcasts and mail answer links. They check stored state through fresh tenant contexts and sent
 * mail through the Emails table.
 */
using Bunit;
using FmWeb.Blazor.Auth;
using FmWeb.Blazor.Components.Pages.Applications.Drivers.WebRes;
using FmWeb.Blazor.Components.Pages.Authentication;
using FmWeb.Blazor.Extensions;
using FmWeb.Blazor.Helpers;
using FmWeb.Blazor.Models.Identities;
using FmWeb.Blazor.Shared.Drivers;
using FmWeb.Core.Enums.WebRes;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.SignalR.Client;
using Microsoft.EntityFrameworkCore;
using Microsoft.Extensions.DependencyInjection;
using MudBlazor;
using Xunit;

namespace FmWeb.Tests;

public class DriverAreaTests : DriverTestHost
{
    public DriverAreaTests()
    {
        // Its placeholders are filled on confirmation, as in "Hallo Max Muster: Genehmigt" below.
        Seed.Template(TenantDb, 2, "Hallo {fahrername}: {status}");
        Seed.Settings(TenantDb, s => { s.ShouldSendReservationAnswerMail = true; s.ReservationAnswerMailTemplateId = 2; });
    }

    /// <summary>
    /// Opens the action menu of the row-th reservation, then clicks the list item whose trimmed
    /// text is exactly the given item.
    /// </summary>
    private static async Task ClickMenu(IRenderedComponent<DriverLayout> layout, int row, string item)
    {
        layout.WaitForElements("td[data-label=Aktionen] button")[row].Click();
        await ClickOn(layout, ".mud-list-item", i => i.TextContent.Trim() == item);
    }

    [Fact]
    public void DriverLayout_without_a_signed_in_driver_goes_to_the_driver_sign_in()
    {
        // Rendering with no driver signed in navigates to the driver sign-in route.
        Render<DriverLayout>();
        Assert.Equal("/authentication/driver", Path);
    }

    [Fact]
    public async Task DriverLayout_shows_the_menu_and_logs_the_driver_out()
    {
        var layout = await SignInAndOpen<Profile>(1, "max");
        Assert.Contains("Fahrzeugauslastung", layout.Markup);
        // The layout's hub connection reaches Connected only because the host's hub is listening.
        Assert.Equal(HubConnectionState.Connected, layout.Instance.NewReservationHub.State);
        layout.Find(".mud-avatar").Click();
        await layout.InvokeAsync(() => Services.GetRequiredService<NavigationManager>().NavigateTo("/applications/webres/profile"));
        layout.WaitForElements(".mud-list-item").Single(i => i.TextContent.Contains("Logout")).Click();
        layout.WaitForAssertion(() => Assert.Equal("/", Path));
        // Logout must remove "currentDriver" from local storage and drop every DriverIdentity from
        // the authentication state.
        Assert.Contains(JSInterop.Invocations, i => i.Identifier == "localStorage.removeItem" && (string)i.Arguments[0] == "currentDriver");
        var state = await Services.GetRequiredService<CustomAuthStateProvider>().GetAuthenticationStateAsync();
        Assert.Empty(state.User.Identities.OfType<DriverIdentity>());
    }

    [Fact]
    public async Task Dashboard_shows_a_plain_driver_only_own_reservations_and_a_manager_also_open_and_all()
    {
        // Seeds reservation 1 of driver 1 on vehicle 101 for tomorrow, still requested.
        Seed.Reservation(TenantDb, 1, 1, 101, (int)ReservationState.Requested, Seed.Tomorrow, "Eigene");
        var layout = await SignInAndOpen<Dashboard>(1, "max");
        layout.WaitForAssertion(() => Assert.Contains("Eigene Reservierungen", layout.Markup));
        layout.WaitForAssertion(() => Assert.Contains("Eigene", layout.Find("tbody").TextContent));
        Assert.DoesNotContain("Offene Reservierungen", layout.Markup);
        Assert.Contains("Eigene Mitfahrgelegenheiten", layout.Markup);

        var manager = await SignInAndOpen<Dashboard>(2, "erika");
        manager.WaitForAssertion(() => Assert.Contains("Alle Reservierungen", manager.Markup));
        // The manager sees "Alle Reservierungen", and the open count includes driver 1's request.
        manager.WaitForAssertion(() => Assert.Equal(1, manager.Instance.OpenReservationsCount));
    }

    [Fact]
    public async Task Manager_confirms_an_open_request_the_driver_gets_the_answer_mail_and_the_list_reloads()
    {
        Seed.Reservation(TenantDb, 1, 1, 101, (int)ReservationState.Requested, Seed.Tomorrow, "Anfrage");
        var layout = await SignInAndOpen<Dashboard>(2, "erika");
        layout.WaitForAssertion(() => Assert.Contains("Anfrage", layout.Markup));
        await ClickMenu(layout, 0, "Bestätigen");

        layout.WaitForAssertion(() => Assert.DoesNotContain("Anfrage", layout.Markup));
        using var db = NewTenantDb(1);
        var reservation = db.Kalenders.Single();
        Assert.Equal((int)ReservationState.Confirmed, reservation.ResStatus);
        // ResAntwortDurch records the manager (2) as the one who answered.
        Assert.Equal(2, reservation.ResAntwortDurch);
        var mail = db.Emails.Single();
        Assert.Equal("max@example.org", mail.Mailadresse);
        // Shows the template from the constructor filled with the driver's name and the confirmed
        // status.
        Assert.Equal("Hallo Max Muster: Genehmigt", mail.Nachricht);
        Assert.Equal(0, layout.Instance.OpenReservationsCount);
    }

    [Fact]
    public async Task Driver_cancels_an_own_reservation_and_a_past_or_cancelled_one_offers_no_cancel()
    {
        Seed.Reservation(TenantDb, 1, 1, 101, (int)ReservationState.Confirmed, Seed.Tomorrow, "Zukunft");
        Seed.Reservation(TenantDb, 2, 1, 102, (int)ReservationState.Confirmed, DateTime.Today.AddDays(-1), "Vergangen");
        var layout = await SignInAndOpen<Dashboard>(1, "max");
        layout.WaitForAssertion(() => Assert.Contains("Vergangen", layout.Markup));
        // Opens the menu of the second row, the one the test takes to be yesterday's trip, which
        // must offer no cancel.
        layout.WaitForElements("td[data-label=Aktionen] button")[1].Click();
        Assert.DoesNotContain(layout.WaitForElements(".mud-list-item"), i => i.TextContent.Contains("Stornieren"));

        await ClickMenu(layout, 0, "Stornieren");
        layout.WaitForAssertion(() => Assert.Equal((int)ReservationState.Canceled, NewTenantDb(1).Kalenders.Find(1).ResStatus));
        // After cancelling, the status cell is styled "reservationstate error". Both rows stay
        // listed, and the cancelled one no longer offers a cancel.
        layout.WaitForAssertion(() => Assert.Equal("reservationstate error", layout.Find("td[data-label=Status] div").ClassName));
        layout.WaitForAssertion(() => Assert.Equal(2, layout.FindAll("td[data-label=Aktionen] button").Count));
        layout.FindAll("td[data-label=Aktionen] button")[0].Click();
        Assert.DoesNotContain(layout.WaitForElements(".mud-list-item"), i => i.TextContent.Contains("Stornieren"));
    }

    [Fact]
    public async Task Manager_lists_reload_when_a_new_reservation_is_broadcast()
    {
        var layout = await SignInAndOpen<Dashboard>(2, "erika");
        layout.WaitForAssertion(() => Assert.Contains("Alle Reservierungen", layout.Markup));
        layout.WaitForAssertion(() => Assert.Contains("tbody", layout.Markup));
        // Seeded after the list has loaded, so it only appears if the page reloads.
        Seed.Reservation(TenantDb, 1, 1, null, (int)ReservationState.Requested, Seed.Tomorrow, "Neu eingegangen");

        // A separate hub client sends Broadcast. The page's own connection must receive it and
        // reload within five seconds.
        await using var sender = new HubConnectionBuilder().WithUrl(HubBase + "newreservationhub").Build();
        await sender.StartAsync();
        await sender.SendAsync("Broadcast", "Eine neue Reservierung");
        layout.WaitForAssertion(() => Assert.Contains("Neu eingegangen", layout.Markup), TimeSpan.FromSeconds(5));
        Assert.Equal(1, layout.Instance.OpenReservationsCount);
    }

    [Fact]
    public async Task Reservation_downloads_as_an_ics_file()
    {
        Seed.Reservation(TenantDb, 1, 1, 101, (int)ReservationState.Confirmed, Seed.Tomorrow);
        // Prepares the download module. Its downloadFile call carries the file name and the file
        // content as Base64.
        var module = JSInterop.SetupModule("./_content/BlazorDownloadFile/download.js");
        var layout = await SignInAndOpen<Dashboard>(1, "max");
        layout.WaitForAssertion(() => Assert.Contains("HH-101", layout.Markup));
        await ClickMenu(layout, 0, "Als ICAL herunterladen");
        var call = module.VerifyInvoke("downloadFile");
        Assert.Equal("Termin.ics", call.Arguments[0]);
        // Decodes the Base64 content to UTF-8 text and looks for the iCalendar event header.
        Assert.Contains("BEGIN:VEVENT", System.Text.Encoding.UTF8.GetString(Convert.FromBase64String((string)call.Arguments[1])));
    }

    [Fact]
    public async Task Manager_edits_the_driving_service_order_with_its_start_locations()
    {
        TenantDb.Fahrdienstauftrags.Add(new ClientDb.Fahrdienstauftrag { Id = 1, IdStartorte = 2 });
        TenantDb.Startortes.AddRange(new ClientDb.Startorte { Id = 1, Bezeichnung = "Werk 1" }, new ClientDb.Startorte { Id = 2, Bezeichnung = "Werk 2" });
        TenantDb.FdaOptionTextes.Add(new ClientDb.FdaOptionTexte { Id = 1, Bezeichnung = "Kindersitz" });
        TenantDb.SaveChanges();
        var reservation = Seed.Reservation(TenantDb, 1, 1, null, (int)ReservationState.Requested, Seed.Tomorrow);
        // Links the seeded reservation to driving order 1 after the seed has stored it.
        reservation.IdFda = 1;
        TenantDb.SaveChanges();
        var layout = await SignInAndOpen<Dashboard>(2, "erika");
        layout.WaitForElement("td[data-label=Aktionen] button");
        await ClickMenu(layout, 0, "FDA");

        // The second select of the dialog lists the start locations in order.
        var startort = layout.WaitForElements(".mud-dialog select")[1];
        Assert.Equal(new[] { "Werk 1", "Werk 2" }, startort.QuerySelectorAll("option").Select(o => o.TextContent));
        Assert.Equal("1", startort.GetAttribute("value") ?? startort.QuerySelectorAll("option").First(o => o.HasAttribute("selected")).GetAttribute("value"));
        // Ticking "Kindersitz" and saving must create an option row with Status true.
        layout.FindAll(".mud-dialog label.sf-checkbox").Single(l => l.TextContent.Contains("Kindersitz")).QuerySelector("input").Change(true);
        layout.FindAll(".mud-dialog button").Single(b => b.TextContent.Contains("Speichern")).Click();
        layout.WaitForAssertion(() => Assert.True(NewTenantDb(1).FdaOptionens.Single().Status));
    }

    [Fact]
    public async Task Profile_changes_the_password_after_its_checks()
    {
        var layout = await SignInAndOpen<Profile>(1, "max");
        var inputs = layout.WaitForElements("input[type=password]");
        // A wrong current password gives the mismatch snackbar. Retrying with "max" succeeds and
        // stores the new password.
        inputs[0].Change("falsch");
        inputs[1].Change("Neues#1234");
        inputs[2].Change("Neues#1234");
        layout.FindAll("button").Single(b => b.TextContent.Contains("Speichern")).Click();
        var snackbar = Services.GetRequiredService<ISnackbar>();
        layout.WaitForAssertion(() => Assert.Contains(snackbar.ShownSnackbars, s => s.Message == "Das aktuelle Passwort stimmt nicht überein!"));

        layout.FindAll("input[type=password]")[0].Change("max");
        layout.FindAll("button").Single(b => b.TextContent.Contains("Speichern")).Click();
        layout.WaitForAssertion(() => Assert.Contains(snackbar.ShownSnackbars, s => s.Message == "Passwort wurde geändert." && s.Severity == Severity.Success));
        Assert.Equal("Neues#1234", NewTenantDb(1).Fahrers.Find(1).Kennwort);
    }

    [Fact]
    public async Task Profile_rejects_a_weak_or_unrepeated_new_password()
    {
        var layout = await SignInAndOpen<Profile>(1, "max");
        var inputs = layout.WaitForElements("input[type=password]");
        inputs[0].Change("max");
        // "kurz" has 4 characters, below the minimum of 8, and the repeat differs. Both messages
        // show, and the old password stays.
        inputs[1].Change("kurz");
        inputs[2].Change("anders");
        layout.FindAll("button").Single(b => b.TextContent.Contains("Speichern")).Click();
        layout.WaitForAssertion(() => Assert.Contains("mind. 8 Zeichen", layout.Markup));
        Assert.Contains("Neue Passwörter stimmen nicht überein!", layout.Markup);
        Assert.Equal("max", NewTenantDb(1).Fahrers.Find(1).Kennwort);
    }

    [Fact]
    public async Task Logbook_edits_km_start_and_end_of_own_trips_with_the_number_checks()
    {
        // Reservation 2 belongs to driver 2, so driver 1's logbook must not list it.
        Seed.Reservation(TenantDb, 1, 1, 101, (int)ReservationState.Confirmed, DateTime.Today.AddDays(-1), "Eigene Fahrt");
        Seed.Reservation(TenantDb, 2, 2, 102, (int)ReservationState.Confirmed, DateTime.Today.AddDays(-1), "Fremde Fahrt");
        var layout = await SignInAndOpen<Logbook>(1, "max");
        layout.WaitForAssertion(() => Assert.Contains("Eigene Fahrt", layout.Markup));
        Assert.DoesNotContain("Fremde Fahrt", layout.Markup);

        layout.Find(".sf-grid-row").Click();
        layout.FindAll(".sf-grid-tool").Single(b => b.TextContent == "Bearbeiten").Click();
        // The first input is the start km and the second is the end km. A start of 200 above an
        // end of 100 is refused, and KmEnde stays null.
        layout.WaitForElements(".sf-grid-row input")[0].Change("200");
        layout.FindAll(".sf-grid-row input")[1].Change("100");
        layout.FindAll(".sf-grid-tool").Single(b => b.TextContent == "Speichern").Click();
        layout.WaitForAssertion(() => Assert.Contains(Services.GetRequiredService<ISnackbar>().ShownSnackbars, s => s.Message.StartsWith("Der KM-Stand am Anfang muss kleiner sein")));
        Assert.Null(NewTenantDb(1).Kalenders.Find(1).KmEnde);

        // An empty end km is refused with the required-field message before anything is saved.
        layout.FindAll(".sf-grid-row input")[1].Change("");
        layout.FindAll(".sf-grid-tool").Single(b => b.TextContent == "Speichern").Click();
        Assert.Contains("Das Feld ist eine Pflichtangabe.", layout.Markup);

        // An end of 350 above the start of 200 is saved, and the start keeps 200.
        layout.FindAll(".sf-grid-row input")[1].Change("350");
        layout.FindAll(".sf-grid-tool").Single(b => b.TextContent == "Speichern").Click();
        layout.WaitForAssertion(() => Assert.Equal(350, NewTenantDb(1).Kalenders.Find(1).KmEnde));
        Assert.Equal(200, NewTenantDb(1).Kalenders.Find(1).KmStart);
    }

    [Fact]
    public void Answer_link_of_a_mail_sets_the_reservation_state_and_shows_the_message_and_a_changed_link_does_nothing()
    {
        // Reservation 1 has vehicle 101. Reservation 2 has none, which the confirm link below
        // needs.
        Seed.Reservation(TenantDb, 1, 1, 101, (int)ReservationState.Requested, Seed.Tomorrow);
        Seed.Reservation(TenantDb, 2, 1, null, (int)ReservationState.Requested, Seed.Tomorrow);
        // The route values of the link that the request mail to Erika holds.
        string[] Link(string textMark, int reservationId) => MailHelper.FillMailTextmarks(textMark, null, TenantDb.Kalenders.Find(reservationId), null, null, TenantDb.Fahrers.Find(2), ReservationState.Requested, 1, Configuration).Split('"')[1].Split('/')[^5..];
        // Renders LoginSelection with the link's five route values. A given newState replaces the
        // link's state and keeps its token.
        IRenderedComponent<LoginSelection> Open(string[] link, int? newState = null) => Render<LoginSelection>(p => p.Add(x => x.reservationId, int.Parse(link[0])).Add(x => x.newState, newState ?? int.Parse(link[1])).Add(x => x.driverId, int.Parse(link[2])).Add(x => x.tenantId, int.Parse(link[3])).Add(x => x.token, link[4]));

        // A changed state with the original token sets no request and leaves the reservation as
        // requested.
        Assert.False(Open(Link("{ablehnen}", 1), (int)ReservationState.Fixed).Instance.requestReservation);
        Assert.Equal((int)ReservationState.Requested, NewTenantDb(1).Kalenders.Find(1).ResStatus);

        // The unchanged reject link sets Rejected and shows the rejection message.
        var page = Open(Link("{ablehnen}", 1));
        page.WaitForAssertion(() => Assert.Contains("Sie haben die Reservierung abgelehnt.", page.Markup));
        Assert.Equal((int)ReservationState.Rejected, NewTenantDb(1).Kalenders.Find(1).ResStatus);

        // Confirming a reservation without a vehicle asks for one and leaves the state as
        // requested.
        var withoutVehicle = Open(Link("{bestaetigen}", 2));
        withoutVehicle.WaitForAssertion(() => Assert.Contains("weisen Sie der Reservierung ein Fahrzeug zu", withoutVehicle.Markup));
        Assert.Equal((int)ReservationState.Requested, NewTenantDb(1).Kalenders.Find(2).ResStatus);
    }

    [Fact]
    public async Task Rejecting_a_shared_ride_mails_each_passenger_with_links_of_the_reservations_tenant()
    {
        // Tenant 2 gets its own created and seeded database, so the links must carry the
        // reservation's tenant rather than tenant 1.
        using var tenant2 = NewTenantDb(2);
        tenant2.Database.EnsureCreated();
        Seed.DriversAndVehicles(tenant2);
        Seed.Template(tenant2, 4, "{mitfahrername}: {status} {ablehnen}");
        var settings = Seed.Settings(tenant2, s => { s.ShouldSendDriverRejectReservationWithAdditionalDrivers = true; s.DriverRejectReservationWithAdditionalDriversMailTemplateId = 4; });
        var reservation = Seed.Reservation(tenant2, 1, 1, 101, (int)ReservationState.Confirmed, Seed.Tomorrow);
        // The shared ride lists driver 2 as the only passenger, in JSON array form.
        reservation.AdditionalDriverIds = "[2]";

        await reservation.UpdateStateForAppointmentForWebRes(ReservationState.Denied, tenant2, settings, 2, Configuration, 2);

        var mail = tenant2.Emails.Single();
        Assert.Equal("erika@example.org", mail.Mailadresse);
        // The link holds reservation 1, tenant 2 and an empty driver segment. Its token is the one
        // AnswerLinkToken computes from the same values.
        Assert.StartsWith("Erika Chefin: Abgelehnt <a href=\"http://127.0.0.1:5000/applications/webres/anon/UpdateReservationStateAnonymous/1/2//2/" + MailHelper.AnswerLinkToken(Configuration, 1, 2, null, 2) + "\"", mail.Nachricht);
    }
}
