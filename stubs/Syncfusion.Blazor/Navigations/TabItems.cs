// Part of the Syncfusion Blazor stand-in (see the README): the items of a tab.
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;

namespace Syncfusion.Blazor.Navigations
{
    public class TabItems : ComponentBase
    {
        [Parameter] public RenderFragment ChildContent { get; set; }

        protected override void BuildRenderTree(RenderTreeBuilder builder) => builder.AddContent(0, ChildContent);
    }

    /// <summary>One tab: its ChildContent holds the TabHeader, ContentTemplate the content.</summary>
    public class TabItem : ComponentBase
    {
        [CascadingParameter] public SfTab Tab { get; set; }

        [Parameter] public RenderFragment ChildContent { get; set; }

        [Parameter] public RenderFragment ContentTemplate { get; set; }

        public string HeaderText { get; set; }

        protected override void OnInitialized() => Tab.Add(this);

        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.OpenComponent<CascadingValue<TabItem>>(0);
            builder.AddComponentParameter(1, "Value", this);
            builder.AddComponentParameter(2, "IsFixed", true);
            builder.AddComponentParameter(3, "ChildContent", ChildContent);
            builder.CloseComponent();
        }
    }

    public class TabHeader : ComponentBase
    {
        [CascadingParameter] public TabItem Item { get; set; }

        [Parameter] public string Text { get; set; }

        protected override void OnParametersSet()
        {
            if (Item.HeaderText != Text)
            {
                Item.HeaderText = Text;
                Item.Tab.Refresh();
            }
        }
    }
}
