/*
 * Configures and starts the Blazor Server web app. It registers MudBlazor, the EF Core system
 * context using the "FpSystemContext" connection string, user and auth services, controllers,
 * localization and five hosted background tasks. It then builds the app and sets up the pipeline:
 * German culture, static assets, antiforgery, controllers, the SignalR hub and interactive Razor
 * components. Every service must be registered before Build, and Run blocks until shutdown.
 */
using BlazorDownloadFile;
using FmWeb.Blazor.Auth;
using FmWeb.Blazor.Components;
using FmWeb.Blazor.Hubs;
using FmWeb.Blazor.Interfaces;
using FmWeb.Blazor.Services;
using FmWeb.Blazor.Tasks.BackgroundTaskCleanUp;
using FmWeb.Blazor.Tasks.FleetSync;
using FmWeb.Blazor.Tasks.License;
using FmWeb.Blazor.Tasks.Mail;
using FmWeb.Blazor.Tasks.NullableDateTimeToNullDbConverter;
using FmWeb.Blazor.Shared;
using Microsoft.AspNetCore.Components.Authorization;
using Microsoft.EntityFrameworkCore;
using MudBlazor.Services;
using SystemDb;

var builder = WebApplication.CreateBuilder(args);

builder.Services.AddRazorComponents().AddInteractiveServerComponents();
builder.Services.AddMudServices();
builder.Services.AddDbContext<FpSystemContext>(options => options.UseSqlServer(builder.Configuration.GetConnectionString("FpSystemContext")));
builder.Services.AddScoped<IUserService, UserService>();
builder.Services.AddScoped<CustomAuthStateProvider>();
// AuthenticationStateProvider resolves to the same scoped CustomAuthStateProvider instance, so
// code that injects either type within one circuit shares a single auth state.
builder.Services.AddScoped<AuthenticationStateProvider>(services => services.GetRequiredService<CustomAuthStateProvider>());
builder.Services.AddCascadingAuthenticationState();
builder.Services.AddScoped<IToast, Toast>();
builder.Services.AddBlazorDownloadFile();
builder.Services.AddControllers();
builder.Services.AddLocalization();
// A task that fails (e.g. SQL that the database does not understand) ends alone; the web app goes on.
builder.Services.Configure<HostOptions>(options => options.BackgroundServiceExceptionBehavior = BackgroundServiceExceptionBehavior.Ignore);
builder.Services.AddHostedService<LicenseTask>();
builder.Services.AddHostedService<MailTask>();
builder.Services.AddHostedService<FleetSyncTask>();
builder.Services.AddHostedService<BackgroundTaskCleanUp>();
builder.Services.AddHostedService<NullableDateTimeToNullDbConverter>();

var app = builder.Build();

// de-DE is the only supported culture, so every request formats dates and numbers in German,
// whatever the browser asks for.
app.UseRequestLocalization(options => options.SetDefaultCulture("de-DE").AddSupportedCultures("de-DE").AddSupportedUICultures("de-DE"));
app.MapStaticAssets();
app.UseAntiforgery();
app.MapControllers();
app.MapHub<NewReservationHub>(NewReservationHub.Path);
app.MapRazorComponents<App>().AddInteractiveServerRenderMode();

app.Run();
