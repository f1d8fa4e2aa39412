/*
 * Credential check returning an identity; the auth provider treats null as failed login.
 */
using FmWeb.Blazor.Models;
using FmWeb.Blazor.Models.Identities;

namespace FmWeb.Blazor.Interfaces
{
  public interface IUserService
  {
    Task<DriverIdentity> ValidateDriver(int tenantId, int driverId, string password);
    Task<UserIdentity> ValidateUser(int tenantId, int driverId, string password);
  }
}
