/*
 * Renders a driver dashboard of reservation tables, built in code rather than markup, and carries
 * out the actions offered in each row's menu. After the first render it reads the tenant's WebRes
 * settings and loads the user's own and co-driver reservations. Managers also get the open and
 * all-reservation lists, plus a hub subscription that reloads the open list on every "Broadcast"
 * message. Each tab hands its list and its own menu-item builder to a shared table, row and cell
 * pipeline. Menu actions change a reservation's state, open the FDA dialog, navigate to the edit
 * page or download an iCalendar file, then reload the lists they affect.
 */
using System.Text;
using BlazorDownloadFile;
using ClientDb;
using FmWeb.Blazor.Components.Pages.Applications.Drivers.WebRes.Shared;
using FmWeb.Blazor.Extensions;
using FmWeb.Blazor.Factories;
using FmWeb.Blazor.Helpers;
using FmWeb.Blazor.Models;
using FmWeb.Blazor.Models.WebRes;
using FmWeb.Blazor.Shared.Drivers;
using FmWeb.Core.Enums.WebRes;
using Ical.Net;
using Ical.Net.CalendarComponents;
using Ical.Net.Serialization;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.AspNetCore.SignalR.Client;
using Microsoft.EntityFrameworkCore;
using MudBlazor;
using Newtonsoft.Json;

namespace FmWeb.Blazor.Components.Pages.Applications.Drivers.WebRes
{
    /// <summary>
    /// Served inside DriverLayout, whose NewReservationHub, WebResSettings and
    /// UpdateOpenReservationsCount the page calls directly.
    /// </summary>
    [Route("/applications/webres/dashboard")]
    [Layout(typeof(DriverLayout))]
    public class Dashboard : DriverIdentityComponentBase
    {
        /// <summary>
        /// Raw SVG inner markup used as the dropdown arrow on both menu variants, once as EndIcon
        /// and once as Icon.
        /// </summary>
        private const string ArrowDropDownIcon = "<path d=\"M0 0h24v24H0z\" fill=\"none\"/><path d=\"M7 10l5 5 5-5z\"/>";

        /// <summary>
        /// Header titles for the columns after Start and Ende, which are sortable and built
        /// separately. The order must match the cells BuildReservationRow emits from Betreff
        /// onward, so adding a column means changing both places.
        /// </summary>
        private static readonly string[] PlainColumnTitles =
        {
            "Betreff", "Fahrtziel", "Kennzeichen", "Modell", "Bauart", "Sitzplätze", "Reserviert von", "Bearbeitet von", "Status", "Aktionen"
        };

        [Inject]
        private IDialogService dialogService { get; set; }

        [Inject]
        private IBlazorDownloadFileService BlazorDownloadFileService { get; set; }

        /// <summary>
        /// Reservations whose driver is the current user. Null until the first render's load
        /// completes, so the table first receives null.
        /// </summary>
        public List<Kalender> ownReservations;

        /// <summary>
        /// Reservations whose JSON list of additional drivers contains the current user's id
        /// exactly.
        /// </summary>
        public List<Kalender> appendedReservations;

        /// <summary>
        /// Reservations in state New, loaded only for WebRes managers and reloaded on each hub
        /// broadcast.
        /// </summary>
        public List<Kalender> openReservations;

        /// <summary>
        /// Every reservation passing the past-date filter, loaded only for managers.
        /// </summary>
        public List<Kalender> allReservations;

        public Fahrdienstauftrag fahrdienstauftragToDisplay;

        /// <summary>
        /// FdaForms and the three dropdown arrays below are filled once by
        /// LoadNeededPropertiesForFda and reused for later dialogs.
        /// </summary>
        public FdaForm[] FdaForms;

        public DropdownSelectItem[] FachbereichDropdownValues;

        public DropdownSelectItem[] StartortDropdownValues;

        public DropdownSelectItem[] ReisezweckDropdownValues;

