/*
 * Shows the signed-in user's vehicles as resources in a Syncfusion scheduler, with their calendar
 * appointments. Initialisation loads the vehicles, this year's holidays, lookup lists, cost
 * centres and drivers from the tenant database. It also restores the user's grouping settings from
 * the system database. Appointments load once the scheduler has rendered and reload on date or
 * view navigation. Editor popups are replaced by a MudBlazor dialog, while deletions and drag or
 * resize changes are saved directly. Disposal writes the settings back as JSON under a per-user
 * key.
 */
#region

using ClientDb;
using FmWeb.Blazor.Components.Pages.Applications.Users.Shared;
using FmWeb.Blazor.Extensions;
using FmWeb.Blazor.Factories;
using FmWeb.Blazor.Models;
using FmWeb.Blazor.Models.Dispo;
using FmWeb.Blazor.Shared.Users;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Routing;
using Microsoft.EntityFrameworkCore;
using MudBlazor;
using Newtonsoft.Json;
using Syncfusion.Blazor.DropDowns;
using Syncfusion.Blazor.Inputs;
using Syncfusion.Blazor.Schedule;
using SystemDb;
using FahrerExtensions = FmWeb.Blazor.Extensions.FahrerExtensions;
using KalenderExtensions = FmWeb.Blazor.Extensions.KalenderExtensions;
using KfzExtensions = FmWeb.Blazor.Extensions.KfzExtensions;

#endregion

namespace FmWeb.Blazor.Components.Pages.Applications.Users.Dispo;

[Layout(typeof(UserLayout))]
[Route("/applications/dispo/dashboard")]
public partial class Dispo : UserIdentityComponentBase, IAsyncDisposable
{
    /// <summary>
    /// Used only by AddOrEditAppointment to open the appointment dialog.
    /// </summary>
    [Inject] private IDialogService dialogService { get; set; }

    public bool Dense_Radio { get; set; } = true;
    public List<Kfz> Vehicles;
    public List<Marken> Brands;
    public List<Modelle> Models;
    public List<Bauarten> ConstructionTypes;
    public List<Kalender> Appointments;
    public List<Pool> Pools;
    /// <summary>
    /// Holds one of the resource-name arrays declared below, chosen by SetDispoGrouping from
    /// SelectedGroupData.
    /// </summary>
    private string[] _selectedGrouping;
    /// <summary>
    /// Grouping key such as "plain" or "brand"; SetDispoGrouping copies it into
    /// DispoSettings.GroupingOption, which DisposeAsync persists.
    /// </summary>
    private string SelectedGroupData;
    private SfSchedule<Kalender> SfSchedule;
    private DateTime[] _holidays;
    public DropdownSelectItem[] CostCentresDropdownValues;
    public DropdownSelectItem[] DriverDropdownValues;
    /// <summary>
    /// Per-user key for the stored settings, e.g. "Dispo_Settings_" followed by the value of
    /// Identity.Id.
    /// </summary>
    private string DispoSettingsKey => $"{nameof(Dispo)}_Settings_{Identity.Id}";
    private Settings DispoSettings { get; set; }

    private View CurrentView = View.TimelineWeek;

    private string[] WithoutGrouping = { "PlainKfzs" };
    private string[] GroupByBrand = { "Brands", "KfzsWithBrands" };
    private string[] GroupByModel = { "Models", "KfzsWithModels" };
    private string[] GroupByConstructionType = { "ConstructionTypes", "KfzsWithConstructionTypes" };
    private string[] GroupByPool = { "Pools", "KfzsWithPools" };

    protected override async Task OnInitializedAsync()
    {
        // Defaults that stay in effect when no stored settings exist or the stored JSON cannot be
        // deserialised.
        DispoSettings = new Settings
        {
            GroupingOption = "plain",
            Interval = 60,
            Slots = 2
        };

        await LoadBasicData();
        await base.OnInitializedAsync();
    }

