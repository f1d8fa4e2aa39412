// Part of the Syncfusion Blazor stand-in (see the README): the settings components of the
// scheduler; they render nothing and hand their values to the scheduler.
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;

namespace Syncfusion.Blazor.Schedule
{
    /// <summary>Lets the non-generic child components reach their scheduler.</summary>
    public interface ISchedule
    {
        void SetField(string name, string value);

        void SetGroup(ScheduleGroup group);

        void AddResource(IScheduleResource resource);

        void AddView(View view);

        void SetTimeScale(ScheduleTimeScale timeScale);

        void Refresh();
    }

    public abstract class ScheduleChild : ComponentBase
    {
        [CascadingParameter] public ISchedule Schedule { get; set; }

        [Parameter] public RenderFragment ChildContent { get; set; }

        protected override void BuildRenderTree(RenderTreeBuilder builder) => builder.AddContent(0, ChildContent);
    }

    public class ScheduleResources : ScheduleChild { }

    public class ScheduleViews : ScheduleChild { }

    /// <summary>Maps the appointment's properties; Id names the key.</summary>
    public class ScheduleField : ScheduleChild
    {
        [Parameter] public string Id { get; set; }

        protected override void OnParametersSet() => Schedule.SetField("Id", Id);
    }

    public abstract class ScheduleFieldName : ScheduleChild
    {
        [Parameter] public string Name { get; set; }

        protected abstract string Field { get; }

        protected override void OnParametersSet() => Schedule.SetField(Field, Name);
    }

    public class FieldStartTime : ScheduleFieldName { protected override string Field => "StartTime"; }

    public class FieldEndTime : ScheduleFieldName { protected override string Field => "EndTime"; }

    public class FieldSubject : ScheduleFieldName { protected override string Field => "Subject"; }

    public class FieldLocation : ScheduleFieldName { protected override string Field => "Location"; }

    public class FieldDescription : ScheduleFieldName { protected override string Field => "Description"; }

    public class ScheduleEventSettings<TValue> : ScheduleChild
    {
        [CascadingParameter] public SfSchedule<TValue> Parent { get; set; }

        [Parameter] public IEnumerable<TValue> DataSource { get; set; }

        /// <summary>
        /// Any parameter this class does not declare, such as AllowAdding, lands here and nothing
        /// in this class reads it, whereas Syncfusion's ScheduleEventSettings acts on those
        /// settings.
        /// </summary>
        [Parameter(CaptureUnmatchedValues = true)] public Dictionary<string, object> Attributes { get; set; }

        public DataManager DataManager { get; } = new();

        private IEnumerable<TValue> shown;

        protected override void OnParametersSet()
        {
            Parent.EventSettings = this;
            if (!ReferenceEquals(shown, DataSource))
            {
                shown = DataSource;
                DataManager.Data = DataSource;
                Schedule.Refresh();
            }
        }
    }

    public class ScheduleGroup : ScheduleChild
    {
        /// <summary>The names of the resources to group by, outermost first.</summary>
        [Parameter] public string[] Resources { get; set; }

        [Parameter] public bool AllowGroupEdit { get; set; }

        protected override void OnParametersSet() => Schedule.SetGroup(this);
    }

    public interface IScheduleResource
    {
        string Name { get; }

        string Title { get; }

        string Field { get; }

        string TextField { get; }

        string IdField { get; }

        string GroupIDField { get; }

        IEnumerable<object> Items { get; }
    }

    public class ScheduleResource<TItem, TValue> : ScheduleChild, IScheduleResource
    {
        [Parameter] public IEnumerable<TItem> DataSource { get; set; }

        /// <summary>The appointment's property that holds the resource id.</summary>
        [Parameter] public string Field { get; set; }

        [Parameter] public string Title { get; set; }

        [Parameter] public string Name { get; set; }

        [Parameter] public string TextField { get; set; }

        [Parameter] public string IdField { get; set; }

        /// <summary>The item's property that holds the id of its parent resource.</summary>
        [Parameter] public string GroupIDField { get; set; }

        public IEnumerable<object> Items => DataSource?.Cast<object>() ?? Enumerable.Empty<object>();

        private IEnumerable<TItem> shown;

        protected override void OnInitialized() => Schedule.AddResource(this);

        protected override void OnParametersSet()
        {
            if (!ReferenceEquals(shown, DataSource))
            {
                shown = DataSource;
                Schedule.Refresh();
            }
        }
    }

    public class ScheduleView : ScheduleChild
    {
        [Parameter] public View Option { get; set; }

        protected override void OnInitialized() => Schedule.AddView(Option);
    }

    public class ScheduleTimeScale : ScheduleChild
    {
        [Parameter] public bool Enable { get; set; } = true;

        /// <summary>Minutes of one major slot.</summary>
        [Parameter] public int Interval { get; set; } = 60;

        [Parameter] public int SlotCount { get; set; } = 2;

        protected override void OnParametersSet() => Schedule.SetTimeScale(this);
    }

    public class ScheduleTemplates : ScheduleChild
    {
        /// <summary>
        /// This stub only holds the template and hands it to no scheduler, while Syncfusion's
        /// scheduler shows it in place of its default appointment editor.
        /// </summary>
        [Parameter] public RenderFragment<object> EditorTemplate { get; set; }
    }

    /// <summary>The scheduler's events.</summary>
    public class ScheduleEvents<TValue> : ComponentBase
    {
        [CascadingParameter] public SfSchedule<TValue> Parent { get; set; }

        [Parameter] public EventCallback<ActionEventArgs<TValue>> ActionCompleted { get; set; }

        [Parameter] public EventCallback<PopupOpenEventArgs<TValue>> OnPopupOpen { get; set; }

        [Parameter] public EventCallback<RenderCellEventArgs> OnRenderCell { get; set; }

        protected override void OnParametersSet() => Parent.Events = this;
    }
}
