/*
 * Edits one existing WebRes reservation and sends users who are not WebRes managers to the
 * dashboard. On the first render a tenant context loads the settings, the driver dropdown, the
 * reservation and the vehicles free for its time span, country, passenger count and driver.
 * Selecting a grid row or changing the driver changes the reservation in memory, and a driver
 * change reloads the free vehicles. Save writes the whole Reservation through a new context and
 * returns to the dashboard. EditFda opens a dialog on the reservation's Fahrdienstauftrag and
 * passes the dialog its own context, which it saves only when the dialog is not cancelled.
 */
using ClientDb;
using FmWeb.Blazor.Extensions;
using FmWeb.Blazor.Factories;
using FmWeb.Blazor.Helpers;
using FmWeb.Blazor.Interfaces;
using FmWeb.Blazor.Models;
using FmWeb.Blazor.Models.WebRes;
using FmWeb.Blazor.Shared.Drivers;
using Microsoft.AspNetCore.Components;
using Microsoft.EntityFrameworkCore;
using MudBlazor;
using Syncfusion.Blazor.DropDowns;
using Syncfusion.Blazor.Grids;

namespace FmWeb.Blazor.Components.Pages.Applications.Drivers.WebRes;

[Layout(typeof(DriverLayout)), Route("/applications/webres/editReservation/{reservationId:int}")]
public partial class EditReservation : DriverIdentityComponentBase
{
    #region Injects
    [Inject]
    private IToast Toast { get; set; }
    [Inject]
    private IDialogService dialogService { get; set; }
    [Inject]
    private IConfiguration Configuration { get; set; }
    [Inject]
    private NavigationManager NavigationManager { get; set; }
    #endregion

    [Parameter]
    public int ReservationId { get; set; }

    #region Publics Props
    /// <summary>
    /// Die Standard-Einstellungen
    /// </summary>
    public WebResSettings Settings;
    /// <summary>
    /// Driver choices sorted by DisplayName, with the trimmed name as text and the driver Id as
    /// value.
    /// </summary>
    public DropdownSelectItem[] DriverDropdownValues;
    public Kfz SelectedVehicle;
    /// <summary>
    /// Vehicles shown for selection, replaced whenever the driver changes.
    /// </summary>
    public List<Kfz> Vehicles;
    public Kalender Reservation { get; set; }
    public Fahrdienstauftrag fahrdienstauftragToDisplay;
    public FdaForm[] FdaForms;
    public DropdownSelectItem[] FachbereichDropdownValues;
    public DropdownSelectItem[] StartortDropdownValues;
    public DropdownSelectItem[] ReisezweckDropdownValues;
    /// <summary>
    /// Option texts whose Active flags EditFda sets from the reservation's FdaOptionen.
    /// </summary>
    public FdaOptionTexte[] FdaOptionTextes;
    #endregion
    /// <summary>
    /// Loading happens after the first render, so the StateHasChanged at its end is needed to show
    /// the loaded data.
    /// </summary>
    protected override async Task OnAfterRenderAsync(bool firstRender)
    {
        await base.OnAfterRenderAsync(firstRender);
        if (firstRender)
        {
            // Users who are not WebRes managers are sent to the dashboard, and nothing is loaded.
            if (!Identity.IsWebResManager) { NavigationManager.NavigateTo("/applications/webres/dashboard", false, false); return; }
            using ClientDb.Flottenmanager001Context tenantDb = DbContextFactory.GetFlottenmanager001Context(Identity.TenantId, Configuration, LoggerFactory);

            Settings = await SettingsHelper.GetWebResSettings(tenantDb);
            DriverDropdownValues = (await tenantDb.Fahrers.GetAllDriversForWebRes(Settings, Identity).ToArrayAsync())
                                        .OrderBy(x => x.DisplayName).Select(x => new DropdownSelectItem { DisplayText = x.DisplayName.Trim(), Value = x.Id })
                                        .ToArray();

            // FirstAsync throws if no Kalender has this EventId.
            Reservation = await tenantDb.Kalenders.IncludeAllNeededProportiesForGrid().FirstAsync(x => x.EventId == ReservationId);
            // Without a Fuhrpark, SelectedVehicle stays null and no vehicle is preselected.
            if (Reservation.Fuhrpark is not null)
            {
                SelectedVehicle = Reservation.Fuhrpark.Kfz;
            }

            // The country is matched by name, and FirstAsync throws when no WebResCountry has the
            // reservation's Country.
            ClientDb.WebResCountry selectedCountry = await tenantDb.WebResCountries.FirstAsync(x => x.Name == Reservation.Country);
            // EndDateTime and IdFahrer must have values here, while a null CountPassenger is
            // passed as 0.
            Vehicles = (await tenantDb.Kfzs
                .GetFreeVehiclesForSelection(tenantDb, Settings, Reservation.StartDateTime, Reservation.EndDateTime!.Value, selectedCountry.Id, Reservation.CountPassenger.GetValueOrDefault(), Reservation.IdFahrer!.Value)).ToList();

            StateHasChanged();
        }
    }
    /// <summary>
    /// A row with null Data changes nothing. Otherwise the navigation properties are cleared, so
    /// that only IdFuhrpark carries the new vehicle when Save attaches the reservation.
    /// </summary>
    public async Task GetSelectedVehicle(RowSelectEventArgs<Kfz> args)
    {
        if (args.Data is not null)
        {
            SelectedVehicle = args.Data;
            Reservation.IdFuhrpark = args.Data.Pkwnr;
            Reservation.Fuhrpark = null;
            Reservation.Kfz = null;
        }
    }

