/*
 * Shows the damage records (Schaeden) of one driver or one vehicle in a Syncfusion grid and edits
 * them in a modal dialog, building the whole render tree in code. OnInitializedAsync picks the
 * mode: with DriverId set, damages are filtered by driver and vehicles are loaded for the
 * dropdown; otherwise damages are filtered by VehicleId and drivers are loaded. OnActionBegin
 * cancels the grid's own add and edit actions, puts a new or loaded entity into DamageAddOrEdit
 * and opens the custom dialog. The dialog fields write straight into that entity through two-way
 * bindings. SaveDamageAddOrEdit and the delete branch persist through the shared TenantDb and then
 * reload DataSource with the same filter.
 */
using System.Linq.Expressions;
using Syncfusion.Blazor.Grids;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using ClientDb;
using Microsoft.EntityFrameworkCore;
using FmWeb.Blazor.Shared.Users;
using FmWeb.Blazor.Models;

namespace FmWeb.Blazor.Components.Pages.Applications.Users.Components
{
    /// <summary>
    /// Works per driver when DriverId is set, otherwise per VehicleId. The dialog state lives in
    /// DamageAddOrEdit and showDamageAddOrEdit and is read on each render.
    /// </summary>
    [Layout(typeof(UserLayout))]
    public class DamageGrid : UserIdentityComponentBase
    {
        /// <summary>
        /// Choices for the driver dropdown, filled by OnInitializedAsync only in vehicle mode.
        /// Vehicles is filled only in driver mode, so the dialog only ever shows the list of the
        /// opposite mode.
        /// </summary>
        public DropdownSelectItem[]? Drivers;
        public DropdownSelectItem[]? Vehicles;

        [Parameter]
        public string? GridId { get; set; }

        [Parameter]
        public int? DriverId { get; set; }

        [Parameter]
        public int? VehicleId { get; set; }

        /// <summary>
        /// Rows shown by the grid, newest SDatum first. Each save or delete replaces it with a
        /// fresh query, and the grid reads the new value on the next render.
        /// </summary>
        public IEnumerable<Schaeden>? DataSource { get; set; }

        /// <summary>
        /// The entity the dialog edits: either a new unsaved Schaeden with Id 0 or a row tracked by
        /// TenantDb. While it is null the dialog is not rendered at all.
        /// </summary>
        public Schaeden? DamageAddOrEdit { get; set; }

        /// <summary>
        /// Visibility passed to the dialog. The dialog writes it back through VisibleChanged, and
        /// cancel and save set it to false.
        /// </summary>
        public bool showDamageAddOrEdit { get; set; } = false;

        /// <summary>
        /// Sequence numbers 0 to 17 are fixed per call site so Blazor's diff can match frames
        /// across renders. The dialog frames 10 to 16 simply drop out of the tree while no entity
        /// is being edited.
        /// </summary>
        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.OpenComponent<SfGrid<Schaeden>>(0);
            builder.AddComponentParameter(1, "ID", GridId);
            builder.AddComponentParameter(2, "DataSource", DataSource);
            builder.AddComponentParameter(3, "AllowPaging", true);
            builder.AddComponentParameter(4, "AllowSorting", true);
            builder.AddComponentParameter(5, "AllowFiltering", true);
            // Add, Edit and Delete on this toolbar raise OnActionBegin, which redirects add and
            // edit to the custom dialog.
            builder.AddComponentParameter(6, "Toolbar", new List<string> { "ColumnChooser", "Add", "Edit", "Delete" });
            builder.AddComponentParameter(7, "ShowColumnChooser", true);
            builder.AddComponentParameter(8, "AllowResizing", true);
            builder.AddComponentParameter(9, "ChildContent", (RenderFragment)BuildGridContent);
            builder.CloseComponent();

            if (DamageAddOrEdit != null)
            {
                builder.OpenComponent<Syncfusion.Blazor.Popups.SfDialog>(10);
                builder.AddComponentParameter(11, "IsModal", true);
                builder.AddComponentParameter(12, "Width", "800px");
                builder.AddComponentParameter(13, "ShowCloseIcon", false);
                builder.AddComponentParameter(14, "Visible", showDamageAddOrEdit);
                // Created with this component as receiver, so a close from inside the dialog both
                // updates the flag and re-renders this component.
                builder.AddComponentParameter(15, "VisibleChanged", EventCallback.Factory.Create<bool>(this, (System.Action<bool>)(value => showDamageAddOrEdit = value)));
                builder.AddComponentParameter(16, "ChildContent", (RenderFragment)BuildDialogContent);
                builder.CloseComponent();
            }

