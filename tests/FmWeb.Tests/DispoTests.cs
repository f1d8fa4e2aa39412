/*
 * Renders the Dispo scheduling board inside UserLayout for a signed-in user and works it as a user
 * would. The test data holds a "Wartung" appointment on vehicle 101 on Tuesday 09:00–11:00 of the
 * current week and a holiday on Wednesday. Results are read back through fresh tenant or system
 * database contexts, so they show what the page stored, not tracked entities. The last test calls
 * RecurrenceDateGenerator directly with rule strings and a fixed start.
 */
using Bunit;
using ClientDb;
using FmWeb.Blazor.Components.Pages.Applications.Users.Dispo;
using FmWeb.Blazor.Helpers;
using Xunit;

namespace FmWeb.Tests;

public class DispoTests : TestHost
{
    /// <summary>
    /// Gives midnight of this week's Monday. DayOfWeek counts Sunday as 0, so (d+6)%7 is the number
    /// of days since Monday. For example, Thursday (4) goes back 3 days and Sunday (0) goes back 6.
    /// </summary>
    private static readonly DateTime Monday = DateTime.Today.AddDays(-(((int)DateTime.Today.DayOfWeek + 6) % 7));

    public DispoTests()
    {
        Seed.DriversAndVehicles(TenantDb);
        TenantDb.Kalenders.Add(new Kalender { EventId = 1, IdFuhrpark = 101, StartDateTime = Monday.AddDays(1).AddHours(9), EndDateTime = Monday.AddDays(1).AddHours(11), Subject = "Wartung" });
        TenantDb.Feiertages.Add(new Feiertage { Id = 1, Datum = Monday.AddDays(2) });
        TenantDb.SaveChanges();
    }

    /// <summary>
    /// Waiting for "Wartung" in the timeline ensures the appointments have loaded before a test
    /// clicks anything.
    /// </summary>
    private async Task<IRenderedComponent<FmWeb.Blazor.Shared.Users.UserLayout>> OpenBoard()
    {
        var page = await SignInUserAndOpen<Dispo>();
        page.WaitForAssertion(() => Assert.Contains("Wartung", page.Find(".sf-schedule-timeline").TextContent));
        return page;
    }

    /// <summary>
    /// Finds the single row whose header equals the vehicle label and takes its day-th cell, with 0
    /// as Monday. Single throws if no row or several rows match.
    /// </summary>
    private static AngleSharp.Dom.IElement Cell(IRenderedComponent<FmWeb.Blazor.Shared.Users.UserLayout> page, string vehicle, int day) =>
        page.FindAll(".sf-schedule-timeline tr").Single(r => r.QuerySelector("th")?.TextContent == vehicle).QuerySelectorAll("td")[day];

    [Fact]
    public async Task Board_shows_the_vehicles_week_with_holidays_and_keeps_the_grouping_per_user()
    {
        var page = await OpenBoard();
        Assert.Equal(new[] { "HH-101", "HH-102", "HH-103" }, page.FindAll(".sf-schedule-timeline th").Select(t => t.TextContent).Where(t => t.StartsWith("HH")));
        // Index 2 is Wednesday, the seeded holiday. Tuesday has no holiday class; ClassName can be
        // null there, hence the ?? "".
        Assert.Contains("e-public-holiday", Cell(page, "HH-101", 2).ClassName);
        Assert.DoesNotContain("e-public-holiday", Cell(page, "HH-101", 1).ClassName ?? "");

        await ClickOn(page, "input[type=radio]", r => r.Closest("label")?.TextContent.Contains("Marke") == true);
        page.WaitForAssertion(() => Assert.Equal("VW", page.Find(".sf-schedule-group th").TextContent));
        // "›" moves to next week, which no longer contains Tuesday's "Wartung".
        await ClickOn(page, ".sf-schedule-toolbar button", b => b.TextContent == "›");
        page.WaitForAssertion(() => Assert.DoesNotContain("Wartung", page.Find(".sf-schedule-timeline").TextContent));
        await ClickOn(page, ".sf-schedule-toolbar button", b => b.TextContent == "Zeitleiste Tag");
        page.WaitForAssertion(() => Assert.Equal("Zeitleiste Tag", page.Find(".sf-schedule-toolbar .current").TextContent));
        Assert.Equal(new[] { "00:00", "01:00" }, page.FindAll(".sf-schedule-timeline th").Skip(1).Take(2).Select(t => t.TextContent));

        // The grouping is asserted in the system database only after the components are disposed.
        // Reopening the board must then show the VW group again.
        await DisposeComponentsAsync();
        var stored = NewSystemDb().KonfigurationUsers.Single(k => k.Key == "Dispo_Settings_1");
        Assert.Contains("\"GroupingOption\":\"brand\"", stored.Value);
        var again = await OpenBoard();
        Assert.Equal("VW", again.Find(".sf-schedule-group th").TextContent);
    }

