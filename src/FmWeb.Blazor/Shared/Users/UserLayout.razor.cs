/*
 * Lays out the signed-in user area. After the first render it checks the cascaded authentication
 * state and sends anyone without an authenticated UserIdentity to the user sign-in page. Otherwise
 * it stores that identity and loads settings from the database for the markup. It also toggles the
 * navigation drawer, logs out through the custom provider, and switches culture by a full reload
 * that returns to the current page.
 */
using FmWeb.Blazor.Auth;
using FmWeb.Blazor.Helpers;
using FmWeb.Blazor.Models;
using FmWeb.Blazor.Models.Identities;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Authorization;
using MudBlazor;
using SystemDb;

namespace FmWeb.Blazor.Shared.Users;

public partial class UserLayout
{
    [CascadingParameter]
    protected Task<AuthenticationState>? AuthStat { get; set; }

    [Inject]
    private AuthenticationStateProvider AuthenticationStateProvider { get; set; } = null!;

    [Inject]
    private FpSystemContext FpSystemContext { get; set; } = null!;

    [Inject]
    private NavigationManager NavigationManager { get; set; } = null!;
        
    private void DrawerToggle()
    {
        _drawerOpen = !_drawerOpen;
    }

    protected override void OnInitialized()
    {
        StateHasChanged();
    }

    protected override async Task OnAfterRenderAsync(bool firstRender)
    {
        await base.OnAfterRenderAsync(firstRender);
        // The check runs only after the first render, so later rerenders repeat neither it nor the
        // settings query.
        if (firstRender)
        {
            if (AuthStat == null)
            {
                NavigationManager.NavigateTo("/authentication/user", true);
                return;
            }

            var authState = await AuthStat;
            var principal = authState.User;
            // Only an identity of type UserIdentity counts, and other identities on the same
            // principal are ignored.
            var identity = principal.Identities.FirstOrDefault(x => x is UserIdentity);
            if(identity == null || !identity.IsAuthenticated)
            {
                NavigationManager.NavigateTo("/authentication/user", true);
                return;
            }
            
            Identity = (UserIdentity) identity;
            FmSettings = await SettingsHelper.GetFmSettings(FpSystemContext);
            StateHasChanged();
        }
    }

    private readonly MudBlazorAdminDashboard _theme = new();
    public bool _drawerOpen = true;
    
    public async Task Logout()
    {
        // The cast throws if the registered provider is not a CustomAuthStateProvider.
        await ((CustomAuthStateProvider) AuthenticationStateProvider).LogoutUser();
        NavigationManager.NavigateTo("/", true);
    }

    private void SetCulture(string culture)
    {
        var redirectUri = "/" + NavigationManager.ToBaseRelativePath(NavigationManager.Uri);
        NavigationManager.NavigateTo($"/Culture/SetCulture?culture={Uri.EscapeDataString(culture)}&redirectUri={Uri.EscapeDataString(redirectUri)}", true);
    }

    public UserIdentity? Identity;

    public FmWeb.Blazor.Models.FmSettings? FmSettings;
}
