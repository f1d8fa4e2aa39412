/*
 * Renders a page that lists drivers (Fahrer rows) from the tenant database in a MudBlazor table,
 * with text search, sortable columns, paging, and edit and delete buttons on each row.
 * OnInitializedAsync creates one tenant DbContext. It then calls LoadDrivers, which queries the
 * drivers together with their location and stores the result in Fahrers, which the render tree
 * binds as the table's items. The add and edit buttons navigate to the addOrEdit route with a
 * forced full page load. Delete first asks for confirmation in a dialog. It then removes the
 * driver through the same DbContext, saves, shows a toast and reloads the list, so loading and
 * deleting share one context for the component's lifetime.
 */
using ClientDb;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.EntityFrameworkCore;
using MudBlazor;
using FmWeb.Blazor.Components;
using FmWeb.Blazor.Shared;
using FmWeb.Blazor.Shared.Users;
using FmWeb.Blazor.Helpers;

namespace FmWeb.Blazor.Components.Pages.Applications.Users.Drivers;
	

/// <summary>
/// The page answers the route below and is rendered inside UserLayout.
/// </summary>
[Microsoft.AspNetCore.Components.Layout(typeof(FmWeb.Blazor.Shared.Users.UserLayout))]
[Microsoft.AspNetCore.Components.Route("/applications/drivers/overview")]
public class Overview : UserIdentityComponentBase
{
	/// <summary>
	/// Holds the drivers the table binds to. It is null until the first LoadDrivers finishes, and
	/// Blazor can render before then because OnInitializedAsync awaits. Every reload replaces the
	/// whole array.
	/// </summary>
	public Fahrer[] Fahrers { get; set; }

    [Inject]
    private ISnackbar toast { get; set; }

    [Inject] 
    private IDialogService DialogService { get; set; }

	/// <summary>
	/// Created once in OnInitializedAsync and then used by both LoadDrivers and DeleteDriver, so it
	/// must be set before either of them runs.
	/// </summary>
	private ClientDb.Flottenmanager001Context _tenantDb { get; set; }

	/// <summary>
	/// Starts empty. An empty search string is contained in any non-null string, so at first every
	/// driver with at least one non-null Vorname, Name or Personalnr passes the filter. A driver
	/// whose three fields are all null is hidden even when the search box is empty.
	/// </summary>
	private string searchString = "";

