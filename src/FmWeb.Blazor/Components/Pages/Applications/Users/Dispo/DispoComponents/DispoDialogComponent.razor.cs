/*
 * Builds an add-or-edit form for a dispatch calendar entry in code rather than in markup. It
 * renders a MudBlazor heading and then a MudGrid of Syncfusion input controls. BuildRenderTree
 * writes the heading and passes the grid body to BuildGridContent. That method wraps each field in
 * its own region and grid item through AddGridItem, then fills the item with one of four input
 * helpers. Every input is two-way bound to a property of the AppointmentToEdit object through a
 * value, a setter callback and a value expression, so edits are written into that object directly.
 * Which fields appear depends on EditRecurrence, on whether the two dropdown arrays are null, and
 * on whether EventId is 0.
 */
using System.Linq.Expressions;
using ClientDb;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Syncfusion.Blazor.Calendars;
using Syncfusion.Blazor.DropDowns;
using Syncfusion.Blazor.Inputs;
using Syncfusion.Blazor.Schedule;
using FmWeb.Blazor.Models.Dispo;
using FmWeb.Blazor.Models;

namespace FmWeb.Blazor.Components.Pages.Applications.Users.Dispo.DispoComponents {
    /// <summary>
    /// Dialog component for adding or editing dispatch calendar entries.
    /// </summary>
    public class DispoDialogComponent : ComponentBase {
        /// <summary>
        /// The calendar entry being added or edited.
        /// </summary>
        [Parameter]
        public Kalender AppointmentToEdit { get; set; }

        /// <summary>
        /// List of available vehicles for selection.
        /// </summary>
        [Parameter]
        public List<Kfz> Vehicles { get; set; }

        /// <summary>
        /// Dropdown options for cost centres.
        /// </summary>
        [Parameter]
        public DropdownSelectItem[] CostCentresDropdownValues { get; set; }

        /// <summary>
        /// Dropdown options for drivers.
        /// </summary>
        [Parameter]
        public DropdownSelectItem[] DriverDropdownValues { get; set; }

        /// <summary>
        /// Whether this dialog is editing a recurring appointment series.
        /// When true, the start/end time and mileage fields are hidden.
        /// </summary>
        [Parameter]
        public bool EditRecurrence { get; set; }

        /// <summary>
        /// Tenant database context.
        /// </summary>
        [Parameter]
        public Flottenmanager001Context TenantDb { get; set; }

        /// <summary>
        /// Recurrence rule configuration for new appointments.
        /// Only relevant when EventId is 0 (new appointment).
        /// </summary>
        [Parameter]
        public ReccurrenceRule RecurrenceRule { get; set; }

        /// <summary>
        /// The heading is emitted first and the grid second, both at the top level of this
        /// component. AppointmentToEdit must be set before the first render, because the heading
        /// fragment reads its EventId.
        /// </summary>
        protected override void BuildRenderTree(RenderTreeBuilder builder) {
            builder.OpenComponent<MudBlazor.MudText>(0);
            builder.AddComponentParameter(1, "Typo", MudBlazor.Typo.h5);
            builder.AddComponentParameter(2, "Color", MudBlazor.Color.Primary);
            builder.AddComponentParameter(3, "Class", "mb-4");
            // An EventId of 0 marks a new entry and selects "Termin hinzufügen"; any other id
            // selects "Termin bearbeiten". The two branches use different sequence numbers, 0 and
            // 1, so the renderer can tell them apart when the mode changes.
            builder.AddAttribute(4, "ChildContent", (RenderFragment)(title => {
                if (AppointmentToEdit.EventId == 0)
                    title.AddContent(0, "Termin hinzufügen");
                else
                    title.AddContent(1, "Termin bearbeiten");
            }));
            builder.CloseComponent();
            builder.OpenComponent<MudBlazor.MudGrid>(5);
            builder.AddAttribute(6, "ChildContent", (RenderFragment)BuildGridContent);
            builder.CloseComponent();
        }

