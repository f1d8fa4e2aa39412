/*
 * Handles the dialogs, the appointment calendar and the car-dealer address on the vehicle add/edit
 * page. Each MudBlazor dialog gets a newly created tenant context under the key "TenantDb",
 * together with the page state it edits. The Syncfusion scheduler shows calendar entries for this
 * vehicle within the visible date range. It reloads them after navigation or a saved dialog, and
 * writes drag, resize and delete actions through a context made for that one action. The
 * car-dealer methods select, blank, reload or upsert the address that Kfz.IdAdressenAutohaus
 * points to, and saving also rebuilds the dealer dropdown.
 */
using MudBlazor;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using ClientDb;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.EntityFrameworkCore;
using FmWeb.Blazor.Factories;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.Logging;
using Syncfusion.Blazor.DropDowns;
using Syncfusion.Blazor.Schedule;
using FmWeb.Blazor.Components.Pages.Applications.Users.Vehicles.VehicleComponents;
using Syncfusion.Blazor.Inputs;
using FmWeb.Blazor.Models;
using FmWeb.Blazor.Extensions;
using FmWeb.Blazor.Shared.Users;

namespace FmWeb.Blazor.Components.Pages.Applications.Users.Vehicles;

public partial class AddOrEdit : UserIdentityComponentBase
{
    [Inject] private IDialogService dialogService { get; set; } = null!;

    /// <summary>
    /// Kfz starts with a Fuhrpark attached, so Kfz.Fuhrpark is non-null from construction on.
    /// RestoreCarDealer later replaces the whole object with one loaded together with its Fuhrpark.
    /// </summary>
    public Kfz Kfz { get; set; } = new()
    {
        Fuhrpark = new Fuhrpark()
    };
    public Fuhrpark Fuhrpark { get; set; } = new();
    public Leasing FinancialLeasing { get; set; } = new();
    public Belege VoucherAddOrEdit { get; set; } = new();
    public Versicherung Insurance { get; set; } = new();

    private View CurrentView = View.Month;

    public ClientDb.Adressen CarDealer { get; set; } = new();

    string[] WithoutGrouping = new string[] { "PlainKfzs" };

    public async Task OpenInsuranceHistoryDialog()
    {
        var tenantDb = GetNewTenantDbContext(nameof(AddOrEdit));

        var parameters = new DialogParameters
        {
            { nameof(Insurance), Insurance },
            { nameof(InsuranceHistory), InsuranceHistory },
            { "TenantDb", tenantDb }
        };

        var options = new DialogOptions
        {
            CloseButton = true,
            MaxWidth = MaxWidth.ExtraExtraLarge,
            FullWidth = true,
            BackdropClick = false,
            Position = DialogPosition.TopCenter
        };

        // The awaited result is not inspected, so this method only returns once the dialog has
        // closed.
        var dialog = dialogService.Show<VehicleComponents.InsuranceHistoryDialog>(null, parameters, options);

        var result = await dialog.Result;
    }

    public class InsuranceHistoryContext
    {
        public IEnumerable<HisVersicherung> InsuranceHistory { get; set; }
        public IEnumerable<Adressen> InsuranceHistoryAdresses { get; set; }
    }

    public void OnRenderCell(RenderCellEventArgs args)
    {
        // The check compares only the date part, so a 14:30 work cell on a holiday date still
        // matches. Month cells and resource headers never get the holiday class.
        if (holidays.Contains(args.Date.Date) && args.ElementType != ElementType.MonthCells &&
            args.ElementType != ElementType.ResourceHeader)
        {
            args.CssClasses = new List<string>() { "e-public-holiday" };
        }
    }

    private async Task LoadAppointments()
    {
        // The using block disposes this context once the appointments are loaded.
        var tenantDb = DbContextFactory.GetFlottenmanager001Context(Identity.TenantId, Configuration, LoggerFactory);

        using (tenantDb)
        {
            var viewDates = SfSchedule!.GetCurrentViewDates();

            var start = viewDates.Min();
            // Max is the start of the last visible day, so adding one day makes the range cover
            // all of it. For a Monday–Sunday week the range runs from Monday 00:00 to the
            // following Monday 00:00.
            var end = viewDates.Max().AddDays(1);

            // The rows are loaded without tracking and filtered to this vehicle, replacing the
            // whole Appointments list.
            Appointments = await tenantDb.Kalenders.AsNoTracking()
                .GetAllAppointmentsWithinTimespan(start, end)
                .Where(x => x.IdFuhrpark == VehicleId)
                .ToListAsync();

            StateHasChanged();
        }
    }