    /// <summary>
    /// The integer sequence numbers mark fixed frame positions for Blazor's render-tree diff. They
    /// must stay literal constants, so give any new element its own new number rather than reusing
    /// one or computing it.
    /// </summary>
    protected override void BuildRenderTree(RenderTreeBuilder __builder)
    {
        __builder.OpenComponent<MudGrid>(0);
        __builder.AddAttribute(1, "ChildContent", (RenderFragment)(gridBuilder =>
        {
            gridBuilder.OpenComponent<MudItem>(2);
            gridBuilder.AddComponentParameter(3, "xs", 12);
            gridBuilder.AddAttribute(4, "ChildContent", (RenderFragment)(itemBuilder =>
            {
                itemBuilder.OpenComponent<MudIconButton>(5);
                itemBuilder.AddComponentParameter(6, "Icon", Icons.Material.Filled.Add);
                // Id 0 in the route opens the form for a new driver. Passing true forces a full
                // page load instead of client-side navigation.
                itemBuilder.AddComponentParameter(7, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, () => NavigationManager.NavigateTo("/applications/drivers/addOrEdit/0", true)));
                itemBuilder.AddComponentParameter(8, "Variant", Variant.Filled);
                itemBuilder.AddComponentParameter(9, "Color", Color.Success);
                itemBuilder.AddComponentParameter(10, "Size", Size.Medium);
                itemBuilder.CloseComponent();
            }));
            gridBuilder.CloseComponent();

            gridBuilder.OpenComponent<MudItem>(12);
            gridBuilder.AddComponentParameter(13, "xs", 12);
            gridBuilder.AddAttribute(14, "ChildContent", (RenderFragment)(itemBuilder =>
            {
                itemBuilder.OpenComponent<MudTable<Fahrer>>(15);
                itemBuilder.AddComponentParameter(16, "Breakpoint", Breakpoint.Md);
                // Fahrers is read on every render, so the new array from a reload reaches the
                // table the next time the component renders.
                itemBuilder.AddComponentParameter(17, "Items", Fahrers);
                itemBuilder.AddComponentParameter(18, "Dense", true);
                itemBuilder.AddComponentParameter(19, "Bordered", true);
                itemBuilder.AddComponentParameter(20, "Striped", true);
                // The filter matches case-insensitively on Vorname, Name or Personalnr. The
                // comparison with true turns a null result from a null field into false, so a
                // missing value never matches. For example, "sch" matches a driver whose Name is
                // "Schmidt" even if Vorname is null.
                itemBuilder.AddComponentParameter(21, "Filter", new Func<Fahrer, bool>(x => x.Vorname?.Contains(searchString, StringComparison.OrdinalIgnoreCase) == true || x.Name?.Contains(searchString, StringComparison.OrdinalIgnoreCase) == true || x.Personalnr?.Contains(searchString, StringComparison.OrdinalIgnoreCase) == true));
                itemBuilder.AddComponentParameter(22, "ToolBarContent", (RenderFragment)(toolBarBuilder =>
                {
                    toolBarBuilder.OpenComponent<MudText>(23);
                    toolBarBuilder.AddComponentParameter(24, "Typo", Typo.h5);
                    toolBarBuilder.AddComponentParameter(25, "Color", Color.Primary);
                    toolBarBuilder.AddComponentParameter(26, "Class", "mb-4");
                    toolBarBuilder.AddAttribute(27, "ChildContent", (RenderFragment)(textBuilder => textBuilder.AddContent(28, "Fahrer")));
                    toolBarBuilder.CloseComponent();

                    toolBarBuilder.OpenComponent<MudSpacer>(30);
                    toolBarBuilder.CloseComponent();

                    toolBarBuilder.OpenComponent<MudTextField<string>>(32);
                    toolBarBuilder.AddComponentParameter(33, "Label", "Suche");
                    toolBarBuilder.AddComponentParameter(34, "Adornment", Adornment.Start);
                    toolBarBuilder.AddComponentParameter(35, "AdornmentIcon", Icons.Material.Filled.Search);
                    toolBarBuilder.AddComponentParameter(36, "Size", Size.Medium);
                    toolBarBuilder.AddComponentParameter(37, "Class", "mt-0");
                    toolBarBuilder.AddComponentParameter(38, "Value", searchString);
                    // The callback is created with this component as its receiver, so setting
                    // searchString triggers a re-render. The table then applies the filter again
                    // with the new text.
                    toolBarBuilder.AddComponentParameter(39, "ValueChanged", EventCallback.Factory.Create<string>(this, (string value) => { searchString = value; }));
                    toolBarBuilder.CloseComponent();
                }));
                itemBuilder.AddComponentParameter(40, "HeaderContent", (RenderFragment)(headerBuilder =>
                {
                    headerBuilder.OpenComponent<MudTh>(41);
                    headerBuilder.AddAttribute(42, "ChildContent", (RenderFragment)(thBuilder =>
                    {
                        thBuilder.OpenComponent<MudTableSortLabel<Fahrer>>(43);
                        // This is the only column with an InitialDirection, so the table starts
                        // sorted ascending by Name. All other columns sort only when their label
                        // is clicked.
                        thBuilder.AddComponentParameter(44, "InitialDirection", SortDirection.Ascending);
                        thBuilder.AddComponentParameter(45, "SortBy", new Func<Fahrer, object>(x => x.Name));
                        thBuilder.AddComponentParameter(46, "ChildContent", (RenderFragment)(labelBuilder => labelBuilder.AddContent(47, "Nachname")));
                        thBuilder.CloseComponent();
                    }));
                    headerBuilder.CloseComponent();

                    headerBuilder.OpenComponent<MudTh>(49);
                    headerBuilder.AddAttribute(50, "ChildContent", (RenderFragment)(thBuilder =>
                    {
                        thBuilder.OpenComponent<MudTableSortLabel<Fahrer>>(51);
                        thBuilder.AddComponentParameter(52, "SortBy", new Func<Fahrer, object>(x => x.Vorname));
                        thBuilder.AddComponentParameter(53, "ChildContent", (RenderFragment)(labelBuilder => labelBuilder.AddContent(54, "Vorname")));
                        thBuilder.CloseComponent();
                    }));
                    headerBuilder.CloseComponent();

                    headerBuilder.OpenComponent<MudTh>(56);
                    headerBuilder.AddAttribute(57, "ChildContent", (RenderFragment)(thBuilder =>
                    {
                        thBuilder.OpenComponent<MudTableSortLabel<Fahrer>>(58);
                        thBuilder.AddComponentParameter(59, "SortBy", new Func<Fahrer, object>(x => x.Personalnr));
                        thBuilder.AddComponentParameter(60, "ChildContent", (RenderFragment)(labelBuilder => labelBuilder.AddContent(61, "Personalnummer")));
                        thBuilder.CloseComponent();
                    }));
                    headerBuilder.CloseComponent();

                    headerBuilder.OpenComponent<MudTh>(63);
                    headerBuilder.AddAttribute(64, "ChildContent", (RenderFragment)(thBuilder =>
                    {
                        thBuilder.OpenComponent<MudTableSortLabel<Fahrer>>(65);
                        thBuilder.AddComponentParameter(66, "SortBy", new Func<Fahrer, object>(x => x.ZuletztVorgelegtAm));
                        thBuilder.AddComponentParameter(67, "ChildContent", (RenderFragment)(labelBuilder => labelBuilder.AddContent(68, "Letzte FSP")));
                        thBuilder.CloseComponent();
                    }));
                    headerBuilder.CloseComponent();

                    headerBuilder.OpenComponent<MudTh>(70);
                    headerBuilder.AddAttribute(71, "ChildContent", (RenderFragment)(thBuilder =>
                    {
                        thBuilder.OpenComponent<MudTableSortLabel<Fahrer>>(72);
                        thBuilder.AddComponentParameter(73, "SortBy", new Func<Fahrer, object>(x => x.NaechsteFpruefung));
                        thBuilder.AddComponentParameter(74, "ChildContent", (RenderFragment)(labelBuilder => labelBuilder.AddContent(75, "Nächste FSP")));
                        thBuilder.CloseComponent();
                    }));
                    headerBuilder.CloseComponent();

                    headerBuilder.OpenComponent<MudTh>(77);
                    headerBuilder.AddAttribute(78, "ChildContent", (RenderFragment)(thBuilder =>
                    {
                        thBuilder.OpenComponent<MudTableSortLabel<Fahrer>>(79);
                        thBuilder.AddComponentParameter(80, "SortBy", new Func<Fahrer, object>(x => x.Kuerzel));
                        thBuilder.AddComponentParameter(81, "ChildContent", (RenderFragment)(labelBuilder => labelBuilder.AddContent(82, "Kürzel")));
                        thBuilder.CloseComponent();
                    }));
                    headerBuilder.CloseComponent();

                    headerBuilder.OpenComponent<MudTh>(84);
                    headerBuilder.AddAttribute(85, "ChildContent", (RenderFragment)(thBuilder =>
                    {
                        thBuilder.OpenComponent<MudTableSortLabel<Fahrer>>(86);
                        thBuilder.AddComponentParameter(87, "SortBy", new Func<Fahrer, object>(x => x.Abteilung));
                        thBuilder.AddComponentParameter(88, "ChildContent", (RenderFragment)(labelBuilder => labelBuilder.AddContent(89, "Abteilung")));
                        thBuilder.CloseComponent();
                    }));
                    headerBuilder.CloseComponent();

                    headerBuilder.OpenComponent<MudTh>(91);
                    headerBuilder.AddAttribute(92, "ChildContent", (RenderFragment)(thBuilder =>
                    {
                        thBuilder.OpenComponent<MudTableSortLabel<Fahrer>>(93);
                        thBuilder.AddComponentParameter(94, "SortBy", new Func<Fahrer, object>(x => x.FleetId));
                        thBuilder.AddComponentParameter(95, "ChildContent", (RenderFragment)(labelBuilder => labelBuilder.AddContent(96, "FleetId")));
                        thBuilder.CloseComponent();
                    }));
                    headerBuilder.CloseComponent();

                    headerBuilder.OpenComponent<MudTh>(98);
                    headerBuilder.AddAttribute(99, "ChildContent", (RenderFragment)(thBuilder =>
                    {
                        thBuilder.OpenComponent<MudTableSortLabel<Fahrer>>(100);
                        // Drivers without a Standort sort by a null key. The Include in
                        // LoadDrivers is what fills Standort for the others.
                        thBuilder.AddComponentParameter(101, "SortBy", new Func<Fahrer, object>(x => x.Standort?.Bezeichnung));
                        thBuilder.AddComponentParameter(102, "ChildContent", (RenderFragment)(labelBuilder => labelBuilder.AddContent(103, "Standort")));
                        thBuilder.CloseComponent();
                    }));
                    headerBuilder.CloseComponent();

                    headerBuilder.OpenComponent<MudTh>(105);
                    // The actions column has a plain text header and no sort label.
                    headerBuilder.AddAttribute(106, "ChildContent", (RenderFragment)(thBuilder => thBuilder.AddContent(107, "Aktionen")));
                    headerBuilder.CloseComponent();
                }));
                // The row template runs once for each driver that passes the filter on the current
                // page, and context is that row's Fahrer. The lambdas below capture context, so
                // each button acts on its own row.
                itemBuilder.AddComponentParameter(108, "RowTemplate", (RenderFragment<Fahrer>)(context => rowBuilder =>
                {
                    rowBuilder.OpenComponent<MudTd>(109);
                    rowBuilder.AddComponentParameter(110, "DataLabel", "Nachname");
                    rowBuilder.AddAttribute(111, "ChildContent", (RenderFragment)(tdBuilder => tdBuilder.AddContent(112, context.Name)));
                    rowBuilder.CloseComponent();

                    rowBuilder.OpenComponent<MudTd>(114);
                    rowBuilder.AddComponentParameter(115, "DataLabel", "Vorname");
                    rowBuilder.AddAttribute(116, "ChildContent", (RenderFragment)(tdBuilder => tdBuilder.AddContent(117, context.Vorname)));
                    rowBuilder.CloseComponent();

                    rowBuilder.OpenComponent<MudTd>(119);
                    rowBuilder.AddComponentParameter(120, "DataLabel", "Personalnummer");
                    rowBuilder.AddAttribute(121, "ChildContent", (RenderFragment)(tdBuilder => tdBuilder.AddContent(122, context.Personalnr)));
                    rowBuilder.CloseComponent();

                    rowBuilder.OpenComponent<MudTd>(124);
                    rowBuilder.AddComponentParameter(125, "DataLabel", "Letzte FSP");
                    // The cast to object selects the AddContent overload that renders the value as
                    // text. A null value renders nothing.
                    rowBuilder.AddAttribute(126, "ChildContent", (RenderFragment)(tdBuilder => tdBuilder.AddContent(127, (object)context.ZuletztVorgelegtAm)));
                    rowBuilder.CloseComponent();

                    rowBuilder.OpenComponent<MudTd>(129);
                    rowBuilder.AddComponentParameter(130, "DataLabel", "Nächste FSP");
                    // This uses the same object-cast rendering as the previous date column.
                    rowBuilder.AddAttribute(131, "ChildContent", (RenderFragment)(tdBuilder => tdBuilder.AddContent(132, (object)context.NaechsteFpruefung)));
                    rowBuilder.CloseComponent();

                    rowBuilder.OpenComponent<MudTd>(134);
                    rowBuilder.AddComponentParameter(135, "DataLabel", "Kürzel");
                    rowBuilder.AddAttribute(136, "ChildContent", (RenderFragment)(tdBuilder => tdBuilder.AddContent(137, context.Kuerzel)));
                    rowBuilder.CloseComponent();

                    rowBuilder.OpenComponent<MudTd>(139);
                    rowBuilder.AddComponentParameter(140, "DataLabel", "Abteilung");
                    rowBuilder.AddAttribute(141, "ChildContent", (RenderFragment)(tdBuilder => tdBuilder.AddContent(142, context.Abteilung)));
                    rowBuilder.CloseComponent();

                    rowBuilder.OpenComponent<MudTd>(144);
                    rowBuilder.AddComponentParameter(145, "DataLabel", "FleetID");
                    rowBuilder.AddAttribute(146, "ChildContent", (RenderFragment)(tdBuilder => tdBuilder.AddContent(147, context.FleetId)));
                    rowBuilder.CloseComponent();

                    rowBuilder.OpenComponent<MudTd>(149);
                    rowBuilder.AddComponentParameter(150, "DataLabel", "Standort");
                    // An empty cell shows when the driver has no location.
                    rowBuilder.AddAttribute(151, "ChildContent", (RenderFragment)(tdBuilder => tdBuilder.AddContent(152, context.Standort?.Bezeichnung)));
                    rowBuilder.CloseComponent();

                    rowBuilder.OpenComponent<MudTd>(154);
                    rowBuilder.AddComponentParameter(155, "DataLabel", "Aktionen");
                    rowBuilder.AddAttribute(156, "ChildContent", (RenderFragment)(tdBuilder =>
                    {
                        tdBuilder.OpenComponent<MudIconButton>(157);
                        tdBuilder.AddComponentParameter(158, "Icon", Icons.Material.Filled.Edit);
                        // Opens the form for this row's Id with a forced full page load. The edit
                        // page loads its own data, so nothing is passed along except the Id.
                        tdBuilder.AddComponentParameter(159, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, () => NavigationManager.NavigateTo($"/applications/drivers/addOrEdit/{context.Id}", true)));
                        tdBuilder.AddComponentParameter(160, "Variant", Variant.Outlined);
                        tdBuilder.AddComponentParameter(161, "Color", Color.Primary);
                        tdBuilder.AddComponentParameter(162, "Size", Size.Medium);
                        tdBuilder.CloseComponent();

                        tdBuilder.OpenComponent<MudIconButton>(164);
                        tdBuilder.AddComponentParameter(165, "Icon", Icons.Material.Filled.Delete);
                        // The EventCallback awaits the task from DeleteDriver. It re-renders after
                        // the dialog and the reload complete, so the table shows the shortened
                        // list.
                        tdBuilder.AddComponentParameter(166, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, () => DeleteDriver(context)));
                        tdBuilder.AddComponentParameter(167, "Variant", Variant.Outlined);
                        tdBuilder.AddComponentParameter(168, "Color", Color.Error);
                        tdBuilder.AddComponentParameter(169, "Size", Size.Medium);
                        tdBuilder.CloseComponent();
                    }));
                    rowBuilder.CloseComponent();
                }));
                itemBuilder.AddComponentParameter(170, "PagerContent", (RenderFragment)(pagerBuilder =>
                {
                    // The pager uses its default settings and pages the rows that remain after
                    // filtering.
                    pagerBuilder.OpenComponent<MudTablePager>(171);
                    pagerBuilder.CloseComponent();
                }));
                itemBuilder.CloseComponent();
            }));
            gridBuilder.CloseComponent();
        }));
        __builder.CloseComponent();
    }