        /// <summary>
        /// Replaced on each EditFda call, with Active flags set from the chosen FDA's option rows.
        /// </summary>
        public FdaOptionTexte[] FdaOptionTextes;

        public Kalender[] DataSource;

        /// <summary>
        /// Handle returned by the hub's On registration; it is assigned only for managers.
        /// </summary>
        private IDisposable _newReservationConnection;

        /// <summary>
        /// Null until the first render loads it, which keeps the co-driver tab hidden until then.
        /// </summary>
        public WebResSettings Settings;

        /// <summary>
        /// The heading is always rendered, but the tabs appear only once Identity is set. Sequence
        /// numbers are fixed constants so the renderer can match frames between renders.
        /// </summary>
        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.OpenComponent<MudText>(0);
            builder.AddAttribute(1, "Typo", Typo.h5);
            builder.AddAttribute(2, "Color", Color.Primary);
            builder.AddAttribute(3, "Class", "mb-4");
            builder.AddAttribute(4, "ChildContent", (RenderFragment)(textBuilder => textBuilder.AddContent(5, "Dashboard")));
            builder.CloseComponent();

            if (Identity != null)
            {
                builder.OpenComponent<MudTabs>(6);
                builder.AddAttribute(7, "Elevation", 2);
                builder.AddAttribute(8, "Rounded", true);
                builder.AddAttribute(9, "ApplyEffectsToContainer", true);
                builder.AddAttribute(10, "PanelClass", "pa-6");
                builder.AddAttribute(11, "ChildContent", (RenderFragment)BuildTabPanels);
                builder.CloseComponent();
            }
        }

        /// <summary>
        /// Managers see the open and all tabs first, and every user sees their own tab. The
        /// co-driver tab needs loaded settings with CanAppendAppointment. Each tab gets its own
        /// region sequence, so hiding one does not shift the others' frames.
        /// </summary>
        private void BuildTabPanels(RenderTreeBuilder builder)
        {
            if (Identity.IsWebResManager)
            {
                BuildReservationTab(builder, 0, "Offene Reservierungen", openReservations, BuildOpenReservationMenuItems);
                BuildReservationTab(builder, 1, "Alle Reservierungen", allReservations, BuildAllReservationMenuItems);
            }

            BuildReservationTab(builder, 2, "Eigene Reservierungen", ownReservations, BuildOwnReservationMenuItems);

            if (Settings != null && Settings.CanAppendAppointment)
            {
                BuildReservationTab(builder, 3, "Eigene Mitfahrgelegenheiten", appendedReservations, BuildAppendedReservationMenuItems);
            }
        }

        /// <summary>
        /// OpenRegion gives the tab a fresh sequence scope, which lets the inner numbers restart at
        /// 0 in every tab. The row template closes over buildMenuItems, so every row in a tab gets
        /// that tab's actions.
        /// </summary>
        private void BuildReservationTab(RenderTreeBuilder builder, int sequence, string title, List<Kalender> reservations, Action<RenderTreeBuilder, Kalender> buildMenuItems)
        {
            builder.OpenRegion(sequence);
            builder.OpenComponent<MudTabPanel>(0);
            builder.AddAttribute(1, "Text", title);
            builder.AddAttribute(2, "ChildContent", (RenderFragment)(tabBuilder =>
            {
                tabBuilder.OpenComponent<MudTable<Kalender>>(0);
                tabBuilder.AddAttribute(1, "Breakpoint", Breakpoint.Md);
                // Passes the list reference current at render time; a reload assigns a new list,
                // which the next render picks up.
                tabBuilder.AddAttribute(2, "Items", reservations);
                tabBuilder.AddAttribute(3, "Hover", true);
                tabBuilder.AddAttribute(4, "Striped", true);
                tabBuilder.AddAttribute(5, "Dense", true);
                tabBuilder.AddAttribute(6, "HeaderContent", (RenderFragment)BuildReservationHeader);
                tabBuilder.AddAttribute(7, "RowTemplate", (RenderFragment<Kalender>)(reservation => rowBuilder => BuildReservationRow(rowBuilder, reservation, buildMenuItems)));
                tabBuilder.AddAttribute(8, "PagerContent", (RenderFragment)(pagerBuilder =>
                {
                    pagerBuilder.OpenComponent<MudTablePager>(0);
                    pagerBuilder.CloseComponent();
                }));
                tabBuilder.CloseComponent();
            }));
            builder.CloseComponent();
            builder.CloseRegion();
        }

