/*
 * Renders a flat, square MudBlazor card. Its header shows the given display name, a fixed "Fahrer"
 * caption and optionally the assembly version. Class and Style are forwarded to the card so the
 * host can style it. DriverNavMenu sets only Style and DisplayName, so the version line stays
 * hidden there.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;

using MudBlazor;

using System;

namespace FmWeb.Blazor.Shared.Drivers
{
    public class DriverPersonCard:ComponentBase
    {
        /// <summary>
        /// Forwarded unchanged to the card's Class parameter.
        /// </summary>
        [Parameter]
        public string Class {get;set;}

        [Parameter]
        public string Style {get;set;}

        [Parameter]
        public string DisplayName {get;set;} = "";

        /// <summary>
        /// When true, a third caption line with the assembly version is added.
        /// </summary>
        [Parameter]
        public bool ShowVersion {get;set;} = false;

        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.OpenComponent<MudCard>(0);
            // Elevation 0 removes the shadow, and Square removes rounded corners.
            builder.AddComponentParameter(1, "Elevation", 0);
            builder.AddComponentParameter(2, "Square", true);
            builder.AddComponentParameter(3, "Class", Class);
            builder.AddComponentParameter(4, "Style", Style);
            builder.AddAttribute(5, "ChildContent", (RenderFragment)(card =>
            {
                card.OpenComponent<MudCardHeader>(6);
                // The texts go into the header's CardHeaderContent slot rather than plain child
                // content.
                card.AddAttribute(7, "CardHeaderContent", (RenderFragment)(header =>
                {
                    header.OpenComponent<MudText>(8);
                    header.AddComponentParameter(9, "Typo", Typo.body2);
                    header.AddAttribute(10, "ChildContent", (RenderFragment)(text => text.AddContent(11, DisplayName)));
                    header.CloseComponent();
                    header.AddMarkupContent(12, "\r\n            ");

                    header.OpenComponent<MudText>(13);
                    header.AddComponentParameter(14, "Typo", Typo.caption);
                    header.AddAttribute(15, "ChildContent", (RenderFragment)(text => text.AddContent(16, "Fahrer")));
                    header.CloseComponent();

                    // When ShowVersion is false, sequence numbers 17 to 23 are simply skipped. The
                    // fixed numbering keeps diffing stable when the flag changes.
                    if (ShowVersion)
                    {
                        // Raw markup inserts a line break, so the version sits below the "Fahrer"
                        // caption.
                        header.AddMarkupContent(17, "<br>\r\n                ");
                        header.OpenComponent<MudText>(18);
                        header.AddComponentParameter(19, "Typo", Typo.caption);
                        header.AddAttribute(20, "ChildContent", (RenderFragment)(text =>
                        {
                            text.AddContent(21, "(Version: ");
                            // The version comes from the assembly that defines the component's
                            // runtime type.
                            text.AddContent(22, GetType().Assembly.GetName().Version.ToString());
                            text.AddContent(23, ")");
                        }));
                        header.CloseComponent();
                    }
                }));
                card.CloseComponent();
            }));
            builder.CloseComponent();
        }
    }
}
