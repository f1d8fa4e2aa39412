/*
 * Backs the page for creating or editing one vehicle. On init it fills each dropdown list from a
 * lookup table of the tenant database. If a vehicle id is given, it also loads that vehicle and
 * its fleet record, and the leasing contracts when the fleet record is marked as leased.
 * Appointments load after render, once the schedule component exists. Save writes the vehicle
 * through a fresh context and keeps its stored id.
 */
using ClientDb;
using FmWeb.Blazor.Models;
using FmWeb.Blazor.Shared.Users;
using Microsoft.AspNetCore.Components;
using Microsoft.EntityFrameworkCore;
using MudBlazor;
using Syncfusion.Blazor.Grids;
using Syncfusion.Blazor.Schedule;

namespace FmWeb.Blazor.Components.Pages.Applications.Users.Vehicles
{
    [Route("/applications/vehicles/addOrEdit/{vehicleId:int}")]
    [Layout(typeof(UserLayout))]
    public partial class AddOrEdit : UserIdentityComponentBase
    {
        /// <summary>
        /// Comes from the route; 0 skips loading an existing vehicle, so the form starts empty.
        /// </summary>
        [Parameter]
        public int VehicleId { get; set; }

        public IEnumerable<Leasing> LeasingContracts { get; set; }

        public int?[] ModelIds { get; set; }

        public decimal? LeasingSum { get; set; }

        public Leasing SelectedOrNewContract { get; set; }
        public Belege SelectedOrNewBelege { get; set; }

        public IEnumerable<Belege> Vouchers { get; set; }

        public SfGrid<Leasing> ContractGrid { get; set; }

        public Mwst[] Mwsts { get; set; }

        public IEnumerable<HisVersicherung> InsuranceHistory { get; set; }
        public IEnumerable<Adressen> HistoryAdresses { get; set; }

        public List<Kalender> Appointments;

        public Kalender AppointmentToEdit { get; set; }

        protected override async Task OnInitializedAsync()
        {
            await base.OnInitializedAsync();

            // The context is kept in TenantDb, where Save later replaces it with a new one.
            TenantDb = GetNewTenantDbContext(nameof(AddOrEdit));


            // Keeps only holidays in the current calendar year, as bare dates; rows without a date
            // are dropped.
            holidays = await TenantDb.Feiertages.Where(x => x.Datum.HasValue && x.Datum.Value.Year == DateTime.Now.Year).Select(x => x.Datum.Value.Date).ToArrayAsync();

            var brands = await TenantDb.Markens.OrderBy(x => x.Bezeichnung).ToArrayAsync();

            // Each brand's Count column becomes the dropdown value; the model, vehicle type and
            // fuel lists below do the same.
            Brands = brands.Select(x =>
            new DropdownSelectItem()
            {
                DisplayText = x.Bezeichnung,
                Value = x.Count
            }).ToArray();

            var models = await TenantDb.Modelles.OrderBy(x => x.Bezeichnung).ToArrayAsync();

            Models = models.Select(x =>
            new DropdownSelectItem()
            {
                DisplayText = x.Bezeichnung,
                Value = x.Count
            }).ToArray();

            // The query reads only Id and the two name parts; sorting by DisplayName happens in
            // memory after the rows are fetched.
            var drivers = await TenantDb.Fahrers.Select(x =>
            new Fahrer()
            {
                Id = x.Id,
                Vorname = x.Vorname,
                Name = x.Name,
            }).ToArrayAsync();

            Drivers = drivers.OrderBy(x => x.DisplayName).Select(x =>
            new DropdownSelectItem()
            {
                DisplayText = x.DisplayName,
                Value = x.Id
            }).ToArray();

            var vehicleTypes = await TenantDb.Bauartens.OrderBy(x => x.Bezeichnung).ToArrayAsync();

            VehicleTypes = vehicleTypes.Select(x =>
            new DropdownSelectItem()
            {
                DisplayText = x.Bezeichnung,
                Value = x.Count
            }).ToArray();

            // Only addresses with Typ equal to 1 are offered as leasing partners, ordered by Name.
            var contracts = await TenantDb.Adressens.OrderBy(x => x.Name).Where(x => x.Typ == 1).ToArrayAsync();

            AdderssesLeasingContracts = contracts.Select(x =>
            new DropdownSelectItem()
            {
                DisplayText = x.Name,
                Value = x.Id
            }).ToArray();

            var fuelTypes = await TenantDb.Treibstoffes.OrderBy(x => x.Bezeichnung).ToArrayAsync();

            FuelTypes = fuelTypes.Select(x =>
            new DropdownSelectItem()
            {
                DisplayText = x.Bezeichnung,
                Value = x.Count
            }).ToArray();

            if (VehicleId != 0)
            {
                // FirstAsync throws if no vehicle has this Pkwnr, so an unknown id in the route
                // fails initialization.
                Kfz = await TenantDb.Kfzs.Include(x => x.Fuhrpark).FirstAsync(x => x.Pkwnr == VehicleId);

                Fuhrpark = await TenantDb.Fuhrparks.FirstAsync(x => x.Pkwnr == VehicleId);

                // Leasing is compared with true, so a null or false flag leaves the contract list
                // unloaded.
                if (Fuhrpark.Leasing == true)
                {
                    await ReloadLeasingContracts();
                }
            }
        }
        protected override async Task OnAfterRenderAsync(bool firstRender)
        {
            await base.OnAfterRenderAsync(firstRender);

            // The schedule reference exists only after a render. The null check on Appointments
            // makes later renders skip the load once it has run.
            if (SfSchedule != null && Appointments == null)
            {
                await LoadAppointments();
            }
        }

        public async Task GoToVehicleOverview()
        {
            NavigationManager.NavigateTo("/applications/vehicles/overview");
        }

        public async Task Save()
        {
            // Update attaches Kfz to the new context and marks it for saving. For an entity whose
            // generated key is unset, it is marked as added, so a new vehicle is inserted rather
            // than updated.
            TenantDb = GetNewTenantDbContext(nameof(AddOrEdit));
            TenantDb.Kfzs.Update(Kfz);
            await TenantDb.SaveChangesAsync();
            // A new vehicle takes its stored id, so that what is added next belongs to it.
            VehicleId = Kfz.Pkwnr;
            Toast.ShowSuccess("Das Fahrzeug wurde erfolgreich gespeichert.");
        }
        public void goToContracts()
        {
            // Switches the tab control to the panel at index 1.
            BaseTabs.ActivatePanel(1, true);
        }
    }
}
