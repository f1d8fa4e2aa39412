// Part of the Syncfusion Blazor stand-in (see the README): the settings components of a grid;
// they render nothing and hand their values to the grid.
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Syncfusion.Blazor.Data;

namespace Syncfusion.Blazor.Grids
{
    public abstract class GridChild : ComponentBase
    {
        [CascadingParameter] public IGrid Grid { get; set; }

        [Parameter] public RenderFragment ChildContent { get; set; }

        protected override void BuildRenderTree(RenderTreeBuilder builder) => builder.AddContent(0, ChildContent);
    }

    public class GridColumns : GridChild { }

    public class GridSortSettings : GridChild { }

    public class GridSortColumns : GridChild { }

    public class GridAggregates : GridChild { }

    public class GridAggregate : GridChild { }

    public class GridAggregateColumns : GridChild { }

    public class GridColumn : GridChild, IDisposable
    {
        [Parameter] public string Field { get; set; }

        [Parameter] public string HeaderText { get; set; }

        [Parameter] public TextAlign TextAlign { get; set; }

        [Parameter] public RenderFragment<object> Template { get; set; }

        [Parameter] public bool IsPrimaryKey { get; set; }

        [Parameter] public bool Visible { get; set; } = true;

        [Parameter] public bool AllowEditing { get; set; } = true;

        [Parameter] public bool ShowInColumnChooser { get; set; } = true;

        [Parameter] public bool DisplayAsCheckBox { get; set; }

        [Parameter] public EditType EditType { get; set; }

        [Parameter] public ColumnType Type { get; set; }

        [Parameter] public string Format { get; set; }

        [Parameter] public string Width { get; set; }

        [Parameter] public ValidationRules ValidationRules { get; set; }

        protected override void OnInitialized() => Grid.AddColumn(this);

        public void Dispose() => Grid.RemoveColumn(this);
    }

    public class GridPageSettings : GridChild
    {
        [Parameter] public int PageSize { get; set; } = 12;

        [Parameter] public int PageCount { get; set; } = 8;

        /// <summary>true for the default choice of page sizes, or the sizes (int[]).</summary>
        [Parameter] public object PageSizes { get; set; }

        protected override void OnParametersSet() => Grid.SetPageSettings(this);
    }

    public class GridEditSettings : GridChild
    {
        [Parameter] public bool AllowAdding { get; set; }

        [Parameter] public bool AllowEditing { get; set; }

        [Parameter] public bool AllowDeleting { get; set; }

        [Parameter] public EditMode Mode { get; set; }

        [Parameter] public bool ShowDeleteConfirmDialog { get; set; }

        protected override void OnParametersSet() => Grid.SetEditSettings(this);
    }

    public class GridSortColumn : GridChild
    {
        [Parameter] public string Field { get; set; }

        [Parameter] public SortDirection Direction { get; set; }

        protected override void OnInitialized() => Grid.AddSortColumn(this);
    }

    public class GridAggregateColumn : GridChild
    {
        [Parameter] public string Field { get; set; }

        [Parameter] public AggregateType Type { get; set; }

        [Parameter] public string Format { get; set; }

        [Parameter] public RenderFragment<object> FooterTemplate { get; set; }

        protected override void OnInitialized() => Grid.AddAggregate(this);
    }

    /// <summary>The grid's events.</summary>
    public class GridEvents<TValue> : ComponentBase
    {
        [CascadingParameter] public SfGrid<TValue> Parent { get; set; }

        [Parameter] public EventCallback<ActionEventArgs<TValue>> OnActionBegin { get; set; }

        [Parameter] public EventCallback<ActionEventArgs<TValue>> OnActionComplete { get; set; }

        [Parameter] public EventCallback<RowSelectEventArgs<TValue>> RowSelected { get; set; }

        protected override void OnParametersSet() => Parent.Events = this;
    }
}