            // Inline style block, emitted after the grid and dialog on every render.
            builder.AddMarkupContent(17, "<style>\n        .e-public-holiday {\n            background-color: rgba(255, 255, 0, 0.3) !important;\n        }\n\n        .e-resource-left-td {\n            background-color: #fff !important;\n        }\n    </style>");
        }

        /// <summary>
        /// Builds the grid's child content in this order: edit settings, event hookup, paging,
        /// columns and sum footers.
        /// </summary>
        private void BuildGridContent(RenderTreeBuilder grid)
        {
            grid.OpenComponent<GridEditSettings>(0);
            grid.AddComponentParameter(1, "AllowAdding", true);
            grid.AddComponentParameter(2, "AllowDeleting", true);
            grid.AddComponentParameter(3, "AllowEditing", true);
            // Dialog edit mode is configured, but OnActionBegin cancels add and begin-edit, so the
            // grid's own editor is not used for them. Delete still goes through the grid's confirm
            // dialog.
            grid.AddComponentParameter(4, "Mode", EditMode.Dialog);
            grid.AddComponentParameter(5, "ShowDeleteConfirmDialog", true);
            grid.CloseComponent();

            grid.OpenComponent<GridEvents<Schaeden>>(6);
            // OnActionBegin is the only grid event handled, and it carries add, edit and delete
            // requests.
            grid.AddComponentParameter(7, "OnActionBegin", EventCallback.Factory.Create<ActionEventArgs<Schaeden>>(this, OnActionBegin));
            grid.CloseComponent();

            grid.OpenComponent<GridPageSettings>(8);
            grid.AddComponentParameter(9, "PageSize", 10);
            // PageSizes set to true lets the user pick another page size; pages start at 10 rows.
            grid.AddComponentParameter(10, "PageSizes", true);
            grid.CloseComponent();

            grid.OpenComponent<GridColumns>(11);
            grid.AddComponentParameter(12, "ChildContent", (RenderFragment)(columns =>
            {
                // The dotted path reads the plate number through the Fuhrpark navigation property.
                // That is why every query that fills DataSource includes Fuhrpark.
                AddColumn(columns, 0, "Fuhrpark.Knummer", "Kennzeichen", TextAlign.Left);
                // Date type with format "d" shows only the short date of SDatum.
                AddColumn(columns, 1, "SDatum", "Datum", TextAlign.Left, ColumnType.Date, "d");
                AddColumn(columns, 2, "Kmstand", "KM-Stand", TextAlign.Right);
                AddColumn(columns, 3, "Kurztext", "Kurztext", TextAlign.Left);
                AddColumn(columns, 4, "KostenSumme", "Schadenshöhe", TextAlign.Right);
                AddColumn(columns, 5, "KostenEigenanteil", "Eigenanteil", TextAlign.Right);
                AddColumn(columns, 6, "Erledigt", "Erledigt?", TextAlign.Left, displayAsCheckBox: true);
            }));
            grid.CloseComponent();

            grid.OpenComponent<GridAggregates>(13);
            grid.AddComponentParameter(14, "ChildContent", (RenderFragment)(aggregates =>
            {
                aggregates.OpenComponent<GridAggregate>(0);
                aggregates.AddComponentParameter(1, "ChildContent", (RenderFragment)(aggregate =>
                {
                    aggregate.OpenComponent<GridAggregateColumns>(0);
                    aggregate.AddComponentParameter(1, "ChildContent", (RenderFragment)(aggregateColumns =>
                    {
                        // Footer totals for the two cost columns.
                        AddAggregateColumn(aggregateColumns, 0, "KostenSumme", "Summe aller Schäden: ");
                        AddAggregateColumn(aggregateColumns, 1, "KostenEigenanteil", "Eigenanteile: ");
                    }));
                    aggregate.CloseComponent();
                }));
                aggregates.CloseComponent();
            }));
            grid.CloseComponent();
        }

