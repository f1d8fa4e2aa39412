/*
 * Code-behind for a dialog showing a driving-service order. On save, it matches each option text
 * against the tenant database's option rows for this order, updating rows that exist and adding
 * the rest, then closes with the order as its result. On cancel, it closes without touching the
 * database.
 */
using ClientDb;
using FmWeb.Blazor.Interfaces;
using FmWeb.Blazor.Models;
using Microsoft.AspNetCore.Components;
using Microsoft.EntityFrameworkCore;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.Logging;
using MudBlazor;

namespace FmWeb.Blazor.Components.Pages.Applications.Drivers.WebRes.Shared;

public partial class FahrdienstauftragDialog
{
    private const string FahrdienstauftragIcon = "<g><rect fill=\"none\" height=\"24\" width=\"24\"/><path d=\"M17,20v-9h-2V4h7l-2,5h2L17,20z M15,13v7H4c-1.1,0-2-0.9-2-2v-3c0-1.1,0.9-2,2-2H15z M6.25,15.75h-1.5v1.5h1.5V15.75z M13,4v7H4c-1.1,0-2-0.9-2-2V6c0-1.1,0.9-2,2-2H13z M6.25,6.75h-1.5v1.5h1.5V6.75z\"/></g>";

    [Inject]
    private IToast Toast { get; set; } = null!;

    [Inject]
    private ILoggerFactory LoggerFactory { get; set; } = null!;

    [Inject]
    private IConfiguration Configuration { get; set; } = null!;

    [CascadingParameter]
    public MudDialogInstance MudDialogInstance { get; set; } = null!;

    [CascadingParameter]
    public FmWeb.Blazor.Shared.Drivers.DriverLayout DriverLayout { get; set; } = null!;

    [Parameter]
    public DropdownSelectItem[] FachbereichDropdownValues { get; set; } = null!;

    [Parameter]
    public DropdownSelectItem[] StartortDropdownValues { get; set; } = null!;

    [Parameter]
    public DropdownSelectItem[] ReisezweckDropdownValues { get; set; } = null!;

    [Parameter]
    public Fahrdienstauftrag FahrdienstauftragToDisplay { get; set; } = null!;

    [Parameter]
    public FdaForm[] FdaForms { get; set; } = null!;

    [Parameter]
    public FdaOptionTexte[] FdaOptionTextes { get; set; } = null!;

    [Parameter]
    public Flottenmanager001Context TenantDb { get; set; } = null!;

    private async Task CloseFDADialog(bool save)
    {
        if (save)
        {
            // FirstAsync throws if no calendar entry is linked to this order, so the save stops
            // before any option is changed.
            var kalenderEntity = await TenantDb.Kalenders
                .FirstAsync(x => x.IdFda == FahrdienstauftragToDisplay.Id);


            // Each option text is looked up with its own query, keyed by option id and order id.
            foreach (var item in FdaOptionTextes)
            {
                var fdaOpt = await TenantDb.FdaOptionens
                    .FirstOrDefaultAsync(x => x.IdFdaOpt == item.Id && x.IdFda == FahrdienstauftragToDisplay.Id);

                // An existing row only takes the new active state; continue skips the creation
                // below, so no duplicate row is added for that option.
                if (fdaOpt is not null)
                {
                    fdaOpt.Status = item.Active;
                    continue;
                }

                // A new row needs the calendar entry's EventId, which is why the calendar lookup
                // runs before the loop.
                fdaOpt = new FdaOptionen
                {
                    IdFda = FahrdienstauftragToDisplay.Id,
                    IdFdaOpt = item.Id,
                    IdKalender = kalenderEntity.EventId,
                    Status = item.Active
                };

                await TenantDb.AddAsync(fdaOpt);
            }

            // The caller receives the same order object that was passed in as the dialog result.
            MudDialogInstance.Close(DialogResult.Ok(FahrdienstauftragToDisplay));
        }
        else
        {
            MudDialogInstance.Close(DialogResult.Cancel());
        }
    }
}