/// <summary>
/// Base initialization runs first, and only then is the tenant context created and the driver list
/// loaded, in that order.
/// </summary>
protected override async Task OnInitializedAsync()
	{
		await base.OnInitializedAsync();
		
		// The resulting context stays in _tenantDb and is reused by later loads and deletes
		// instead of being created per call.
		_tenantDb = GetNewTenantDbContext("Overview");

		await LoadDrivers();
	}

	/// <summary>
	/// Builds the driver query, narrows it if the settings require that, and then runs it in one
	/// database round trip.
	/// </summary>
	private async Task LoadDrivers()
	{
		// Include loads each driver's Standort in the same query, so the location column and its
		// sort have the data they need.
		var driversQuery = _tenantDb.Fahrers.Include(x => x.Standort).AsQueryable();

		// When this setting is on, the list is limited to drivers whose location is among those
		// allowed for the current user. When it is off, every driver is listed, including drivers
		// with no location.
		if (FmSettings.ShowOnlyAllowedDataToUser)
		{
			var allowedLocationIds = await UserHelper.GetAllAllowedLocationIdsForUser(FpSystemContext, Identity.TenantId, Identity.Id);

			// Drivers without IdStandort are dropped entirely while the restriction is on. For
			// example, if the allowed IDs are 3 and 7, a driver at location 7 is kept, while
			// drivers at location 5 or with no location are removed.
			driversQuery = driversQuery.Where(x => x.IdStandort.HasValue && allowedLocationIds.Contains(x.IdStandort.Value));
		}

		// ToArrayAsync runs the query. Assigning the result replaces the array the table binds to.
		Fahrers = await driversQuery.ToArrayAsync();
	}

	/// <summary>
	/// Asks for confirmation, and only if it is confirmed deletes the driver, saves, shows a
	/// success toast and reloads the list. A cancelled dialog or any other answer changes nothing.
	/// </summary>
	public async Task DeleteDriver(ClientDb.Fahrer toDelete)
	{
		var parameters = new DialogParameters();
		// The prompt names the driver by the DisplayName of the row entity that was clicked.
		parameters.Add("ContentText", $"Soll der Fahrer '{toDelete.DisplayName}' wirklich gelöscht werden?");
		parameters.Add("ButtonText", "Ja");
		parameters.Add("Color", Color.Error);

		// Shows ReusableDialog with the title "Bestätigung" and the parameters above, and then
		// waits until the user closes it.
		var dialog = DialogService.Show<ReusableDialog>("Bestätigung", parameters);
		var result = await dialog.Result;

		// Only a result that was not cancelled and whose Data is true leads to the delete.
		if (!result.Canceled)
		{
			if ((bool)result.Data)
			{
				// Looks the driver up again by Id in the same context, so Remove works on the
				// entity this context tracks. FirstAsync throws InvalidOperationException if no
				// row with that Id exists.
				toDelete = await _tenantDb.Fahrers.FirstAsync(x => x.Id == toDelete.Id);
				_tenantDb.Fahrers.Remove(toDelete);
				// SaveChangesAsync sends the delete to the database. The toast is added only after
				// it returns, so it appears only when the save went through.
				await _tenantDb.SaveChangesAsync();
				toast.Add("Der Fahrer wurde erfolgreich gelöscht", Severity.Success);
				// Reloads the list so Fahrers no longer contains the deleted driver. The re-render
				// after the click callback then shows the updated table.
				await LoadDrivers();
			}
		}

	}
}
