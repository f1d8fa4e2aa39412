/*
 * Tests the background tasks and their dashboard page against the system and tenant databases and
 * an in-process web host that answers as the licence portal and the fleet API. Initialize starts
 * that host on a free loopback port and points Configuration at it. Each test then seeds data,
 * launches tasks through Start, which records them, and polls the TaskLogs table through Logs and
 * WaitFor until a task has written its result. Cleanup stops every recorded task before it
 * disposes the host.
 */
using Bunit;
using ClientDb;
using FmWeb.Blazor.Components.Pages.Applications.Users.BackgroundTasks;
using FmWeb.Blazor.Tasks.BackgroundTaskCleanUp;
using FmWeb.Blazor.Tasks.FleetSync;
using FmWeb.Blazor.Tasks.License;
using FmWeb.Blazor.Tasks.Mail;
using Microsoft.AspNetCore.Builder;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Hosting;
using Newtonsoft.Json;
using SystemDb;
using Xunit;

namespace FmWeb.Tests;

public class BackgroundTaskTests : TestHost
{
    /// <summary>
    /// Two drivers for the host to serve: the first has no real CHECK_LAST date and the second has
    /// one, so the sync test can check both ways that field reaches GezeigtAm.
    /// </summary>
    private const string Drivers = """
        {"fleetinnovation":{"getdrivers":{
          "a":{"DID":"1","FID":"F-1","NAME":"Muster","FIRSTNAME":"Max","PNUMBER":"P1","LICENCEPLATE":"HH-101","USEREMAIL":"max@example.org","CHECK_FIRST":"2025-07-05","CHECK_NEXT":"2027-01-05","CHECK_LAST":"0000-00-00","CHECK_INTERVAL":"6","KID":"K1","COST_UNIT":"100","STATUS":"1"},
          "b":{"DID":"2","FID":"F-2","NAME":"Chefin","FIRSTNAME":"Erika","PNUMBER":"P2","LICENCEPLATE":"","USEREMAIL":"erika@example.org","CHECK_FIRST":"2024-01-02","CHECK_NEXT":"2026-01-02","CHECK_LAST":"2025-12-01","CHECK_INTERVAL":"12","KID":"K1","COST_UNIT":"200","STATUS":"2"}}}}
        """;

    private WebApplication services;
    /// <summary>
    /// Every task Start launched, kept so Cleanup can stop each one.
    /// </summary>
    private readonly List<BackgroundService> tasks = new();

    public BackgroundTaskTests()
    {
        // Tenant "Ost" is picked by its Kartnr 7; its database is number 1.
        SystemDb.Mandantens.AddRange(new Mandanten { Kartnr = 7, Nr = 1, Bezeichnung = "Ost" }, new Mandanten { Kartnr = 8, Nr = 2, Bezeichnung = "Süd" });
        // The registration starts at LizenzStatus 2 so the renewal test can see the portal's
        // refusal lower it, and its activation key is what that test expects to be absent from the
        // logs.
        SystemDb.Registrierungs.Add(new Registrierung { Kundennr = "K-1", Aktivierungskey = "GEHEIM", Hardwarehash = "0123456789abcdef0123456789abcdef", LizenzStatus = 2 });
        SystemDb.SaveChanges();
    }

    /// <summary>The licence portal and fleet API stand-in on a loopback port, for user "fm" with key "k1".</summary>
    protected override async Task Initialize()
    {
        File.WriteAllText(System.IO.Path.Combine(Folder, "drivers.json"), Drivers);
        // Port 0 lets the system pick a free port, so the real address is known only after
        // StartAsync; the user and key given here are what the host accepts, and the tests enter
        // them both right and wrong.
        services = ExternalServices.Build(new[] { "--urls=http://127.0.0.1:0", "--FleetApi:User=fm", "--FleetApi:Key=k1", $"--FleetApi:DriversFile={Folder}/drivers.json" });
        await services.StartAsync();
        // Both services share this one host and differ only in the path added to its bound
        // address.
        Configuration["ExternalServices:FleetApiUrl"] = services.Urls.First() + "/";
        Configuration["ExternalServices:LicensePortalUrl"] = services.Urls.First() + "/api/License/";
    }

    protected override async Task Cleanup()
    {
        foreach (var task in tasks)
        {
            // The token cancels after 100 ms, so StopAsync waits at most that long for a task's
            // loop to end.
            await task.StopAsync(new CancellationTokenSource(100).Token);
        }
        await services.DisposeAsync();
    }