    #region Fda
    /// <summary>
    /// Each lookup array is queried only while it is still null, so repeated EditFda calls on the
    /// same page reuse the first results.
    /// </summary>
    private async Task LoadNeededPropertiesForFda(ClientDb.Flottenmanager001Context tenantDb)
    {
        if (FdaForms is null)
        {
            FdaForms = await tenantDb.FdaForms.OrderBy(x => x.Keyname).ToArrayAsync();
        }
        if (FachbereichDropdownValues is null)
        {
            FachbereichDropdownValues = (await tenantDb.Fachbereiches.OrderBy(x => x.Bezeichnung).ToArrayAsync())
                            .Select(x => new DropdownSelectItem
                            {
                                DisplayText = x.Bezeichnung.Trim(),
                                Value = x.Id
                            }).ToArray();
        }
        if (StartortDropdownValues is null)
        {
            StartortDropdownValues = (await tenantDb.Startortes.OrderBy(x => x.Bezeichnung).ToArrayAsync())
                                                    .Select(x => new DropdownSelectItem
                                                    {
                                                        DisplayText = x.Bezeichnung.Trim(),
                                                        Value = x.Id
                                                    }).ToArray();
        }
        if (ReisezweckDropdownValues is null)
        {
            ReisezweckDropdownValues = (await tenantDb.Reisezweckes.OrderBy(x => x.Bezeichnung).ToArrayAsync())
                                                        .Select(x => new DropdownSelectItem
                                                        {
                                                            DisplayText = x.Bezeichnung.Trim(),
                                                            Value = x.Id
                                                        }).ToArray();
        }
    }
    /// <summary>
    /// The loading context was disposed after the first render, so Update attaches the detached
    /// Reservation to a new context and marks it modified.
    /// </summary>
    private async Task Save()
    {
        using ClientDb.Flottenmanager001Context tenantDb = DbContextFactory.GetFlottenmanager001Context(Identity.TenantId, Configuration, LoggerFactory);
        tenantDb.Update(Reservation);
        await tenantDb.SaveChangesAsync();
        Toast.ShowSuccess("Der Termin wurde erfolgreich bearbeitet.");
        // The pause keeps the success toast visible before the page leaves for the dashboard.
        await Task.Delay(1500);
        NavigationManager.NavigateTo("applications/webres/dashboard", false, false);

    }
    #endregion

