/*
 * Opens the vehicle list and the vehicle edit page inside UserLayout and works through the edit
 * page's tabs: master data, leasing, vouchers, insurance, car dealer, maintenance calendar,
 * damages and odometer. Each test acts through the rendered markup and then reads the stored
 * result through a fresh tenant context. The TestHost helpers locate fields by their label and
 * click on the renderer's thread. Where the page still has loads running, a test first waits for
 * the last one to finish, using a property it sets, so that the next click does not meet a busy
 * context. The constructor sets up the leasing data, and OpenTab handles sign-in and waits before
 * any tab is chosen.
 */
using Bunit;
using ClientDb;
using FmWeb.Blazor.Components.Pages.Applications.Users.Vehicles;
using Microsoft.Extensions.DependencyInjection;
using MudBlazor;
using Xunit;

namespace FmWeb.Tests;

public class VehicleTests : TestHost
{
    public VehicleTests()
    {
        // Vehicles 101, 102 and 103 are used below. 102 becomes inactive so the list filter has
        // something to hide, and 101 becomes leased so that its leasing data loads.
        Seed.DriversAndVehicles(TenantDb);
        TenantDb.Fuhrparks.Find(102).Inaktiv = true;
        TenantDb.Fuhrparks.Find(101).Leasing = true;
        // Two contracts run for another year, at 300 and 50, so the running sum is 350. The third
        // ended a year ago, so its 999 must not be counted. Type 2000 is the one the leasing tab
        // is expected to show as "Finanzierungsleasing".
        TenantDb.Leasings.AddRange(
            new Leasing { Id = 1, IdFuhrpark = 101, VertrTyp = 2000, VertrNr = "L-1", VertrEnde = DateTime.Today.AddYears(1), VertrBetrag = 300 },
            new Leasing { Id = 2, IdFuhrpark = 101, VertrTyp = 1000, VertrNr = "W-2", VertrEnde = DateTime.Today.AddYears(1), VertrBetrag = 50 },
            new Leasing { Id = 3, IdFuhrpark = 101, VertrTyp = 1000, VertrNr = "Alt", VertrEnde = DateTime.Today.AddYears(-1), VertrBetrag = 999 });
        TenantDb.SaveChanges();
    }

    /// <summary>
    /// Joins the text of every body row with "|", so one Contains or DoesNotContain check covers
    /// the whole table.
    /// </summary>
    private static string Rows<T>(IRenderedComponent<T> cut) where T : Microsoft.AspNetCore.Components.IComponent => string.Join("|", cut.FindAll("tbody tr").Select(r => r.TextContent));

    /// <summary>
    /// Signs in, opens vehicle 101 and, when a tab title is given, clicks that tab by its trimmed
    /// text. With null, the page stays on the first tab.
    /// </summary>
    private async Task<IRenderedComponent<FmWeb.Blazor.Shared.Users.UserLayout>> OpenTab(string tab = null)
    {
        var page = await SignInUserAndOpen<AddOrEdit>(("VehicleId", 101));
        page.WaitForAssertion(() => Assert.Contains("HH-101", page.Find("h5").TextContent));
        // Vehicle 101 is leased: its contracts and their sum are the page's last load on its context.
        page.WaitForAssertion(() => Assert.NotNull(page.FindComponent<AddOrEdit>().Instance.LeasingSum));
        // The tab is clicked only after the leasing sum is set, so that the click does not meet
        // the page's last load.
        if (tab != null)
        {
            await ClickOn(page, ".mud-tab", t => t.TextContent.Trim() == tab);
        }
        return page;
    }

