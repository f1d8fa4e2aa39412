// Part of the Syncfusion Blazor stand-in (see the README): the common part of the date and time
// pickers, which render as HTML date/time inputs.
using System.Globalization;
using System.Linq.Expressions;
using Microsoft.AspNetCore.Components;
using Syncfusion.Blazor.Inputs;

namespace Syncfusion.Blazor.Calendars
{
    public abstract class DateInputBase<TValue> : ComponentBase
    {
        [Parameter] public TValue Value { get; set; }

        [Parameter] public EventCallback<TValue> ValueChanged { get; set; }

        [Parameter] public Expression<Func<TValue>> ValueExpression { get; set; }

        [Parameter] public string Placeholder { get; set; }

        /// <summary>
        /// This stub accepts FloatLabelType but never reads it. Syncfusion uses it to decide
        /// whether the placeholder floats above the input as a label.
        /// </summary>
        [Parameter] public FloatLabelType FloatLabelType { get; set; }

        [Parameter] public DateTime Min { get; set; }

        [Parameter] public DateTime Max { get; set; }

        [Parameter] public bool Enabled { get; set; } = true;

        [Parameter(CaptureUnmatchedValues = true)] public Dictionary<string, object> Attributes { get; set; }

        /// <summary>The HTML input type and the value format it uses.</summary>
        protected abstract string InputType { get; }

        /// <summary>
        /// Each picker's format is fixed in this stub. Syncfusion's pickers instead take Format as
        /// a parameter the page can set.
        /// </summary>
        protected abstract string Format { get; }

        protected string Text => Value switch
        {
            DateTime date => date.ToString(Format, CultureInfo.InvariantCulture),
            string text => text,
            _ => "",
        };

        protected string Limit(DateTime limit) => limit == default ? null : limit.ToString(Format, CultureInfo.InvariantCulture);

        protected async Task OnChange(ChangeEventArgs e)
        {
            var text = e.Value?.ToString();
            object value = null;
            if (!string.IsNullOrEmpty(text))
            {
                if ((Nullable.GetUnderlyingType(typeof(TValue)) ?? typeof(TValue)) == typeof(string))
                {
                    value = text;
                }
                else if (InputType == "time")
                {
                    var time = TimeSpan.Parse(text, CultureInfo.InvariantCulture);
                    value = (Value is DateTime current ? current.Date : DateTime.Today).Add(time);
                }
                else
                {
                    value = DateTime.Parse(text, CultureInfo.InvariantCulture);
                }
            }
            Value = FieldPath.ConvertTo<TValue>(value);
            await ValueChanged.InvokeAsync(Value);
        }

        protected override void BuildRenderTree(Microsoft.AspNetCore.Components.Rendering.RenderTreeBuilder builder)
        {
            builder.OpenElement(0, "div");
            builder.AddAttribute(1, "class", "sf-field");
            if (!string.IsNullOrEmpty(Placeholder))
            {
                builder.OpenElement(2, "label");
                builder.AddAttribute(3, "class", "sf-label");
                builder.AddContent(4, Placeholder);
                builder.CloseElement();
            }
            builder.OpenElement(5, "input");
            builder.AddMultipleAttributes(6, Attributes);
            builder.AddAttribute(7, "type", InputType);
            builder.AddAttribute(8, "placeholder", Placeholder);
            builder.AddAttribute(9, "min", Limit(Min));
            builder.AddAttribute(10, "max", Limit(Max));
            builder.AddAttribute(11, "disabled", !Enabled);
            builder.AddAttribute(12, "value", Text);
            builder.AddAttribute(13, "onchange", EventCallback.Factory.Create<ChangeEventArgs>(this, OnChange));
            builder.CloseElement();
            builder.CloseElement();
        }
    }

    /// <summary>A date picker: an HTML date input.</summary>
    public class SfDatePicker<TValue> : DateInputBase<TValue>
    {
        protected override string InputType => "date";

        protected override string Format => "yyyy-MM-dd";
    }

    /// <summary>A date and time picker: an HTML datetime-local input.</summary>
    public class SfDateTimePicker<TValue> : DateInputBase<TValue>
    {
        protected override string InputType => "datetime-local";

        protected override string Format => "yyyy-MM-ddTHH:mm";
    }

    /// <summary>A time picker: an HTML time input; a DateTime value keeps its date.</summary>
    public class SfTimePicker<TValue> : DateInputBase<TValue>
    {
        protected override string InputType => "time";

        protected override string Format => "HH:mm";
    }
}