        /// <summary>
        /// Adds one GridColumn inside its own region, so the column numbers its frames from 0 and
        /// callers only need distinct sequence values per column. Optional settings are passed only
        /// when given; for example, a null type omits the Type parameter and the grid's default
        /// applies.
        /// </summary>
        private static void AddColumn(RenderTreeBuilder builder, int sequence, string field, string headerText, TextAlign textAlign, ColumnType? type = null, string? format = null, bool displayAsCheckBox = false)
        {
            builder.OpenRegion(sequence);
            builder.OpenComponent<GridColumn>(0);
            builder.AddComponentParameter(1, "Field", field);
            builder.AddComponentParameter(2, "HeaderText", headerText);
            if (type.HasValue)
            {
                builder.AddComponentParameter(3, "Type", type.Value);
            }
            if (format != null)
            {
                builder.AddComponentParameter(4, "Format", format);
            }
            if (displayAsCheckBox)
            {
                builder.AddComponentParameter(5, "DisplayAsCheckBox", true);
            }
            builder.AddComponentParameter(6, "TextAlign", textAlign);
            builder.CloseComponent();
            builder.CloseRegion();
        }

        /// <summary>
        /// Adds a Sum aggregate for one field with format "C2", meaning currency with two decimals,
        /// plus a footer that prints the label followed by the total.
        /// </summary>
        private static void AddAggregateColumn(RenderTreeBuilder builder, int sequence, string field, string label)
        {
            builder.OpenRegion(sequence);
            builder.OpenComponent<GridAggregateColumn>(0);
            builder.AddComponentParameter(1, "Field", field);
            builder.AddComponentParameter(2, "Type", AggregateType.Sum);
            builder.AddComponentParameter(3, "Format", "C2");
            builder.AddComponentParameter(4, "FooterTemplate", (RenderFragment<object>)(context => footer =>
            {
                // The template context is cast to AggregateTemplateContext, and its Sum is written
                // right after the label inside one paragraph.
                var aggregate = context as AggregateTemplateContext;
                footer.OpenElement(0, "div");
                footer.OpenElement(1, "p");
                footer.AddContent(2, label);
                footer.AddContent(3, aggregate!.Sum);
                footer.CloseElement();
                footer.CloseElement();
            }));
            builder.CloseComponent();
            builder.CloseRegion();
        }

        /// <summary>
        /// Renders nothing while no entity is set, so the fields built below can use
        /// DamageAddOrEdit with the null-forgiving operator.
        /// </summary>
        private void BuildDialogContent(RenderTreeBuilder builder)
        {
            if (DamageAddOrEdit == null)
            {
                return;
            }

            builder.OpenComponent<Syncfusion.Blazor.Popups.DialogTemplates>(0);
            builder.AddComponentParameter(1, "Header", (RenderFragment)(header =>
            {
                header.OpenComponent<MudBlazor.MudText>(0);
                header.AddComponentParameter(1, "Typo", MudBlazor.Typo.h5);
                header.AddComponentParameter(2, "Color", MudBlazor.Color.Primary);
                header.AddComponentParameter(3, "Class", "mb-4");
                header.AddComponentParameter(4, "ChildContent", (RenderFragment)(title =>
                    title.AddContent(0, DamageAddOrEdit!.Id == 0 ? "Neuen Schaden hinzufügen" : "Schaden bearbeiten")));
                header.CloseComponent();
            }));
            builder.AddComponentParameter(2, "Content", (RenderFragment)(content =>
            {
                content.OpenComponent<MudBlazor.MudGrid>(0);
                content.AddComponentParameter(1, "ChildContent", (RenderFragment)BuildDialogFields);
                content.CloseComponent();
            }));
            builder.CloseComponent();
        }

