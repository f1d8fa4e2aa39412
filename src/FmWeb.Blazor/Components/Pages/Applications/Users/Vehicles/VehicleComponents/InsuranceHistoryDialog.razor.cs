/*
 * Renders a dialog that lists earlier versions of one insurance contract in a Syncfusion grid,
 * built in C# with RenderTreeBuilder instead of Razor markup. BuildRenderTree lays out the
 * MudBlazor shell: a title, then grid, item, card, card content, an inner grid and an item. It
 * hands that innermost slot to BuildHistoryGrid, which binds InsuranceHistory as the grid's data
 * and declares the columns, partly through AddColumn. The caller supplies Insurance and
 * InsuranceHistory when it opens the dialog, and the component only reads them.
 */
using MudBlazor;
using System.Collections;
using System.Collections.Generic;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using FmWeb.Blazor.Components.Pages.Applications.Users.Vehicles.VehicleComponents;
using ClientDb;
using Microsoft.EntityFrameworkCore;
using Syncfusion.Blazor.Grids;

namespace FmWeb.Blazor.Components.Pages.Applications.Users.Vehicles.VehicleComponents;

public class InsuranceHistoryDialog : ComponentBase
{
    /// <summary>
    /// Supplied as a cascading value by an enclosing component rather than passed in directly by
    /// the caller.
    /// </summary>
    [CascadingParameter]
    public MudDialogInstance MudDialogInstance { get; set; } = null!;
    [Parameter] public IEnumerable<HisVersicherung> InsuranceHistory { get; set; } = null!;
    /// <summary>
    /// Every render reads Vertrnr from this for the title, so it must be set before the dialog is
    /// shown, or rendering throws a NullReferenceException.
    /// </summary>
    [Parameter] public Versicherung Insurance { get; set; } = null!;
    [Parameter] public Flottenmanager001Context TenantDb { get; set; } = null!;