    /// <summary>
    /// StartAsync is not awaited: BackgroundService runs ExecuteAsync up to its first await and
    /// returns while the task keeps running, and returning it lets a test check ExecuteTask.
    /// </summary>
    private T Start<T>(T task) where T : BackgroundService
    {
        tasks.Add(task);
        task.StartAsync(CancellationToken.None);
        return task;
    }

    /// <summary>
    /// Stores the value as JSON under the key, the same form the dashboard writes and the tests
    /// read back with Konfigurations.Find.
    /// </summary>
    private void Setting(string key, object value)
    {
        SystemDb.Konfigurations.Add(new SystemDb.Konfiguration { Key = key, Value = JsonConvert.SerializeObject(value), Geaendert = DateTime.Now });
        SystemDb.SaveChanges();
    }

    private string[] Logs() => NewSystemDb().TaskLogs.OrderBy(l => l.Id).Select(l => l.Message).ToArray();

    [Fact]
    public async Task Dashboard_lists_the_logs_newest_first_and_saves_the_settings_of_the_three_tasks()
    {
        // Added oldest first, so ordered by Id they would read alt, neu; the Logs tab must still
        // show neu first.
        SystemDb.TaskLogs.AddRange(
            new TaskLog { CreatedOn = DateTime.Now.AddHours(-2), Level = 1, Message = "alt" },
            new TaskLog { CreatedOn = DateTime.Now, Level = 3, Message = "neu" });
        SystemDb.SaveChanges();
        var page = await SignInUserAndOpen<Dashboard>();
        // Waiting for this button makes sure the page has rendered before the first field is
        // filled.
        page.WaitForAssertion(() => Assert.Contains("Lizenzen neu abholen", page.Markup));
        Input(page, "Wartezeit zwischen den Ausführungen?", "30");
        await ClickOn(page, "button", b => b.TextContent == "Speichern");
        page.WaitForAssertion(() => Assert.Contains("\"WaitFor\":30", NewSystemDb().Konfigurations.Find("LicenseTaskSettings")?.Value));

        await ClickOn(page, ".mud-tab", t => t.TextContent.Trim() == "E-Mail Task");
        Input(page, "SMTP Server", "127.0.0.1");
        Assert.Equal("password", page.FindAll(".sf-field").Single(f => f.TextContent.Contains("SMTP Passwort")).QuerySelector("input").GetAttribute("type"));
        // Ticking "Ost" must store its Kartnr 7, not its database number 1.
        page.FindAll(".sf-multiselect label").Single(l => l.TextContent.Trim() == "Ost").QuerySelector("input").Change(true);
        await ClickOn(page, "button", b => b.TextContent == "Speichern");
        page.WaitForAssertion(() => Assert.NotNull(NewSystemDb().Konfigurations.Find("MailTaskSettings")));
        var mail = JsonConvert.DeserializeObject<MailTaskSettings>(NewSystemDb().Konfigurations.Find("MailTaskSettings").Value);
        Assert.Equal("127.0.0.1", mail.SmtpServer);
        Assert.Equal(new[] { 7 }, mail.SendMailForTenantIds);

        await ClickOn(page, ".mud-tab", t => t.TextContent.Trim() == "FleetSync Task");
        Input(page, "API Benutzer", "fm");
        // The host accepts only key k1, so this key must fail the test and keep Speichern
        // disabled; saving is allowed only after a passing test.
        Input(page, "API Passwort", "falsch");
        await ClickOn(page, "button", b => b.TextContent == "FleetSync Einstellungen testen");
        page.WaitForAssertion(() => Assert.Contains("Die FleetSync Task Einstellungen sind nicht korrekt.", page.Markup));
        Assert.True(page.FindAll("button").Single(b => b.TextContent == "Speichern").HasAttribute("disabled"));
        Input(page, "API Passwort", "k1");
        await ClickOn(page, "button", b => b.TextContent == "FleetSync Einstellungen testen");
        page.WaitForAssertion(() => Assert.False(page.FindAll("button").Single(b => b.TextContent == "Speichern").HasAttribute("disabled")));
        await ClickOn(page, "button", b => b.TextContent == "Speichern");
        page.WaitForAssertion(() => Assert.Contains("\"ApiKey\":\"k1\"", NewSystemDb().Konfigurations.Find("FleetSyncTaskSettings")?.Value));

        await ClickOn(page, ".mud-tab", t => t.TextContent.Trim() == "Logs");
        page.WaitForAssertion(() => Assert.Equal(new[] { "neu", "alt" }, page.FindAll(".sf-grid tbody tr td:nth-child(2)").Select(td => td.TextContent)));
    }

