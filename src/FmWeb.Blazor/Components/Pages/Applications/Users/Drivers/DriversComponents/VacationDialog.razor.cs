/*
 * Renders a MudBlazor dialog for adding or editing one FahrerUrlaub record of a driver, built by
 * hand in BuildRenderTree rather than from markup. Syncfusion date pickers, a checkbox and a text
 * box bind straight to the properties of VacationRequestToEdit, so each edit changes the passed-in
 * object before any save. The save button runs SaveVacationRequestAddOrEdit, which checks the
 * dates, fills in the driver, audit and day-count fields, writes through TenantDb and closes the
 * dialog with the object as its result. The cancel button closes the dialog with a cancel result.
 * Both handlers clear VacationRequestToEdit after closing.
 */
using System.Linq.Expressions;
using ClientDb;
using FmWeb.Blazor.Shared.Users;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using MudBlazor;
using Syncfusion.Blazor.Buttons;
using Syncfusion.Blazor.Calendars;
using Syncfusion.Blazor.Inputs;

namespace FmWeb.Blazor.Components.Pages.Applications.Users.Drivers.DriversComponents;

[Layout(typeof(UserLayout))]
public class VacationDialog : UserIdentityComponentBase
{
    /// <summary>
    /// Supplied as a cascading value by MudBlazor's dialog host; both button handlers call Close on
    /// it, so the component only works when shown as a dialog.
    /// </summary>
    [CascadingParameter] public MudDialogInstance? MudDialogInstance { get; set; }

    /// <summary>
    /// The entity the form edits in place; the render code reads it without a null check, so the
    /// caller must pass an object, and its Count decides between the add and edit paths.
    /// </summary>
    [Parameter] public FahrerUrlaub? VacationRequestToEdit { get; set; }

    /// <summary>
    /// Database context the save writes through; a new record is added to it, while an edited one
    /// is only saved if this context already tracks it.
    /// </summary>
    [Parameter] public Flottenmanager001Context TenantDb { get; set; }

    /// <summary>
    /// Copied into IdFahrer on every save, replacing whatever driver id the record held before.
    /// </summary>
    [Parameter] public int DriverId { get; set; }

