/*
 * Renders a confirmation dialog inside MudDialog. The body shows ContentText, and the action row
 * has a cancel button and a filled confirm button labelled ButtonText in the caller's Color.
 * Cancel cancels the cascaded dialog instance, and Submit closes it with an Ok result holding
 * true. The component has to be opened through MudBlazor's dialog machinery so that the cascading
 * instance exists.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Web;
using MudBlazor;

namespace FmWeb.Blazor.Components;

public class ReusableDialog : ComponentBase
{
    protected override void BuildRenderTree(Microsoft.AspNetCore.Components.Rendering.RenderTreeBuilder __builder)
    {
        // The integer passed to each Open/Add call is a sequence number that the renderer uses to
        // match nodes between renders, so each one must stay tied to its position in this tree.
        __builder.OpenComponent<MudDialog>(0);
        // DialogContent and DialogActions are RenderFragments that MudDialog places into its own
        // body and action slots.
        __builder.AddAttribute(1, "DialogContent", (Microsoft.AspNetCore.Components.RenderFragment)((__builder2) =>
        {
            __builder2.OpenComponent<MudText>(2);
            __builder2.AddAttribute(3, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)((__builder3) =>
            {
                __builder3.AddContent(4, ContentText);
            }
            ));
            __builder2.CloseComponent();
        }
        ));
        __builder.AddAttribute(5, "DialogActions", (Microsoft.AspNetCore.Components.RenderFragment)((__builder2) =>
        {
            __builder2.OpenComponent<MudButton>(6);
            // Passing this as the receiver makes Blazor re-render this component after Cancel
            // runs, which is the usual behaviour for an EventCallback.
            __builder2.AddComponentParameter(7, "OnClick", (object?)Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<Microsoft.AspNetCore.Components.EventCallback<Microsoft.AspNetCore.Components.Web.MouseEventArgs>>(Microsoft.AspNetCore.Components.EventCallback.Factory.Create<Microsoft.AspNetCore.Components.Web.MouseEventArgs>(this, new Action(Cancel))));
            __builder2.AddComponentParameter(8, "Color", (object?)Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<Color>(Color.Default));
            __builder2.AddAttribute(9, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)((__builder3) =>
            {
                // The cancel label is a fixed string. It is not a parameter, unlike the confirm
                // label.
                __builder3.AddContent(10, "Abbrechen");
            }
            ));
            __builder2.CloseComponent();
            __builder2.AddMarkupContent(11, "\r\n        ");
            __builder2.OpenComponent<MudButton>(12);
            // The confirm button's colour comes from the Color parameter. If the caller leaves it
            // unset, it is the enum's default value.
            __builder2.AddComponentParameter(13, "Color", (object?)Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<Color>(this.Color));
            __builder2.AddComponentParameter(14, "Variant", (object?)Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<Variant>(Variant.Filled));
            __builder2.AddComponentParameter(15, "OnClick", (object?)Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<Microsoft.AspNetCore.Components.EventCallback<Microsoft.AspNetCore.Components.Web.MouseEventArgs>>(Microsoft.AspNetCore.Components.EventCallback.Factory.Create<Microsoft.AspNetCore.Components.Web.MouseEventArgs>(this, new Action(Submit))));
            __builder2.AddAttribute(16, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)((__builder3) =>
            {
                __builder3.AddContent(17, ButtonText);
            }
            ));
            __builder2.CloseComponent();
        }
        ));
        __builder.CloseComponent();
    }
    #pragma warning disable 1591
    /// <summary>
    /// This value is supplied by the enclosing dialog through cascading, not by the caller. If the
    /// component is rendered outside a dialog, both button handlers have no instance to act on.
    /// </summary>
    [CascadingParameter] MudDialogInstance MudDialog { get; set; }
    [Parameter] public string ContentText { get; set; }
    [Parameter] public string ButtonText { get; set; }
    [Parameter] public Color Color { get; set; }
    #pragma warning restore 1591
    private void Submit()
    {
        // The caller awaiting the dialog gets a non-canceled result whose Data is true. Cancel
        // below yields a canceled result instead.
        MudDialog.Close(DialogResult.Ok(true));
    }

    private void Cancel() => MudDialog.Cancel();
}
