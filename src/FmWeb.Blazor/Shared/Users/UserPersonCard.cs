/*
 * Renders a flat, square-cornered MudBlazor card for a user. The header shows DisplayName, then a
 * fixed caption. When ShowVersion is true, it also shows the version of the assembly that holds
 * the component's runtime type. Class and Style from the parent pass straight to the MudCard. Each
 * nested header section is built with a RenderFragment lambda.
 */
using Microsoft.AspNetCore.Components;
using MudBlazor;

namespace FmWeb.Blazor.Shared.Users
{
    public class UserPersonCard : ComponentBase
    {
        [Parameter]
        public string Class { get; set; }

        [Parameter]
        public string Style { get; set; }

        /// <summary>
        /// Off by default, so the version line appears only when a parent asks for it.
        /// </summary>
        [Parameter]
        public bool ShowVersion { get; set; } = false;

        /// <summary>
        /// Defaults to an empty string, so the first text line renders empty rather than failing
        /// when no name is given.
        /// </summary>
        [Parameter]
        public string DisplayName { get; set; } = "";

        /// <summary>
        /// Each frame uses a constant sequence number, from 0 to 23. Blazor's diffing matches
        /// frames across renders by these numbers, so they must stay fixed and unique within this
        /// method.
        /// </summary>
        protected override void BuildRenderTree(Microsoft.AspNetCore.Components.Rendering.RenderTreeBuilder __builder)
        {
            __builder.OpenComponent<MudCard>(0);
            // Elevation 0 together with Square true gives a flat card with no shadow and no
            // rounded corners.
            __builder.AddComponentParameter(1, "Elevation", (object)Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<int>(0));
            __builder.AddComponentParameter(2, "Square", (object)Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<bool>(true));
            __builder.AddComponentParameter(3, "Class", (object)Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<string>(Class));
            __builder.AddComponentParameter(4, "Style", (object)Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<string>(Style));
            __builder.AddAttribute(5, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)((Microsoft.AspNetCore.Components.Rendering.RenderTreeBuilder __builder2) =>
            {
                __builder2.OpenComponent<MudCardHeader>(6);
                // All visible content sits in the header slot. The card has no body section.
                __builder2.AddAttribute(7, "CardHeaderContent", (Microsoft.AspNetCore.Components.RenderFragment)((Microsoft.AspNetCore.Components.Rendering.RenderTreeBuilder __builder3) =>
                {
                    __builder3.OpenComponent<MudText>(8);
                    __builder3.AddComponentParameter(9, "Typo", (object)Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<Typo>(Typo.body2));
                    __builder3.AddAttribute(10, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)((Microsoft.AspNetCore.Components.Rendering.RenderTreeBuilder __builder4) =>
                    {
                        __builder4.AddContent(11, DisplayName);
                    }));
                    __builder3.CloseComponent();
                    // This whitespace is the only separator between the name and the caption, so
                    // the two texts render side by side unless the surrounding CSS breaks the
                    // line.
                    __builder3.AddMarkupContent(12, "\r\n            ");
                    __builder3.OpenComponent<MudText>(13);
                    __builder3.AddComponentParameter(14, "Typo", (object)Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<Typo>(Typo.caption));
                    __builder3.AddAttribute(15, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)((Microsoft.AspNetCore.Components.Rendering.RenderTreeBuilder __builder4) =>
                    {
                        __builder4.AddContent(16, "Anwender");
                    }));
                    __builder3.CloseComponent();
                    // Because the block sits inside an if, frames 17 to 23 exist only when
                    // ShowVersion is true. The diff adds or removes them as a group when the flag
                    // changes.
                    if (ShowVersion)
                    {
                        // The br element starts the version caption on a new line below the role
                        // caption.
                        __builder3.AddMarkupContent(17, "<br>\r\n                ");
                        __builder3.OpenComponent<MudText>(18);
                        __builder3.AddComponentParameter(19, "Typo", (object)Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<Typo>(Typo.caption));
                        __builder3.AddAttribute(20, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)((Microsoft.AspNetCore.Components.Rendering.RenderTreeBuilder __builder4) =>
                        {
                            __builder4.AddContent(21, "(Version: ");
                            __builder4.AddContent(22, GetType().Assembly.GetName().Version.ToString());
                            __builder4.AddContent(23, ")");
                        }));
                        __builder3.CloseComponent();
                    }
                }));
                __builder2.CloseComponent();
            }));
            __builder.CloseComponent();
        }
    }
}
