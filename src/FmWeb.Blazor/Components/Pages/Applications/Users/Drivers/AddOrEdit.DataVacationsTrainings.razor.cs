/*
 * Loads and saves one driver together with the driver's licence links, and opens dialogs for the
 * driver's vacation requests and trainings. Initialisation fills the cost centre and location
 * dropdowns. For a known driver id, it also merges the stored licence links with every valid
 * licence class into one grid list. Save turns that list back into link deletions, date updates
 * and inserts, and commits them with the driver in a single database save. Adds and edits in the
 * vacation and training grids go to dialogs that get their own context, while deletes and list
 * reloads use the page context in TenantDb.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.EntityFrameworkCore;
using FmWeb.Blazor.Shared.Users;
using FmWeb.Blazor.Components.Pages.Applications.Users.Drivers.DriversComponents;
using MudBlazor;
using Syncfusion.Blazor.Grids;
using Syncfusion.Blazor.Data;
using ClientDb;
using FmWeb.Blazor.Helpers;
using FmWeb.Blazor.Models.Driver;
using FmWeb.Blazor.Models;
using Action = Syncfusion.Blazor.Grids.Action;

namespace FmWeb.Blazor.Components.Pages.Applications.Users.Drivers
{
    [Layout(typeof(UserLayout))]
    [Route("/applications/drivers/addOrEdit/{driverId:int}")]
    public partial class AddOrEdit : UserIdentityComponentBase
    {
        #region properties

        /// <summary>
        /// Comes from the route; zero means a new driver, for which no licence rows are built, and
        /// Save replaces it with the stored driver's id.
        /// </summary>
        [Parameter]
        public int DriverId { get; set; }

        /// <summary>
        /// Both dropdown arrays are built once during initialisation, sorted by name, with the
        /// display text trimmed and the record id as value.
        /// </summary>
        public DropdownSelectItem[] CostCentresDropdownValues;
        public DropdownSelectItem[] LocationDropdownValues;

        public IEnumerable<FahrerUrlaub> Vacation { get; set; }
        public FahrerUrlaub VacationRequestToEdit { get; set; }
        public SfGrid<FahrerUrlaub> VacationGrid { get; set; }

        public IEnumerable<Email> Emails { get; set; }
        public SfGrid<Email> MailsGrid { get; set; }

        /// <summary>
        /// One row per licence class; Exist marks the classes the driver holds, and Save reads
        /// Exist and FahrerRefId on each row to pick delete, update or insert. It stays null for a
        /// new driver.
        /// </summary>
        public List<DriverLicenseGridModel> DriverLicenses { get; set; }

        public IEnumerable<Schaeden> Damages { get; set; }

        public IEnumerable<Kalender> Appointments { get; set; }

        public IEnumerable<FahrerWeiterbildung> Trainings { get; set; }
        public FahrerWeiterbildung TrainingToEdit { get; set; }
        public IEnumerable<Weiterbildung> TrainingTypes { get; set; }

        public int[] AssignedPoolIds { get; set; }
        public IEnumerable<Pool> AllPools { get; set; }

        public IEnumerable<Strafmandate> Strafmandates { get; set; }
        public Strafmandate PenaltyToEdit { get; set; }

        #endregion

        #region methods

        protected override async Task OnInitializedAsync()
        {
            await base.OnInitializedAsync();
            // Later loads, deletes and Save all go through this context, including the Driver
            // entity that Save writes back.
            TenantDb = GetNewTenantDbContext("AddOrEdit");
            
            var costCentres = await TenantDb.Kostenstellens.OrderBy(x => x.Bezeichnung).ToArrayAsync();
            CostCentresDropdownValues = costCentres.Select(x => new DropdownSelectItem { DisplayText = x.Bezeichnung.Trim(), Value = x.Id })
                .ToArray();

            var locations = await TenantDb.Standorts.OrderBy(x => x.Bezeichnung).ToArrayAsync();
            LocationDropdownValues = locations.Select(x => new DropdownSelectItem { DisplayText = x.Bezeichnung.Trim(), Value = x.Id })
                .ToArray();

            if (DriverId != 0)
            {
                // FirstAsync throws if no driver has this id; links and their licence class are
                // loaded eagerly because the loop below reads Fahrerlaubni.
                Driver = await TenantDb.Fahrers.Include(x => x.FahrerRefs)
                .ThenInclude(x => x.Fahrerlaubni)
                .FirstAsync(x => x.Id == DriverId);

                // Candidate classes leave out blank or whitespace names and the class "0".
                var drivingLicensesToInsert = await TenantDb.Fahrerlaubnis.Where(x => !string.IsNullOrWhiteSpace(x.Klasse) && x.Klasse != "0").OrderBy(x => x.Klasse).ToArrayAsync();

                DriverLicenses = new List<DriverLicenseGridModel>();
                var existingDrivingLicenses = Driver.FahrerRefs.ToArray();

                foreach (var existingDrivingLicense in existingDrivingLicenses)
                {
                    // A link whose licence class does not load is queued for removal instead of
                    // becoming a row; the SaveChangesAsync at the end of this block commits these
                    // removals.
                    if (existingDrivingLicense.Fahrerlaubni == null)
                    {
                        TenantDb.FahrerRefs.Remove(existingDrivingLicense);
                        continue;
                    }

                    // TmpId counts rows in the order they are added, so with two held classes and
                    // three others the held rows get 1 and 2 and the rest get 3 to 5.
                    DriverLicenses.Add(new DriverLicenseGridModel
                    {
                        Class = existingDrivingLicense.Fahrerlaubni.Klasse,
                        Exist = true,
                        IdFahrerlaubnis = existingDrivingLicense.IdFahrerlaubnis.Value,
                        From = existingDrivingLicense.ErlaubnisSeit,
                        To = existingDrivingLicense.GueltigBis,
                        TmpId = DriverLicenses.Count + 1,
                        FahrerRefId = existingDrivingLicense.Id
                    });
                }

                // Classes with no link yet become unticked rows without a FahrerRefId, so ticking
                // one later leads Save to insert a link.
                var others = drivingLicensesToInsert.Where(x => !existingDrivingLicenses.Any(existing => existing.IdFahrerlaubnis == x.Id));

                foreach (var fea in others)
                {
                    DriverLicenses.Add(new DriverLicenseGridModel
                    {
                        Class = fea.Klasse,
                        Exist = false,
                        IdFahrerlaubnis = fea.Id,
                        TmpId = DriverLicenses.Count + 1
                    });
                }

                // Sorting by class mixes held and unheld rows, so TmpId no longer follows the
                // display order.
                DriverLicenses = DriverLicenses.OrderBy(x => x.Class).ToList();

                await TenantDb.SaveChangesAsync();
            }
        }

        public async Task GoToDriverOverview()
        {
            // Navigates inside the running app without a forced reload and adds a history entry
            // rather than replacing the current one.
            NavigationManager.NavigateTo("/applications/drivers/overview", false, false);
        }

        public async Task Save()
        {
            // Pairs each new row with its new link entity, so the ids the database assigns can be
            // copied back to the rows after saving.
            var insertedLicenses = new List<(DriverLicenseGridModel Row, FahrerRef Ref)>();
            //save the driving licenses first
            if (DriverId != 0)
            {
                // The query is deferred and becomes the IN list of the lookup below; unticked rows
                // that never had a link match nothing there.
                var licensesToRemove = DriverLicenses.Where(x => x.Exist == false).Select(x => x.IdFahrerlaubnis);

                if (licensesToRemove.Any())
                {
                    var toRemove = await TenantDb.FahrerRefs.Where(x => x.IdFahrer == DriverId && licensesToRemove.Contains(x.IdFahrerlaubnis.Value)).ToArrayAsync();
                    TenantDb.FahrerRefs.RemoveRange(toRemove);
                }

                // Ticked rows that already have a link only get their date range copied onto the
                // stored link.
                var toUpdate = DriverLicenses.Where(x => x.Exist && x.FahrerRefId.HasValue);
                var toUpdateToInsertFahrerlaubnisIds = toUpdate.Select(x => x.IdFahrerlaubnis);

                var fahrerRefs = await TenantDb.FahrerRefs.Where(x => x.IdFahrer == DriverId && toUpdateToInsertFahrerlaubnisIds.Contains(x.IdFahrerlaubnis.Value)).ToArrayAsync();

                foreach (var item in toUpdate)
                {
                    // Each such row was loaded or inserted for this driver, so a link with the
                    // same class id is expected; First throws if none is found.
                    var fr = fahrerRefs.First(x => x.IdFahrerlaubnis == item.IdFahrerlaubnis);
                    fr.ErlaubnisSeit = item.From;
                    fr.GueltigBis = item.To;
                }

                // Ticked rows without a link id become new links, with both creation stamps set to
                // the current local time.
                var toInsert = DriverLicenses.Where(x => x.Exist && !x.FahrerRefId.HasValue);

                foreach (var add in toInsert)
                {
                    var fr = new FahrerRef
                    {
                        Angelegt = DateTime.Now,
                        DatumErstellt = DateTime.Now,
                        ErlaubnisSeit = add.From,
                        GueltigBis = add.To,
                        IdFahrer = DriverId,
                        IdFahrerlaubnis = add.IdFahrerlaubnis
                    };
                    await TenantDb.FahrerRefs.AddAsync(fr);
                    insertedLicenses.Add((add, fr));
                }
            }

            // This single SaveChangesAsync commits the driver together with the link deletions,
            // date updates and inserts queued above.
            TenantDb.Fahrers.Update(Driver);
            await TenantDb.SaveChangesAsync();
            // The stored ids go back into the grid and the page, so the next save updates instead
            // of inserting again, and rows added next belong to a new driver.
            insertedLicenses.ForEach(x => x.Row.FahrerRefId = x.Ref.Id);
            // The null check covers a page opened for a new driver. Unticked rows lost their links
            // in this save, so re-ticking one inserts a fresh link.
            DriverLicenses?.Where(x => !x.Exist).ToList().ForEach(x => x.FahrerRefId = null);
            DriverId = Driver.Id;

            Toast.ShowSuccess("Der Fahrer wurde erfolgreich gespeichert.");
        }

        public async Task VacationGridActionBeginHandler(ActionEventArgs<FahrerUrlaub> args)
        {
            if (args.Data != null)
            {
                // Add and BeginEdit both open the dialog, and setting Cancel stops the grid's own
                // editor so that only the dialog changes data.
                if (args.RequestType == Action.Add || args.RequestType == Action.BeginEdit)
                {
                    // A Count of zero opens a fresh request for this driver, stamped with the
                    // current user and time. Any other value is passed to FindAsync as the key of
                    // the request to edit.
                    if (args.Data.Count == 0)
                    {
                        VacationRequestToEdit = new FahrerUrlaub { IdFahrer = DriverId, AngelegtDurch = Identity.Id, Angelegt = DateTime.Now };
                    }
                    else
                    {
                        VacationRequestToEdit = await TenantDb.FahrerUrlaubs.FindAsync(args.Data.Count);
                    }

                    await StartVacationDialog();
                    args.Cancel = true;
                }
            }

            if (args.Data != null && args.RequestType == Action.Delete)
            {
                // The delete is saved at once, and the driver's list is then re-read so the grid
                // drops the row.
                TenantDb.FahrerUrlaubs.Remove(args.Data);
                await TenantDb.SaveChangesAsync();
                Vacation = await TenantDb.FahrerUrlaubs.Where(x => x.IdFahrer == DriverId)
                        .ToArrayAsync();

                Toast.ShowSuccess("Der Urlaubsantrag wurde erfolgreich gelöscht.");
            }
        }

        private async Task StartVacationDialog()
        {
            // The dialog gets a fresh context of its own, and the page list is re-read from
            // TenantDb afterwards.
            var tenantDb = GetNewTenantDbContext("AddOrEdit");
            var parameters = new DialogParameters
            {
                { "VacationRequestToEdit" , VacationRequestToEdit },
                { "DriverId" , DriverId },
                { "TenantDb" , tenantDb }
            };
            var dialog = dialogService.Show<VacationDialog>(null, parameters,
                options: new DialogOptions { CloseButton = true, MaxWidth = MaxWidth.ExtraExtraLarge, FullWidth = true, BackdropClick = false, Position = DialogPosition.TopCenter });
            var result = await dialog.Result;
            // Both outcomes detach the edited entity from the dialog context and clear it, so the
            // next add or edit starts fresh. Only a confirmed result reloads the list, shows a
            // toast and re-renders.
            if (!result.Canceled)
            {
                tenantDb.Entry(VacationRequestToEdit).State = EntityState.Detached;
                VacationRequestToEdit = null;
                Vacation = await TenantDb.FahrerUrlaubs.Where(x => x.IdFahrer == DriverId)
                        .ToArrayAsync();

                Toast.ShowSuccess("Der Urlaubsantrag wurde erfolgreich gespeichert.");
                StateHasChanged();
            }
            else
            {
                tenantDb.Entry(VacationRequestToEdit).State = EntityState.Detached;
                VacationRequestToEdit = null;
            }
        }

        public async Task TrainingGridActionBeginHandler(ActionEventArgs<FahrerWeiterbildung> args)
        {
            if (args.Data != null)
            {
                if (args.RequestType == Action.Add || args.RequestType == Action.BeginEdit)
                {
                    // Training types are read on the first add or edit and reused for every later
                    // dialog.
                    if (TrainingTypes == null)
                    {
                        TrainingTypes = await TenantDb.Weiterbildungs.OrderBy(x => x.Bezeichnung).ToArrayAsync();
                    }

                    // Here Id zero marks a new training, created for this driver with the current
                    // time.
                    if (args.Data.Id == 0)
                    {
                        TrainingToEdit = new FahrerWeiterbildung { IdFahrer = DriverId, Angelegt = DateTime.Now };
                    }
                    else
                    {
                        TrainingToEdit = await TenantDb.FahrerWeiterbildungs.FindAsync(args.Data.Id);
                    }

                    await StartTrainingDialog();
                    args.Cancel = true;
                }
            }

            if (args.Data != null && args.RequestType == Action.Delete)
            {
                TenantDb.FahrerWeiterbildungs.Remove(args.Data);
                await TenantDb.SaveChangesAsync();
                // The list is re-read with its training type included, newest Prueftag first.
                Trainings = await TenantDb.FahrerWeiterbildungs.Include(x => x.Weiterbildung).OrderByDescending(x => x.Prueftag).Where(x => x.IdFahrer == DriverId).ToArrayAsync();
                Toast.ShowSuccess("Die Weiterbildung wurde erfolgreich gelöscht.");
            }
        }

        private async Task StartTrainingDialog()
        {
            // Follows the vacation dialog flow, with the cached training types passed in as well.
            var tenantDb = GetNewTenantDbContext("AddOrEdit");
            var parameters = new DialogParameters
            {
                { "TrainingTypes" , TrainingTypes },
                { "TrainingToEdit" , TrainingToEdit },
                { "DriverId" , DriverId },
                { "TenantDb" , tenantDb }
            };
            var dialog = dialogService.Show<TrainingDialog>(null, parameters,
                options: new DialogOptions { CloseButton = true, MaxWidth = MaxWidth.ExtraExtraLarge, FullWidth = true, BackdropClick = false, Position = DialogPosition.TopCenter });
            var result = await dialog.Result;
            // Detaching and clearing TrainingToEdit happen on both outcomes; a confirmed result
            // also reloads the list in the same order as after a delete.
            if (!result.Canceled)
            {
                tenantDb.Entry(TrainingToEdit).State = EntityState.Detached;
                TrainingToEdit = null;
                Trainings = await TenantDb.FahrerWeiterbildungs.Include(x => x.Weiterbildung).OrderByDescending(x => x.Prueftag).Where(x => x.IdFahrer == DriverId)
                        .ToArrayAsync();

                Toast.ShowSuccess("Die Weiterbildung wurde erfolgreich gespeichert.");
                StateHasChanged();
            }
            else
            {
                tenantDb.Entry(TrainingToEdit).State = EntityState.Detached;
                TrainingToEdit = null;
            }
        }
        #endregion
    }
}