    private async Task LoadBasicData()
    {
        await using var tenantDb = DbContextFactory.GetFlottenmanager001Context(Identity.TenantId, Configuration, LoggerFactory);
        // Only the vehicles returned here are shown, and LoadAppointments later limits
        // appointments to their Pkwnr values.
        this.Vehicles = await (await tenantDb.Kfzs.GetKfzWithFuhrparkForUser(FpSystemContext, FmSettings, Identity.TenantId, Identity.Id, true)).ToListAsync();
        
        // Keeps only holiday dates in the current calendar year, with the time part removed, so
        // OnRenderCell can compare plain dates.
        _holidays = await tenantDb.Feiertages.Where(x => x.Datum != null && x.Datum.Value.Year == DateTime.Now.Year).Select(x=>x.Datum.Value.Date).ToArrayAsync();

        // Null brand, model, construction-type and pool keys become 0 on the loaded entities. The
        // context is disposed at the end of this method without SaveChanges, so this changes the
        // in-memory copies only.
        foreach (var vehicle in Vehicles)
        {
            if (vehicle.IdMarken == null)
            {
                vehicle.IdMarken = 0;
            }

            if (vehicle.IdModelle == null)
            {
                vehicle.IdModelle = 0;
            }

            if (vehicle.IdBauarten == null)
            {
                vehicle.IdBauarten = 0;
            }

            if (vehicle.Fuhrpark.Fahrzeugpool == null)
            {
                vehicle.Fuhrpark.Fahrzeugpool = 0;
            }
        }

        // Each lookup list is built from the vehicles' navigation properties and ends with an
        // extra "Ohne Zuordnung" entry.
        Brands = Vehicles
            .Where(x => x.Marken != null).Select(x => x.Marken).DistinctBy(x => x.Count)
            .ToList();
        Brands.Add(new Marken { Bezeichnung = "Ohne Zuordnung" });
        Models = Vehicles
            .Where(x => x.Modelle != null).Select(x => x.Modelle).DistinctBy(x => x.Count)
            .ToList();
        Models.Add(new Modelle { Bezeichnung = "Ohne Zuordnung" });
        ConstructionTypes = Vehicles
            .Where(x => x.Bauarten != null).Select(x => x.Bauarten).DistinctBy(x => x.Count)
            .ToList();
        ConstructionTypes.Add(new Bauarten { Bezeichnung = "Ohne Zuordnung" });

        // Cost centres are sorted by name in the query, and their names are trimmed for display.
        var costCentres = await tenantDb.Kostenstellens.OrderBy(x => x.Bezeichnung).ToArrayAsync();
        CostCentresDropdownValues = costCentres.Select(x => new DropdownSelectItem
        {
            DisplayText = x.Bezeichnung.Trim(),
            Value = x.Id
        }).ToArray();

        // Drivers are loaded first and then sorted in memory by DisplayName.
        var drivers = await (await tenantDb.Fahrers.GetAllDriversForFm(FpSystemContext, FmSettings, Identity)).ToArrayAsync();

        DriverDropdownValues = drivers.OrderBy(x => x.DisplayName).Select(x => new DropdownSelectItem
        {
            DisplayText = x.DisplayName.Trim(),
            Value = x.Id
        }).ToArray();

        // Vehicles without a Fuhrpark or without a pool are skipped; the remaining pools are
        // deduplicated by Id.
        Pools = Vehicles
            .Where(x => x.Fuhrpark is { Pool: not null }).Select(x => x.Fuhrpark.Pool)
            .DistinctBy(x => x.Id).ToList();
        Pools.Add(new Pool { Bezeichnung = "Ohne Zuordnung" });
        
        // The stored settings row is matched on both the settings key and the user id as a string.
        var settings = await FpSystemContext.KonfigurationUsers.FirstOrDefaultAsync(x => x.Key == DispoSettingsKey && x.AnwenderId == Identity.Id.ToString());
        if (settings is not null)
        {
            // Malformed stored JSON is swallowed, so the defaults set in OnInitializedAsync
            // remain.
            try
            {
                DispoSettings = JsonConvert.DeserializeObject<Settings>(settings.Value);
            }
            catch
            {
            }
        }

        // Applies the restored grouping; SetDispoGrouping ignores its argument and reads
        // SelectedGroupData.
        SelectedGroupData = DispoSettings.GroupingOption;
        SetDispoGrouping(null);
    }