        /// <summary>
        /// AddGridItem and the input helpers always reuse the same low sequence numbers. Wrapping
        /// each field in its own numbered region gives it a separate sequence scope, so these
        /// numbers don't collide across fields. It also keeps diffing correct when conditional
        /// fields appear or disappear.
        /// </summary>
        private void BuildGridContent(RenderTreeBuilder grid) {
            grid.OpenRegion(0);
            // The value and text fields are passed as strings that the dropdown resolves against
            // Kfz at run time. If those properties are renamed, the code still compiles, but the
            // list would show or select nothing.
            AddGridItem(grid, null, item => AddDropDown(item, "Fahrzeug auswählen", Vehicles,
                AppointmentToEdit.IdFuhrpark, value => AppointmentToEdit.IdFuhrpark = value,
                () => AppointmentToEdit.IdFuhrpark, "Pkwnr", "Fuhrpark.Knummer"));
            grid.CloseRegion();

            // Both pickers use width 6, so from the sm breakpoint up, start and end share one row
            // of 12 columns.
            if (!EditRecurrence) {
                grid.OpenRegion(1);
                AddGridItem(grid, 6, item => AddDateTimePicker(item, "Startzeit:",
                    AppointmentToEdit.StartDateTime, value => AppointmentToEdit.StartDateTime = value,
                    () => AppointmentToEdit.StartDateTime));
                grid.CloseRegion();

                grid.OpenRegion(2);
                AddGridItem(grid, 6, item => AddDateTimePicker(item, "Endzeit:",
                    AppointmentToEdit.EndDateTime, value => AppointmentToEdit.EndDateTime = value,
                    () => AppointmentToEdit.EndDateTime));
                grid.CloseRegion();
            }

            grid.OpenRegion(3);
            // The order number goes through the numeric box, so it is limited to whole numbers of
            // 0 or more.
            AddGridItem(grid, null, item => AddNumericTextBox(item, "Auftragsnummer",
                AppointmentToEdit.Auftragsnr, value => AppointmentToEdit.Auftragsnr = value,
                () => AppointmentToEdit.Auftragsnr));
            grid.CloseRegion();

            // Only a null array hides this field. An empty array still renders a dropdown, but it
            // offers no choices.
            if (CostCentresDropdownValues != null) {
                grid.OpenRegion(4);
                AddGridItem(grid, null, item => AddDropDown(item, "Kostenstelle auswählen", CostCentresDropdownValues,
                    AppointmentToEdit.IdKostenstellen, value => AppointmentToEdit.IdKostenstellen = value,
                    () => AppointmentToEdit.IdKostenstellen, "Value", "DisplayText"));
                grid.CloseRegion();
            }

            grid.OpenRegion(5);
            // Widths 8 and 4 add up to 12, so the subject and FS-Nr fields share a row from the sm
            // breakpoint up.
            AddGridItem(grid, 8, item => AddTextBox(item, "Betreff",
                AppointmentToEdit.Subject, value => AppointmentToEdit.Subject = value,
                () => AppointmentToEdit.Subject));
            grid.CloseRegion();

            grid.OpenRegion(6);
            AddGridItem(grid, 4, item => AddTextBox(item, "FS-Nr:",
                AppointmentToEdit.FsNr, value => AppointmentToEdit.FsNr = value,
                () => AppointmentToEdit.FsNr));
            grid.CloseRegion();

            grid.OpenRegion(7);
            AddGridItem(grid, null, item => AddTextBox(item, "Ort",
                AppointmentToEdit.Location, value => AppointmentToEdit.Location = value,
                () => AppointmentToEdit.Location));
            grid.CloseRegion();

            // The driver dropdown follows the same null rule as the cost centres and binds the
            // same Value and DisplayText properties of DropdownSelectItem.
            if (DriverDropdownValues != null) {
                grid.OpenRegion(8);
                AddGridItem(grid, null, item => AddDropDown(item, "Fahrer auswählen", DriverDropdownValues,
                    AppointmentToEdit.IdFahrer, value => AppointmentToEdit.IdFahrer = value,
                    () => AppointmentToEdit.IdFahrer, "Value", "DisplayText"));
                grid.CloseRegion();
            }

            if (!EditRecurrence) {
                grid.OpenRegion(9);
                // The mileage boxes are paired at width 6 and dropped together with the time
                // pickers when a series is edited.
                AddGridItem(grid, 6, item => AddNumericTextBox(item, "Start KM",
                    AppointmentToEdit.KmStart, value => AppointmentToEdit.KmStart = value,
                    () => AppointmentToEdit.KmStart));
                grid.CloseRegion();

                grid.OpenRegion(10);
                AddGridItem(grid, 6, item => AddNumericTextBox(item, "End KM",
                    AppointmentToEdit.KmEnde, value => AppointmentToEdit.KmEnde = value,
                    () => AppointmentToEdit.KmEnde));
                grid.CloseRegion();
            }

            grid.OpenRegion(11);
            // This is the only text box that passes multiline, which turns it into a multi-line
            // input.
            AddGridItem(grid, null, item => AddTextBox(item, "Notiz",
                AppointmentToEdit.Body, value => AppointmentToEdit.Body = value,
                () => AppointmentToEdit.Body, multiline: true));
            grid.CloseRegion();

            // The recurrence editor is offered only for a new entry. In that case RecurrenceRule
            // must not be null, because its Rule is read here and written back when the rule
            // changes.
            if (AppointmentToEdit.EventId == 0) {
                grid.OpenRegion(12);
                AddGridItem(grid, null, item => {
                    item.OpenComponent<SfRecurrenceEditor>(0);
                    item.AddComponentParameter(1, "Value", RecurrenceRule.Rule);
                    item.AddComponentParameter(2, "ValueChanged",
                        EventCallback.Factory.Create<string>(this, value => RecurrenceRule.Rule = value));
                    item.CloseComponent();
                });
                grid.CloseRegion();
            }
        }

