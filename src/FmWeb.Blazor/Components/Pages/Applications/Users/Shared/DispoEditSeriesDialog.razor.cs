/*
 * Asks whether a change applies to one appointment or to its whole series. Each of the two buttons
 * closes the dialog with an Ok result carrying a bool: false for the single appointment, true for
 * the series. DispoDialog reads that bool into EditRecurrence. Cancelling is possible only through
 * the dialog's own close button.
 */
using ClientDb;

using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;

using MudBlazor;

namespace FmWeb.Blazor.Components.Pages.Applications.Users.Shared;

public class DispoEditSeriesDialog : ComponentBase
{
    /// <summary>
    /// Supplied by the dialog host, and both buttons close through it.
    /// </summary>
    [CascadingParameter]
    public MudDialogInstance MudDialogInstance { get; set; }

    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.OpenComponent<MudDialog>(0);
        builder.AddAttribute(1, "DialogContent", (RenderFragment)(content => {
            content.OpenComponent<MudGrid>(2);
            content.AddAttribute(3, "ChildContent", (RenderFragment)(grid => {
                grid.OpenComponent<MudItem>(4);
                grid.AddComponentParameter(5, "xs", 12);
                grid.AddComponentParameter(6, "md", 12);
                grid.AddAttribute(7, "ChildContent", (RenderFragment)(item => {
                    item.OpenComponent<MudElement>(8);
                    item.AddComponentParameter(9, "Class", "d-flex flex-row justify-space-between py-1 px-1 mt-2");
                    item.AddAttribute(10, "ChildContent", (RenderFragment)(buttons => {
                        buttons.OpenComponent<MudButton>(11);
                        buttons.AddComponentParameter(12, "Class", "pa-2");
                        buttons.AddComponentParameter(13, "Color", Color.Info);
                        buttons.AddComponentParameter(14, "Variant", Variant.Filled);
                        buttons.AddComponentParameter(15, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, () => CloseDialog(false)));
                        buttons.AddAttribute(16, "ChildContent", (RenderFragment)(label => label.AddContent(17, "Termin bearbeiten")));
                        buttons.CloseComponent();
                        // Adds only the whitespace markup that sits between the two buttons.
                        buttons.AddMarkupContent(18, "\r\n                    ");
                        buttons.OpenComponent<MudButton>(19);
                        buttons.AddComponentParameter(20, "Class", "pa-2");
                        buttons.AddComponentParameter(21, "Color", Color.Primary);
                        buttons.AddComponentParameter(22, "Variant", Variant.Filled);
                        buttons.AddComponentParameter(23, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, () => CloseDialog(true)));
                        buttons.AddAttribute(24, "ChildContent", (RenderFragment)(label => label.AddContent(25, "Serie bearbeiten")));
                        buttons.CloseComponent();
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
    /// Both outcomes are Ok, so the caller tells a cancel apart from a choice by Canceled and reads
    /// the scope from the bool.
    /// </summary>
    private async Task CloseDialog(bool serie)
    {
        if(serie) {
            MudDialogInstance.Close(DialogResult.Ok(true));
        }
        else {
            MudDialogInstance.Close(DialogResult.Ok(false));
        }
    }
}
