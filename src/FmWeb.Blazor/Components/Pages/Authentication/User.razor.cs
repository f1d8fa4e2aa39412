/*
 * Maps the user login page to /authentication/user under LoginLayout, inheriting its behaviour
 * from UserBase and injecting configuration.
 */
using FmWeb.Blazor.Pages.Authentication;
using Microsoft.AspNetCore.Components;
using Microsoft.Extensions.Configuration;
using MudBlazor;

namespace FmWeb.Blazor.Components.Pages.Authentication
{
    [Layout(typeof(Layout.LoginLayout))]
    [Route("/authentication/user")]
    public partial class User : UserBase
    {
        [Inject]
        private IConfiguration configuration { get; set; } = default!;
    }
}