    /// <summary>
    /// Blazor's diff matches frames by these literal sequence numbers, so each one must stay fixed
    /// across renders. Each nested lambda is its own fragment, and the numbering simply carries on
    /// through them.
    /// </summary>
    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.OpenComponent<MudDialog>(0);
        builder.AddAttribute(1, "DialogContent", (RenderFragment)(content =>
        {
            content.OpenComponent<MudText>(2);
            content.AddComponentParameter(3, "Typo", Typo.h6);
            content.AddAttribute(4, "ChildContent", (RenderFragment)(title =>
                title.AddContent(5, "Historie Vertragsnummer: " + Insurance.Vertrnr)));
            content.CloseComponent();

            content.OpenComponent<MudGrid>(7);
            content.AddAttribute(8, "ChildContent", (RenderFragment)(grid =>
            {
                grid.OpenComponent<MudItem>(9);
                grid.AddComponentParameter(10, "xs", 12);
                grid.AddAttribute(11, "ChildContent", (RenderFragment)(item =>
                {
                    item.OpenComponent<MudCard>(12);
                    item.AddAttribute(13, "ChildContent", (RenderFragment)(card =>
                    {
                        card.OpenComponent<MudCardContent>(14);
                        card.AddAttribute(15, "ChildContent", (RenderFragment)(cardContent =>
                        {
                            cardContent.OpenComponent<MudGrid>(16);
                            cardContent.AddAttribute(17, "ChildContent", (RenderFragment)(innerGrid =>
                            {
                                innerGrid.OpenComponent<MudItem>(18);
                                innerGrid.AddComponentParameter(19, "xs", 12);
                                // The method group becomes a RenderFragment, so BuildHistoryGrid
                                // runs whenever this innermost slot renders.
                                innerGrid.AddAttribute(20, "ChildContent", (RenderFragment)BuildHistoryGrid);
                                innerGrid.CloseComponent();
                            }));
                            cardContent.CloseComponent();
                        }));
                        card.CloseComponent();
                    }));
                    item.CloseComponent();
                }));
                grid.CloseComponent();
            }));
            content.CloseComponent();
        }));
        builder.CloseComponent();
    }

    private void BuildHistoryGrid(RenderTreeBuilder builder)
    {
        builder.OpenComponent<SfGrid<HisVersicherung>>(21);
        builder.AddComponentParameter(22, "ID", "insuranceHistoryGrid");
        // The grid pages, sorts and filters the items of this enumerable itself, and the component
        // runs no query of its own.
        builder.AddComponentParameter(23, "DataSource", InsuranceHistory);
        builder.AddComponentParameter(24, "AllowPaging", true);
        builder.AddComponentParameter(25, "AllowSorting", true);
        builder.AddComponentParameter(26, "AllowFiltering", true);
        builder.AddComponentParameter(27, "ShowColumnChooser", true);
        builder.AddAttribute(28, "ChildContent", (RenderFragment)(gridContent =>
        {
            gridContent.OpenComponent<GridPageSettings>(29);
            // PageCount sets how many page links the pager shows, and PageSizes true adds a
            // page-size drop-down.
            gridContent.AddComponentParameter(30, "PageCount", 10);
            gridContent.AddComponentParameter(31, "PageSizes", true);
            gridContent.CloseComponent();

            gridContent.OpenComponent<GridColumns>(33);
            gridContent.AddAttribute(34, "ChildContent", (RenderFragment)(columns =>
            {
                // This key column is hidden from both the view and the column chooser.
                // IsPrimaryKey still lets the grid identify each row.
                columns.OpenComponent<GridColumn>(35);
                columns.AddComponentParameter(36, "Field", "IdAdressenVersich");
                columns.AddComponentParameter(37, "ShowInColumnChooser", false);
                columns.AddComponentParameter(38, "Visible", false);
                columns.AddComponentParameter(39, "IsPrimaryKey", true);
                columns.CloseComponent();

                // The dotted field path makes the column show the Name of the nested
                // Versicherungsadresse object on each history row.
                AddColumn(columns, 41, "Versicherungsadresse.Name", "Vertrag");

                columns.OpenComponent<GridColumn>(45);
                columns.AddComponentParameter(46, "Field", "AngelegtAm");
                columns.AddComponentParameter(47, "EditType", EditType.DatePickerEdit);
                // "d" is the .NET short date pattern, so the value is shown without a time part.
                columns.AddComponentParameter(48, "Format", "d");
                columns.AddComponentParameter(49, "HeaderText", "Bis");
                columns.CloseComponent();

                // The start values step by four (51, 55 … 79) because each AddColumn call uses
                // three numbers, and 45–49 are taken by the date column above.
                AddColumn(columns, 51, "IdVersicherungsart", "Art1");
                AddColumn(columns, 55, "IdVersicherungsart2", "Art2");
                AddColumn(columns, 59, "IdSf1", "Sf1");
                AddColumn(columns, 63, "IdSf2", "Sf2");
                AddColumn(columns, 67, "IdZahlungsweise", "Zahlungsweise");
                AddColumn(columns, 71, "Sf1Betrag", "Betrag 1");
                AddColumn(columns, 75, "Sf2Betrag", "Betrag 2");
                AddColumn(columns, 79, "SfGesamt", "Gesamt");
            }));
            gridContent.CloseComponent();
        }));
        builder.CloseComponent();
    }

    /// <summary>
    /// Emits one bound column with a header. It uses the numbers sequence, sequence+1 and
    /// sequence+2; for example, 71 gives 71, 72 and 73. Each start value the caller passes must
    /// therefore leave those three free.
    /// </summary>
    private static void AddColumn(RenderTreeBuilder builder, int sequence, string field, string headerText)
    {
        builder.OpenComponent<GridColumn>(sequence);
        builder.AddComponentParameter(sequence + 1, "Field", field);
        builder.AddComponentParameter(sequence + 2, "HeaderText", headerText);
        builder.CloseComponent();
    }
}