        /// <summary>
        /// Each field gets its own MudItem through AddItem. xs 12 with md 6 means full width on
        /// small screens and half width from medium up; the radio buttons use 6 and 3. Every input
        /// binds to an entity property through a value, a setter and an expression, so edits go
        /// straight into DamageAddOrEdit.
        /// </summary>
        private void BuildDialogFields(RenderTreeBuilder items)
        {
            AddItem(items, 0, 12, 6, DatePickerFragment("Schadensdatum", DamageAddOrEdit!.SDatum, value => DamageAddOrEdit!.SDatum = value, () => DamageAddOrEdit!.SDatum));
            AddItem(items, 1, 12, 6, DatePickerFragment("Gemeldet am", DamageAddOrEdit!.MDatum, value => DamageAddOrEdit!.MDatum = value, () => DamageAddOrEdit!.MDatum));
            AddItem(items, 2, 12, 6, NumericTextBoxFragment<int?>("Km Stand", DamageAddOrEdit!.Kmstand, value => DamageAddOrEdit!.Kmstand = value, () => DamageAddOrEdit!.Kmstand));

            // Driver mode asks for the vehicle and vehicle mode asks for the driver; the other key
            // is taken from the parameter at save time. The two branches use different sequence
            // numbers, 3 and 4, so the diff never treats one dropdown as the other.
            if (DriverId.HasValue)
            {
                AddItem(items, 3, 12, 6, DropDownFragment("Fahrzeug", Vehicles, DamageAddOrEdit!.IdFuhrpark, value => DamageAddOrEdit!.IdFuhrpark = value, () => DamageAddOrEdit!.IdFuhrpark));
            }
            else
            {
                AddItem(items, 4, 12, 6, DropDownFragment("Fahrer", Drivers, DamageAddOrEdit!.IdFahrer, value => DamageAddOrEdit!.IdFahrer = value, () => DamageAddOrEdit!.IdFahrer));
            }

            AddItem(items, 5, 12, 6, NumericTextBoxFragment<double?>("Netto", DamageAddOrEdit!.KostenSumme, value => DamageAddOrEdit!.KostenSumme = value, () => DamageAddOrEdit!.KostenSumme));
            AddItem(items, 6, 12, 6, DatePickerFragment("Kostenausgleich am", DamageAddOrEdit!.Kostenausgleich, value => DamageAddOrEdit!.Kostenausgleich = value, () => DamageAddOrEdit!.Kostenausgleich));
            AddItem(items, 7, 12, 6, NumericTextBoxFragment<double?>("Eigenanteil", DamageAddOrEdit!.KostenEigenanteil, value => DamageAddOrEdit!.KostenEigenanteil = value, () => DamageAddOrEdit!.KostenEigenanteil));
            AddItem(items, 8, 12, 6, DatePickerFragment("Abgeschlossen am", DamageAddOrEdit!.WAusgangDate, value => DamageAddOrEdit!.WAusgangDate = value, () => DamageAddOrEdit!.WAusgangDate));
            AddItem(items, 9, 12, 6, NumericTextBoxFragment<double?>("Fehlbetrag", DamageAddOrEdit!.VsDiffFehlbetrag, value => DamageAddOrEdit!.VsDiffFehlbetrag = value, () => DamageAddOrEdit!.VsDiffFehlbetrag));
            // Both radio buttons share one group name and bind Checked to Eigenverschulden; only
            // their label and value differ.
            AddItem(items, 10, 6, 3, RadioButtonFragment("Eigenverschulden", "true"));
            AddItem(items, 11, 6, 3, RadioButtonFragment("Fremdverschulden", "false"));
            // A null md leaves the md parameter out, so this row stays full width at every screen
            // size.
            AddItem(items, 12, 12, null, flags =>
            {
                flags.OpenComponent<MudBlazor.MudElement>(0);
                flags.AddComponentParameter(1, "Class", "d-flex flex-row justify-space-between  py-1 px-1 mt-2");
                flags.AddComponentParameter(2, "ChildContent", (RenderFragment)(checkBoxes =>
                {
                    AddCheckBox(checkBoxes, 0, "Vorfindeschaden", DamageAddOrEdit!.Vorfindeschaden, value => DamageAddOrEdit!.Vorfindeschaden = value, () => DamageAddOrEdit!.Vorfindeschaden);
                    AddCheckBox(checkBoxes, 1, "Behoben", DamageAddOrEdit!.Behoben, value => DamageAddOrEdit!.Behoben = value, () => DamageAddOrEdit!.Behoben);
                    AddCheckBox(checkBoxes, 2, "Erledigt", DamageAddOrEdit!.Erledigt, value => DamageAddOrEdit!.Erledigt = value, () => DamageAddOrEdit!.Erledigt);
                }));
                flags.CloseComponent();
            });
            // The last argument is passed to the item as its CSS class.
            AddItem(items, 13, 12, 6, approval =>
                AddCheckBox(approval, 0, "Freigegeben", DamageAddOrEdit!.RepFreigabe, value => DamageAddOrEdit!.RepFreigabe = value, () => DamageAddOrEdit!.RepFreigabe), "justify-center");
            AddItem(items, 14, 12, 6, DatePickerFragment("Freigegeben am ", DamageAddOrEdit!.RepFreigabeAm, value => DamageAddOrEdit!.RepFreigabeAm = value, () => DamageAddOrEdit!.RepFreigabeAm));
            AddItem(items, 15, 12, 6, notes =>
            {
                notes.OpenComponent<Syncfusion.Blazor.Inputs.SfTextBox>(0);
                notes.AddComponentParameter(1, "Placeholder", "Freigabe Hinweise");
                notes.AddComponentParameter(2, "Type", Syncfusion.Blazor.Inputs.InputType.Text);
                notes.AddComponentParameter(3, "FloatLabelType", Syncfusion.Blazor.Inputs.FloatLabelType.Auto);
                AddBinding<string?>(notes, 4, "Value", DamageAddOrEdit!.RepFreigabeHinweise, value => DamageAddOrEdit!.RepFreigabeHinweise = value, () => DamageAddOrEdit!.RepFreigabeHinweise);
                notes.CloseComponent();
            });
            // The buttons call CancelDamageAddOrEdit and SaveDamageAddOrEdit, and both close the
            // dialog by clearing the state it depends on.
            AddItem(items, 16, 12, null, actions =>
            {
                actions.OpenComponent<MudBlazor.MudElement>(0);
                actions.AddComponentParameter(1, "Class", "d-flex flex-row justify-space-between py-1 px-1 mt-2");
                actions.AddComponentParameter(2, "ChildContent", (RenderFragment)(buttons =>
                {
                    AddButton(buttons, 0, MudBlazor.Color.Primary, CancelDamageAddOrEdit, "Abbrechen");
                    AddButton(buttons, 1, MudBlazor.Color.Success, SaveDamageAddOrEdit, "Speichern");
                }));
                actions.CloseComponent();
            });
        }