    public async Task OnPopupOpen(PopupOpenEventArgs<Kalender> args)
    {
        // Only the editor popup for an existing entry is intercepted; other popups keep
        // Syncfusion's built-in behaviour.
        if (args.Type == PopupType.Editor && args.Data != null)
        {
            AppointmentToEdit = args.Data;
            // Cancelling suppresses the built-in editor so the MudBlazor dialog is shown in its
            // place.
            args.Cancel = true;

            await StartAppointmentDialog();
        }
    }

    private async Task StartAppointmentDialog()
    {
        //I wanted to pass a TenantDbContext from here but this component is prerendered by Interactive Server, so it disposed my db context before even showing the dialog so I can't do that
        var tenantDb = GetNewTenantDbContext(nameof(AddOrEdit));

        var parameters = new DialogParameters
        {
            { nameof(AppointmentToEdit), AppointmentToEdit },
            { nameof(CostCentresDropdownValues), CostCentresDropdownValues },
            { nameof(DriverDropdownValues), DriverDropdownValues },
            { nameof(VehicleId), VehicleId },
            { "TenantDb", tenantDb }
        };

        var options = new DialogOptions
        {
            CloseButton = true,
            MaxWidth = MaxWidth.ExtraExtraLarge,
            FullWidth = true,
            BackdropClick = false,
            Position = DialogPosition.TopCenter
        };

        var dialog = dialogService.Show<AppointmentDialog>(null, parameters, options);

        var result = await dialog.Result;

        // Both branches detach the edited entry from the dialog's context and clear the field.
        // Only a saved result shows the toast and reloads the visible range.
        if (!result.Canceled)
        {
            //We want Appointment with specific id to be refreshed in EF cache, so next time something is queried it's queried from database instead of local cache
            tenantDb.Entry(AppointmentToEdit).State = EntityState.Detached;
            AppointmentToEdit = null;
            Toast.ShowSuccess("Der Termin wurde erfolgreich gespeichert.");
            await LoadAppointments();
            StateHasChanged();
        }
        else
        {
            // The entry is detached here too, so edits left in the cancelled dialog stay out of
            // that context's tracked state.
            tenantDb.Entry(AppointmentToEdit).State = EntityState.Detached;
            AppointmentToEdit = null;
        }
    }

    public async Task OnActionCompleted(ActionEventArgs<Kalender> args)
    {
        // The context is disposed when this handler returns, because of await using.
        await using var TenantDb = DbContextFactory.GetFlottenmanager001Context(Identity.TenantId, Configuration, LoggerFactory);

        // Navigation only reloads the new visible range; nothing is saved.
        if (args.ActionType == ActionType.DateNavigate || args.ActionType == ActionType.ViewNavigate)
        {
            await LoadAppointments();
        }

        //Triggered when you delete an event
        if (args.ActionType == ActionType.EventRemoved && !args.Cancel)
        {
            foreach (var record in args.DeletedRecords)
            {
                // Remove attaches each untracked record in the Deleted state, so SaveChangesAsync
                // deletes it by key.
                TenantDb.Kalenders.Remove(record);
            }

            await TenantDb.SaveChangesAsync();
            Toast.ShowSuccess("Der Termin wurde erfolgreich gelöscht.");
        }

        //Triggered when you resize or drag an appointment to a new location
        if (args.ActionType == ActionType.EventChanged && !args.Cancel)
        {
            foreach (var record in args.ChangedRecords)
            {
                // Update attaches each record as Modified, so all of its columns are written, not
                // only the moved times.
                TenantDb.Kalenders.Update(record);
            }

            await TenantDb.SaveChangesAsync();
            Toast.ShowSuccess("Der Termin wurde erfolgreich gespeichert.");
        }

        //We want our schedule to add our drag / resize changes that we only changed in our EF DB, but are now rendered by the frontend scheduler
        await SfSchedule.RefreshEventsAsync();
    }

    public async Task OnCreatedTacho()
    {
        // The callback is bound to this component, so the icon's click runs OpenEditTacho in this
        // component's context.
        var onClick = EventCallback.Factory.Create<MouseEventArgs>(this, OpenEditTacho);

        await TachoChangeTextBox.AddIconAsync("append", "edit",
            new Dictionary<string, object>() { { "onclick", onClick } });
    }

