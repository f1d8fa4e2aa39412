/*
 * Tests the system configuration pages. The FM setting limits the vehicle, driver and dispo lists
 * to the user's permitted locations. The WebRes settings are spread over several tabs but saved as
 * one row. The master data page switches between its tabs. The constructor adds location 2 and
 * moves vehicle 103 and driver Erika there, so the location filter has something to hide.
 */
using Bunit;
using ClientDb;
using FmWeb.Blazor.Components.Pages.Applications.Users.Systemconfiguration;
using Xunit;

namespace FmWeb.Tests;

public class SettingsTests : TestHost
{
    public SettingsTests()
    {
        Seed.DriversAndVehicles(TenantDb);
        TenantDb.Standorts.Add(new Standort { Id = 2, Bezeichnung = "Außenstelle" });
        TenantDb.Fuhrparks.Find(103).IdStandort = 2;
        TenantDb.Fahrers.Find(2).IdStandort = 2;
        TenantDb.SaveChanges();
    }

    [Fact]
    public async Task Fm_setting_is_saved_and_the_vehicle_driver_and_dispo_lists_then_show_only_permitted_locations()
    {
        var page = await SignInUserAndOpen<EditFmSettings>();
        // The signed-in user 1 of tenant 1 is allowed only location 1. The row goes into the
        // system database.
        SystemDb.BenutzerStandortes.Add(new SystemDb.BenutzerStandorte { IdBenutzer = 1, IdMandant = 1, IdStandort = 1 });
        SystemDb.SaveChanges();
        // The change sits inside WaitForAssertion, so it is retried until the checkbox has
        // rendered.
        page.WaitForAssertion(() => page.Find(".sf-checkbox input").Change(true));
        await ClickOn(page, "button", b => b.TextContent == "Speichern");
        // The setting is stored as JSON in the system database under FmSettings.
        page.WaitForAssertion(() => Assert.Equal("{\"ShowOnlyAllowedDataToUser\":true}", NewSystemDb().Konfigurations.Single(k => k.Key == "FmSettings").Value));

        var vehicles = await SignInUserAndOpen<FmWeb.Blazor.Components.Pages.Applications.Users.Vehicles.Overview>();
        // HH-103 is at location 2 and is hidden from this list.
        vehicles.WaitForAssertion(() => Assert.Equal(new[] { "HH-101", "HH-102" }, vehicles.FindAll("tbody tr td:first-child").Select(t => t.TextContent)));
        var drivers = await SignInUserAndOpen<FmWeb.Blazor.Components.Pages.Applications.Users.Drivers.Overview>();
        // Erika is at location 2, so only Muster remains in the driver list.
        drivers.WaitForAssertion(() => Assert.Equal("Muster", drivers.Find("tbody td").TextContent));
        Assert.Single(drivers.FindAll("tbody tr"));
        var dispo = await SignInUserAndOpen<FmWeb.Blazor.Components.Pages.Applications.Users.Dispo.Dispo>();
        // Only the timeline headers starting with HH are compared, so the other headers are
        // ignored.
        dispo.WaitForAssertion(() => Assert.Equal(new[] { "HH-101", "HH-102" }, dispo.FindAll(".sf-schedule-timeline th").Select(t => t.TextContent).Where(t => t.StartsWith("HH"))));
    }

    [Fact]
    public async Task WebRes_settings_of_every_tab_are_saved_as_one_row_with_their_templates_and_read_back()
    {
        Seed.Settings(TenantDb, s => s.ReservationRequestMailTemplateId = 1);
        Seed.Template(TenantDb, 1, "Anfrage");
        Seed.Template(TenantDb, 2, "Absage");
        // The existing Webresdefs row for template 1 must survive the save alongside the newly
        // chosen template.
        TenantDb.Webresdefs.Add(new Webresdef { IdMailvorlage = 1 });
        TenantDb.SaveChanges();
        var page = await SignInUserAndOpen<EditWebResSettings>();
        Input(page, "Wie lange kann in die Zukunft", "60");
        Select(page, "Standard Fahrzeugpool", "Zentrale");

        await ClickOn(page, ".mud-tab", t => t.TextContent.Trim() == "Arbeitsweise");
        Assert.Contains("Mitfahrgelegenheit aktiviert?", page.Markup);
        await ClickOn(page, ".mud-select .mud-input-control");
        // Switching to manager assignment shows the FDA option and hides the ride option.
        await ClickOn(page, ".mud-list-item", i => i.TextContent.Contains("Fuhrparkleiter vergibt das Fahrzeug"));
        page.WaitForAssertion(() => Assert.Contains("FDA ist aktiviert?", page.Markup));
        Assert.DoesNotContain("Mitfahrgelegenheit aktiviert?", page.Markup);
        page.FindAll(".sf-checkbox").Single(c => c.TextContent.Contains("FDA ist aktiviert?")).QuerySelector("input").Change(true);

        await ClickOn(page, ".mud-tab", t => t.TextContent.Trim() == "E-Mails");
        Select(page, "E-Mail Vorlage auswählen", "Vorlage 2");
        await ClickOn(page, "button", b => b.TextContent == "Speichern");
        page.WaitForAssertion(() => Assert.Contains("Die Einstellungen wurden erfolgreich gespeichert.", page.Markup));
        // Choosing Vorlage 2 adds a Webresdefs row next to the one for template 1.
        Assert.Equal(new int?[] { 1, 2 }, NewTenantDb(1).Webresdefs.Select(w => w.IdMailvorlage).OrderBy(i => i).ToArray());
        var saved = await FmWeb.Blazor.Helpers.SettingsHelper.GetWebResSettings(NewTenantDb(1));
        // Every tab's value is saved: 60 days, pool 2 (Zentrale), manager mode and FDA on.
        // Appending, true by default in Seed.Settings, is now false. Template 2 is set for
        // passenger rejection, and request template 1 is kept.
        Assert.Equal((60, 2, FmWeb.Blazor.Models.WebRes.VehicleSelectionType.WebResManager, true, false, 2, 1),
            (saved.CanReserveForFutureInDays, saved.PoolId, saved.VehicleSelectionType, saved.HasDrivingServiceRequest, saved.CanAppendAppointment, saved.AppendedReservationRejectedByPassengerMailTemplateId, saved.ReservationRequestMailTemplateId));
        // The seeded configuration row is updated and no second one is added.
        Assert.Single(NewTenantDb(1).Konfigurations);
    }

    [Fact]
    public async Task Master_data_page_switches_between_its_tabs()
    {
        var page = await SignInUserAndOpen<FmWeb.Blazor.Components.Pages.Applications.Users.GeneralMasterData.Overview>();
        // The page has 12 tab headers and opens on Marken.
        page.WaitForAssertion(() => Assert.Equal(12, page.FindAll(".sf-tab-header button").Count));
        Assert.Equal("Marken", page.Find(".sf-tab-header button.current").TextContent);
        await ClickOn(page, ".sf-tab-header button", b => b.TextContent == "Reifen");
        page.WaitForAssertion(() => Assert.Equal("Reifen", page.Find(".sf-tab-header button.current").TextContent));
    }
}