    [Fact]
    public async Task Vehicle_list_searches_filters_inactive_vehicles_and_opens_the_edit_page()
    {
        var page = await SignInUserAndOpen<Overview>();
        // Inactive vehicles are hidden at first, so only 101 and 103 are listed.
        page.WaitForAssertion(() => Assert.Equal(2, page.FindAll("tbody tr").Count));
        Assert.DoesNotContain("HH-102", Rows(page));

        // Unchecking the checkbox lifts the filter and brings back the inactive vehicle 102.
        page.Find(".mud-checkbox input").Change(false);
        page.WaitForAssertion(() => Assert.Contains("HH-102", Rows(page)));

        // The search "103" leaves one row, so the button in the table body is that vehicle's edit
        // button.
        page.Find("input[placeholder=Suche]").Change("103");
        page.WaitForAssertion(() => Assert.Equal("HH-103", page.Find("tbody td").TextContent));
        page.Find("tbody button").Click();
        // The click is checked through navigation alone, so the edit page itself is not rendered
        // here.
        Assert.Equal("/applications/vehicles/addOrEdit/103", Path);
    }

    [Fact]
    public async Task Vehicle_master_data_is_saved()
    {
        var page = await OpenTab();
        Input(page, "Kennzeichen", "HH-999");
        Select(page, "Fahrer", "Erika Chefin");
        await ClickOn(page, "button", b => b.TextContent == "Speichern");

        // A fresh context is used because Find on TenantDb would return its own tracked entity and
        // not the stored row.
        page.WaitForAssertion(() => Assert.Equal("HH-999", NewTenantDb(1).Fuhrparks.Find(101).Knummer));
        // Driver 2 is the one shown under the chosen name.
        Assert.Equal(2, NewTenantDb(1).Fuhrparks.Find(101).IdFahrer);
    }

    [Fact]
    public async Task New_vehicle_takes_its_id_at_the_first_save_so_that_a_damage_belongs_to_it()
    {
        // VehicleId 0 opens the page in create mode, so the heading offers to create a vehicle.
        var page = await SignInUserAndOpen<AddOrEdit>(("VehicleId", 0));
        page.WaitForAssertion(() => Assert.Equal("Fahrzeug anlegen", page.Find("h5").TextContent));
        Input(page, "Kennzeichen", "HH-NEU");
        // The fuel types are the page's last load on its context.
        page.WaitForAssertion(() => Assert.NotNull(page.FindComponent<AddOrEdit>().Instance.FuelTypes));
        await ClickOn(page, "button", b => b.TextContent == "Speichern");
        // The heading switches to the new plate only after the first save, which shows that the
        // page now holds a stored vehicle.
        page.WaitForAssertion(() => Assert.Equal("Fahrzeug HH-NEU", page.Find("h5").TextContent));

        // The plate is unique in the seed, so Single finds the new row and its Pkwnr.
        var id = NewTenantDb(1).Fuhrparks.Single(f => f.Knummer == "HH-NEU").Pkwnr;
        await ClickOn(page, ".mud-tab", t => t.TextContent.Trim() == "Schäden");
        await ClickOn(page, ".sf-grid-tool", b => b.TextContent == "Hinzufügen");
        Input(page, "Netto", "80");
        // The drivers are the damage grid's last load on its context.
        Select(page, "Fahrer", "Max Muster");
        await ClickOn(page, ".sf-dialog button", b => b.TextContent == "Speichern");
        // The damage must be stored with the id given at the first save, not with 0.
        page.WaitForAssertion(() => Assert.Equal(id, NewTenantDb(1).Schaedens.Single().IdFuhrpark));
    }