    protected override async Task OnAfterRenderAsync(bool firstRender)
    {
        await base.OnAfterRenderAsync(firstRender);

        // The scheduler reference is only assigned after a render, and a null Appointments list
        // means nothing has loaded yet. This loads appointments once; later reloads come from
        // OnActionCompleted and AddOrEditAppointment.
        if (SfSchedule != null && Appointments is null)
        {
            await LoadAppointments();
        }
    }

    /// <summary>
    /// Handles scheduler actions: navigation reloads the visible range, and uncancelled removals
    /// and changes are written to the tenant database. Events are refreshed afterwards for every
    /// action type.
    /// </summary>
    public async Task OnActionCompleted(ActionEventArgs<Kalender> args)
    {

        await using var tenantDb = DbContextFactory.GetFlottenmanager001Context(Identity.TenantId, Configuration, LoggerFactory);
        
        if (args.ActionType == ActionType.DateNavigate || args.ActionType == ActionType.ViewNavigate)
        {
            await LoadAppointments();
        }

        if (args.ActionType == ActionType.EventRemoved && !args.Cancel)
        {
            foreach (var appointment in args.DeletedRecords)
            {
                tenantDb.Kalenders.Remove(appointment);
            }

            await tenantDb.SaveChangesAsync();
            Toast.ShowSuccess("Der Termin wurde erfolgreich gelöscht.");
        }

        if (args.ActionType == ActionType.EventChanged && !args.Cancel)
        {
            foreach (var appointment in args.ChangedRecords)
            {
                // Loads the stored appointment by EventId and copies the scheduler record's scalar
                // values onto it, so SaveChangesAsync issues an update.
                var existingAppointment = await tenantDb.Kalenders.FindAsync(appointment.EventId);
                tenantDb.Entry(existingAppointment).CurrentValues.SetValues(appointment);
            }

            await tenantDb.SaveChangesAsync();
            Toast.ShowSuccess("Der Termin wurde erfolgreich gespeichert.");
        }

        // Runs for every action type, including ones handled by none of the branches above.
        await SfSchedule.RefreshEventsAsync();
    }

    private async Task LoadAppointments()
    {
        await using var tenantDb = DbContextFactory.GetFlottenmanager001Context(Identity.TenantId, Configuration, LoggerFactory);

        // The query covers exactly the dates of the current view, from the earliest to the end of
        // the latest date shown.
        var dates = SfSchedule.GetCurrentViewDates();

        // Example: a week view showing Monday the 3rd to Sunday the 9th gives minDate Monday the
        // 3rd and maxDate Monday the 10th.
        var minDate = dates.Min();
        var maxDate = dates.Max().AddDays(1);

        // Appointments are kept only if their IdFuhrpark matches one of these vehicle numbers.
        var vehicleIds = Vehicles.Select(x => x.Pkwnr).Distinct()
            .ToArray();

        var appointments = await tenantDb.Kalenders
            .Include(x => x.Kfz)
            .GetAllAppointmentsWithinTimespan(minDate, maxDate)
            .Where(x => vehicleIds.Contains(x.IdFuhrpark.Value))
            .ToListAsync();
        Appointments = appointments;
        // Needed because this also runs from OnAfterRenderAsync, where new data would otherwise
        // not re-render.
        StateHasChanged();
    }

    public bool ShowAddOrEditDialog { get; set; }
    public bool showSeriesOrSingleAppointment { get; set; }
    public Kalender AppointmentToEdit { get; set; }
    private MudRadioGroup<string[]> _groupRadio { get; set; }
    public string RecurrenceRule { get; set; }
    public bool EditRecurrence { get; set; }

    /// <summary>
    /// Marks holiday work cells with a CSS class, leaving date headers and all-day cells unstyled.
    /// </summary>
    public void OnRenderCell(RenderCellEventArgs args)
    {
        if (_holidays.Contains(args.Date.Date) && args.ElementType != ElementType.DateHeader &&
            args.ElementType != ElementType.AllDayCells)
        {
            args.CssClasses = new List<string> { "e-public-holiday" };
        }
    }