    /// <summary>
    /// Sequence numbers are fixed literals so Blazor's diffing can match frames between renders;
    /// gaps are allowed, but each number must stay constant for its call site.
    /// </summary>
    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.OpenComponent<MudDialog>(0);
        builder.AddAttribute(1, "DialogContent", (RenderFragment)(content =>
        {
            content.OpenComponent<MudText>(2);
            content.AddAttribute(3, "Typo", Typo.h5);
            content.AddAttribute(4, "Color", MudBlazor.Color.Primary);
            content.AddAttribute(5, "Class", "mb-4");
            content.AddAttribute(6, "ChildContent", (RenderFragment)(title =>
                title.AddContent(7, VacationRequestToEdit.Count == 0 ? "Urlaubsantrag hinzufügen" : "Urlaubsantrag bearbeiten")));
            content.CloseComponent();

            content.OpenComponent<MudGrid>(10);
            content.AddAttribute(11, "ChildContent", (RenderFragment)(grid =>
            {
                grid.OpenComponent<MudItem>(12);
                grid.AddAttribute(13, "xs", 12);
                grid.AddAttribute(14, "sm", 6);
                grid.AddAttribute(15, "ChildContent", (RenderFragment)(item =>
                {
                    item.OpenComponent<SfDatePicker<DateTime?>>(16);
                    item.AddAttribute(17, "Placeholder", "Start");
                    item.AddAttribute(18, "FloatLabelType", FloatLabelType.Auto);
                    // Value, ValueChanged and ValueExpression together make the same two-way
                    // binding that @bind-Value generates; the expression tells the component which
                    // property it edits.
                    item.AddAttribute(19, "Value", VacationRequestToEdit.Start);
                    item.AddAttribute(20, "ValueChanged", EventCallback.Factory.Create<DateTime?>(this, value => VacationRequestToEdit.Start = value));
                    item.AddAttribute(21, "ValueExpression", (Expression<Func<DateTime?>>)(() => VacationRequestToEdit.Start));
                    item.CloseComponent();
                }));
                grid.CloseComponent();

                grid.OpenComponent<MudItem>(23);
                grid.AddAttribute(24, "xs", 12);
                grid.AddAttribute(25, "sm", 6);
                grid.AddAttribute(26, "ChildContent", (RenderFragment)(item =>
                {
                    item.OpenComponent<SfDatePicker<DateTime?>>(27);
                    item.AddAttribute(28, "Placeholder", "Ende");
                    item.AddAttribute(29, "FloatLabelType", FloatLabelType.Auto);
                    item.AddAttribute(30, "Value", VacationRequestToEdit.Ende);
                    item.AddAttribute(31, "ValueChanged", EventCallback.Factory.Create<DateTime?>(this, value => VacationRequestToEdit.Ende = value));
                    item.AddAttribute(32, "ValueExpression", (Expression<Func<DateTime?>>)(() => VacationRequestToEdit.Ende));
                    item.CloseComponent();
                }));
                grid.CloseComponent();

                grid.OpenComponent<MudItem>(34);
                grid.AddAttribute(35, "xs", 12);
                grid.AddAttribute(36, "sm", 4);
                grid.AddAttribute(37, "ChildContent", (RenderFragment)(item =>
                {
                    item.OpenComponent<SfCheckBox<bool?>>(38);
                    item.AddAttribute(39, "Label", "Genehmigt?");
                    // Checked, CheckedChanged and CheckedExpression are the checkbox's form of the
                    // binding triple used for the date pickers.
                    item.AddAttribute(40, "Checked", VacationRequestToEdit.Genehmigt);
                    item.AddAttribute(41, "CheckedChanged", EventCallback.Factory.Create<bool?>(this, value => VacationRequestToEdit.Genehmigt = value));
                    item.AddAttribute(42, "CheckedExpression", (Expression<Func<bool?>>)(() => VacationRequestToEdit.Genehmigt));
                    item.CloseComponent();
                }));
                grid.CloseComponent();

                grid.OpenComponent<MudItem>(44);
                grid.AddAttribute(45, "xs", 12);
                grid.AddAttribute(46, "ChildContent", (RenderFragment)(item =>
                {
                    item.OpenComponent<SfTextBox>(47);
                    item.AddAttribute(48, "Placeholder", "Notiz");
                    item.AddAttribute(49, "Type", Syncfusion.Blazor.Inputs.InputType.Text);
                    item.AddAttribute(50, "FloatLabelType", FloatLabelType.Auto);
                    item.AddAttribute(51, "Multiline", true);
                    item.AddAttribute(52, "Value", VacationRequestToEdit.Notiz);
                    item.AddAttribute(53, "ValueChanged", EventCallback.Factory.Create<string>(this, value => VacationRequestToEdit.Notiz = value));
                    item.AddAttribute(54, "ValueExpression", (Expression<Func<string>>)(() => VacationRequestToEdit.Notiz));
                    item.CloseComponent();
                }));
                grid.CloseComponent();

                grid.OpenComponent<MudItem>(56);
                grid.AddAttribute(57, "xs", 12);
                grid.AddAttribute(58, "ChildContent", (RenderFragment)(item =>
                {
                    item.OpenComponent<MudElement>(59);
                    // With two children, justify-space-between puts Abbrechen at the left end of
                    // the row and Speichern at the right end.
                    item.AddAttribute(60, "Class", "d-flex flex-row justify-space-between py-1 px-1 mt-2");
                    item.AddAttribute(61, "ChildContent", (RenderFragment)(buttons =>
                    {
                        buttons.OpenComponent<MudButton>(62);
                        buttons.AddAttribute(63, "Class", "pa-2");
                        buttons.AddAttribute(64, "Color", MudBlazor.Color.Primary);
                        buttons.AddAttribute(65, "Variant", MudBlazor.Variant.Filled);
                        // Creating the callback with this as receiver makes Blazor re-render this
                        // component after the handler finishes.
                        buttons.AddAttribute(66, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, CancelVacationRequestAddOrEdit));
                        buttons.AddAttribute(67, "ChildContent", (RenderFragment)(label => label.AddContent(68, "Abbrechen")));
                        buttons.CloseComponent();

                        buttons.OpenComponent<MudButton>(70);
                        buttons.AddAttribute(71, "Class", "pa-2");
                        buttons.AddAttribute(72, "Color", MudBlazor.Color.Success);
                        buttons.AddAttribute(73, "Variant", MudBlazor.Variant.Filled);
                        buttons.AddAttribute(74, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, SaveVacationRequestAddOrEdit));
                        buttons.AddAttribute(75, "ChildContent", (RenderFragment)(label => label.AddContent(76, "Speichern")));
                        buttons.CloseComponent();
                    }));
                    item.CloseComponent();
                }));
                grid.CloseComponent();
            }));
            content.CloseComponent();
        }));
        builder.CloseComponent();
    }
    
    public async Task SaveVacationRequestAddOrEdit()
    {
        // Both Start and Ende must be set before saving, since .Value throws on a null date.
        if (!VacationRequestToEdit.Start.HasValue || !VacationRequestToEdit.Ende.HasValue)
        {
            // The method returns before any field is changed, so the dialog stays open with the
            // entered values.
            Toast.ShowError("Bitte Start und Ende angeben.");
            return;
        }
        VacationRequestToEdit.IdFahrer = DriverId;
        // Creation time and creator stay those of the first save.
        VacationRequestToEdit.Angelegt ??= DateTime.Now;
        VacationRequestToEdit.Geaendert = DateTime.Now;
        VacationRequestToEdit.AngelegtDurch ??= Identity.Id;
        // Convert.ToInt32 rounds the fractional day count to the nearest integer, so midnight of
        // the 1st to midnight of the 5th gives 4, and a start and end on the same day gives 0.
        VacationRequestToEdit.Tage = Convert.ToInt32((VacationRequestToEdit.Ende.Value -  VacationRequestToEdit.Start.Value).TotalDays);
        // Any non-zero Count takes the edit path: Add is skipped, and SaveChangesAsync writes only
        // the changes the context is tracking on this object.
        if (VacationRequestToEdit.Count == 0)
        {
            TenantDb.FahrerUrlaubs.Add(VacationRequestToEdit);
        }
        await TenantDb.SaveChangesAsync();
        // The saved object is handed back as the dialog's result data, so the opener can read the
        // stored values after awaiting the dialog.
        MudDialogInstance.Close(DialogResult.Ok(VacationRequestToEdit));
        // Cleared only after Close, because the result above is built from this property.
        VacationRequestToEdit = null;
    }

    public async Task CancelVacationRequestAddOrEdit()
    {
        // Nothing is written to TenantDb, but the bound inputs have already changed the passed-in
        // object, so any edits stay on it in memory.
        MudDialogInstance.Close(DialogResult.Cancel());
        VacationRequestToEdit = null;
    }
}
