/*
 * After the first render, this finds the user's DriverIdentity, loads the tenant's WebRes
 * settings, connects to the new-reservation hub and counts open reservations. A user without an
 * authenticated driver identity is sent to the driver sign-in page instead. Identity and
 * WebResSettings stay null until then. Each database read opens and disposes its own tenant
 * context.
 */
using FmWeb.Blazor.Auth;
using FmWeb.Blazor.Factories;
using FmWeb.Blazor.Helpers;
using FmWeb.Blazor.Models;
using FmWeb.Blazor.Models.Identities;
using FmWeb.Blazor.Models.WebRes;
using FmWeb.Core.Enums.WebRes;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Authorization;
using Microsoft.AspNetCore.SignalR.Client;
using Microsoft.EntityFrameworkCore;

namespace FmWeb.Blazor.Shared.Drivers;

/// <summary>
/// Frame of the driver (WebRes) pages: the page is rendered once the signed-in driver and the
/// tenant's WebRes settings are loaded.
/// </summary>
public partial class DriverLayout : IAsyncDisposable
{
    [CascadingParameter]
    protected Task<AuthenticationState> AuthStat { get; set; }

    [Inject]
    private AuthenticationStateProvider AuthenticationStateProvider { get; set; } = null!;

    [Inject]
    private NavigationManager NavigationManager { get; set; } = null!;

    [Inject]
    private IConfiguration Configuration { get; set; } = null!;

    [Inject]
    private ILoggerFactory LoggerFactory { get; set; } = null!;

    private readonly MudBlazorAdminDashboard _theme = new();
    public bool _drawerOpen = true;

    public DriverIdentity Identity;

    public WebResSettings WebResSettings;

    /// <summary>Connection to the hub on which new reservations are announced.</summary>
    public HubConnection NewReservationHub;

    /// <summary>The number of open reservations, shown to a WebRes manager.</summary>
    public int OpenReservationsCount;

    private void DrawerToggle()
    {
        _drawerOpen = !_drawerOpen;
    }

    protected override async Task OnAfterRenderAsync(bool firstRender)
    {
        await base.OnAfterRenderAsync(firstRender);
        if (firstRender)
        {
            // AuthStat is null when no authentication state cascades down. That case, like a
            // sign-in without a driver identity, leads to the redirect.
            var identity = AuthStat == null ? null : (await AuthStat).User.Identities.FirstOrDefault(x => x is DriverIdentity);
            if (identity == null || !identity.IsAuthenticated)
            {
                // Passing true forces the browser to load the sign-in page anew rather than route
                // within the running app.
                NavigationManager.NavigateTo("/authentication/driver", true);
                return;
            }

            Identity = (DriverIdentity)identity;
            await using (var tenantDb = DbContextFactory.GetFlottenmanager001Context(Identity.TenantId, Configuration, LoggerFactory))
            {
                WebResSettings = await SettingsHelper.GetWebResSettings(tenantDb);
            }

            // The hub path is made absolute against the app's base address, because the client
            // connection needs a full URI.
            NewReservationHub = new HubConnectionBuilder().WithUrl(NavigationManager.ToAbsoluteUri(Hubs.NewReservationHub.Path)).Build();
            await NewReservationHub.StartAsync();
            await UpdateOpenReservationsCount();
        }
    }

    public async Task UpdateOpenReservationsCount()
    {
        // Only a WebRes manager's count is read. For other users it stays 0, and the call just
        // re-renders.
        if (Identity.IsWebResManager)
        {
            await using var tenantDb = DbContextFactory.GetFlottenmanager001Context(Identity.TenantId, Configuration, LoggerFactory);
            // ResStatus 1 is the state that New, Requested and Open share.
            OpenReservationsCount = await tenantDb.Kalenders.CountAsync(x => x.ResStatus == (int)ReservationState.New);
        }
        // This is needed because the method also runs from OnAfterRenderAsync, outside a UI event,
        // where Blazor won't re-render by itself.
        StateHasChanged();
    }

    public async Task Logout()
    {
        await ((CustomAuthStateProvider)AuthenticationStateProvider).LogoutDriver();
        NavigationManager.NavigateTo("/", true);
    }

    public async ValueTask DisposeAsync()
    {
        // The hub is still null if disposal comes before the first render finishes, or after the
        // redirect returned early.
        if (NewReservationHub != null)
        {
            await NewReservationHub.DisposeAsync();
        }
    }
}
