/*
 * Saves a vehicle's appointment to the tenant database and closes the dialog with it, or closes
 * with a cancel result without saving.
 */
using ClientDb;
using FmWeb.Blazor.Models;
using Microsoft.AspNetCore.Components;
using MudBlazor;

namespace FmWeb.Blazor.Components.Pages.Applications.Users.Vehicles.VehicleComponents;

public partial class AppointmentDialog
{
    [CascadingParameter] public MudDialogInstance MudDialogInstance { get; set; } = null!;
    
    [Parameter] public Kalender AppointmentToEdit { get; set; } = null!;
    
    [Parameter] public DropdownSelectItem[] CostCentresDropdownValues { get; set; } = null!;
    
    [Parameter] public DropdownSelectItem[] DriverDropdownValues { get; set; } = null!;
    
    [Parameter] public int VehicleId { get; set; } = default!;
    
    [Parameter] public Flottenmanager001Context TenantDb { get; set; } = null!;

    public async Task SaveAppointmentAddOrEdit()
    {
        // Overrides any earlier vehicle link on the appointment.
        AppointmentToEdit.IdFuhrpark = VehicleId;
        
        TenantDb.Kalenders.Update(AppointmentToEdit);
        
        // If saving throws, the dialog is not closed.
        await TenantDb.SaveChangesAsync();
        
        // Hands the saved appointment to the dialog's caller as result data.
        MudDialogInstance.Close(MudBlazor.DialogResult.Ok(AppointmentToEdit));

        AppointmentToEdit = null!;
    }

    public async Task CancelAppointmentAddOrEdit()
    {
        // Nothing is written to the database on cancel.
        MudDialogInstance.Close(MudBlazor.DialogResult.Cancel());
        
        AppointmentToEdit = null!;
    }
}