    [Fact]
    public async Task Leasing_tab_sums_the_running_contracts_also_after_an_edit_and_a_delete()
    {
        var page = await OpenTab("Leasingverträge");
        // 300 + 50 = 350. The expired contract is left out, and the amount is formatted in de-DE
        // as TestHost sets.
        page.WaitForAssertion(() => Assert.Contains("Summe der laufenden Verträge: 350,00 €", page.Markup));
        Assert.Contains("Finanzierungsleasing: L-1", page.Markup);

        await ClickOn(page, ".sf-grid-row", r => r.TextContent.Contains("W-2"));
        await ClickOn(page, ".sf-grid-tool", b => b.TextContent == "Bearbeiten");
        // Editing W-2 to 99.75 gives 300 + 99.75 = 399.75.
        Input(page, "Betrag", "99.75");
        await ClickOn(page, ".mud-dialog button", b => b.TextContent == "Speichern");
        page.WaitForAssertion(() => Assert.Contains("Summe der laufenden Verträge: 399,75 €", page.Markup));

        await ClickOn(page, ".sf-grid-row", r => r.TextContent.Contains("W-2"));
        await ClickOn(page, ".sf-grid-tool", b => b.TextContent == "Löschen");
        // Deleting W-2 leaves only L-1, so the sum is 300. Row 2 must also be gone from the
        // database.
        page.WaitForAssertion(() => Assert.Contains("Summe der laufenden Verträge: 300,00 €", page.Markup));
        Assert.Null(NewTenantDb(1).Leasings.Find(2));
    }

    [Fact]
    public async Task Voucher_is_added_with_the_vat_rate_chosen()
    {
        // One cost type is seeded and none is chosen in the dialog, yet "Tanken" is expected on
        // the stored voucher.
        TenantDb.Kostenartens.Add(new Kostenarten { Count = 1, Kostenart = "Tanken" });
        TenantDb.Mwsts.AddRange(new Mwst { Id = 5, MwstSatz = 19, GueltigVon = new DateTime(2007, 1, 1) }, new Mwst { Id = 6, MwstSatz = 7, GueltigVon = new DateTime(2007, 1, 1) });
        TenantDb.Beleges.Add(new Belege { Zaehler = 1, Pkwnr = 101, Kostenart = "Wäsche", Euro = 10 });
        TenantDb.SaveChanges();
        var page = await OpenTab("Belege");
        page.WaitForAssertion(() => Assert.Contains("Wäsche", Rows(page)));
        // The dialog takes the tab's lists as they stand when it opens; the electricity mixes come last.
        page.WaitForAssertion(() => Assert.NotNull(page.FindComponent<AddOrEdit>().Instance.ElectroMix));
        await ClickOn(page, ".sf-grid-tool", b => b.TextContent == "Hinzufügen");
        // The VAT list offers the seeded rates 19 and 7. Picking 7 must be stored as the voucher's
        // Mwst.
        Select(page, "Mwst in %", "7");
        Input(page, "Betrag Brutto", "55.5");
        await ClickOn(page, ".mud-dialog button", b => b.TextContent == "Speichern");

        page.WaitForAssertion(() => Assert.Contains("55,50 €", Rows(page)));
        // Counter 1 is the seeded voucher, so the only other one is the new voucher.
        var voucher = NewTenantDb(1).Beleges.Single(b => b.Zaehler != 1);
        Assert.Equal((7, "Tanken", 101), (voucher.Mwst, voucher.Kostenart, voucher.Pkwnr));
    }

    [Fact]
    public async Task Insurance_is_saved_and_restore_brings_back_the_stored_values()
    {
        TenantDb.Versicherungs.Add(new Versicherung { Id = 1, IdFuhrpark = 101, Vertrnr = "V-1" });
        TenantDb.SaveChanges();
        var page = await OpenTab("Versicherung");
        // The stored contract number is read from the input's value attribute once the tab has
        // loaded.
        page.WaitForAssertion(() => Assert.Equal("V-1", page.FindAll(".sf-field").First(f => f.TextContent.StartsWith("Vertragsnummer")).QuerySelector("input").GetAttribute("value")));
        Input(page, "Vertragsnummer", "geändert");
        // Restore discards the unsaved edit and shows V-1 again.
        await ClickOn(page, "button", b => b.TextContent == "Wiederherstellen");
        page.WaitForAssertion(() => Assert.Equal("V-1", page.FindAll(".sf-field").First(f => f.TextContent.StartsWith("Vertragsnummer")).QuerySelector("input").GetAttribute("value")));

        Input(page, "Vertragsnummer", "V-2");
        // The Speichern inside the tab panels is chosen, because the page has more than one button
        // with that text.
        await ClickOn(page, ".mud-tabs-panels button", b => b.TextContent == "Speichern");
        page.WaitForAssertion(() => Assert.Equal("V-2", NewTenantDb(1).Versicherungs.Find(1).Vertrnr));
    }

