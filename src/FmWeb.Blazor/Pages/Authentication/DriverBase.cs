/*
 * Code-behind for the driver login page. On init it loads all tenants sorted by name, preselects
 * the first and fills the driver list from that tenant's own database. Every later tenant change
 * reloads the drivers the same way. After each render it asks the auth provider for the state and
 * moves an authenticated driver to the WebRes dashboard. Login checks the credentials through the
 * provider: on failure it shows an error toast, and on success it reloads the app at the
 * dashboard.
 */
using FmWeb.Blazor.Auth;
using FmWeb.Blazor.Factories;
using FmWeb.Blazor.Interfaces;
using FmWeb.Blazor.Models;
using FmWeb.Blazor.Models.Authentication;
using FmWeb.Blazor.Models.Identities;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Authorization;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.EntityFrameworkCore;
using MudBlazor;
using Syncfusion.Blazor.DropDowns;
using Microsoft.Extensions.Configuration;
using ClientDb;
using Microsoft.Extensions.Logging;
using SystemDb;
using System.Security.Claims;

namespace FmWeb.Blazor.Pages.Authentication;

public class DriverBase : ComponentBase
{
  [Inject]
  public IToast Toast { get; set; }

  [Inject]
  private FpSystemContext systemContext { get; set; }

  [Inject]
  private IConfiguration configuration { get; set; }



  [Inject]
  private CustomAuthStateProvider authenticationStateProvider { get; set; }

  [Inject]
  private NavigationManager navigationManager { get; set; }

  [Inject]
  private ILoggerFactory loggerFactory { get; set; }

  public string Password { get; set; } = "";

  public DropdownSelectItem[] tenantDropdownValues;
  public DropdownSelectItem[] driverDropdownValues;

  public LoginModel LoginModel { get; set; } = new LoginModel();
  public string ToastTitle { get; set; } = "";

  protected override async Task OnInitializedAsync()
  {
    // First() throws when no tenant exists, and Nr.Value throws when a tenant has no Nr.
    var tenants = await systemContext.Mandantens.OrderBy(x => x.Bezeichnung).ToArrayAsync();

    tenantDropdownValues = tenants
        .Select(x => new DropdownSelectItem() { DisplayText = x.Bezeichnung, Value = x.Nr.Value })
        .ToArray();

    this.LoginModel.TenantId = tenantDropdownValues.First().Value;
    // The handler is called directly with built event args, so the driver list matches the
    // preselected tenant before the first render.
    await TenantSelectionChanged(new ChangeEventArgs<int, DropdownSelectItem>() { Value = this.LoginModel.TenantId });
  }

  /// <summary>
  /// This runs after every render, so a driver signed in from storage is sent on once the
  /// interactive render can read it.
  /// </summary>
  protected override async Task OnAfterRenderAsync(bool firstRender)
  {
    await base.OnAfterRenderAsync(firstRender);

    var authState = await authenticationStateProvider.GetAuthenticationStateAsync();
    var authenticate = authState.User.Identities.FirstOrDefault(x => x is DriverIdentity);

    if (authenticate is not null && authenticate.IsAuthenticated)
    {
      navigationManager.NavigateTo("/applications/webres/dashboard", forceLoad: false, replace: false);            
    }      
  }

  public async Task TenantSelectionChanged(ChangeEventArgs<int, DropdownSelectItem> args)
  {
    // The tenant number picks the tenant database; the context is disposed when the method
    // returns.
    await using var tenantDb = DbContextFactory.GetFlottenmanager001Context(args.Value, configuration, loggerFactory);

    // The != true tests keep rows whose flag is null, so a driver with Inaktiv null is listed.
    var drivers = await tenantDb.Fahrers.Where(x=>x.Inaktiv != true && x.Fahrersperre != true).ToArrayAsync();

    // Sorting happens in memory after loading, and Trim throws for a driver whose DisplayName is
    // null.
    driverDropdownValues = drivers
        .OrderBy(x => x.DisplayName)
        .Select(x => 
        new DropdownSelectItem()
        {
          DisplayText = x.DisplayName.Trim(),
          Value = x.Id
        })
        .ToArray();
    // The first driver by display name is preselected; a tenant without eligible drivers leaves
    // the list empty.
    this.LoginModel.UserId = driverDropdownValues.FirstOrDefault()?.Value ?? default;
  }

  public async Task Login()
  {
    var loginResult = await this.authenticationStateProvider.ValidateDriverLogin(LoginModel.TenantId, LoginModel.UserId, LoginModel.Password);

    if (!loginResult)
    {
      Toast.ShowError("Leider stimmen die Login Daten nicht.");
      return;
    }

    // forceLoad makes a full page load, so the app restarts and rebuilds its auth state from
    // storage.
    this.navigationManager.NavigateTo("/applications/webres/dashboard", forceLoad: true);

  }


  /// <summary>
  /// Only the "Enter" key value starts a login; every other key is ignored.
  /// </summary>
  public async Task OnKeyUp(KeyboardEventArgs args)
  {
    if (args.Key == "Enter")
    {
      await this.Login();
    }
  }
}
