/*
 * Credentials for a driver login: tenant, driver id and password.
 */
namespace FmWeb.Blazor.Models.Authentication
{
    public class User
    {
        public int TenantId { get; set; }

        public int DriverId { get; set; }

        public string Password { get; set; }
    }
}
