// Part of the Syncfusion Blazor stand-in (see the README): the scheduler's enums and event arguments.
namespace Syncfusion.Blazor.Schedule
{
    public enum View
    {
        Day,
        Week,
        WorkWeek,
        Month,
        Agenda,
        TimelineDay,
        TimelineWeek,
        TimelineWorkWeek,
        TimelineMonth,
    }

    public enum ActionType
    {
        DateNavigate,
        ViewNavigate,
        EventCreate,
        EventCreated,
        EventChange,
        EventChanged,
        EventRemove,
        EventRemoved,
    }

    public enum ElementType
    {
        DateHeader,
        AllDayCells,
        MonthCells,
        MonthDay,
        WorkCells,
        ResourceHeader,
    }

    public enum PopupType
    {
        Editor,
        QuickInfo,
    }

    /// <summary>Raised after a navigation or after an appointment was moved or deleted.</summary>
    public class ActionEventArgs<T>
    {
        public ActionType ActionType { get; set; }

        public bool Cancel { get; set; }

        public List<T> AddedRecords { get; set; } = new();

        public List<T> ChangedRecords { get; set; } = new();

        public List<T> DeletedRecords { get; set; } = new();
    }

    /// <summary>Raised for each date cell before it is shown; CssClasses are added to the cell.</summary>
    public class RenderCellEventArgs
    {
        public DateTime Date { get; set; }

        public ElementType ElementType { get; set; }

        public List<string> CssClasses { get; set; } = new();
    }

    /// <summary>Raised when an appointment or a free cell is opened for editing.</summary>
    public class PopupOpenEventArgs<T>
    {
        public PopupType Type { get; set; }

        public T Data { get; set; }

        public bool Cancel { get; set; }
    }

    /// <summary>Holds the appointments the scheduler shows.</summary>
    public class DataManager
    {
        public object Data { get; set; }
    }
}