        /// <summary>
        /// Wraps content in a MudItem inside its own region. md and cssClass are set only when not
        /// null, otherwise the component keeps its defaults.
        /// </summary>
        private static void AddItem(RenderTreeBuilder builder, int sequence, int xs, int? md, RenderFragment content, string? cssClass = null)
        {
            builder.OpenRegion(sequence);
            builder.OpenComponent<MudBlazor.MudItem>(0);
            builder.AddComponentParameter(1, "xs", xs);
            if (md.HasValue)
            {
                builder.AddComponentParameter(2, "md", md.Value);
            }
            if (cssClass != null)
            {
                builder.AddComponentParameter(3, "Class", cssClass);
            }
            builder.AddComponentParameter(4, "ChildContent", content);
            builder.CloseComponent();
            builder.CloseRegion();
        }

        /// <summary>
        /// Emits the three parameters of Blazor's two-way binding convention: name, name plus
        /// Changed, and name plus Expression, e.g. Value, ValueChanged and ValueExpression. It uses
        /// sequence, sequence + 1 and sequence + 2, so the caller's next parameter must start three
        /// higher, as DropDownFragment does with 6 and then 9. The callback has this component as
        /// receiver, so every change re-renders it.
        /// </summary>
        private void AddBinding<TValue>(RenderTreeBuilder builder, int sequence, string name, TValue value, System.Action<TValue> setValue, Expression<Func<TValue>> valueExpression)
        {
            builder.AddComponentParameter(sequence, name, value);
            builder.AddComponentParameter(sequence + 1, name + "Changed", EventCallback.Factory.Create<TValue>(this, setValue));
            builder.AddComponentParameter(sequence + 2, name + "Expression", valueExpression);
        }