    public async Task OpenEditTacho()
    {
        var context = GetNewTenantDbContext(nameof(AddOrEdit));

        var parameters = new DialogParameters
        {
            { nameof(Fuhrpark), Fuhrpark },
            { "TenantDb", context }
        };

        var options = new DialogOptions
        {
            CloseButton = true,
            MaxWidth = MaxWidth.ExtraExtraLarge,
            FullWidth = true,
            BackdropClick = false,
            Position = DialogPosition.TopCenter
        };

        var dialog = dialogService.Show<TachoDialog>(null, parameters, options);

        var result = await dialog.Result;
    }

    public override bool Equals(object? obj)
    {
        // The default comparer for arrays compares references, so two pages are equal only when
        // they hold the same InsuranceTypes array instance.
        return obj is AddOrEdit other &&
               EqualityComparer<DropdownSelectItem[]>.Default.Equals(InsuranceTypes, other.InsuranceTypes);
    }

    public async Task SelectedCarDealerHandler(ChangeEventArgs<int?, DropdownSelectItem> args)
    {
        var TenantDb = GetNewTenantDbContext(nameof(AddOrEdit));
        // The lookup uses Kfz.IdAdressenAutohaus, not the value carried in args. If no address has
        // that key, CarDealer becomes null.
        CarDealer = await TenantDb.Adressens.FindAsync(Kfz.IdAdressenAutohaus);
        StateHasChanged();
    }

    public void NewCarDealer()
    {
        // The vehicle is unlinked and given a blank address with Id 0, which SaveCarDealer then
        // inserts as a new row.
        Kfz.IdAdressenAutohaus = null;
        CarDealer = null;
        CarDealer = new ClientDb.Adressen();
        StateHasChanged();
    }

    public async Task RestoreCarDealer()
    {
        var TenantDb = GetNewTenantDbContext(nameof(AddOrEdit));
        // For VehicleId 0 nothing is loaded and a blank address is set instead.
        if (VehicleId != 0)
        {
            // Any tracked entities are dropped so the queries below return database values.
            TenantDb.ChangeTracker.Clear();
            // FirstAsync throws if no vehicle has Pkwnr equal to VehicleId.
            Kfz = await TenantDb.Kfzs.Include(x => x.Fuhrpark).FirstAsync(x => x.Pkwnr == VehicleId);
            if (CarDealer is not null) TenantDb.Entry(CarDealer).State = EntityState.Detached;
            CarDealer = await TenantDb.Adressens.FindAsync(Kfz.IdAdressenAutohaus);
            StateHasChanged();
        }
        else
        {
            CarDealer = new ClientDb.Adressen();
        }

        StateHasChanged();
    }

    public async Task SaveCarDealer()
    {
        var TenantDb = GetNewTenantDbContext(nameof(AddOrEdit));

        CarDealer.Geaendert = DateTime.Now;
        // Typ 2 is the same value the dropdown query below filters on.
        CarDealer.Typ = 2;
        // An Id of 0 means the address has not been stored yet, so it is inserted; any other Id
        // updates the existing row.
        if (CarDealer.Id == 0)
        {
            TenantDb.Adressens.Add(CarDealer);
        }
        else
        {
            TenantDb.Adressens.Update(CarDealer);
        }

        // This first save is needed so that an inserted address has its generated Id before that
        // Id is copied into Kfz.IdAdressenAutohaus.
        TenantDb.SaveChanges();
        Kfz.IdAdressenAutohaus = CarDealer.Id;
        TenantDb.Kfzs.Update(Kfz);
        TenantDb.SaveChanges();

        // The dealer list is rebuilt from every Typ 2 address, sorted by Name. Name "Auto" with
        // Name2 "Nord" displays as "Auto Nord"; a null Name2 concatenates as empty, giving "Auto
        // ".
        var allCarDealer = await TenantDb.Adressens.AsNoTracking().Where(x => x.Typ == 2).ToArrayAsync();

        CarDealers = allCarDealer.OrderBy(x => x.Name).Select(x => new DropdownSelectItem()
        {
            DisplayText = x.Name + " " + x.Name2,
            Value = x.Id
        }).ToArray();

        Toast.ShowSuccess("Die Adresse wurde erfolgreich gespeichert.");
        StateHasChanged();
    }
}