    [Fact]
    public async Task Appointment_is_added_in_a_free_cell_edited_moved_and_deleted()
    {
        var page = await OpenBoard();
        // Clicking HH-103's Thursday cell opens the dialog. The stored start asserted below is
        // 08:00 of that day.
        await page.InvokeAsync(() => Cell(page, "HH-103", 3).Click());
        Input(page, "Betreff", "Überführung");
        await ClickOn(page, ".mud-dialog button", b => b.TextContent == "Speichern");
        page.WaitForAssertion(() => Assert.Contains("Überführung", Cell(page, "HH-103", 3).TextContent));
        var added = NewTenantDb(1).Kalenders.Single(k => k.Subject == "Überführung");
        Assert.Equal((103, Monday.AddDays(3).AddHours(8)), (added.IdFuhrpark.Value, added.StartDateTime));

        await ClickOn(page, ".sf-appointment", a => a.TextContent.Contains("Wartung"));
        Input(page, "Ort", "Werkstatt");
        await ClickOn(page, ".mud-dialog button", b => b.TextContent == "Speichern");
        page.WaitForAssertion(() => Assert.Equal("Werkstatt", NewTenantDb(1).Kalenders.Find(1).Location));

        // Drag start and drop run together on the renderer's dispatcher. Moving Wartung from
        // HH-101 Tuesday to HH-102 Friday keeps its 09:00 start.
        await page.InvokeAsync(async () =>
        {
            await page.FindAll(".sf-appointment").First(a => a.TextContent.Contains("Wartung")).DragStartAsync(new Microsoft.AspNetCore.Components.Web.DragEventArgs());
            await Cell(page, "HH-102", 4).DropAsync(new Microsoft.AspNetCore.Components.Web.DragEventArgs());
        });
        page.WaitForAssertion(() => Assert.Equal((102, Monday.AddDays(4).AddHours(9)), (NewTenantDb(1).Kalenders.Find(1).IdFuhrpark.Value, NewTenantDb(1).Kalenders.Find(1).StartDateTime)));

        // Picks the delete button whose parent shows "Überführung", leaving Wartung in place.
        await ClickOn(page, ".sf-appointment-delete", d => d.ParentElement.TextContent.Contains("Überführung"));
        page.WaitForAssertion(() => Assert.Null(NewTenantDb(1).Kalenders.SingleOrDefault(k => k.Subject == "Überführung")));
    }

    [Fact]
    public async Task Series_keeps_the_length_of_an_overnight_appointment_and_is_edited_as_a_whole()
    {
        var page = await OpenBoard();
        await page.InvokeAsync(() => Cell(page, "HH-102", 0).Click());
        // 22:00 Monday to 02:00 Tuesday is four hours across midnight. The values use the
        // datetime-local input format.
        Input(page, "Startzeit:", Monday.AddHours(22).ToString("yyyy-MM-ddTHH:mm"));
        Input(page, "Endzeit:", Monday.AddDays(1).AddHours(2).ToString("yyyy-MM-ddTHH:mm"));
        Input(page, "Betreff", "Nachtfahrt");
        Select(page, "Wiederholen", "Wöchentlich");
        Select(page, "Ende", "Nach Anzahl");
        Input(page, "Anzahl", "3");
        await ClickOn(page, ".mud-dialog button", b => b.TextContent == "Speichern");
        page.WaitForAssertion(() => Assert.Equal(3, NewTenantDb(1).Kalenders.Count(k => k.Subject == "Nachtfahrt")));
        var series = NewTenantDb(1).Kalenders.Where(k => k.Subject == "Nachtfahrt").OrderBy(k => k.StartDateTime).ToList();
        // Weekly with a count of 3 gives Monday 22:00 of this week and of the next two weeks. Each
        // occurrence keeps the four hours, and all share one SeerienTerminKey.
        Assert.Equal(new[] { Monday.AddHours(22), Monday.AddDays(7).AddHours(22), Monday.AddDays(14).AddHours(22) }, series.Select(k => k.StartDateTime));
        Assert.All(series, k => Assert.Equal(TimeSpan.FromHours(4), k.EndDateTime - k.StartDateTime));
        Assert.Single(series.Select(k => k.SeerienTerminKey).Distinct());

        await ClickOn(page, ".sf-appointment", a => a.TextContent.Contains("Nachtfahrt"));
        await ClickOn(page, ".mud-dialog button", b => b.TextContent == "Serie bearbeiten");
        Input(page, "Betreff", "Nachtdienst");
        await ClickOn(page, ".mud-dialog button", b => b.TextContent == "Speichern");
        page.WaitForAssertion(() => Assert.Equal(3, NewTenantDb(1).Kalenders.Count(k => k.Subject == "Nachtdienst")));

        // A second "Serie bearbeiten" on the renamed series must again change all three rows.
        await ClickOn(page, ".sf-appointment", a => a.TextContent.Contains("Nachtdienst"));
        await ClickOn(page, ".mud-dialog button", b => b.TextContent == "Serie bearbeiten");
        Input(page, "Betreff", "Nachtschicht");
        await ClickOn(page, ".mud-dialog button", b => b.TextContent == "Speichern");
        page.WaitForAssertion(() => Assert.Equal(3, NewTenantDb(1).Kalenders.Count(k => k.Subject == "Nachtschicht")));
    }