    [Fact]
    public async Task Car_dealer_restore_keeps_the_stored_dealer_and_a_new_dealer_is_linked_to_the_vehicle()
    {
        TenantDb.Adressens.AddRange(new Adressen { Id = 1, Typ = 2, Name = "Autohaus", Name2 = "Nord", Ort = "Kiel" }, new Adressen { Id = 2, Typ = 2, Name = "Autohaus", Name2 = "Ost", Ort = "Rostock" });
        TenantDb.SaveChanges();
        var page = await OpenTab("Autohaus");
        // Each dealer's option reads Name and Name2 together, so the select shows "Autohaus Ost".
        page.WaitForAssertion(() => Assert.Contains("Autohaus Ost", page.Find(".mud-tabs-panels select").TextContent));
        string Town() => page.FindAll(".sf-field").First(f => f.TextContent.StartsWith("Ort")).QuerySelector("input").GetAttribute("value");
        // Without a dealer, restore finds none; once one is stored, it brings it.
        await ClickOn(page, "button", b => b.TextContent == "Wiederherstellen", untilDone: true);
        using (var db = NewTenantDb(1))
        {
            // A separate context links vehicle 101 to dealer 1 in the Kfzs table and is disposed
            // at once.
            db.Kfzs.Find(101).IdAdressenAutohaus = 1;
            db.SaveChanges();
        }
        await ClickOn(page, "button", b => b.TextContent == "Wiederherstellen");
        page.WaitForAssertion(() => Assert.Equal("Kiel", Town()));
        Input(page, "Ort", "Lübeck");
        // Picking another dealer fills that dealer's town, Rostock. The edited town Lübeck is
        // replaced.
        Select(page, "Autohaus", "Autohaus Ost");
        page.WaitForAssertion(() => Assert.Equal("Rostock", Town()));
        // Restore brings back the stored dealer 1 and its town Kiel, not the dealer picked in the
        // select.
        await ClickOn(page, "button", b => b.TextContent == "Wiederherstellen");
        page.WaitForAssertion(() => Assert.Equal("Kiel", Town()));

        await ClickOn(page, "button", b => b.TextContent == "Neues Autohaus");
        Input(page, "Name", "Autohaus Süd");
        await ClickOn(page, ".mud-tabs-panels button", b => b.TextContent == "Speichern");
        // Dealers 1 and 2 exist, so the new dealer is expected to get id 3 and to be linked to the
        // vehicle.
        page.WaitForAssertion(() => Assert.Equal(3, NewTenantDb(1).Kfzs.Find(101).IdAdressenAutohaus));
        // The new address is stored with Typ 2, the same as the seeded dealers.
        Assert.Equal(("Autohaus Süd", (short?)2), (NewTenantDb(1).Adressens.Find(3).Name, NewTenantDb(1).Adressens.Find(3).Typ));
    }

