/*
 * Claims identity for a signed-in driver, holding driver, tenant and location data next to the
 * claims.
 */
namespace FmWeb.Blazor.Models.Identities
{
    using System.Security.Claims;

    public class DriverIdentity : ClaimsIdentity
    {
        /// <summary>
        /// A non-empty authentication type makes ClaimsIdentity.IsAuthenticated return true.
        /// </summary>
        public DriverIdentity()
            : base("Cookies")
        {
        }

        public string Initials { get; set; }

        public int Id { get; set; }

        public bool IsWebResManager { get; set; }

        public string DisplayName { get; set; }

        public string DisplayType => "Fahrer";

        public int TenantId { get; set; }

        public int? LocationId { get; set; }
    }
}
