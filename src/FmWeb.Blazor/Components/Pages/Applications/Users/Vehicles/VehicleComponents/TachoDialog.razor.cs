/*
 * Renders a form dialog for the vehicle passed in Fuhrpark, built with RenderTreeBuilder. The form
 * has a title showing the vehicle's Knummer, four Syncfusion inputs in a responsive MudGrid and a
 * row of two buttons. AddInputItem wraps each input in a grid cell, while AddTextBox and AddButton
 * emit the single controls. The buttons call CancelTachoExchange and SaveTachoExchange, which
 * close the cascaded MudDialogInstance.
 */
using MudBlazor;
using ClientDb;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using Syncfusion.Blazor.Calendars;
using Syncfusion.Blazor.Inputs;

namespace FmWeb.Blazor.Components.Pages.Applications.Users.Vehicles.VehicleComponents;

public class TachoDialog : ComponentBase
{
    [CascadingParameter]
    public MudDialogInstance MudDialogInstance { get; set; } = null!;
    /// <summary>
    /// Knummer is read for the title on every render, so this must be set before the dialog is
    /// shown.
    /// </summary>
    [Parameter] public Fuhrpark Fuhrpark { get; set; } = null!;
    [Parameter] public Flottenmanager001Context TenantDb { get; set; } = null!;

    /// <summary>
    /// Closes the cascaded dialog instance with a cancel result. It is wired to the first button.
    /// </summary>
    public async Task CancelTachoExchange()
    {
        MudDialogInstance.Close(DialogResult.Cancel());
    }

    public async Task SaveTachoExchange()
    {
        MudDialogInstance.Close(DialogResult.Cancel());
    }

    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.OpenComponent<MudDialog>(0);
        builder.AddAttribute(1, "DialogContent", (RenderFragment)(content =>
        {
            content.OpenComponent<MudText>(2);
            content.AddComponentParameter(3, "Typo", Typo.h5);
            content.AddComponentParameter(4, "Color", Color.Primary);
            content.AddComponentParameter(5, "Class", "mb-4");
            content.AddAttribute(6, "ChildContent", (RenderFragment)(title =>
            {
                // AddMarkupContent inserts this text as raw markup, while AddContent below encodes
                // Knummer. The trailing space keeps the two parts of the title apart.
                title.AddMarkupContent(7, "Tachowechsel erfassen ");
                title.AddContent(8, Fuhrpark.Knummer);
            }));
            content.CloseComponent();

            content.OpenComponent<MudGrid>(10);
            content.AddAttribute(11, "ChildContent", (RenderFragment)(grid =>
            {
                // AddInputItem uses the four numbers from its start (12–15), and the input
                // fragment starts at start+4 (16). The next item therefore begins eight later, at
                // 20.
                AddInputItem(grid, 12, input => AddTextBox(input, 16, "Wechsel bei"));
                AddInputItem(grid, 20, input => AddTextBox(input, 24, "Hinweis"));
                AddInputItem(grid, 28, input =>
                {
                    // The nullable DateTime type lets the picker hold no date.
                    input.OpenComponent<SfDatePicker<DateTime?>>(32);
                    input.AddComponentParameter(33, "Placeholder", "Wechsel am");
                    input.AddComponentParameter(34, "FloatLabelType", FloatLabelType.Auto);
                    input.CloseComponent();
                });
                AddInputItem(grid, 36, input => AddTextBox(input, 40, "Tachnonummer"));

                grid.OpenComponent<MudItem>(44);
                grid.AddComponentParameter(45, "xs", 12);
                grid.AddAttribute(46, "ChildContent", (RenderFragment)(item =>
                {
                    item.OpenComponent<MudElement>(47);
                    // The flex row with justify-space-between pushes the two buttons to opposite
                    // ends of the row.
                    item.AddComponentParameter(48, "Class", "d-flex flex-row justify-space-between py-1 px-1 mt-2");
                    item.AddAttribute(49, "ChildContent", (RenderFragment)(buttons =>
                    {
                        // AddButton uses the numbers from start to start+6, hence the step of
                        // eight from 50 to 58.
                        AddButton(buttons, 50, Color.Primary, CancelTachoExchange, "Abbrechen");
                        AddButton(buttons, 58, Color.Success, SaveTachoExchange, "Speichern");
                    }));
                    item.CloseComponent();
                }));
                grid.CloseComponent();
            }));
            content.CloseComponent();
        }));
        builder.CloseComponent();
    }

    /// <summary>
    /// MudGrid has twelve columns, so xs 12 gives one full-width cell per row on small screens.
    /// From medium width up, md 6 gives two cells per row.
    /// </summary>
    private static void AddInputItem(RenderTreeBuilder builder, int sequence, RenderFragment input)
    {
        builder.OpenComponent<MudItem>(sequence);
        builder.AddComponentParameter(sequence + 1, "xs", 12);
        builder.AddComponentParameter(sequence + 2, "md", 6);
        builder.AddAttribute(sequence + 3, "ChildContent", input);
        builder.CloseComponent();
    }

    private static void AddTextBox(RenderTreeBuilder builder, int sequence, string placeholder)
    {
        builder.OpenComponent<SfTextBox>(sequence);
        builder.AddComponentParameter(sequence + 1, "Placeholder", placeholder);
        builder.AddComponentParameter(sequence + 2, "FloatLabelType", FloatLabelType.Auto);
        builder.CloseComponent();
    }

    /// <summary>
    /// Not static, because EventCallback.Factory.Create needs this component as the receiver. That
    /// way Blazor re-renders it after the click handler finishes.
    /// </summary>
    private void AddButton(RenderTreeBuilder builder, int sequence, Color color, Func<Task> onClick, string text)
    {
        builder.OpenComponent<MudButton>(sequence);
        builder.AddComponentParameter(sequence + 1, "Class", "pa-2");
        builder.AddComponentParameter(sequence + 2, "Color", color);
        builder.AddComponentParameter(sequence + 3, "Variant", Variant.Filled);
        builder.AddComponentParameter(sequence + 4, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, onClick));
        // The label's number, sequence+6, belongs to the inner fragment, so it cannot clash with
        // the button's own frames.
        builder.AddAttribute(sequence + 5, "ChildContent", (RenderFragment)(label => label.AddContent(sequence + 6, text)));
        builder.CloseComponent();
    }
}