    /// <summary>
    /// The vehicle query reads Reservation.IdFahrer, so that id must already hold the new driver
    /// when this runs. The Fahrer navigation is cleared so it cannot contradict that id on save.
    /// </summary>
    private async Task DriverChanged(ChangeEventArgs<int?, DropdownSelectItem> args)
    {
        Reservation.Fahrer = null;
        using ClientDb.Flottenmanager001Context tenantDb = DbContextFactory.GetFlottenmanager001Context(Identity.TenantId, Configuration, LoggerFactory);
        ClientDb.WebResCountry selectedCountry = await tenantDb.WebResCountries.FirstAsync(x => x.Name == Reservation.Country);
        Vehicles = (await tenantDb.Kfzs.GetFreeVehiclesForSelection(tenantDb, Settings, Reservation.StartDateTime, Reservation.EndDateTime!.Value, selectedCountry.Id,
            Reservation.CountPassenger.GetValueOrDefault(), Reservation.IdFahrer!.Value)).ToList();
        StateHasChanged();
    }
    
    /// <summary>
    /// Reservation.IdFda must have a value, or the lookups below throw.
    /// </summary>
    private async Task EditFda()
    {
        using var tenantDb = GetNewTenantDbContextWithoutTracking();
        await LoadNeededPropertiesForFda(tenantDb);
        Fahrdienstauftrag fahrdienstauftragToDisplay = await tenantDb.Fahrdienstauftrags.FindAsync(Reservation.IdFda!.Value);
        FdaOptionen[] fdaOptions = await tenantDb.FdaOptionens.Where(x => x.IdFda == Reservation!.IdFda!.Value).OrderBy(x => x.IdFdaOpt).ToArrayAsync();
        FdaOptionTexte[] fdaOptionTextes = await tenantDb.FdaOptionTextes.OrderBy(x => x.Bezeichnung).ToArrayAsync();

        // For each stored option, the text with the matching Id gets Active from the option's
        // Status, and a null Status counts as false. For example, an option with IdFdaOpt 3 and
        // Status true activates text 3. Texts without a stored option keep the Active value they
        // were loaded with.
        foreach (var item in fdaOptions)
        {
            var fdaoptText = fdaOptionTextes.FirstOrDefault(x => x.Id == item.IdFdaOpt);
            fdaoptText.Active = item?.Status ?? false;
        }

        FdaOptionTextes = fdaOptionTextes;

        var parameters = new DialogParameters
            {
                { "FachbereichDropdownValues", FachbereichDropdownValues },
                { "StartortDropdownValues", StartortDropdownValues },
                { "ReisezweckDropdownValues", ReisezweckDropdownValues },
                { "FahrdienstauftragToDisplay", fahrdienstauftragToDisplay },
                { "FdaForms", FdaForms },
                { "FdaOptionTextes", FdaOptionTextes },
                { "TenantDb", tenantDb }
            };
        IDialogReference dialog = dialogService.Show<FmWeb.Blazor.Components.Pages.Applications.Drivers.WebRes.Shared.FahrdienstauftragDialog>
            (null, parameters, new DialogOptions()
            {
                CloseButton = true,
                MaxWidth = MaxWidth.Large,
                FullWidth = true,
                BackdropClick = false,
                Position = DialogPosition.TopCenter
            });
        // Execution waits here until the dialog closes.
        DialogResult result = await dialog.Result;
        if (!result.Canceled)
        {
            // On confirm, the changes made through the shared context are persisted and a success
            // toast is shown.
            await tenantDb.SaveChangesAsync();
            StateHasChanged();
			Toast.ShowSuccess("Der Fahrdienstauftrag wurde erfolgreich gespeichert.");
		}
        else
        {
            // On cancel, the Fahrdienstauftrag is detached, so that context no longer tracks its
            // edits.
            tenantDb.Entry(fahrdienstauftragToDisplay).State = EntityState.Detached;
        }
    }
}