    [Fact]
    public async Task Renewing_the_licences_asks_the_portal_at_once_and_its_refusal_leaves_the_licence_not_registered()
    {
        var page = await SignInUserAndOpen<Dashboard>();
        await ClickOn(page, "button", b => b.TextContent == "Lizenzen neu abholen");
        page.WaitForAssertion(() => Assert.Contains("Die Lizenzen wurden neu abgeholt.", page.Markup));

        var registration = NewSystemDb().Registrierungs.Single();
        // The refusal lowers LizenzStatus from 2 to 1, clears Doregistering, leaves Mainhash empty
        // and stores no licences.
        Assert.Equal(((short)1, false, null), (registration.LizenzStatus.Value, registration.Doregistering.Value, registration.Mainhash));
        Assert.Empty(NewSystemDb().Registriertelizenzens);
        var refused = Logs().Single(m => m.Contains("\"Kundennummer\":\"K-1\""));
        Assert.DoesNotContain("GEHEIM", refused);
    }

    [Fact]
    public async Task License_task_without_settings_runs_once_per_interval()
    {
        // No LicenseTaskSettings are stored, so the task runs on its defaults; one log line after
        // 1.5 s shows it ran once and is waiting.
        Start(new LicenseTask(Configuration));
        await Task.Delay(1500);
        Assert.Single(Logs());
    }

    [Fact]
    public async Task Start_runs_all_five_tasks_and_the_converter_logs_the_failure_of_its_sql_and_goes_on()
    {
        // Copies the test's connection strings and service URLs into the full application so its
        // tasks use the test databases and the loopback host.
        var settings = new[] { "ConnectionStrings:FpSystemContext", "ConnectionStrings:TenantContextTemplate", "ExternalServices:FleetApiUrl", "ExternalServices:LicensePortalUrl" }.ToDictionary(k => k, k => Configuration[k]);
        await using var factory = new Microsoft.AspNetCore.Mvc.Testing.WebApplicationFactory<Program>().WithWebHostBuilder(web => web
            .ConfigureAppConfiguration((_, config) => config.AddInMemoryCollection(settings))
            .ConfigureServices(s => s.Configure<HostOptions>(o => o.ShutdownTimeout = TimeSpan.FromSeconds(1))));
        using var client = factory.CreateClient();

        // Creating the client started the host, so its hosted services run here; five are task
        // runners.
        var started = factory.Services.GetServices<IHostedService>().OfType<FmWeb.Blazor.Tasks.BaseTaskRunner>().ToArray();
        Assert.Equal(5, started.Length);
        var converter = started.OfType<FmWeb.Blazor.Tasks.NullableDateTimeToNullDbConverter.NullableDateTimeToNullDbConverter>().Single();
        // The converter's SQL uses DECLARE, which SQLite rejects with this syntax error.
        await WaitFor(() => Logs().Any(m => m.Contains("near \"DECLARE\": syntax error")));
        // By default .NET stops the host when a BackgroundService throws, so a running converter,
        // an answering site and an untriggered ApplicationStopping show the error was caught and
        // logged.
        Assert.False(converter.ExecuteTask.IsCompleted);
        Assert.Equal(System.Net.HttpStatusCode.OK, (await client.GetAsync("/")).StatusCode);
        Assert.False(factory.Services.GetRequiredService<IHostApplicationLifetime>().ApplicationStopping.IsCancellationRequested);
    }