    [Fact]
    public void Recurrence_rules_give_the_dates_of_their_frequency_count_and_end()
    {
        var start = new DateTime(2026, 3, 2, 9, 0, 0); // a Monday
        DateTime[] Dates(string rule) => RecurrenceDateGenerator.GetRecurrenceDateTimeCollection(rule, start).ToArray();

        // Every second day, three times: 2, 4 and 6 March.
        Assert.Equal(new[] { start, start.AddDays(2), start.AddDays(4) }, Dates("FREQ=DAILY;INTERVAL=2;COUNT=3;"));
        // Mondays and Wednesdays: 2, 4, 9 and 11 March.
        Assert.Equal(new[] { start, start.AddDays(2), start.AddDays(7), start.AddDays(9) }, Dates("FREQ=WEEKLY;BYDAY=MO,WE;INTERVAL=1;COUNT=4;"));
        // The 15th of March is 13 days after the start; then 15 April.
        Assert.Equal(new[] { start.AddDays(13), start.AddMonths(1).AddDays(13) }, Dates("FREQ=MONTHLY;BYMONTHDAY=15;INTERVAL=1;COUNT=2;"));
        // Second Tuesday: 10 March and 14 April.
        Assert.Equal(new[] { new DateTime(2026, 3, 10, 9, 0, 0), new DateTime(2026, 4, 14, 9, 0, 0) }, Dates("FREQ=MONTHLY;BYDAY=TU;BYSETPOS=2;INTERVAL=1;COUNT=2;"));
        Assert.Equal(5, Dates("FREQ=DAILY;INTERVAL=1;COUNT=5;").Length);
        // The last date is 11 March 09:00, so the UNTIL day itself is included although 00:00 is
        // earlier.
        Assert.Equal(start.AddDays(9), Dates("FREQ=DAILY;INTERVAL=1;UNTIL=20260311T000000Z;").Last());
        // Without COUNT or UNTIL the generator still stops, here after 43 dates.
        Assert.Equal(43, Dates("FREQ=DAILY;INTERVAL=1;").Length);
        // Mondays from 2 March to 1 June, 13 weeks apart, give 14 dates, and the UNTIL Monday is
        // included.
        Assert.Equal(Enumerable.Range(0, 14).Select(w => start.AddDays(7 * w)), Dates("FREQ=WEEKLY;BYDAY=MO;INTERVAL=1;UNTIL=20260601T000000Z;"));
        // Day 30 is the 30th also in 31-day months; day 29 from a common February starts on its last day.
        Assert.Equal(new[] { start.AddDays(28), start.AddDays(28).AddMonths(1) }, Dates("FREQ=MONTHLY;BYMONTHDAY=30;INTERVAL=1;COUNT=2;"));
        Assert.Equal(new[] { new DateTime(2027, 2, 28, 9, 0, 0), new DateTime(2027, 3, 29, 9, 0, 0) }, RecurrenceDateGenerator.GetRecurrenceDateTimeCollection("FREQ=MONTHLY;BYMONTHDAY=29;INTERVAL=1;COUNT=2;", new DateTime(2027, 2, 10, 9, 0, 0)));
        // UNTIL before April's second Tuesday ends the series in March.
        Assert.Equal(new[] { new DateTime(2026, 3, 10, 9, 0, 0) }, Dates("FREQ=MONTHLY;BYDAY=TU;BYSETPOS=2;INTERVAL=1;UNTIL=20260410T000000Z;"));
    }
}
