/*
 * Drives the driver pages in bUnit: the driver list and the add-or-edit page with its master data,
 * licence class, vacation, training, fine and rights tabs. The constructor seeds each test's
 * tenant database with the base drivers and vehicles and two licence classes, and links driver 1
 * to class B. Each test signs in and works the page through clicks, inputs and selections. It then
 * reads the stored rows back through NewTenantDb(1). OpenDriver is the shared entry point to the
 * edit page, and it waits for the page's loads before it switches to a tab.
 */
using Bunit;
using ClientDb;
using FmWeb.Blazor.Components.Pages.Applications.Users.Drivers;
using Microsoft.Extensions.DependencyInjection;
using MudBlazor;
using Xunit;

namespace FmWeb.Tests;

public class DriverTests : TestHost
{
    public DriverTests()
    {
        Seed.DriversAndVehicles(TenantDb);
        // Class B has id 1 and BE has id 2, so the licence class test starts with exactly one
        // FahrerRef, which links driver 1 to B.
        TenantDb.Fahrerlaubnis.AddRange(new Fahrerlaubni { Id = 1, Klasse = "B" }, new Fahrerlaubni { Id = 2, Klasse = "BE" });
        TenantDb.FahrerRefs.Add(new FahrerRef { Id = 1, IdFahrer = 1, IdFahrerlaubnis = 1 });
        TenantDb.SaveChanges();
    }

    /// <summary>
    /// The id becomes the DriverId route parameter. Id 0 opens the empty form for a new driver, so
    /// the name heading and licence class waits apply only to existing drivers.
    /// </summary>
    private async Task<IRenderedComponent<FmWeb.Blazor.Shared.Users.UserLayout>> OpenDriver(int id, string tab = null)
    {
        var page = await SignInUserAndOpen<AddOrEdit>(("DriverId", id));
        // Stammdaten is rendered for new and existing drivers alike, so it shows that the page
        // itself has appeared.
        page.WaitForAssertion(() => Assert.Contains("Stammdaten", page.Markup));
        if (id != 0)
        {
            // Driver 1 is seeded as Max Muster, so the heading shows that the driver record has
            // loaded.
            page.WaitForAssertion(() => Assert.Contains("Max Muster", page.Find("h5").TextContent));
            // The licence classes are the page's last load on its context.
            page.WaitForAssertion(() => Assert.NotNull(page.FindComponent<AddOrEdit>().Instance.DriverLicenses));
        }
        // A tab is clicked by its trimmed caption only after the waits above, so its own load does
        // not start while the page's loads are still running.
        if (tab != null)
        {
            await ClickOn(page, ".mud-tab", t => t.TextContent.Trim() == tab);
        }
        return page;
    }

    [Fact]
    public async Task Driver_list_searches_opens_add_and_edit_and_deletes_after_confirmation()
    {
        var page = await SignInUserAndOpen<Overview>();
        // The seed has two drivers. The search text Chef leaves only the row for Erika Chefin.
        page.WaitForAssertion(() => Assert.Equal(2, page.FindAll("tbody tr").Count));
        page.Find(".mud-table-toolbar input").Change("Chef");
        page.WaitForAssertion(() => Assert.Single(page.FindAll("tbody tr")));

        // The filled success button opens the add form, which uses id 0 in the route.
        await ClickOn(page, "button.mud-button-filled-success");
        Assert.Equal("/applications/drivers/addOrEdit/0", Path);
        // After the search the only row is driver 2. Its first button opens the edit page and its
        // second button (below) asks for deletion.
        await ClickOn(page, "tbody tr button", b => b == page.FindAll("tbody tr button")[0]);
        Assert.Equal("/applications/drivers/addOrEdit/2", Path);

        await ClickOn(page, "tbody tr button", b => b == page.FindAll("tbody tr button")[1]);
        page.WaitForAssertion(() => Assert.Contains("Soll der Fahrer 'Erika Chefin' wirklich gelöscht werden?", page.Markup));
        await ClickOn(page, ".mud-dialog button", b => b.TextContent == "Ja");
        // The row is looked up in a fresh context, so the test proves it was removed from the
        // database and not only from the table.
        page.WaitForAssertion(() => Assert.Null(NewTenantDb(1).Fahrers.Find(2)));
    }

