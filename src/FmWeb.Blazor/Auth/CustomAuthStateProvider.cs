/*
 * Keeps two separate sign-ins, driver and user, as JSON in protected browser local storage under
 * "currentDriver" and "currentUser". GetAuthenticationStateAsync builds one principal from
 * whichever identities are cached or can be read, and caches what it reads so later calls skip
 * storage. The login methods ask IUserService for an identity, then store it, cache it and raise
 * the change event. The logout methods clear the cache and the storage entry. Either sign-in can
 * exist without the other.
 */
using FmWeb.Blazor.Interfaces;
using FmWeb.Blazor.Models.Authentication;
using FmWeb.Blazor.Models.Identities;
using Microsoft.AspNetCore.Components.Authorization;
using Microsoft.AspNetCore.Components.Server.ProtectedBrowserStorage;
using Newtonsoft.Json;
using System.Security.Claims;

namespace FmWeb.Blazor.Auth
{
  public class CustomAuthStateProvider : AuthenticationStateProvider
  {
    private readonly IUserService userService;
    private readonly ProtectedLocalStorage localStorage;
    /// <summary>
    /// Per-instance caches: null means not read yet or logged out, so the next state request reads
    /// storage again.
    /// </summary>
    private DriverIdentity cachedDriver;
    private UserIdentity cachedUser;

    public CustomAuthStateProvider(IUserService userService, ProtectedLocalStorage localStorage)
    {
      this.userService = userService;
      this.localStorage = localStorage;
    }

    public async override Task<AuthenticationState> GetAuthenticationStateAsync()
    {

      // When neither identity is found, this principal is returned with no identities, which means
      // signed out.
      var currentUser = new ClaimsPrincipal();

      if (cachedDriver is null)
      {
        try
        {
          // Protected storage needs JS interop, which is not available during prerendering; the
          // first catch then runs.
          var result = await localStorage.GetAsync<string>("currentDriver");

          if (result.Success)
          {
            // An entry stored as an empty string counts as no sign-in and is left in place.
            if (!string.IsNullOrEmpty(result.Value))
            {
              cachedDriver = JsonConvert.DeserializeObject<DriverIdentity>(result.Value);
              currentUser.AddIdentity(cachedDriver);
            }
          }
        }
        catch (InvalidOperationException)
        {
          // JS interop is not available yet (prerendering): the stored driver stays for the read
          // of the interactive render.
        }
        catch
        {
          // Any other read or parse failure removes the stored driver, so a broken entry does not
          // fail on every check.
          await localStorage.DeleteAsync("currentDriver");
        }
      }
      else
      {
        currentUser.AddIdentity(cachedDriver);
      }
      if (cachedUser is null)
      {
        try
        {
          var result = await localStorage.GetAsync<string>("currentUser");
          
          if (result.Success)
          {
            if (!string.IsNullOrEmpty(result.Value))
            {
              cachedUser = JsonConvert.DeserializeObject<UserIdentity>(result.Value);
              currentUser.AddIdentity(cachedUser);
            }   
          }
        }
        catch (InvalidOperationException)
        {
        }
        catch
        {
          await localStorage.DeleteAsync("currentUser");
        }
      }
      else
      {
        currentUser.AddIdentity(cachedUser);
      }
      return await Task.FromResult(new AuthenticationState(currentUser));
    }

    public async Task<bool> ValidateDriverLogin(int tenantId, int driverId, string password)
    {
      var driverIdentity = await userService.ValidateDriver(tenantId, driverId, password);

      if (driverIdentity is null)
      {
        return false;
      }

      var serialisedData = JsonConvert.SerializeObject(driverIdentity);
      await localStorage.SetAsync("currentDriver", serialisedData);

      cachedDriver = driverIdentity;

      // The raised state holds only the driver identity; a cached user identity comes back only
      // with the next GetAuthenticationStateAsync call.
      var userClaim = new ClaimsPrincipal(driverIdentity);

      NotifyAuthenticationStateChanged(Task.FromResult(new AuthenticationState(userClaim)));

      return true;
    }

    /// <summary>
    /// Same flow as ValidateDriverLogin, using the user key and cache; the second argument is
    /// passed to ValidateUser unchanged.
    /// </summary>
    public async Task<bool> ValidateUserLogin(int tenantId, int driverId, string password)
    {
      var userIdentity = await userService.ValidateUser(tenantId, driverId, password);

      if (userIdentity is null)
      {
        return false;
      }

      var serialisedData = JsonConvert.SerializeObject(userIdentity);
      await localStorage.SetAsync("currentUser", serialisedData);

      cachedUser = userIdentity;

      var userClaim = new ClaimsPrincipal(cachedUser);

      NotifyAuthenticationStateChanged(Task.FromResult(new AuthenticationState(userClaim)));

      return true;
    }

    public async Task LogoutDriver()
    {
      cachedDriver = null;
      // An empty principal is raised even while a user sign-in stays cached, and
      // GetAuthenticationStateAsync still returns that user.
      var user = new ClaimsPrincipal(new ClaimsIdentity());

      await localStorage.DeleteAsync("currentDriver");

      NotifyAuthenticationStateChanged(Task.FromResult(new AuthenticationState(user)));
    }
    public async Task LogoutUser()
    {
      cachedUser = null;
      var user = new ClaimsPrincipal(new ClaimsIdentity());

      await localStorage.DeleteAsync("currentUser");

      NotifyAuthenticationStateChanged(Task.FromResult(new AuthenticationState(user)));
    }
  }
}
