/*
 * Code-behind for the user login page. On init it loads users who are not blocked and have a
 * non-blank name, preselects the first and computes that user's tenant list. Tenants come from the
 * BezBenMen assignments when that table has any rows, and from all tenants otherwise. After each
 * render an authenticated user identity is sent to /applications/dashboard. Login checks the
 * credentials through the auth provider: on failure it shows an error toast, and on success it
 * reloads the app at the dashboard.
 */
using FmWeb.Blazor.Auth;
using FmWeb.Blazor.Interfaces;
using FmWeb.Blazor.Models;
using FmWeb.Blazor.Models.Authentication;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Authorization;
using Microsoft.EntityFrameworkCore;
using Syncfusion.Blazor.DropDowns;
using SystemDb;
using System.Security.Claims;
using FmWeb.Blazor.Models.Identities;

namespace FmWeb.Blazor.Pages.Authentication;

public class UserBase : ComponentBase
{
  [Inject]
  public IToast Toast { get; set; }

  [Inject]
  private FpSystemContext systemContext { get; set; }

  [Inject]
  private CustomAuthStateProvider authenticationStateProvider { get; set; }

  [Inject]
  private NavigationManager navigationManager { get; set; }

  public LoginModel LoginModel { get; set; } = new LoginModel();

  public DropdownSelectItem[] tenantDropdownValues;
  public DropdownSelectItem[] userDropdownValues;

  protected override async Task OnInitializedAsync()
  {
    // A null Gesperrt counts as not blocked; each user's Kartnr becomes the dropdown value and the
    // UserId.
    var users = await systemContext.Benutzers.Where(x=>x.Gesperrt != true && !string.IsNullOrWhiteSpace(x.Benutzer1)).OrderBy(x => x.Benutzer1).ToArrayAsync();

    userDropdownValues = users
        .Select(x => new DropdownSelectItem() { DisplayText = x.Benutzer1, Value = x.Kartnr })
        .ToArray();

    // First() throws when no user passes the filter.
    this.LoginModel.UserId = userDropdownValues.First().Value;
    await UserSelectionChanged(new ChangeEventArgs<int, DropdownSelectItem>() { Value  = this.LoginModel.UserId });
  }

  protected override async Task OnAfterRenderAsync(bool firstRender)
  {
    await base.OnAfterRenderAsync(firstRender);

    var authState = await authenticationStateProvider.GetAuthenticationStateAsync();
    var authenticate = authState.User.Identities.FirstOrDefault(x => x is UserIdentity);

    if (authenticate is not null && authenticate.IsAuthenticated)
    {
      navigationManager.NavigateTo("/applications/dashboard", forceLoad: false, replace: false);
    }
  }

  public async Task UserSelectionChanged(ChangeEventArgs<int, DropdownSelectItem> args)
  {
    int[] tenantIds;

    // AnyAsync checks the whole table, not this user, so once any assignment exists, an unassigned
    // user gets no tenants.
    var isUserSet = await systemContext.BezBenMen.AnyAsync();
    if (isUserSet)
    {
      // Assignments link users and tenants by Kartnr, while the tenant dropdown value, and so the
      // TenantId sent at login, is Nr.
      tenantIds = await systemContext.BezBenMen
     .Where(x => x.KeyBenutzer == args.Value)
     .Select(x => x.KeyMandant)
     .Distinct()
     .ToArrayAsync();


      var tenants = await systemContext.Mandantens.Where(x => tenantIds.Contains(x.Kartnr)).OrderBy(x => x.Bezeichnung).ToArrayAsync();

      tenantDropdownValues = tenants
          .Select(x => new DropdownSelectItem() { DisplayText = x.Bezeichnung, Value = x.Nr.Value })
          .ToArray();
    }
    else
    {
      // Without assignments the list holds every tenant Kartnr, so the Contains filter below
      // matches all tenants.
      tenantIds = await systemContext.Mandantens
     .Select(x => x.Kartnr)
     .Distinct()
     .ToArrayAsync();

      var tenants = await systemContext.Mandantens.Where(x => tenantIds.Contains(x.Kartnr)).OrderBy(x => x.Bezeichnung).ToArrayAsync();

      tenantDropdownValues = tenants
          .Select(x => new DropdownSelectItem() { DisplayText = x.Bezeichnung, Value = x.Nr.Value })
          .ToArray();
    }

    // A user without an assigned tenant, while assignments exist, gets an empty list.
    this.LoginModel.TenantId = tenantDropdownValues.FirstOrDefault()?.Value ?? default;
  }

  /// <summary>
  /// TenantId and UserId go to ValidateUserLogin in that order, together with the typed password.
  /// </summary>
  public async Task Login()
  {
    var loginResult = await this.authenticationStateProvider.ValidateUserLogin(LoginModel.TenantId,LoginModel.UserId, LoginModel.Password);

    if (!loginResult)
    {
      Toast.ShowError("Leider stimmen die Login Daten nicht.");
      return;
    }

    // A full page load restarts the app, and the new session reads the user sign-in from storage.
    this.navigationManager.NavigateTo("/applications/dashboard", forceLoad: true);


  }
}
