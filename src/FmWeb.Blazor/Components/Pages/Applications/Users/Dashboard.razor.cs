/*
 * Binds the user dashboard page to /applications/dashboard under UserLayout, deriving from
 * UserIdentityComponentBase and injecting configuration and navigation services for its markup.
 */
using FmWeb.Blazor.Shared.Users;
using Microsoft.AspNetCore.Components;
using Microsoft.Extensions.Configuration;

namespace FmWeb.Blazor.Components.Pages.Applications.Users
{
    [Layout(typeof(UserLayout))]
    [Route("/applications/dashboard")]
    public partial class Dashboard : UserIdentityComponentBase
    {
        [Inject]
        private IConfiguration Configuration { get; set; } = default!;

        [Inject]
        private NavigationManager NavigationManager { get; set; } = default!;
    }
}
