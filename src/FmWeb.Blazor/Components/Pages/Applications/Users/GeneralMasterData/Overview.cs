/*
 * Renders a page with a primary-coloured heading above a Syncfusion tab strip with one tab per
 * entry in TabHeaders, each showing only its header text. The render tree is built by hand through
 * RenderTreeBuilder. BuildRenderTree nests TabItems inside SfTab and delegates the individual
 * items to RenderTabItems.
 */
using FmWeb.Blazor.Shared.Users;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using MudBlazor;
using Syncfusion.Blazor.Navigations;

namespace FmWeb.Blazor.Components.Pages.Applications.Users.GeneralMasterData
{
    [Layout(typeof(UserLayout))]
    [Route("/applications/generalMasterData/overview")]
    public class Overview : UserIdentityComponentBase
    {
        /// <summary>
        /// Array order is the tab order. Adding an entry adds a tab with no further changes.
        /// </summary>
        private static readonly string[] TabHeaders =
        {
            "Marken",
            "Übersicht",
            "Termine",
            "Belege",
            "Versicherung",
            "Wartung",
            "Kauf",
            "Reifen",
            "Technik",
            "Schäden",
            "Kalender",
            "Dokumente"
        };

        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.OpenComponent<MudText>(0);
            builder.AddComponentParameter(1, "Typo", Typo.h5);
            builder.AddComponentParameter(2, "Color", Color.Primary);
            builder.AddComponentParameter(3, "Class", "mb-4");
            builder.AddAttribute(4, "ChildContent", (RenderFragment)(content => content.AddContent(5, "Allgemeine Stammdaten")));
            builder.CloseComponent();
            builder.AddMarkupContent(6, "\r\n");

            builder.OpenComponent<SfTab>(7);
            builder.AddAttribute(8, "ChildContent", (RenderFragment)(tab =>
            {
                tab.OpenComponent<TabItems>(9);
                // The method group becomes the RenderFragment. It can be static because it reads
                // only the static TabHeaders.
                tab.AddAttribute(10, "ChildContent", (RenderFragment)RenderTabItems);
                tab.CloseComponent();
            }));
            builder.CloseComponent();
        }

        private static void RenderTabItems(RenderTreeBuilder builder)
        {
            for (int i = 0; i < TabHeaders.Length; i++)
            {
                // The lambda below runs later, when TabItem renders its child content. Capturing i
                // instead would read 12 at that point and index past the array.
                string headerText = TabHeaders[i];

                // Whitespace goes between items only, so nothing precedes the first tab.
                if (i > 0)
                {
                    builder.AddMarkupContent(11, "\r\n        ");
                }

                // Sequence numbers 11 to 15 repeat on every iteration. They mark positions in the
                // code, not items, as Razor-generated loops do.
                builder.OpenComponent<TabItem>(12);
                builder.AddAttribute(13, "ChildContent", (RenderFragment)(item =>
                {
                    item.OpenComponent<TabHeader>(14);
                    item.AddComponentParameter(15, "Text", headerText);
                    item.CloseComponent();
                }));
                builder.CloseComponent();
            }
        }
    }
}