    [Fact]
    public async Task Mail_task_sends_the_queued_mails_of_the_chosen_tenants_with_attachment_and_marks_failures()
    {
        using var smtp = netDumbster.smtp.SimpleSmtpServer.Start();
        Setting("MailTaskSettings", new MailTaskSettings { SmtpServer = "127.0.0.1", SmtpPort = smtp.Configuration.Port, SmtpUser = "fm@example.org", SendMailForTenantIds = new[] { 7 }, IsEnabled = true });
        // Mail 1 has two addresses split by ';' and an attachment, mail 2 has no address, and mail
        // 3 is already sent with status 1.
        TenantDb.Emails.AddRange(
            new Email { Id = 1, Mailadresse = "a@example.org;b@example.org", Betreff = "Reservierung", Nachricht = "<p>Hallo</p>", Status = 0, Dokument = new byte[] { 1, 2, 3 }, Dateianlage = "Termin.ics" },
            new Email { Id = 2, Mailadresse = "", Betreff = "Ohne Empfänger", Nachricht = "x", Status = 0 },
            new Email { Id = 3, Mailadresse = "c@example.org", Betreff = "Schon versendet", Nachricht = "x", Status = 1 });
        TenantDb.SaveChanges();
        // Tenant "Süd" is not in SendMailForTenantIds, so its queued mail must stay at status 0.
        var other = NewTenantDb(2);
        other.Database.EnsureCreated();
        other.Emails.Add(new Email { Id = 1, Mailadresse = "d@example.org", Betreff = "Süd", Nachricht = "x", Status = 0 });
        other.SaveChanges();

        Start(new MailTask(Configuration));
        await WaitFor(() => Logs().Contains("MailTask complete"));

        // Mail 1 is sent and set to 1, mail 2 is marked 2 as a failure, and mail 3 keeps its 1.
        Assert.Equal(new short?[] { 1, 2, 1 }, NewTenantDb(1).Emails.OrderBy(e => e.Id).Select(e => e.Status).ToArray());
        Assert.Equal((short?)0, NewTenantDb(2).Emails.Single().Status);
        var sent = Assert.Single(smtp.ReceivedEmail);
        Assert.Equal(("fm@example.org", "Reservierung"), (sent.FromAddress.Address, sent.Subject));
        Assert.Equal(new[] { "a@example.org", "b@example.org" }, sent.ToAddresses.Select(a => a.Address));
        Assert.Contains(sent.MessageParts, p => p.HeaderData.Contains("Termin.ics"));
        Assert.Contains("Mail nicht versendet: Ohne Empfänger", Logs());
    }

    /// <summary>Tenant "Ost" holds one stored check; the task asks the fleet API as user "fm" with this key.</summary>
    private void StartFleetSync(string apiKey)
    {
        Setting("FleetSyncTaskSettings", new FleetSyncTaskSettings { ApiUser = "fm", ApiKey = apiKey, SendMailForTenantIds = new[] { 7 }, IsEnabled = true });
        // A stored check the sync must replace on success and keep on failure.
        TenantDb.FsFleetControls.Add(new FsFleetControl { FiName = "Alt" });
        TenantDb.SaveChanges();
        Start(new FleetSyncTask(Configuration));
    }

    [Fact]
    public async Task Fleet_sync_replaces_the_tenants_licence_checks_with_the_drivers_of_the_fleet_api()
    {
        StartFleetSync("k1");
        await WaitFor(() => Logs().Contains("FleetInnovation complete"));

        var rows = NewTenantDb(1).FsFleetControls.OrderBy(f => f.FsLabel).ToArray();
        Assert.Equal(new[] { "Muster", "Chefin" }, rows.Select(r => r.FiName));
        // The first driver's CHECK_LAST without a date is expected as the earliest SQL Server
        // datetime, 1753-01-01; CHECK_INTERVAL stays text.
        Assert.Equal((new DateTime(2025, 7, 5), new DateTime(2027, 1, 5), new DateTime(1753, 1, 1), "6", 1), (rows[0].FiCheckFirst.Value, rows[0].FiCheckNext.Value, rows[0].GezeigtAm.Value, rows[0].FiCheckInterval, rows[0].Typ.Value));
        Assert.Equal(new DateTime(2025, 12, 1), rows[1].GezeigtAm);
    }

    [Fact]
    public async Task Fleet_sync_with_a_wrong_key_logs_the_failure_and_keeps_the_stored_checks()
    {
        StartFleetSync("falsch");
        // The failure is awaited as a level-3 log entry.
        await WaitFor(() => NewSystemDb().TaskLogs.Any(l => l.Level == 3));

        Assert.Equal("Alt", NewTenantDb(1).FsFleetControls.Single().FiName);
        Assert.DoesNotContain("FleetInnovation complete", Logs());
    }

    [Fact]
    public async Task Clean_up_logs_the_failure_of_its_given_sql_on_sqlite_and_keeps_running()
    {
        var cleanUp = Start(new BackgroundTaskCleanUp(Configuration));
        await WaitFor(() => Logs().Any(m => m.Contains("syntax error")));
        Assert.False(cleanUp.ExecuteTask.IsCompleted);
    }

    /// <summary>
    /// Polls every 100 ms up to 100 times, about 10 s, then asserts once more, so a condition still
    /// false fails the test.
    /// </summary>
    private static async Task WaitFor(Func<bool> condition)
    {
        for (var i = 0; i < 100 && !condition(); i++)
        {
            await Task.Delay(100);
        }
        Assert.True(condition());
    }
}
