/*
 * Builds the driver side menu directly as a render tree. A person card shows the driver name,
 * followed by a navigation menu with one expanded WebRes group of links. Every link is emitted by
 * a shared helper that uses five consecutive sequence numbers. The call sites therefore step from
 * 11 to 17 to 23 to 28, with whitespace markup in the gaps. The vehicle utilization link appears
 * only when its parameter is set.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;

using MudBlazor;


namespace FmWeb.Blazor.Shared.Drivers
{
    public class DriverNavMenu:ComponentBase
    {
        /// <summary>
        /// Controls only whether the fourth link is rendered.
        /// </summary>
        [Parameter]
        public bool DisplayVehicleUtilization {get;set;} = false;

        /// <summary>
        /// Passed through unchanged to the person card.
        /// </summary>
        [Parameter]
        public string DisplayName {get;set;} = "";

        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.OpenComponent<DriverPersonCard>(0);
            // MudBlazor palette variables make the card match the drawer colours.
            builder.AddComponentParameter(1, "Style", "background-color: var(--mud-palette-drawer-background);color: var(--mud-palette-drawer-text);");
            builder.AddComponentParameter(2, "DisplayName", DisplayName);
            builder.CloseComponent();
            builder.AddMarkupContent(3, "\r\n");

            builder.OpenComponent<MudNavMenu>(4);
            builder.AddAttribute(5, "ChildContent", (RenderFragment)(menu =>
            {
                menu.OpenComponent<MudNavGroup>(6);
                menu.AddComponentParameter(7, "Title", "WebRes");
                menu.AddComponentParameter(8, "HideExpandIcon", false);
                menu.AddComponentParameter(9, "Expanded", true);
                // The group content is a nested fragment that continues the same sequence
                // numbering.
                menu.AddAttribute(10, "ChildContent", (RenderFragment)(group =>
                {
                    // Sequence numbers must stay fixed per source position for render diffing.
                    // This call occupies 11 to 15, so the following markup takes 16.
                    AddNavLink(group, 11, "/applications/webres/dashboard", "Dashboard");
                    group.AddMarkupContent(16, "\r\n        ");
                    AddNavLink(group, 17, "/applications/webres/newReservation", "Neue Reservierung");
                    group.AddMarkupContent(22, "\r\n        ");
                    AddNavLink(group, 23, "/applications/webres/logbook", "Fahrtenbuch");
                    // The conditional link has its own fixed range from 28 to 32, so toggling it
                    // never shifts earlier numbers.
                    if (DisplayVehicleUtilization)
                    {
                        AddNavLink(group, 28, "/applications/webres/vehicleUtilization", "Fahrzeugauslastung");
                    }
                }));
                menu.CloseComponent();
            }));
            builder.CloseComponent();
        }

        /// <summary>
        /// Opens a nav link at sequence and uses sequence+1 to sequence+4 for Href, ForceLoad, the
        /// content slot and the text.
        /// </summary>
        private static void AddNavLink(RenderTreeBuilder builder, int sequence, string href, string text)
        {
            builder.OpenComponent<MudNavLink>(sequence);
            builder.AddComponentParameter(sequence + 1, "Href", href);
            // ForceLoad makes each link trigger a full page load instead of client-side routing.
            builder.AddComponentParameter(sequence + 2, "ForceLoad", true);
            // The lambda captures sequence and text, so the text node is numbered sequence+4
            // whenever the fragment renders.
            builder.AddAttribute(sequence + 3, "ChildContent", (RenderFragment)(content => content.AddContent(sequence + 4, text)));
            builder.CloseComponent();
        }
    }
}