        /// <summary>
        /// Only Start and Ende are sortable. Start sorts descending initially, so the latest start
        /// comes first; the remaining titles are plain text headers.
        /// </summary>
        private void BuildReservationHeader(RenderTreeBuilder builder)
        {
            builder.OpenComponent<MudTh>(0);
            builder.AddAttribute(1, "ChildContent", (RenderFragment)(headerBuilder =>
            {
                headerBuilder.OpenComponent<MudTableSortLabel<Kalender>>(0);
                headerBuilder.AddAttribute(1, "InitialDirection", SortDirection.Descending);
                // SortBy expects Func<Kalender, object>, so the DateTime value is boxed for
                // comparison.
                headerBuilder.AddAttribute(2, "SortBy", new Func<Kalender, object>(x => x.StartDateTime));
                headerBuilder.AddAttribute(3, "ChildContent", (RenderFragment)(labelBuilder => labelBuilder.AddContent(4, "Start")));
                headerBuilder.CloseComponent();
            }));
            builder.CloseComponent();

            builder.OpenComponent<MudTh>(2);
            builder.AddAttribute(3, "ChildContent", (RenderFragment)(headerBuilder =>
            {
                headerBuilder.OpenComponent<MudTableSortLabel<Kalender>>(0);
                headerBuilder.AddAttribute(1, "SortBy", new Func<Kalender, object>(x => x.EndDateTime));
                headerBuilder.AddAttribute(2, "ChildContent", (RenderFragment)(labelBuilder => labelBuilder.AddContent(3, "Ende")));
                headerBuilder.CloseComponent();
            }));
            builder.CloseComponent();

            foreach (var title in PlainColumnTitles)
            {
                builder.OpenComponent<MudTh>(4);
                builder.AddAttribute(5, "ChildContent", (RenderFragment)(headerBuilder => headerBuilder.AddContent(6, title)));
                builder.CloseComponent();
            }
        }

        /// <summary>
        /// Cells are emitted in the header's order. Null-conditional paths leave a cell empty when
        /// the vehicle, model, type or person is missing.
        /// </summary>
        private void BuildReservationRow(RenderTreeBuilder builder, Kalender reservation, Action<RenderTreeBuilder, Kalender> buildMenuItems)
        {
            // DateTime.ToLocalTime treats a value of unspecified kind as UTC, so stored times are
            // shown shifted into the server's local zone.
            BuildTextCell(builder, 0, "Start", reservation.StartDateTime.ToLocalTime().ToString());
            // EndDateTime is nullable; when it is null, the cell content is null and renders
            // empty.
            BuildTextCell(builder, 1, "Ende", reservation.EndDateTime?.ToLocalTime().ToString());
            BuildTextCell(builder, 2, "Betreff", reservation.Subject);
            BuildTextCell(builder, 3, "Fahrtziel", reservation.Location);
            BuildTextCell(builder, 4, "Kennzeichen", reservation.Fuhrpark?.Knummer);
            BuildTextCell(builder, 5, "Modell", reservation.Kfz?.Modelle?.Bezeichnung);
            BuildTextCell(builder, 6, "Bauart", reservation.Kfz?.Bauarten?.Bezeichnung);
            BuildTextCell(builder, 7, "Sitzplätze", reservation.Fuhrpark?.Sitzplaetze);
            BuildTextCell(builder, 8, "Reserviert von", reservation.ReserviertVon?.DisplayName);
            BuildTextCell(builder, 9, "Bearbeitet von", reservation.AntwortDurch?.DisplayName);
            // The status cell has no text, only an empty div whose CSS class from
            // GetReservationStateCssClass shows the state.
            BuildCell(builder, 10, "Status", cellBuilder =>
            {
                cellBuilder.OpenElement(0, "div");
                cellBuilder.AddAttribute(1, "class", "reservationstate " + reservation.GetReservationStateCssClass());
                cellBuilder.CloseElement();
            });
            BuildCell(builder, 11, "Aktionen", cellBuilder => BuildActionMenus(cellBuilder, reservation, buildMenuItems));
        }

