using BlazorDownloadFile;
using FmWeb.Blazor.Auth;
using FmWeb.Blazor.Components;
using FmWeb.Blazor.Hubs;
using FmWeb.Blazor.Interfaces;
using FmWeb.Blazor.Services;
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
builder.Services.AddScoped<AuthenticationStateProvider>(services => services.GetRequiredService<CustomAuthStateProvider>());
builder.Services.AddCascadingAuthenticationState();
builder.Services.AddScoped<IToast, Toast>();
builder.Services.AddBlazorDownloadFile();
builder.Services.AddControllers();
builder.Services.AddLocalization();

var app = builder.Build();

app.UseRequestLocalization(options => options.SetDefaultCulture("de-DE").AddSupportedCultures("de-DE").AddSupportedUICultures("de-DE"));
app.MapStaticAssets();
app.UseAntiforgery();
app.MapControllers();
app.MapHub<NewReservationHub>(NewReservationHub.Path);
app.MapRazorComponents<App>().AddInteractiveServerRenderMode();

app.Run();