        /// <summary>
        /// Returns a fragment instead of rendering at once, so AddItem can place it inside a
        /// MudItem. The value is captured now, while the setter and the expression act on the
        /// entity when the fragment is used.
        /// </summary>
        private RenderFragment DatePickerFragment(string placeholder, DateTime? value, System.Action<DateTime?> setValue, Expression<Func<DateTime?>> valueExpression) => builder =>
        {
            builder.OpenComponent<Syncfusion.Blazor.Calendars.SfDatePicker<DateTime?>>(0);
            builder.AddComponentParameter(1, "Placeholder", placeholder);
            builder.AddComponentParameter(2, "FloatLabelType", Syncfusion.Blazor.Inputs.FloatLabelType.Auto);
            AddBinding(builder, 3, "Value", value, setValue, valueExpression);
            builder.CloseComponent();
        };

        /// <summary>
        /// Generic over the value type, so int? and double? properties bind without conversion.
        /// </summary>
        private RenderFragment NumericTextBoxFragment<TValue>(string placeholder, TValue value, System.Action<TValue> setValue, Expression<Func<TValue>> valueExpression) => builder =>
        {
            builder.OpenComponent<Syncfusion.Blazor.Inputs.SfNumericTextBox<TValue>>(0);
            builder.AddComponentParameter(1, "Placeholder", placeholder);
            builder.AddComponentParameter(2, "FloatLabelType", Syncfusion.Blazor.Inputs.FloatLabelType.Auto);
            AddBinding(builder, 3, "Value", value, setValue, valueExpression);
            builder.CloseComponent();
        };

        /// <summary>
        /// Dropdown of DropdownSelectItem entries, filtered by Contains. The field settings map the
        /// value to the item's Value and the text to DisplayText, so the bound int? is the Value of
        /// the selected item.
        /// </summary>
        private RenderFragment DropDownFragment(string placeholder, IEnumerable<DropdownSelectItem>? items, int? value, System.Action<int?> setValue, Expression<Func<int?>> valueExpression) => builder =>
        {
            builder.OpenComponent<Syncfusion.Blazor.DropDowns.SfDropDownList<int?, DropdownSelectItem>>(0);
            builder.AddComponentParameter(1, "Placeholder", placeholder);
            builder.AddComponentParameter(2, "DataSource", items);
            builder.AddComponentParameter(3, "AllowFiltering", true);
            builder.AddComponentParameter(4, "FilterType", Syncfusion.Blazor.DropDowns.FilterType.Contains);
            builder.AddComponentParameter(5, "FloatLabelType", Syncfusion.Blazor.Inputs.FloatLabelType.Auto);
            AddBinding(builder, 6, "Value", value, setValue, valueExpression);
            // Sequence 9 follows the numbers 6 to 8 that AddBinding takes.
            builder.AddComponentParameter(9, "ChildContent", (RenderFragment)(fields =>
            {
                fields.OpenComponent<Syncfusion.Blazor.DropDowns.DropDownListFieldSettings>(0);
                fields.AddComponentParameter(1, "Value", "Value");
                fields.AddComponentParameter(2, "Text", "DisplayText");
                fields.CloseComponent();
            }));
            builder.CloseComponent();
        };

        /// <summary>
        /// Radio button typed as bool? whose Checked state is bound to Eigenverschulden of the
        /// edited entity.
        /// </summary>
        private RenderFragment RadioButtonFragment(string label, string value) => builder =>
        {
            builder.OpenComponent<Syncfusion.Blazor.Buttons.SfRadioButton<bool?>>(0);
            builder.AddComponentParameter(1, "Label", label);
            builder.AddComponentParameter(2, "Name", "Klassifikation");
            builder.AddComponentParameter(3, "Value", value);
            AddBinding(builder, 4, "Checked", DamageAddOrEdit!.Eigenverschulden, checkedValue => DamageAddOrEdit!.Eigenverschulden = checkedValue, () => DamageAddOrEdit!.Eigenverschulden);
            builder.CloseComponent();
        };

