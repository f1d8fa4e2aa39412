/*
 * Login form data: tenant, numeric user id and password.
 */
namespace FmWeb.Blazor.Models.Authentication
{
    public class LoginModel
    {
        public int TenantId { get; set; }

        public int UserId { get; set; }

        public string Password { get; set; }
    }
}