        /// <summary>
        /// AddContent with an object renders its string form and renders nothing for null. That is
        /// why values such as Sitzplaetze can be passed unconverted.
        /// </summary>
        private static void BuildTextCell(RenderTreeBuilder builder, int sequence, string label, object value)
        {
            BuildCell(builder, sequence, label, cellBuilder => cellBuilder.AddContent(0, value));
        }

        /// <summary>
        /// Wrapping each cell in a region lets every cell reuse sequences 0 to 2 internally,
        /// whatever its position in the row.
        /// </summary>
        private static void BuildCell(RenderTreeBuilder builder, int sequence, string label, RenderFragment content)
        {
            builder.OpenRegion(sequence);
            builder.OpenComponent<MudTd>(0);
            builder.AddAttribute(1, "DataLabel", label);
            builder.AddAttribute(2, "ChildContent", content);
            builder.CloseComponent();
            builder.CloseRegion();
        }

        /// <summary>
        /// Renders the same menu twice under opposite MudHidden breakpoints. Small screens show an
        /// icon-only button, while medium and larger screens show a labelled button with an end
        /// icon. Both variants call the same buildMenuItems, so their items never differ.
        /// </summary>
        private static void BuildActionMenus(RenderTreeBuilder builder, Kalender reservation, Action<RenderTreeBuilder, Kalender> buildMenuItems)
        {
            builder.OpenComponent<MudHidden>(0);
            builder.AddAttribute(1, "Breakpoint", Breakpoint.SmAndDown);
            builder.AddAttribute(2, "ChildContent", (RenderFragment)(hiddenBuilder =>
            {
                hiddenBuilder.OpenComponent<MudMenu>(0);
                hiddenBuilder.AddAttribute(1, "Variant", Variant.Filled);
                hiddenBuilder.AddAttribute(2, "Color", Color.Primary);
                hiddenBuilder.AddAttribute(3, "EndIcon", ArrowDropDownIcon);
                hiddenBuilder.AddAttribute(4, "AnchorOrigin", Origin.BottomCenter);
                hiddenBuilder.AddAttribute(5, "Label", "Aktionen");
                hiddenBuilder.AddAttribute(6, "ChildContent", (RenderFragment)(menuBuilder => buildMenuItems(menuBuilder, reservation)));
                hiddenBuilder.CloseComponent();
            }));
            builder.CloseComponent();

            builder.OpenComponent<MudHidden>(3);
            builder.AddAttribute(4, "Breakpoint", Breakpoint.MdAndUp);
            builder.AddAttribute(5, "ChildContent", (RenderFragment)(hiddenBuilder =>
            {
                hiddenBuilder.OpenComponent<MudMenu>(0);
                hiddenBuilder.AddAttribute(1, "Variant", Variant.Filled);
                hiddenBuilder.AddAttribute(2, "Color", Color.Primary);
                hiddenBuilder.AddAttribute(3, "Icon", ArrowDropDownIcon);
                hiddenBuilder.AddAttribute(4, "AnchorOrigin", Origin.BottomCenter);
                hiddenBuilder.AddAttribute(5, "ChildContent", (RenderFragment)(menuBuilder => buildMenuItems(menuBuilder, reservation)));
                hiddenBuilder.CloseComponent();
            }));
            builder.CloseComponent();
        }