    [Fact]
    public async Task Driver_master_data_needs_the_names_and_is_saved_with_salutation_cost_centre_and_location()
    {
        var page = await OpenDriver(1);
        // Emptying the required Name field shows the validation message and disables the Speichern
        // button.
        Input(page, "Name *", "");
        page.WaitForAssertion(() => Assert.Contains("Das Feld ist eine Pflichtangabe.", page.Markup));
        Assert.True(page.FindAll("button").Last(b => b.TextContent == "Speichern").HasAttribute("disabled"));

        Input(page, "Name *", "Neumann");
        Select(page, "Anrede", "Herr");
        Select(page, "Kostenstelle", "100 Vertrieb");
        Select(page, "Standort", "Zentrale");
        // The predicate clicks a Speichern button only once it is enabled again.
        await ClickOn(page, "button", b => b.TextContent == "Speichern" && !b.HasAttribute("disabled"));
        page.WaitForAssertion(() => Assert.Equal("Neumann", NewTenantDb(1).Fahrers.Find(1).Name));
        var driver = NewTenantDb(1).Fahrers.Find(1);
        // Herr is stored as text. The selections 100 Vertrieb and Zentrale map to the seeded cost
        // centre 1 and location 1.
        Assert.Equal(("Herr", 1, 1), (driver.Anrede, driver.KeyKostenstellen, driver.IdStandort));
    }

    [Fact]
    public async Task Licence_classes_are_added_once_removed_and_added_again()
    {
        var page = await OpenDriver(1, "Führerscheinklassen");
        // CheckAndSave finds the row whose first cell is the class and sets its checkbox. It saves
        // and then waits until a FahrerRef for licence 2 (BE in the seed) exists or is gone, as
        // exists says.
        async Task CheckAndSave(string licenceClass, bool exists)
        {
            page.WaitForElements("tbody tr").Single(r => r.QuerySelector("td").TextContent == licenceClass).QuerySelector("input[type=checkbox]").Change(exists);
            await ClickOn(page, ".mud-tabs-panels button", b => b.TextContent == "Speichern", untilDone: true);
            page.WaitForAssertion(() => Assert.Equal(exists, NewTenantDb(1).FahrerRefs.Any(r => r.IdFahrerlaubnis == 2)));
        }

        await CheckAndSave("BE", true);
        // Saving again with BE still ticked must not add a second link. The count stays at 2,
        // class B from the seed plus BE.
        await ClickOn(page, ".mud-tabs-panels button", b => b.TextContent == "Speichern", untilDone: true);
        page.WaitForAssertion(() => Assert.Equal(2, NewTenantDb(1).FahrerRefs.Count()));
        await CheckAndSave("BE", false);
        await CheckAndSave("BE", true);
        // After BE is removed and added again, exactly the links to 1 and 2 remain, with no
        // leftover duplicate.
        Assert.Equal(new int?[] { 1, 2 }, NewTenantDb(1).FahrerRefs.OrderBy(r => r.IdFahrerlaubnis).Select(r => r.IdFahrerlaubnis).ToArray());
    }

    [Fact]
    public async Task New_driver_is_saved_and_the_vacation_added_next_belongs_to_it()
    {
        var page = await OpenDriver(0);
        Input(page, "Vorname *", "Nina");
        Input(page, "Name *", "Neu");
        Select(page, "Standort", "Zentrale");
        await ClickOn(page, "button", b => b.TextContent == "Speichern" && !b.HasAttribute("disabled"));
        page.WaitForAssertion(() => Assert.NotNull(NewTenantDb(1).Fahrers.SingleOrDefault(f => f.Name == "Neu")));
        // The generated id of the new driver is read here so the vacation can be checked against
        // it later.
        var id = NewTenantDb(1).Fahrers.Single(f => f.Name == "Neu").Id;

        await ClickOn(page, ".mud-tab", t => t.TextContent.Trim() == "Urlaub");
        // The vacation list must finish loading before the dialog opens.
        page.WaitForAssertion(() => Assert.NotNull(page.FindComponent<AddOrEdit>().Instance.Vacation));
        await ClickOn(page, ".sf-grid-tool", b => b.TextContent == "Hinzufügen");
        Input(page, "Start", DateTime.Today.AddDays(10).ToString("yyyy-MM-dd"));
        await ClickOn(page, ".mud-dialog button", b => b.TextContent == "Speichern", untilDone: true);
        // With only a start date, saving shows this snackbar and keeps the dialog open. That is
        // why the end date can still be entered next.
        Assert.Contains(Services.GetRequiredService<ISnackbar>().ShownSnackbars, s => s.Message == "Bitte Start und Ende angeben.");
        Input(page, "Ende", DateTime.Today.AddDays(12).ToString("yyyy-MM-dd"));
        await ClickOn(page, ".mud-dialog button", b => b.TextContent == "Speichern");
        // The vacation belongs to the driver saved just before, not to id 0 from the route.
        page.WaitForAssertion(() => Assert.Equal(id, NewTenantDb(1).FahrerUrlaubs.Single().IdFahrer));

        // Editing keeps the creation time.
        var created = NewTenantDb(1).FahrerUrlaubs.Single().Angelegt;
        page.WaitForAssertion(() => Assert.Single(page.FindAll(".sf-grid-row")));
        await ClickOn(page, ".sf-grid-row");
        await ClickOn(page, ".sf-grid-tool", b => b.TextContent == "Bearbeiten");
        Input(page, "Ende", DateTime.Today.AddDays(13).ToString("yyyy-MM-dd"));
        await ClickOn(page, ".mud-dialog button", b => b.TextContent == "Speichern");
        // A start of today+10 and an end of today+13 give Tage 3.
        page.WaitForAssertion(() => Assert.Equal(3, NewTenantDb(1).FahrerUrlaubs.Single().Tage));
        Assert.Equal(created, NewTenantDb(1).FahrerUrlaubs.Single().Angelegt);
    }

