/*
 * On first render this page opens a database context for the signed-in driver's tenant, loads the
 * WebRes settings into the settings field, and re-renders. Until that render, settings is null.
 */
using FmWeb.Blazor.Factories;
using FmWeb.Blazor.Helpers;
using FmWeb.Blazor.Models.WebRes;
using FmWeb.Blazor.Shared.Drivers;
using Microsoft.AspNetCore.Components;

namespace FmWeb.Blazor.Components.Pages.Applications.Drivers.WebRes;

[Layout(typeof(DriverLayout))]
[Route("/applications/webres/newReservation")]
public partial class NewReservation : DriverIdentityComponentBase
{
#pragma warning disable CS8618, CS0649

    #region Properties, Fields

    public WebResSettings settings;

    [Inject] private IConfiguration Configuration { get; set; }

    [Inject] private NavigationManager NavigationManager { get; set; }

    #endregion Properties, Fields

    #region Properties/Lifecycle Methods

    protected override async Task OnAfterRenderAsync(bool firstRender)
    {
        await base.OnAfterRenderAsync(firstRender);

        if (firstRender)
        {
            using (ClientDb.Flottenmanager001Context tenantDb = DbContextFactory.GetFlottenmanager001Context(Identity.TenantId, Configuration, LoggerFactory))
            {
                settings = await SettingsHelper.GetWebResSettings(tenantDb);

                // The settings load after the first render, so this call is what shows them.
                StateHasChanged();
            }
        }
    }

    #endregion Properties/Lifecycle Methods
}
