using BlazorDownloadFile;
using Bunit;
using ClientDb;
using FmWeb.Blazor.Auth;
using FmWeb.Blazor.Interfaces;
using FmWeb.Blazor.Services;
using FmWeb.Blazor.Shared;
using Microsoft.AspNetCore.Components.Authorization;
using Microsoft.AspNetCore.Components.Server.ProtectedBrowserStorage;
using Microsoft.AspNetCore.DataProtection;
using Microsoft.EntityFrameworkCore;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Logging;
using MudBlazor.Services;
using SystemDb;
using Xunit;

namespace FmWeb.Tests;

/// <summary>
/// Registers the services as Program.cs does, on SQLite files of its own (through the SQL Server
/// stand-in), with browser storage and JS answered by bUnit.
/// </summary>
public abstract class TestHost : BunitContext, Xunit.IAsyncLifetime
{
    protected readonly string Folder = System.IO.Path.Combine(System.IO.Path.GetTempPath(), "fmweb-tests", Guid.NewGuid().ToString("N"));

    protected TestHost()
    {
        Directory.CreateDirectory(Folder);
        // The app runs in de-DE (request localization in Program).
        System.Globalization.CultureInfo.DefaultThreadCurrentCulture = System.Globalization.CultureInfo.DefaultThreadCurrentUICulture = System.Globalization.CultureInfo.CurrentCulture = System.Globalization.CultureInfo.CurrentUICulture = new System.Globalization.CultureInfo("de-DE");
        DefaultWaitTimeout = TimeSpan.FromSeconds(10);
        Configuration = new ConfigurationBuilder().AddInMemoryCollection(new Dictionary<string, string>
        {
            ["ConnectionStrings:FpSystemContext"] = $"Data Source={Folder}/FpSystem.db",
            ["ConnectionStrings:TenantContextTemplate"] = $"Data Source={Folder}/Flottenmanager{{0}}.db",
            ["ServerUrl"] = "http://127.0.0.1:5000",
            ["AnswerLinkKey"] = "test-key",
        }).Build();
        JSInterop.Mode = JSRuntimeMode.Loose;
        Services.AddSingleton(Configuration);
        Services.AddLogging();
        Services.AddMudServices();
        Services.AddDbContext<FpSystemContext>(options => options.UseSqlServer(Configuration.GetConnectionString("FpSystemContext")));
        Services.AddScoped<IUserService, UserService>();
        Services.AddScoped<CustomAuthStateProvider>();
        Services.AddScoped<AuthenticationStateProvider>(services => services.GetRequiredService<CustomAuthStateProvider>());
        Services.AddCascadingAuthenticationState();
        Services.AddScoped<IToast, Toast>();
        Services.AddBlazorDownloadFile();
        Services.AddSingleton(new ProtectedLocalStorage(JSInterop.JSRuntime, new EphemeralDataProtectionProvider()));
        SystemDb = NewSystemDb();
        SystemDb.Database.EnsureCreated();
        TenantDb = NewTenantDb(1);
        TenantDb.Database.EnsureCreated();
    }

    public IConfiguration Configuration { get; }

    /// <summary>Changes the input, select or textarea of the labelled field (the last one with that label).</summary>
    protected static void Input<T>(IRenderedComponent<T> cut, string label, string value) where T : Microsoft.AspNetCore.Components.IComponent
    {
        AngleSharp.Dom.IElement field = null;
        cut.WaitForAssertion(() => Assert.NotNull(field = Field(cut, label, "input, select, textarea")));
        field.Change(value);
    }

    /// <summary>Picks the option with that text in the labelled drop-down list.</summary>
    protected static void Select<T>(IRenderedComponent<T> cut, string label, string option) where T : Microsoft.AspNetCore.Components.IComponent
    {
        string value = null;
        cut.WaitForAssertion(() => Assert.NotNull(value = Field(cut, label, "select")?.QuerySelectorAll("option").FirstOrDefault(o => o.TextContent == option)?.GetAttribute("value")));
        Field(cut, label, "select").Change(value);
    }

    /// <summary>The labelled field: a label with exactly that text, else one starting with it.</summary>
    private static AngleSharp.Dom.IElement Field<T>(IRenderedComponent<T> cut, string label, string selector) where T : Microsoft.AspNetCore.Components.IComponent
    {
        var fields = cut.FindAll(".sf-field").Where(f => f.QuerySelector("label") != null).ToList();
        return (fields.LastOrDefault(f => f.QuerySelector("label").TextContent == label) ?? fields.LastOrDefault(f => f.QuerySelector("label").TextContent.StartsWith(label)))?.QuerySelector(selector);
    }

