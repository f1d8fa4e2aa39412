/*
 * On first render this page opens a database context for the signed-in driver's tenant, loads the
 * WebRes settings, and then loads that driver's calendar entries together with their vehicle. It
 * re-renders once they are in place. The grid events handle editing: ActionBeginHandler checks a
 * save before it happens, and ActionComplete writes the edited start and end kilometre readings
 * back through a fresh context. The settings must be loaded before LoadReservations, because its
 * query filter takes them.
 */
using ClientDb;
using FmWeb.Blazor.Extensions;
using FmWeb.Blazor.Factories;
using FmWeb.Blazor.Helpers;
using FmWeb.Blazor.Models.WebRes;
using FmWeb.Blazor.Shared.Drivers;
using Microsoft.AspNetCore.Components;
using Microsoft.EntityFrameworkCore;
using Syncfusion.Blazor.Grids;

namespace FmWeb.Blazor.Components.Pages.Applications.Drivers.WebRes;

[Layout(typeof(DriverLayout))]
[Route("/applications/webres/logbook")]
public partial class Logbook : DriverIdentityComponentBase
{
#pragma warning disable CS8618, CS0649

    #region Properties, Fields

    public List<Kalender> reservations;
    public WebResSettings settings;

    #endregion Properties, Fields

    #region Lifecycle Methods

    protected override async Task OnAfterRenderAsync(bool firstRender)
    {
        await base.OnAfterRenderAsync(firstRender);

        if (firstRender)
        {
            using (Flottenmanager001Context tenantDb = DbContextFactory.GetFlottenmanager001Context(Identity.TenantId, Configuration, LoggerFactory))
            {
                settings = await SettingsHelper.GetWebResSettings(tenantDb);

                await LoadReservations(tenantDb);

                // The data arrives after the first render has already drawn the page with null
                // fields, so an explicit re-render is needed to show it.
                StateHasChanged();
            }
        }
    }

    #endregion Lifecycle Methods

    #region Methods

    private async Task LoadReservations(Flottenmanager001Context tenantDb)
    {
        List<Kalender> reservations = await tenantDb.Kalenders
            .Include(x => x.Fuhrpark)
            .AddReservationFilterForPastSettings(settings)
            .Where(x => x.IdFahrer.Value == Identity.Id)
            .ToListAsync();

        // The field stays null until the query finishes, and a failed query leaves it null.
        this.reservations = reservations;
    }

    #endregion Methods

    #region Event Handlers

    private IDictionary<string, object> messages = new Dictionary<string, object>
{
    { "required", "Das Feld ist eine Pflichtangabe." }
};

    public void ActionBeginHandler(ActionEventArgs<Kalender> args)
{
        
    if (!string.IsNullOrWhiteSpace(args.Action) && args.Data != null)
    {
        if (args.RequestType.Equals(Syncfusion.Blazor.Grids.Action.Save))
        {
            // Equal readings are rejected too, so a start and end of 1200 and 1200 cancels, while
            // 1200 and 1350 passes.
            if (args.Data.KmStart >= args.Data.KmEnde)
            {
                Toast.ShowError("Der KM-Stand am Anfang muss kleiner sein als der KM-Stand am Ende.");

                // Cancelling here stops the grid's save, so an invalid pair never reaches
                // ActionComplete's write.
                args.Cancel = true;
            }
        }
    }
}

public async Task ActionComplete(ActionEventArgs<Kalender> args)
{
    if (args.RequestType.Equals(Syncfusion.Blazor.Grids.Action.Save) && args.Action.Equals("Edit"))
    {
        using (Flottenmanager001Context tenantDb = DbContextFactory.GetFlottenmanager001Context(Identity.TenantId, Configuration, LoggerFactory))
        {
            // The entry is re-read with the driver's id as well as the event id, so an edit can
            // only change the signed-in driver's own entries. Only the two kilometre fields are
            // copied from the grid row.
            Kalender? x = await tenantDb.Kalenders
                .Where(k => k.EventId == args.Data.EventId && k.IdFahrer.Value == Identity.Id)
                .FirstOrDefaultAsync();

            if (x == null)
            {
                // If there is no matching entry, the method returns without saving and without a
                // message.
                return;
            }

            x!.KmStart = args.Data.KmStart;
            x!.KmEnde = args.Data.KmEnde;

            await tenantDb.SaveChangesAsync();

                Toast.ShowSuccess("Die KM-Stände wurden erfolgreich geupdated.");
            }
        }   
    }
    #endregion Event Handlers
}