    [Fact]
    public async Task Maintenance_calendar_marks_holidays_and_adds_moves_and_deletes_appointments()
    {
        // The first of the current month plus 9 days gives the 10th, so the holiday always falls
        // in the month the calendar opens on.
        var holiday = new DateTime(DateTime.Today.Year, DateTime.Today.Month, 1).AddDays(9);
        TenantDb.Feiertages.Add(new Feiertage { Id = 1, Datum = holiday });
        TenantDb.SaveChanges();
        var page = await OpenTab("Wartung & Reparatur");
        page.WaitForAssertion(() => Assert.Single(page.FindAll(".sf-schedule-date.e-public-holiday")));

        // Matches a month cell by the day number it shows.
        static bool OnDay(AngleSharp.Dom.IElement td, string day) => td.QuerySelector(".sf-schedule-date")?.TextContent == day;
        // Drag start and drop run in one InvokeAsync, so no render comes between them and the
        // dropped cell is the one found.
        Task DragTo(string day) => page.InvokeAsync(async () =>
        {
            await page.Find(".sf-appointment").DragStartAsync(new Microsoft.AspNetCore.Components.Web.DragEventArgs());
            await page.FindAll(".sf-schedule-month td").First(td => OnDay(td, day)).DropAsync(new Microsoft.AspNetCore.Components.Web.DragEventArgs());
        });

        // Clicking day 15 opens the new-appointment dialog for that day.
        await ClickOn(page, ".sf-schedule-month td", td => OnDay(td, "15"));
        Input(page, "Betreff", "Inspektion");
        await ClickOn(page, ".mud-dialog button", b => b.TextContent == "Speichern");
        page.WaitForAssertion(() => Assert.Contains("Inspektion", page.Find(".sf-schedule-month").TextContent));
        var saved = NewTenantDb(1).Kalenders.Single();
        // The appointment is stored for vehicle 101 on the 15th, starting at hour 8.
        Assert.Equal((101, 15, 8), (saved.IdFuhrpark.Value, saved.StartDateTime.Day, saved.StartDateTime.Hour));

        await DragTo("20");
        // Dropping on day 20 moves the stored appointment's start to the 20th.
        page.WaitForAssertion(() => Assert.Equal(20, NewTenantDb(1).Kalenders.Single().StartDateTime.Day));
        await ClickOn(page, ".sf-schedule-toolbar button", b => b.TextContent == "›");
        // The next month's load must end before going back, or it would overwrite the month shown.
        page.WaitForAssertion(() => Assert.Empty(page.FindComponent<AddOrEdit>().Instance.Appointments));
        // Back in the current month, the appointment must show again before the next drag can find
        // it.
        await ClickOn(page, ".sf-schedule-toolbar button", b => b.TextContent == "‹");
        page.WaitForAssertion(() => page.Find(".sf-appointment"));
        // A second move after paging checks that the reloaded appointment can still be dragged,
        // this time to the 22nd.
        await DragTo("22");
        page.WaitForAssertion(() => Assert.Equal(22, NewTenantDb(1).Kalenders.Single().StartDateTime.Day));

        // The delete control on the appointment removes it from the database.
        await ClickOn(page, ".sf-appointment-delete");
        page.WaitForAssertion(() => Assert.Empty(NewTenantDb(1).Kalenders));
    }

    [Fact]
    public async Task Damages_are_added_and_summed()
    {
        // One damage of 100 is seeded, so adding 250 gives a total of 350.
        TenantDb.Schaedens.Add(new Schaeden { Id = 1, IdFuhrpark = 101, Kurztext = "Delle", KostenSumme = 100 });
        TenantDb.SaveChanges();
        var page = await OpenTab("Schäden");
        page.WaitForAssertion(() => Assert.Contains("Delle", Rows(page)));
        await ClickOn(page, ".sf-grid-tool", b => b.TextContent == "Hinzufügen");
        Input(page, "Netto", "250");
        Select(page, "Fahrer", "Max Muster");
        await ClickOn(page, ".sf-dialog button", b => b.TextContent == "Speichern");

        // 100 + 250 = 350, formatted in de-DE.
        page.WaitForAssertion(() => Assert.Contains("Summe aller Schäden: 350,00 €", page.Markup));
        // Both the seeded and the new damage belong to vehicle 101.
        Assert.Equal(2, NewTenantDb(1).Schaedens.Count(s => s.IdFuhrpark == 101));
    }

    [Fact]
    public async Task Odometer_edit_icon_opens_the_odometer_dialog()
    {
        var page = await OpenTab("Kilometerstand");
        // The icon inside the odometer text box opens the dialog for recording a speedometer
        // change.
        await ClickOn(page, ".sf-textbox-icon");
        page.WaitForAssertion(() => Assert.Contains("Tachowechsel erfassen", page.Find(".mud-dialog").TextContent));
    }
}