    public async Task OnPopupOpen(PopupOpenEventArgs<Kalender> args)
    {
        // Only editor popups that carry data are intercepted; other popup types open normally.
        if (args.Type == PopupType.Editor && args.Data != null)
        {
            // Series appointments (SeerienTerminKey set) and single appointments both cancel the
            // built-in editor and open DispoDialog with the clicked appointment.
            if (args.Data.SeerienTerminKey != null)
            {
                AppointmentToEdit = args.Data;
                args.Cancel = true;

                await AddOrEditAppointment();
                return;
            }

            AppointmentToEdit = args.Data;
            args.Cancel = true;

            await AddOrEditAppointment();
        }
    }

    /// <summary>
    /// Passes the appointment, vehicles, dropdown values and the open tenant context to
    /// DispoDialog. The context stays alive until the dialog result arrives and is disposed when
    /// this method returns.
    /// </summary>
    private async Task AddOrEditAppointment()
    {
        await using var tenantDb = DbContextFactory.GetFlottenmanager001Context(Identity.TenantId, Configuration, LoggerFactory);

        DialogParameters _dialogParameters = new DialogParameters
        {
            { "AppointmentToEdit", AppointmentToEdit },
            { "Vehicles", Vehicles },
            { "CostCentresDropdownValues", CostCentresDropdownValues },
            { "DriverDropdownValues", DriverDropdownValues },
            { "TenantDb", tenantDb }
        };
        var dialog = dialogService.Show<DispoDialog>(null, _dialogParameters, new DialogOptions
        {
            CloseButton = true,
            MaxWidth = MaxWidth.ExtraExtraLarge,
            FullWidth = true,
            BackdropClick = false,
            Position = DialogPosition.TopCenter
        });
        // Waits here until the user closes the dialog.
        var result = await dialog.Result;

        // On save, the appointment is detached from the dialog's context, cleared, and the visible
        // range is reloaded. On cancel it is only detached and cleared.
        if (!result.Canceled)
        {
            tenantDb.Entry(AppointmentToEdit).State = EntityState.Detached;
            AppointmentToEdit = null;
            await LoadAppointments();
            StateHasChanged();
            Toast.ShowSuccess("Der Termin wurde erfolgreich gespeichert.");
        }
        else
        {
            tenantDb.Entry(AppointmentToEdit).State = EntityState.Detached;
            AppointmentToEdit = null;
        }
    }

    /// <summary>
    /// Upserts the user's settings as JSON: a new row gets the key, user id and a change timestamp,
    /// while an existing row only has its Value replaced.
    /// </summary>
    public async ValueTask DisposeAsync()
    {
        var setting = await FpSystemContext.KonfigurationUsers.FirstOrDefaultAsync(x => x.AnwenderId == Identity.Id.ToString() && x.Key == DispoSettingsKey);

        if (setting is null)
        {
            setting = new SystemDb.KonfigurationUser
            {
                Key = DispoSettingsKey,
                Geaendert = DateTime.Now,
                Value = JsonConvert.SerializeObject(DispoSettings),
                AnwenderId = Identity.Id.ToString()
            };

            await FpSystemContext.KonfigurationUsers.AddAsync(setting);
        }
        else
        {
            setting.Value = JsonConvert.SerializeObject(DispoSettings);
        }

        await FpSystemContext.SaveChangesAsync();

        // Runs the synchronous Dispose after the settings have been saved.
        Dispose();
        GC.SuppressFinalize(this);
    }
    
    /// <summary>
    /// Maps the grouping key to scheduler resource names. An unknown key leaves _selectedGrouping
    /// unchanged but is still stored in DispoSettings.
    /// </summary>
    private void SetDispoGrouping(ChangeEventArgs args)
    {
        switch (SelectedGroupData)
        {
            case "plain":
                _selectedGrouping = WithoutGrouping;
                break;
            case "brand":
                _selectedGrouping = GroupByBrand;
                break;
            case "model":
                _selectedGrouping = GroupByModel;
                break;
            case "constructionType":
                _selectedGrouping = GroupByConstructionType;
                break;
        }

        DispoSettings.GroupingOption = SelectedGroupData;
    }
}