    /// <summary>
    /// Waits for the element and clicks it on the renderer's thread, so no render comes in between;
    /// it waits for the handler only when told to (a handler may wait for a dialog), so that the
    /// next step does not meet a load or save still running on the page's context.
    /// </summary>
    protected static async Task ClickOn<T>(IRenderedComponent<T> cut, string selector, Func<AngleSharp.Dom.IElement, bool> match = null, bool untilDone = false) where T : Microsoft.AspNetCore.Components.IComponent
    {
        match ??= _ => true;
        cut.WaitForAssertion(() => Assert.Contains(cut.FindAll(selector), e => match(e)));
        await cut.InvokeAsync(() =>
        {
            var handler = cut.FindAll(selector).Last(e => match(e)).ClickAsync(new Microsoft.AspNetCore.Components.Web.MouseEventArgs());
            return untilDone ? handler : Task.CompletedTask;
        });
    }

    public FpSystemContext SystemDb { get; }

    /// <summary>Tenant 001's database.</summary>
    public Flottenmanager001Context TenantDb { get; }

    public FpSystemContext NewSystemDb() => new(new DbContextOptionsBuilder<FpSystemContext>().UseSqlServer(Configuration.GetConnectionString("FpSystemContext")).Options);

    public Flottenmanager001Context NewTenantDb(int tenantNr) => FmWeb.Blazor.Factories.DbContextFactory.GetFlottenmanager001Context(tenantNr, Configuration, LoggerFactory.Create(_ => { }));

    public string Path => new Uri(Services.GetRequiredService<Microsoft.AspNetCore.Components.NavigationManager>().Uri).PathAndQuery;

    /// <summary>
    /// Serves NewReservationHub on a loopback port, as Program maps it, and points the navigation
    /// base there, so that DriverLayout's hub connection reaches it.
    /// </summary>
    protected async Task<Microsoft.AspNetCore.Builder.WebApplication> StartHub()
    {
        var builder = Microsoft.AspNetCore.Builder.WebApplication.CreateBuilder();
        Microsoft.AspNetCore.Hosting.HostingAbstractionsWebHostBuilderExtensions.UseUrls(builder.WebHost, "http://127.0.0.1:0");
        builder.Services.AddSignalR();
        var app = builder.Build();
        Microsoft.AspNetCore.Builder.HubEndpointRouteBuilderExtensions.MapHub<FmWeb.Blazor.Hubs.NewReservationHub>(app, FmWeb.Blazor.Hubs.NewReservationHub.Path);
        await app.StartAsync();
        HubBase = app.Urls.First() + "/";
        Services.AddSingleton<Microsoft.AspNetCore.Components.NavigationManager>(new TestNavigationManager(HubBase));
        return app;
    }

    public string HubBase { get; private set; }

    /// <summary>Signs office user 1 in to tenant 1 and renders the page inside UserLayout, as the router does.</summary>
    protected async Task<IRenderedComponent<FmWeb.Blazor.Shared.Users.UserLayout>> SignInUserAndOpen<TPage>(params (string Name, object Value)[] parameters) where TPage : Microsoft.AspNetCore.Components.IComponent
    {
        if (!SystemDb.Benutzers.Any())
        {
            SystemDb.Mandantens.Add(new Mandanten { Kartnr = 1, Nr = 1, Bezeichnung = "Nord" });
            SystemDb.Benutzers.Add(new Benutzer { Kartnr = 1, Benutzer1 = "Anna", Kennwort = "a" });
            SystemDb.SaveChanges();
        }
        Assert.True(await Services.GetRequiredService<CustomAuthStateProvider>().ValidateUserLogin(1, 1, "a"));
        return OpenInLayout<FmWeb.Blazor.Shared.Users.UserLayout, TPage>(parameters);
    }

    /// <summary>Renders the page inside the layout, as the router does, and waits for the layout's avatar menu.</summary>
    protected IRenderedComponent<TLayout> OpenInLayout<TLayout, TPage>((string Name, object Value)[] parameters) where TLayout : Microsoft.AspNetCore.Components.LayoutComponentBase where TPage : Microsoft.AspNetCore.Components.IComponent
    {
        var layout = Render<TLayout>(p => p.Add(l => l.Body, (Microsoft.AspNetCore.Components.RenderFragment)(b =>
        {
            b.OpenComponent<TPage>(0);
            foreach (var (name, value) in parameters)
            {
                b.AddAttribute(1, name, value);
            }
            b.CloseComponent();
        })));
        layout.WaitForAssertion(() => layout.Find(".mud-avatar"));
        return layout;
    }

    private class TestNavigationManager : Microsoft.AspNetCore.Components.NavigationManager
    {
        public TestNavigationManager(string baseUri) => Initialize(baseUri, baseUri);

        protected override void NavigateToCore(string uri, Microsoft.AspNetCore.Components.NavigationOptions options)
        {
            Uri = ToAbsoluteUri(uri).ToString();
            NotifyLocationChanged(false);
        }
    }

    Task Xunit.IAsyncLifetime.InitializeAsync() => Initialize();

    /// <summary>Runs after the constructor, before the test.</summary>
    protected virtual Task Initialize() => Task.CompletedTask;

    /// <summary>Runs before the test's databases and services are disposed.</summary>
    protected virtual Task Cleanup() => Task.CompletedTask;

    async Task Xunit.IAsyncLifetime.DisposeAsync()
    {
        await Cleanup();
        SystemDb.Dispose();
        TenantDb.Dispose();
        await DisposeAsync();
    }
}