        /// <summary>
        /// Bestätigen is offered only when a vehicle is assigned, meaning IdFuhrpark is set and
        /// greater than zero. Rejecting, editing and downloading are always available, and FDA
        /// appears only when HasFda holds.
        /// </summary>
        private void BuildOpenReservationMenuItems(RenderTreeBuilder builder, Kalender reservation)
        {
            if (reservation.IdFuhrpark.HasValue && reservation.IdFuhrpark.Value > 0)
            {
                BuildMenuItem(builder, 0, "Bestätigen", () => UpdateStateForAppointment(reservation, ReservationState.Confirmed));
            }
            BuildMenuItem(builder, 1, "Ablehnen", () => UpdateStateForAppointment(reservation, ReservationState.Rejected));
            BuildEditMenuItem(builder, 2, reservation);
            BuildMenuItem(builder, 3, "Als ICAL herunterladen", () => DownloadIcalForAppointment(reservation));
            if (HasFda(reservation))
            {
                BuildMenuItem(builder, 4, "FDA", () => EditFda(reservation));
            }
        }

        /// <summary>
        /// The manager's all-reservations menu only downloads, opens the FDA dialog or cancels.
        /// Confirming and rejecting stay in the open tab.
        /// </summary>
        private void BuildAllReservationMenuItems(RenderTreeBuilder builder, Kalender reservation)
        {
            BuildMenuItem(builder, 0, "Als ICAL herunterladen", () => DownloadIcalForAppointment(reservation));
            if (HasFda(reservation))
            {
                BuildMenuItem(builder, 1, "FDA", () => EditFda(reservation));
            }
            if (CanCancel(reservation))
            {
                BuildMenuItem(builder, 2, "Stornieren", () => UpdateStateForAppointment(reservation, ReservationState.Canceled));
            }
        }

        /// <summary>
        /// Users may cancel their own reservations under the same CanCancel rule managers use.
        /// </summary>
        private void BuildOwnReservationMenuItems(RenderTreeBuilder builder, Kalender reservation)
        {
            if (CanCancel(reservation))
            {
                BuildMenuItem(builder, 0, "Stornieren", () => UpdateStateForAppointment(reservation, ReservationState.Canceled));
            }
            BuildMenuItem(builder, 1, "Als ICAL herunterladen", () => DownloadIcalForAppointment(reservation));
        }

        /// <summary>
        /// Co-drivers can only download the appointment; they cannot change it.
        /// </summary>
        private void BuildAppendedReservationMenuItems(RenderTreeBuilder builder, Kalender reservation)
        {
            BuildMenuItem(builder, 0, "Als ICAL herunterladen", () => DownloadIcalForAppointment(reservation));
        }

        /// <summary>
        /// EditFda reads IdFda.Value, so the FDA item must only be offered when this returns true.
        /// </summary>
        private static bool HasFda(Kalender reservation)
        {
            return reservation.IdFda.HasValue && reservation.IdFda.Value != 0;
        }

        /// <summary>
        /// Compares against the local DateTime.Now. A confirmed reservation starting tomorrow can
        /// be cancelled, but one that started an hour ago, or one already cancelled or rejected,
        /// cannot.
        /// </summary>
        private static bool CanCancel(Kalender reservation)
        {
            return reservation.StartDateTime >= DateTime.Now
                && reservation.ResStatus != (int)ReservationState.Canceled
                && reservation.ResStatus != (int)ReservationState.Rejected;
        }

