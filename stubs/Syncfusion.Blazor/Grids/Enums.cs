// Part of the Syncfusion Blazor stand-in (see the README): the grid's enums and event arguments.
namespace Syncfusion.Blazor.Grids
{
    public enum Action
    {
        Add,
        BeginEdit,
        Save,
        Cancel,
        Delete,
    }

    public enum TextAlign
    {
        Left,
        Right,
        Center,
    }

    public enum SortDirection
    {
        Ascending,
        Descending,
    }

    public enum EditMode
    {
        Normal,
        Dialog,
    }

    public enum EditType
    {
        DefaultEdit,
        NumericEdit,
        DatePickerEdit,
        BooleanEdit,
    }

    public enum ColumnType
    {
        String,
        Number,
        Date,
        Boolean,
    }

    public enum AggregateType
    {
        Sum,
    }

    /// <summary>Raised before (OnActionBegin) and after (OnActionComplete) an add, edit, save or delete.</summary>
    public class ActionEventArgs<T>
    {
        public Action RequestType { get; set; }

        /// <summary>"Add" or "Edit" for a save.</summary>
        public string Action { get; set; }

        public T Data { get; set; }

        public bool Cancel { get; set; }
    }

    public class RowSelectEventArgs<T>
    {
        public T Data { get; set; }

        public int RowIndex { get; set; }
    }

    /// <summary>What a footer template receives: the column's aggregate.</summary>
    public class AggregateTemplateContext
    {
        public object Sum { get; set; }
    }

    /// <summary>Lets the non-generic child components reach their grid.</summary>
    public interface IGrid
    {
        void AddColumn(GridColumn column);

        void RemoveColumn(GridColumn column);

        void AddAggregate(GridAggregateColumn column);

        void SetPageSettings(GridPageSettings settings);

        void SetEditSettings(GridEditSettings settings);

        void AddSortColumn(GridSortColumn column);
    }
}
