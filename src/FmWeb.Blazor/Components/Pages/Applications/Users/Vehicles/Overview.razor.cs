/*
 * Shows a tenant's vehicles in a MudBlazor table whose render tree is built in code instead of
 * markup. On initialization it loads vehicles from a new tenant database context. When
 * FmSettings.ShowOnlyAllowedDataToUser is set, the query keeps only vehicles at locations the user
 * may access. While the checkbox is set it also keeps only active vehicles. Typing in the toolbar
 * search field filters the loaded rows in memory by Knummer, and toggling the checkbox queries the
 * database again. Each row's edit button opens the add-or-edit page.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using ClientDb;
using FmWeb.Blazor.Helpers;
using FmWeb.Blazor.Shared.Users;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.EntityFrameworkCore;
using MudBlazor;

namespace FmWeb.Blazor.Components.Pages.Applications.Users.Vehicles;

[Layout(typeof(UserLayout))]
[Route("/applications/vehicles/overview")]
public class Overview : UserIdentityComponentBase
{
    [Inject] private IDialogService DialogService { get; set; }

    /// <summary>
    /// Starts empty, and Contains with an empty string is true, so the table first shows every
    /// loaded row.
    /// </summary>
    private string searchString = "";
    public List<ClientDb.Kfz> Vehicles { get; set; }
    /// <summary>
    /// Starts true to match the checkbox's initial Value. It is applied to the loaded list in
    /// memory, not in the database query.
    /// </summary>
    private bool showOnlyActive = true;

    protected override async Task OnInitializedAsync()
    {
        Flottenmanager001Context tenantDb = GetNewTenantDbContext(nameof(Overview));
        await base.OnInitializedAsync();
        await LoadData(tenantDb);
    }

    private async Task LoadData(Flottenmanager001Context tenantDb)
    {        
        // The query runs only at ToListAsync, so the location filter below is added before
        // anything is sent to the database.
        IQueryable<ClientDb.Kfz> query = tenantDb.Kfzs
                .AsQueryable();
        // Wenn die Nutzer nur entsprechend seiner Berechtigungen Daten sehen dürfen dann nur die zurückgeben
        if (FmSettings.ShowOnlyAllowedDataToUser)
        {
            // The allowed IDs are fetched first, so EF Core can translate Contains on this local
            // collection into an IN list. Vehicles whose Fuhrpark has no IdStandort are then
            // always excluded.
            IEnumerable<int> allowedLocationIds = await UserHelper.GetAllAllowedLocationIdsForUser(FpSystemContext, Identity.TenantId, Identity.Id);
            query = query.Where(x => x.Fuhrpark.IdStandort.HasValue && allowedLocationIds.Contains(x.Fuhrpark.IdStandort.Value));
        }        
        // The projection builds new Kfz objects holding only the listed values, with Knummer taken
        // from Fuhrpark. Any property read later, such as Active, is computed from these objects,
        // so whatever it depends on must be copied here.
        var allVehicles = await query
            .Include(x => x.Fuhrpark)
            .Include(x => x.Marken)
            .Include(x => x.Modelle)
            .Select(x => new ClientDb.Kfz
            {
                Pkwnr = x.Pkwnr,
                Knummer = x.Fuhrpark.Knummer,
                Modelle = x.Modelle,
                Marken = x.Marken,
                Fuhrpark = x.Fuhrpark,
                FeinstaubPlakette = x.FeinstaubPlakette
            })
            .ToListAsync();
        // The unfiltered list is not kept, so unchecking the box needs a new query rather than
        // reusing earlier results.
        Vehicles = showOnlyActive
          ? allVehicles.Where(x => x.Active).ToList()
          : allVehicles;
    }

    /// <summary>
    /// The flag is set before the reload because LoadData reads it. Each toggle opens a fresh
    /// context.
    /// </summary>
    private async Task UpdateFilter(bool value)
    {
        showOnlyActive = value;
        await LoadData(GetNewTenantDbContext(nameof(Overview)));
    }

    private void EditVehicle(ClientDb.Kfz vehicle)
    {
        // forceLoad true makes the browser do a full page load of the edit route for this Pkwnr,
        // rather than navigating client-side.
        NavigationManager.NavigateTo($"/applications/vehicles/addOrEdit/{vehicle.Pkwnr}", true);
    }

    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        // Sequence numbers are fixed literals so the diff can match frames between renders. Within
        // one builder each must be distinct, which is why the ranges jump (38, 78, 123) to leave
        // room for the nested fragments.
        builder.OpenComponent<MudGrid>(0);
        builder.AddAttribute(1, "ChildContent", (RenderFragment)(gridBuilder =>
        {
            gridBuilder.OpenComponent<MudItem>(2);
            gridBuilder.AddAttribute(3, "xs", 12);
            gridBuilder.AddAttribute(4, "ChildContent", (RenderFragment)RenderTable);
            gridBuilder.CloseComponent();
        }));
        builder.CloseComponent();
    }

    private void RenderTable(RenderTreeBuilder builder)
    {
        builder.OpenComponent<MudTable<ClientDb.Kfz>>(5);
        builder.AddAttribute(6, "Breakpoint", Breakpoint.Md);
        builder.AddAttribute(7, "Items", Vehicles);
        builder.AddAttribute(8, "Hover", true);
        builder.AddAttribute(9, "Dense", true);
        builder.AddAttribute(10, "Striped", true);
        // MudTable runs this for each item, doing a case-insensitive substring match on Knummer
        // against the current searchString.
        builder.AddAttribute(11, "Filter", new Func<ClientDb.Kfz, bool>(x => x.Knummer.Contains(searchString, StringComparison.OrdinalIgnoreCase)));
        builder.AddAttribute(12, "ToolBarContent", (RenderFragment)RenderToolBar);
        builder.AddAttribute(38, "HeaderContent", (RenderFragment)RenderHeader);
        // Each row gets a fragment that captures that row's vehicle and delegates to RenderRow.
        builder.AddAttribute(78, "RowTemplate", (RenderFragment<ClientDb.Kfz>)(vehicle => rowBuilder => RenderRow(rowBuilder, vehicle)));
        builder.AddAttribute(123, "PagerContent", (RenderFragment)(pagerBuilder =>
        {
            pagerBuilder.OpenComponent<MudTablePager>(124);
            pagerBuilder.CloseComponent();
        }));
        builder.CloseComponent();
    }

    private void RenderToolBar(RenderTreeBuilder builder)
    {
        builder.OpenComponent<MudText>(13);
        builder.AddAttribute(14, "Typo", Typo.h5);
        builder.AddAttribute(15, "Color", Color.Primary);
        builder.AddAttribute(16, "Class", "mb-4");
        builder.AddAttribute(17, "ChildContent", (RenderFragment)(textBuilder => textBuilder.AddContent(18, "Fahrzeuge")));
        builder.CloseComponent();
        builder.AddMarkupContent(19, "<br>");
        builder.OpenComponent<MudSpacer>(20);
        builder.CloseComponent();

        builder.OpenComponent<MudTextField<string>>(22);
        builder.AddAttribute(23, "Placeholder", "Suche");
        builder.AddAttribute(24, "Adornment", Adornment.Start);
        builder.AddAttribute(25, "AdornmentIcon", Icons.Material.Filled.Search);
        builder.AddAttribute(26, "IconSize", Size.Medium);
        builder.AddAttribute(27, "Class", "mt-0");
        builder.AddAttribute(28, "Value", searchString);
        // Creating the callback with this as receiver re-renders the component after the
        // assignment, so the table filter sees the new text.
        builder.AddAttribute(29, "ValueChanged", EventCallback.Factory.Create<string>(this, (string value) => searchString = value));
        builder.CloseComponent();
        builder.AddMarkupContent(30, "<br>");

        builder.OpenComponent<MudCheckBox<bool>>(31);
        builder.AddAttribute(32, "Label", "Nur aktive anzeigen");
        // UpdateFilter is async, and the component re-renders when its task completes, after the
        // reload.
        builder.AddAttribute(33, "ValueChanged", EventCallback.Factory.Create<bool>(this, UpdateFilter));
        builder.AddAttribute(34, "LabelPosition", LabelPosition.End);
        builder.AddAttribute(35, "Class", "mt-0");
        builder.AddAttribute(36, "Value", showOnlyActive);
        builder.CloseComponent();
    }

    private void RenderHeader(RenderTreeBuilder builder)
    {
        // Only the Knummer column passes an initial direction, so the table starts sorted
        // ascending by Knummer. The other columns sort only when clicked.
        AddSortableHeader(builder, 39, "Kennzeichen", x => x.Knummer, SortDirection.Ascending);
        AddSortableHeader(builder, 47, "E-Fahrzeug?", x => x.FeinstaubPlakette);
        AddSortableHeader(builder, 54, "Marke", x => x.Marken?.Bezeichnung);
        AddSortableHeader(builder, 61, "Modell", x => x.Modelle?.Bezeichnung);
        AddSortableHeader(builder, 68, "Aktiv?", x => x.Active);

        builder.OpenComponent<MudTh>(75);
        builder.AddAttribute(76, "ChildContent", (RenderFragment)(headerBuilder => headerBuilder.AddContent(77, "Aktionen")));
        builder.CloseComponent();
    }

    /// <summary>
    /// OpenRegion gives each call its own sequence space, so the inner numbers 0 to 6 can repeat
    /// across calls. The outer sequence passed in must still differ per call.
    /// </summary>
    private static void AddSortableHeader(RenderTreeBuilder builder, int sequence, string title, Func<ClientDb.Kfz, object> sortBy, SortDirection? initialDirection = null)
    {
        builder.OpenRegion(sequence);
        builder.OpenComponent<MudTh>(0);
        builder.AddAttribute(1, "ChildContent", (RenderFragment)(headerBuilder =>
        {
            headerBuilder.OpenComponent<MudTableSortLabel<ClientDb.Kfz>>(2);
            if (initialDirection.HasValue)
            {
                headerBuilder.AddAttribute(3, "InitialDirection", initialDirection.Value);
            }
            headerBuilder.AddAttribute(4, "SortBy", sortBy);
            headerBuilder.AddAttribute(5, "ChildContent", (RenderFragment)(labelBuilder => labelBuilder.AddContent(6, title)));
            headerBuilder.CloseComponent();
        }));
        builder.CloseComponent();
        builder.CloseRegion();
    }

    private void RenderRow(RenderTreeBuilder builder, ClientDb.Kfz vehicle)
    {
        AddCell(builder, 79, "Kennzeichen", cellBuilder => cellBuilder.AddContent(0, vehicle.Knummer));
        // The check icon appears only when FeinstaubPlakette equals 7. A null vehicle or any other
        // value gives false and shows the cancel icon, while the header sorts by the raw value.
        AddCell(builder, 84, "FeinstaubPlakette", cellBuilder => AddYesNoIcon(cellBuilder, vehicle?.FeinstaubPlakette == 7));
        AddCell(builder, 94, "Marke", cellBuilder => cellBuilder.AddContent(0, vehicle.Marken?.Bezeichnung));
        AddCell(builder, 99, "Modell", cellBuilder => cellBuilder.AddContent(0, vehicle.Modelle?.Bezeichnung));
        AddCell(builder, 104, "Aktiv?", cellBuilder => AddYesNoIcon(cellBuilder, vehicle.Active));
        AddCell(builder, 114, "Aktionen", cellBuilder =>
        {
            cellBuilder.OpenComponent<MudIconButton>(0);
            cellBuilder.AddAttribute(1, "Icon", Icons.Material.Filled.Edit);
            // The lambda captures this row's vehicle, so each button edits its own Pkwnr.
            cellBuilder.AddAttribute(2, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, () => EditVehicle(vehicle)));
            cellBuilder.AddAttribute(3, "Variant", Variant.Outlined);
            cellBuilder.AddAttribute(4, "Color", Color.Primary);
            cellBuilder.AddAttribute(5, "Size", Size.Medium);
            cellBuilder.CloseComponent();
        });
    }

    /// <summary>
    /// Like AddSortableHeader, this wraps the cell in a region so callers can reuse sequence 0
    /// inside content. DataLabel is the label MudTable shows beside the cell when rows stack below
    /// the Md breakpoint.
    /// </summary>
    private static void AddCell(RenderTreeBuilder builder, int sequence, string dataLabel, RenderFragment content)
    {
        builder.OpenRegion(sequence);
        builder.OpenComponent<MudTd>(0);
        builder.AddAttribute(1, "DataLabel", dataLabel);
        builder.AddAttribute(2, "ChildContent", content);
        builder.CloseComponent();
        builder.CloseRegion();
    }

    /// <summary>
    /// Check with the title "Ja" for true, cancel with "Nein" for false. The cell holds only the
    /// icon and no text.
    /// </summary>
    private static void AddYesNoIcon(RenderTreeBuilder builder, bool value)
    {
        builder.OpenComponent<MudIcon>(0);
        builder.AddAttribute(1, "Icon", value ? Icons.Material.Filled.Check : Icons.Material.Filled.Cancel);
        builder.AddAttribute(2, "Title", value ? "Ja" : "Nein");
        builder.CloseComponent();
    }
}