        /// <summary>
        /// The EventCallback is created with this component as receiver, so the component
        /// re-renders after the handler's task completes. That is how the reloaded lists appear
        /// after a state change without an explicit StateHasChanged.
        /// </summary>
        private void BuildMenuItem(RenderTreeBuilder builder, int sequence, string text, Func<Task> onClick)
        {
            builder.OpenRegion(sequence);
            builder.OpenComponent<MudMenuItem>(0);
            builder.AddAttribute(1, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, onClick));
            builder.AddAttribute(2, "ChildContent", (RenderFragment)(itemBuilder => itemBuilder.AddContent(0, text)));
            builder.CloseComponent();
            builder.CloseRegion();
        }

        /// <summary>
        /// Navigates client-side (forceLoad false, replace false) to the edit page for the row's
        /// EventId.
        /// </summary>
        private void BuildEditMenuItem(RenderTreeBuilder builder, int sequence, Kalender reservation)
        {
            builder.OpenRegion(sequence);
            builder.OpenComponent<MudMenuItem>(0);
            builder.AddAttribute(1, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, () => NavigationManager.NavigateTo($"/applications/webres/editReservation/{reservation.EventId}", false, false)));
            builder.AddAttribute(2, "ChildContent", (RenderFragment)(itemBuilder => itemBuilder.AddContent(0, "Bearbeiten")));
            builder.CloseComponent();
            builder.CloseRegion();
        }

        /// <summary>
        /// Loading happens after the first render, so the page first shows the heading and empty
        /// tables, and the explicit StateHasChanged then shows the data. Later renders skip the
        /// whole block.
        /// </summary>
        protected override async Task OnAfterRenderAsync(bool firstRender)
        {
            await base.OnAfterRenderAsync(firstRender);

            if (firstRender)
            {
                // Only Settings is read from this context, which is disposed when the block ends;
                // each loader opens its own context through GetNewTenantDbContext.
                await using var tenantDb = DbContextFactory.GetFlottenmanager001Context(Identity.TenantId, Configuration, LoggerFactory);

                Settings = await SettingsHelper.GetWebResSettings(tenantDb);

                await LoadAllOwnReservations();
                await LoadAllAppendedReservations();

                if (Identity.IsWebResManager)
                {
                    // The hub callback runs outside the renderer's synchronization context, so
                    // InvokeAsync marshals the reload and StateHasChanged back onto it.
                    _newReservationConnection = DriverLayout.NewReservationHub.On<string>("Broadcast", message => InvokeAsync(() => ReloadOpenReservationsAndCount(message)));
                    await LoadAllOpenReservations();
                    await LoadAllReservations();
                }

                StateHasChanged();
            }
        }

        /// <summary>
        /// Reloads the open list, which also refreshes the layout's badge count, and re-renders the
        /// page.
        /// </summary>
        private async Task ReloadOpenReservationsAndCount(string message)
        {
            await LoadAllOpenReservations();
            StateHasChanged();
        }

        /// <summary>
        /// A no-tracking query with the grid's includes and the layout's past-date filter,
        /// restricted to reservations whose IdFahrer is the current user.
        /// </summary>
        private async Task LoadAllOwnReservations()
        {
            var ownReservations = await GetNewTenantDbContext("LoadAllOwnReservations").Kalenders.AsNoTracking().IncludeAllNeededProportiesForGrid().AddReservationFilterForPastSettings(DriverLayout.WebResSettings).Where(x => x.IdFahrer.Value == Identity.Id).ToListAsync();
            this.ownReservations = ownReservations;
        }

        /// <summary>
        /// The database filter is a substring match on the serialized id list, so it can
        /// over-match. The JSON is then parsed and only exact id matches are kept. For user 5,
        /// "[15,23]" passes the SQL Contains but parses to {15,23}, so that row is dropped.
        /// </summary>
        private async Task LoadAllAppendedReservations()
        {
            // The list is recreated before filling, so calling this again replaces the previous
            // results instead of appending to them.
            appendedReservations = new List<Kalender>();
            var allReservationsWithPotentialAppendedDrivers = await GetNewTenantDbContext("LoadAllAppendedReservations").Kalenders.IncludeAllNeededProportiesForGrid().AddReservationFilterForPastSettings(DriverLayout.WebResSettings).Where(x => x.AdditionalDriverIds.Contains(Identity.Id.ToString())).ToArrayAsync();
            foreach(var reservation in allReservationsWithPotentialAppendedDrivers)
            {
                var additionalDriverIds = JsonConvert.DeserializeObject<List<int>>(reservation.AdditionalDriverIds);
                if(additionalDriverIds.Contains(Identity.Id))
                {
                    appendedReservations.Add(reservation);
                }
            }
        }

        /// <summary>
        /// Asks the layout to refresh its open-reservation count, then loads every reservation
        /// still in state New for the table.
        /// </summary>
        private async Task LoadAllOpenReservations()
        {
            var newTenantDb = GetNewTenantDbContext("LoadAllOpenReservations");
            var openReservationsCount = await newTenantDb.Kalenders.CountAsync(x => x.ResStatus == (int)ReservationState.New);
            await DriverLayout.UpdateOpenReservationsCount();
            var openReservations = await GetNewTenantDbContext("LoadAllOpenReservations").Kalenders.AsNoTracking().IncludeAllNeededProportiesForGrid().AddReservationFilterForPastSettings(DriverLayout.WebResSettings).Where(x => x.ResStatus == (int)ReservationState.New).ToListAsync();
            this.openReservations = openReservations;
        }

        /// <summary>
        /// Applies only the past-date filter, with no status or user restriction.
        /// </summary>
        private async Task LoadAllReservations()
        {
            var allReservations = await GetNewTenantDbContext("LoadAllReservations").Kalenders.IncludeAllNeededProportiesForGrid().AddReservationFilterForPastSettings(DriverLayout.WebResSettings).ToListAsync();
            this.allReservations = allReservations;
        }

        /// <summary>
        /// Each lookup is queried only while its field is null, so the first FDA dialog pays for
        /// the queries and later dialogs reuse the results. Dropdown items use the trimmed
        /// Bezeichnung as text and the row Id as value, sorted by Bezeichnung.
        /// </summary>
        private async Task LoadNeededPropertiesForFda(Flottenmanager001Context tenantDb)
        {
            if (FdaForms == null)
            {
                var fdaForms = await tenantDb.FdaForms.OrderBy(x => x.Keyname).ToArrayAsync();
                FdaForms = fdaForms;
            }
            if (FachbereichDropdownValues == null)
            {
                var fachbereiches = await tenantDb.Fachbereiches.OrderBy(x => x.Bezeichnung).ToArrayAsync();
                FachbereichDropdownValues = fachbereiches.Select(x => new DropdownSelectItem() { DisplayText = x.Bezeichnung.Trim(), Value = x.Id }).ToArray();
            }
            if (StartortDropdownValues == null)
            {
                var startOrte = await tenantDb.Startortes.OrderBy(x => x.Bezeichnung).ToArrayAsync();
                StartortDropdownValues = startOrte.Select(x => new DropdownSelectItem() { DisplayText = x.Bezeichnung.Trim(), Value = x.Id }).ToArray();
            }
            if (ReisezweckDropdownValues == null)
            {
                var reisezwecke = await tenantDb.Reisezweckes.OrderBy(x => x.Bezeichnung).ToArrayAsync();
                ReisezweckDropdownValues = reisezwecke.Select(x => new DropdownSelectItem() { DisplayText = x.Bezeichnung.Trim(), Value = x.Id }).ToArray();
            }
        }

        /// <summary>
        /// One context serves the lookups, the FDA entity and its options. It is passed to the
        /// dialog as TenantDb, so the dialog's edits go through it and SaveChangesAsync persists
        /// them on confirm. The context is disposed only after the dialog result is awaited.
        /// </summary>
        private async Task EditFda(Kalender kalender)
        {
            using var tenantDb = GetNewTenantDbContextWithoutTracking();
            await LoadNeededPropertiesForFda(tenantDb);
            var fahrdienstauftragToDisplay = await tenantDb.Fahrdienstauftrags.FindAsync(kalender.IdFda.Value);
            var fdaOptionen = await tenantDb.FdaOptionens.Where(x => x.IdFda == kalender.IdFda.Value).OrderBy(x => x.IdFdaOpt).ToArrayAsync();
            var fahrdienstauftragOptionTextes = await tenantDb.FdaOptionTextes.OrderBy(x => x.Bezeichnung).ToArrayAsync();
            // Each option row sets Active on its matching text, with a null Status giving false.
            // Texts without a row keep the Active value they were loaded with.
            foreach (var item in fdaOptionen)
            {
                var fdaText = fahrdienstauftragOptionTextes.FirstOrDefault(x => x.Id == item.IdFdaOpt);
                fdaText.Active = item?.Status ?? false;
            }
            FdaOptionTextes = fahrdienstauftragOptionTextes;
            DialogParameters parameters = new DialogParameters();
            parameters.Add("FachbereichDropdownValues", FachbereichDropdownValues);
            parameters.Add("StartortDropdownValues", StartortDropdownValues);
            parameters.Add("ReisezweckDropdownValues", ReisezweckDropdownValues);
            parameters.Add("FahrdienstauftragToDisplay", fahrdienstauftragToDisplay);
            parameters.Add("FdaForms", FdaForms);
            parameters.Add("FdaOptionTextes", FdaOptionTextes);
            parameters.Add("TenantDb", tenantDb);
            // BackdropClick is false, so the dialog closes only through its close button or its
            // own actions.
            var dialog = dialogService.Show<FahrdienstauftragDialog>(null, parameters, new DialogOptions()
            {
                CloseButton = true,
                MaxWidth = MaxWidth.Large,
                FullWidth = true,
                BackdropClick = false,
                Position = DialogPosition.TopCenter
            });
            var result = await dialog.Result;
            if (!result.Canceled)
            {
                await tenantDb.SaveChangesAsync();
                StateHasChanged();
                Toast.ShowSuccess("Der Fahrdienstauftrag wurde erfolgreich gespeichert.");
            }
            else
            {
                // Detaching the entity on cancel drops any edits the dialog made to it from the
                // context.
                tenantDb.Entry(fahrdienstauftragToDisplay).State = EntityState.Detached;
            }
        }

        /// <summary>
        /// Wraps the single event from CreateICal in a calendar, serializes it to iCalendar text
        /// and sends the UTF-8 bytes to the browser as Termin.ics.
        /// </summary>
        private async Task DownloadIcalForAppointment(Kalender kalender)
        {
            CalendarEvent icsCalendarEvent = kalender.CreateICal();
            var icsCalendar = new Calendar();
            icsCalendar.Events.Add(icsCalendarEvent);
            var serializer = new CalendarSerializer();
            var serializedIcsCalendar = serializer.SerializeToString(icsCalendar);
            var icsBytes = Encoding.UTF8.GetBytes(serializedIcsCalendar);
            await BlazorDownloadFileService.DownloadFile("Termin.ics", icsBytes, "application/octet-stream");
        }

        /// <summary>
        /// Loads a fresh copy by EventId in a new context rather than using the grid's instance,
        /// then delegates the state change. Afterwards it reloads the own list and, for managers,
        /// the open list. The all and co-driver lists are not reloaded here.
        /// </summary>
        private async Task UpdateStateForAppointment(Kalender kalender, ReservationState newState)
        {
            using var tenantDb = GetNewTenantDbContextWithoutTracking();
            var databaseKalender = await tenantDb.Kalenders.FindAsync(kalender.EventId);
            await databaseKalender.UpdateStateForAppointmentForWebRes(newState, tenantDb, DriverLayout.WebResSettings, Identity.Id, Configuration, Identity.TenantId);

            await LoadAllOwnReservations();
            if (Identity.IsWebResManager)
            {
                await LoadAllOpenReservations();
            }

            Toast.ShowSuccess("Der Termin wurde erfolgreich " + GetMessageForNewState(newState));
        }

        /// <summary>
        /// Supplies the word appended to the success toast. Any other state yields an empty string,
        /// leaving the sentence as "Der Termin wurde erfolgreich " with nothing after it.
        /// </summary>
        private string GetMessageForNewState(ReservationState newState)
        {
            switch (newState)
            {
                case ReservationState.Confirmed:
                    return "bestätigt";
                case ReservationState.Rejected:
                    return "abgelehnt";
                case ReservationState.Canceled:
                    return "storniert";
                default:
                    return "";
            }
        }
    }
}
