/*
 * Claims identity for a signed-in user; unlike a driver, it holds several location ids.
 */
namespace FmWeb.Blazor.Models.Identities
{
    using System.Security.Claims;

    public class UserIdentity : ClaimsIdentity
    {
        /// <summary>
        /// Passing "Cookies" as the authentication type marks the identity as authenticated.
        /// </summary>
        public UserIdentity()
            : base("Cookies")
        {
        }

        public string Initials { get; set; }

        public int Id { get; set; }

        public string DisplayName { get; set; }

        public string DisplayType => "Anwender";

        public int TenantId { get; set; }

        public int[] LocationId { get; set; }
    }
}