        /// <summary>
        /// The xs value of 12 makes every item full width on the smallest screens. An sm width is
        /// only passed when one is given. For example, smallColumns 6 lets two items share a row,
        /// while null leaves the item with only its xs width.
        /// </summary>
        private static void AddGridItem(RenderTreeBuilder builder, int? smallColumns, RenderFragment content) {
            builder.OpenComponent<MudBlazor.MudItem>(0);
            builder.AddComponentParameter(1, "xs", 12);
            if (smallColumns.HasValue)
                builder.AddComponentParameter(2, "sm", smallColumns.Value);
            builder.AddAttribute(3, "ChildContent", content);
            builder.CloseComponent();
        }

        /// <summary>
        /// This builds a filterable dropdown whose selected value is a nullable int, using any item
        /// type as the data source. With FilterType.Contains, typed text keeps only the items whose
        /// text contains it. The field settings child component maps valueField and textField to
        /// item properties.
        /// </summary>
        private void AddDropDown<TItem>(RenderTreeBuilder builder, string placeholder, IEnumerable<TItem> dataSource,
            int? value, Action<int?> setValue, Expression<Func<int?>> valueExpression, string valueField, string textField) {
            builder.OpenComponent<SfDropDownList<int?, TItem>>(0);
            builder.AddComponentParameter(1, "Placeholder", placeholder);
            builder.AddComponentParameter(2, "DataSource", dataSource);
            builder.AddComponentParameter(3, "AllowFiltering", true);
            builder.AddComponentParameter(4, "FilterType", FilterType.Contains);
            builder.AddComponentParameter(5, "FloatLabelType", FloatLabelType.Auto);
            builder.AddComponentParameter(6, "Value", value);
            // Creating the callback with this as receiver makes this component re-render after
            // each change. Without that, the form would not show the new value.
            builder.AddComponentParameter(7, "ValueChanged", EventCallback.Factory.Create<int?>(this, setValue));
            // The value expression identifies the bound property to the component, as @bind would.
            // It follows the same pattern as Value and ValueChanged in the other helpers.
            builder.AddComponentParameter(8, "ValueExpression", valueExpression);
            builder.AddAttribute(9, "ChildContent", (RenderFragment)(fields => {
                fields.OpenComponent<DropDownListFieldSettings>(0);
                fields.AddComponentParameter(1, "Value", valueField);
                fields.AddComponentParameter(2, "Text", textField);
                fields.CloseComponent();
            }));
            builder.CloseComponent();
        }

        /// <summary>
        /// This helper is generic, so the picker takes the exact type of the bound property and its
        /// setter and expression line up with it.
        /// </summary>
        private void AddDateTimePicker<TValue>(RenderTreeBuilder builder, string placeholder, TValue value,
            Action<TValue> setValue, Expression<Func<TValue>> valueExpression) {
            builder.OpenComponent<SfDateTimePicker<TValue>>(0);
            builder.AddComponentParameter(1, "Placeholder", placeholder);
            builder.AddComponentParameter(2, "FloatLabelType", FloatLabelType.Auto);
            builder.AddComponentParameter(3, "Value", value);
            builder.AddComponentParameter(4, "ValueChanged", EventCallback.Factory.Create<TValue>(this, setValue));
            builder.AddComponentParameter(5, "ValueExpression", valueExpression);
            builder.CloseComponent();
        }

        /// <summary>
        /// Min 0 and Step 1 stop the control from stepping below zero and make the spin buttons
        /// move by whole units.
        /// </summary>
        private void AddNumericTextBox(RenderTreeBuilder builder, string placeholder, int? value,
            Action<int?> setValue, Expression<Func<int?>> valueExpression) {
            builder.OpenComponent<SfNumericTextBox<int?>>(0);
            builder.AddComponentParameter(1, "Placeholder", placeholder);
            builder.AddComponentParameter(2, "FloatLabelType", FloatLabelType.Auto);
            builder.AddComponentParameter(3, "Min", (int?)0);
            builder.AddComponentParameter(4, "Step", (int?)1);
            builder.AddComponentParameter(5, "Value", value);
            builder.AddComponentParameter(6, "ValueChanged", EventCallback.Factory.Create<int?>(this, setValue));
            builder.AddComponentParameter(7, "ValueExpression", valueExpression);
            builder.CloseComponent();
        }

        /// <summary>
        /// Multiline is added only when requested. Otherwise the parameter is left out and the text
        /// box keeps its single-line default, while sequence 4 stays reserved for it.
        /// </summary>
        private void AddTextBox(RenderTreeBuilder builder, string placeholder, string value,
            Action<string> setValue, Expression<Func<string>> valueExpression, bool multiline = false) {
            builder.OpenComponent<SfTextBox>(0);
            builder.AddComponentParameter(1, "Placeholder", placeholder);
            builder.AddComponentParameter(2, "Type", InputType.Text);
            builder.AddComponentParameter(3, "FloatLabelType", FloatLabelType.Auto);
            if (multiline)
                builder.AddComponentParameter(4, "Multiline", true);
            builder.AddComponentParameter(5, "Value", value);
            builder.AddComponentParameter(6, "ValueChanged", EventCallback.Factory.Create<string>(this, setValue));
            builder.AddComponentParameter(7, "ValueExpression", valueExpression);
            builder.CloseComponent();
        }
    }
}