        /// <summary>
        /// Checkbox for a nullable bool, placed in its own region and bound to one entity flag
        /// through AddBinding at sequences 2 to 4.
        /// </summary>
        private void AddCheckBox(RenderTreeBuilder builder, int sequence, string label, bool? value, System.Action<bool?> setValue, Expression<Func<bool?>> valueExpression)
        {
            builder.OpenRegion(sequence);
            builder.OpenComponent<Syncfusion.Blazor.Buttons.SfCheckBox<bool?>>(0);
            builder.AddComponentParameter(1, "Label", label);
            AddBinding(builder, 2, "Checked", value, setValue, valueExpression);
            builder.CloseComponent();
            builder.CloseRegion();
        }

        /// <summary>
        /// Wraps a parameterless Func&lt;Task&gt;, so the mouse event data is ignored. Because this
        /// component is the receiver, Blazor re-renders it after the task completes, which is what
        /// hides the dialog after cancel or save.
        /// </summary>
        private void AddButton(RenderTreeBuilder builder, int sequence, MudBlazor.Color color, Func<Task> onClick, string text)
        {
            builder.OpenRegion(sequence);
            builder.OpenComponent<MudBlazor.MudButton>(0);
            builder.AddComponentParameter(1, "Class", "pa-2");
            builder.AddComponentParameter(2, "Color", color);
            builder.AddComponentParameter(3, "Variant", MudBlazor.Variant.Filled);
            builder.AddComponentParameter(4, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, onClick));
            builder.AddComponentParameter(5, "ChildContent", (RenderFragment)(caption => caption.AddContent(0, text)));
            builder.CloseComponent();
            builder.CloseRegion();
        }

        /// <summary>
        /// Runs once per component instance and chooses the mode from DriverId. The TenantDb
        /// created here serves every later query, save and delete.
        /// </summary>
        protected override async Task OnInitializedAsync()
        {
            TenantDb = GetNewTenantDbContext("DamageGrid");
            await base.OnInitializedAsync();

            // Driver mode loads this driver's damages newest first, plus every vehicle reduced to
            // Pkwnr and Knummer for the dropdown.
            if (DriverId is not null)
            {
                DataSource = await TenantDb.Schaedens.Where(x => x.IdFahrer == DriverId).Include(x => x.Fuhrpark).OrderByDescending(x => x.SDatum).ToArrayAsync();
                // The projection loads only the two columns the dropdown needs; Knummer becomes
                // the display text under the null-forgiving operator.
                var queryDataSource = await TenantDb.Fuhrparks.Select(x => new Fuhrpark { Pkwnr = x.Pkwnr, Knummer = x.Knummer }).ToArrayAsync();
                Vehicles = queryDataSource.Select(x => new DropdownSelectItem() { DisplayText = x.Knummer!, Value = x.Pkwnr }).ToArray();
            }
            else
            {
                // Vehicle mode, which is also taken when both ids are null, loads the damages of
                // VehicleId newest first and every driver for the dropdown.
                DataSource = await TenantDb.Schaedens.Where(x => x.IdFuhrpark == VehicleId).Include(x => x.Fuhrpark).OrderByDescending(x => x.SDatum).ToArrayAsync();
                var queryDataSource = await TenantDb.Fahrers.Select(x => new Fahrer { Id = x.Id, Vorname = x.Vorname, Name = x.Name }).ToArrayAsync();
                // Sorting by DisplayName runs in memory on the materialised array, not in the
                // database.
                Drivers = queryDataSource.OrderBy(x => x.DisplayName).Select(x => new DropdownSelectItem() { DisplayText = x.DisplayName, Value = x.Id }).ToArray();
            }
        }


        /// <summary>
        /// Clears the flag and the entity, so the re-render that follows the button callback leaves
        /// the dialog out of the tree.
        /// </summary>
        public async Task CancelDamageAddOrEdit()
        {            
            showDamageAddOrEdit = false;
            DamageAddOrEdit = null;
        }

        /// <summary>
        /// Requires a non-null DamageAddOrEdit, which holds while the dialog and its buttons exist.
        /// The mode key is overwritten from the parameter so the record stays linked to the grid's
        /// owner; in driver mode, for example, IdFahrer becomes DriverId while IdFuhrpark keeps the
        /// vehicle chosen in the dialog.
        /// </summary>
        public async Task SaveDamageAddOrEdit()
        {

            if (DriverId.HasValue)
            {
                DamageAddOrEdit!.IdFahrer = DriverId;
            }
            else
            {
                DamageAddOrEdit!.IdFuhrpark = VehicleId;               
            }
            
            // Id 0 means the record is not stored yet, so it is stamped with Angelegt and added.
            // Otherwise it came from FindAsync and is already tracked, so setting Geaendert is
            // enough for SaveChangesAsync to write the dialog's edits.
            if (DamageAddOrEdit.Id == 0)
            {
                DamageAddOrEdit.Angelegt = DateTime.Now;
                TenantDb.Schaedens.Add(DamageAddOrEdit);
            }
            else
            {
                DamageAddOrEdit.Geaendert = DateTime.Now;
            }
            // If this throws, the dialog state is not cleared and the grid is not reloaded.
            await TenantDb.SaveChangesAsync();

            showDamageAddOrEdit = false;
            DamageAddOrEdit = null;

            // Reloads with the same filter and order as OnInitializedAsync, so the saved row
            // appears in date order.
            if (DriverId.HasValue)
            {
                DataSource = await TenantDb.Schaedens.Where(x => x.IdFahrer == DriverId).Include(x => x.Fuhrpark).OrderByDescending(x => x.SDatum).ToArrayAsync();
            }
            else
            {
                DataSource = await TenantDb.Schaedens.Where(x => x.IdFuhrpark == VehicleId).Include(x => x.Fuhrpark).OrderByDescending(x => x.SDatum).ToArrayAsync();
            }
            // Confirms the save once the reload has finished.
            Toast.ShowSuccess("Der Schaden wurde erfolgreich gespeichert.");
        }

        /// <summary>
        /// Handles every grid action start. Add and begin-edit open the custom dialog, and delete
        /// removes the row in the database.
        /// </summary>
        public async Task OnActionBegin(ActionEventArgs<Schaeden> args)
        {
            if (args.Data != null)
            {
                // Add and begin-edit are taken over: Id 0 gets a new entity, any other Id loads
                // the stored row by key, and then the grid's own action is cancelled.
                if (args.RequestType == Syncfusion.Blazor.Grids.Action.Add || args.RequestType == Syncfusion.Blazor.Grids.Action.BeginEdit)
                {
                    if (args.Data.Id == 0)
                    {
                        // A new damage starts dated now and linked to VehicleId, which is null in
                        // driver mode until save sets IdFahrer.
                        DamageAddOrEdit = new Schaeden { SDatum = DateTime.Now, IdFuhrpark = VehicleId };
                    }
                    else
                    {
                        // FindAsync returns the context's tracked instance, so dialog edits change
                        // it directly. If no row has this key it returns null, and no dialog is
                        // rendered.
                        DamageAddOrEdit = await TenantDb.Schaedens.FindAsync(args.Data.Id);
                    }
                    showDamageAddOrEdit = true;
                    // Cancelling keeps the grid from running its own add or edit.
                    args.Cancel = true;
                    // Renders the custom dialog right away, before the handler finishes. The
                    // handler then waits 1.5 seconds before returning to the grid.
                    StateHasChanged();
                    await Task.Delay(1500);
                }
                
            }
            // Runs after the grid's delete confirmation. The row passed in is an element of
            // DataSource, which was loaded by this same TenantDb.
            if (args.Data != null && args.RequestType == Syncfusion.Blazor.Grids.Action.Delete)
            {
                TenantDb.Schaedens.Remove(args.Data);
                await TenantDb.SaveChangesAsync();
                // Reloads with the mode's filter so the deleted row disappears from the grid.
                if (DriverId.HasValue)
                {
                    DataSource = await TenantDb.Schaedens.Where(x => x.IdFahrer == DriverId).Include(x => x.Fuhrpark).OrderByDescending(x => x.SDatum).ToArrayAsync();
                }
                else
                {
                    DataSource = await TenantDb.Schaedens.Where(x => x.IdFuhrpark == VehicleId).Include(x => x.Fuhrpark).OrderByDescending(x => x.SDatum).ToArrayAsync();
                }
                Toast.ShowSuccess("Der Schaden wurde erfolgreich gelöscht.");
            }


        }
    }
}