    [Fact]
    public async Task Trainings_and_fines_are_added_through_their_dialogs()
    {
        TenantDb.Weiterbildungs.Add(new Weiterbildung { Id = 1, Bezeichnung = "Ladungssicherung" });
        TenantDb.Adressens.Add(new Adressen { Id = 1, Typ = 2, Name = "Bußgeldstelle", Name2 = "Kiel" });
        TenantDb.SaveChanges();
        var page = await OpenDriver(1, "Weiterbildungen");
        // Each tab loads its list on the page's context; the dialogs' loads must not overlap it.
        var driver = page.FindComponent<AddOrEdit>().Instance;
        // The training dialog is opened only after the tab's list has loaded, as the rule above
        // requires.
        page.WaitForAssertion(() => Assert.NotNull(driver.Trainings));
        await ClickOn(page, ".sf-grid-tool", b => b.TextContent == "Hinzufügen");
        Select(page, "Weiterbildungsart", "Ladungssicherung");
        await ClickOn(page, ".mud-dialog button", b => b.TextContent == "Speichern");
        page.WaitForAssertion(() => Assert.Contains("Ladungssicherung", page.Find(".sf-grid-table").TextContent));

        await ClickOn(page, ".mud-tab", t => t.TextContent.Trim() == "Strafmandate");
        page.WaitForAssertion(() => Assert.NotNull(driver.Strafmandates));
        await ClickOn(page, ".sf-grid-tool", b => b.TextContent == "Hinzufügen");
        // The fine dialog opens on its Übersicht tab.
        page.WaitForAssertion(() => Assert.Contains("Übersicht", page.Find(".sf-tab-header").TextContent));
        Input(page, "Aktenzeichen", "AZ 1");
        Select(page, "Fahrzeug auswählen", "HH-101");
        // The addresses are the form's last load on the page's context; saving before it ends would overlap it.
        Select(page, "Adresse auswählen", "Bußgeldstelle");
        await ClickOn(page, ".mud-dialog button", b => b.TextContent == "Speichern");
        page.WaitForAssertion(() => Assert.Contains("AZ 1", page.Find(".sf-grid-table").TextContent));
        var fine = NewTenantDb(1).Strafmandates.Single();
        // The fine links driver 1, vehicle 101 (HH-101) and address 1.
        Assert.Equal((1, 101, 1), (fine.IdFahrer.Value, fine.IdFuhrpark.Value, fine.IdAdresse.Value));
    }

    [Fact]
    public async Task Rights_save_the_vehicle_pools_and_who_locked_the_driver()
    {
        var page = await OpenDriver(1, "Rechte");
        // Input 1 is pool 2, which Max is seeded with, so it starts checked. Input 0 is pool 1.
        page.WaitForAssertion(() => Assert.True(page.FindAll(".sf-multiselect input")[1].HasAttribute("checked")));
        page.FindAll(".sf-multiselect input")[0].Change(true);
        page.WaitForAssertion(() => Assert.True(page.FindAll(".sf-multiselect input")[0].HasAttribute("checked")));
        page.FindAll(".sf-multiselect input")[1].Change(false);
        page.WaitForAssertion(() => Assert.False(page.FindAll(".sf-multiselect input")[1].HasAttribute("checked")));
        // The last checkbox locks the driver. Saving records 1 in FahrersperreDurch.
        page.FindAll(".sf-checkbox input").Last().Change(true);
        await ClickOn(page, ".mud-tabs-panels button", b => b.TextContent == "Speichern");

        page.WaitForAssertion(() => Assert.Equal(1, NewTenantDb(1).Fahrers.Find(1).FahrersperreDurch));
        // The seeded link to pool 2 is removed and pool 1 is added, so only pool 1 remains for
        // driver 1.
        Assert.Equal(new[] { 1 }, NewTenantDb(1).FahrerFahrzeugPools.Where(p => p.FahrerId == 1).Select(p => p.FahrzeugPoolId).ToArray());
    }
}
