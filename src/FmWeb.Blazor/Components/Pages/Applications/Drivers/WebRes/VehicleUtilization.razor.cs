/*
 * Loads the signed-in driver's vehicles and their calendar entries from the tenant database and
 * shows them on a Syncfusion timeline schedule. Initialization fetches the vehicles, builds brand,
 * model and construction-type lists with an added unassigned entry each, selects grouping by
 * brand, then loads the current month's appointments and hands them to the schedule. After an
 * event is created or removed, appointments are reloaded for the dates the schedule currently
 * shows; the schedule is refreshed after every completed action.
 */
using ClientDb;
using FmWeb.Blazor.Extensions;
using FmWeb.Blazor.Factories;
using FmWeb.Blazor.Shared.Drivers;
using Microsoft.AspNetCore.Components;
using Microsoft.EntityFrameworkCore;
using Syncfusion.Blazor.Schedule;

namespace FmWeb.Blazor.Components.Pages.Applications.Drivers.WebRes;

[Route("/applications/webres/vehicleUtilization")]
[Layout(typeof(DriverLayout))]
public partial class VehicleUtilization : DriverIdentityComponentBase
{
	[Inject]
	private IConfiguration Configuration { get; set; }

	private View CurrentView = View.TimelineWeek;
	public List<Bauarten> ConstructionTypes;
	public List<Marken> Brands;
	public List<Modelle> Models;

	public List<Kfz> Vehicles;
	private List<Kalender> EventsCollection = new();

	private string[] WithoutGrouping = { "PlainKfzs" };
	private string[] GroupByBrand = { "Brands", "KfzsWithBrands" };
	private string[] GroupByModel = { "Models", "KfzsWithModels" };
	private string[] GroupByConstructionType = { "ConstructionTypes", "KfzsWithConstructionTypes" };
	private string[] SelectedGroupData;

	private SfSchedule<Kalender> SfSchedule;
	private bool _isInitialized;
	public bool Dense_Radio { get; set; } = true;

	protected override async Task OnInitializedAsync()
	{
		await base.OnInitializedAsync();
		await using var tenantDb = DbContextFactory.GetFlottenmanager001Context(Identity.TenantId, Configuration, LoggerFactory);
		Vehicles = (await tenantDb.Kfzs.GetAllVehiclesForLoggedInDriver(tenantDb, Identity.Id)).ToList();
		foreach (var kfz in Vehicles)
		{
			// Vehicles lacking a brand, model or construction type get 0 instead of null.
			kfz.IdMarken ??= 0;
			kfz.IdModelle ??= 0;
			kfz.IdBauarten ??= 0;

			kfz.Knummer = kfz.Fuhrpark.Knummer;
		}

		Brands = Vehicles.Where(x => x.Marken != null).Select(x => x.Marken).DistinctBy(x => x.Count).ToList();
		// Adds a catch-all entry, labelled "Ohne Zuordnung", to the brand list.
		Brands.Add(new Marken {Bezeichnung = "Ohne Zuordnung"});
		Models = Vehicles.Where(x => x.Modelle != null).Select(x => x.Modelle).DistinctBy(x => x.Count).ToList();
		Models.Add(new Modelle {Bezeichnung = "Ohne Zuordnung"});
		ConstructionTypes = Vehicles.Where(x => x.Bauarten != null).Select(x => x.Bauarten).DistinctBy(x => x.Count).ToList();
		ConstructionTypes.Add(new Bauarten {Bezeichnung = "Ohne Zuordnung"});

		// Each grouping array names the resource sets used; brand grouping is the starting choice.
		SelectedGroupData = GroupByBrand;

		await LoadAppointments(true);
		_isInitialized = true;
		StateHasChanged();
		// Runs after the first StateHasChanged, which renders the markup that holds the SfSchedule
		// reference.
		SfSchedule.EventSettings.DataManager.Data = EventsCollection;
		StateHasChanged();
	}

	protected override async Task OnAfterRenderAsync(bool firstRender)
	{
		await base.OnAfterRenderAsync(firstRender);
		if (firstRender)
		{
			StateHasChanged();
		}
	}

	public async Task OnActionCompleted(ActionEventArgs<Kalender> args)
	{
		// Only creations and removals trigger a reload; every other action just refreshes the
		// events already held.
		if (args.ActionType is ActionType.EventCreated or ActionType.EventRemoved)
		{
			await LoadAppointments(false);
		}

		await SfSchedule.RefreshEventsAsync();
	}

	private async Task LoadAppointments(bool initial)
	{
		// Covers the current month, e.g. in March from 1 March to 31 March, both at midnight.
		var start = new DateTime(DateTime.Now.Year, DateTime.Now.Month, 1);
		var end = start.AddMonths(1).AddDays(-1);
		await using var tenantDb = DbContextFactory.GetFlottenmanager001Context(Identity.TenantId, Configuration, LoggerFactory);
		if (!initial)
		{
			List<DateTime> dataManager = initial switch
			{
				true => new List<DateTime> { DateTime.Now.AddDays(1 - (int)DateTime.Now.DayOfWeek) },
				false => SfSchedule.GetCurrentViewDates()
			};

			start = dataManager.Min();
			// Adds a day past the last shown date, so a week shown as Mon 3 to Sun 9 queries 3 to
			// 10.
			end = dataManager.Max().AddDays(1);
		}

		var vehicleIds = Vehicles.Select(x => x.Pkwnr).Distinct().ToArray();
		var appointments = await tenantDb.Kalenders
			.GetAllAppointmentsWithinTimespanForVehicles(start, end, vehicleIds)
			.Include(x => x.Kfz)
			.ToListAsync();

		// Replaces the previous list rather than merging into it.
		EventsCollection = appointments;
	}
}
