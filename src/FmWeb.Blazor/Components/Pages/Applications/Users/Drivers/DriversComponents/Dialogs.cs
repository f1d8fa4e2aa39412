/*
 * Two Blazor components, built by hand in BuildRenderTree, render the add or edit dialogs for a
 * driver's penalty and training records inside a MudDialog. Each dialog edits an entity passed in
 * by the caller and saves it through the tenant database context passed alongside. PenaltyDialog
 * supplies only a title and delegates the form to PenaltyAddOrEdit, which gets its save and cancel
 * steps as callbacks. TrainingDialog builds its own form and binds each input straight to the
 * entity's properties. Both close their dialog instance with Ok carrying the saved entity, or with
 * Cancel, and then drop their reference to the entity.
 */
using System.Linq.Expressions;
using ClientDb;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.EntityFrameworkCore;
using MudBlazor;
using Syncfusion.Blazor.Calendars;
using Syncfusion.Blazor.DropDowns;

using Syncfusion.Blazor.Inputs;
namespace FmWeb.Blazor.Components.Pages.Applications.Users.Drivers.DriversComponents;

public class PenaltyDialog : ComponentBase
{
    /// <summary>
    /// MudBlazor fills this in when the component is shown through its dialog service; both close
    /// methods call Close on it, so they depend on the component running as a dialog.
    /// </summary>
    [CascadingParameter] public MudDialogInstance MudDialogInstance { get; set; }

    [Parameter] public Strafmandate PenaltyToEdit { get; set; }
    [Parameter] public Flottenmanager001Context TenantDb { get; set; }

    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        // Sequence numbers are fixed literals so the renderer can diff successive renders by
        // source position; they must stay unique and in this order, so a new attribute needs a new
        // number rather than a renumbering.
        builder.OpenComponent<MudDialog>(0);
        builder.AddAttribute(1, "DialogContent", (RenderFragment)(content =>
        {
            content.OpenComponent<MudText>(2);
            content.AddAttribute(3, "Typo", Typo.h5);
            content.AddAttribute(4, "Color", Color.Primary);
            content.AddAttribute(5, "Class", "mb-4");
            content.AddAttribute(6, "ChildContent", (RenderFragment)(title =>
            {
                // Id 0 marks an entity not yet stored: a fresh Strafmandate with Id 0 gets the add
                // title, while one loaded with Id 17 gets the edit title.
                title.AddContent(7, PenaltyToEdit.Id == 0 ? "Neues Strafmandat hinzufügen" : "Strafmandat bearbeiten");
            }));
            content.CloseComponent();

            content.OpenComponent<PenaltyAddOrEdit>(8);
            content.AddAttribute(9, "Strafmandate", PenaltyToEdit);
            content.AddAttribute(10, "TenantDb", TenantDb);
            content.AddAttribute(11, "ShowDriverSelection", false);
            // Save and close are handed over as Func<Task> so the child form can await them; this
            // component, not the child, persists the entity and closes the dialog.
            content.AddAttribute(12, "ActionOnSave", new Func<Task>(CloseAndSave));
            content.AddAttribute(13, "ActionOnClose", new Func<Task>(CloseAndCancel));
            content.CloseComponent();
        }));
        builder.CloseComponent();
    }

    public async Task CloseAndSave()
    {
        // Update makes TenantDb track the entity for saving before SaveChangesAsync writes it; a
        // failing save throws before Close runs, so the dialog stays open.
        TenantDb.Strafmandates.Update(PenaltyToEdit);
        await TenantDb.SaveChangesAsync();

        // The saved entity goes back to the caller in the Ok result; the reference is cleared only
        // after that.
        MudDialogInstance.Close(DialogResult.Ok(PenaltyToEdit));
        PenaltyToEdit = null;
    }

    public async Task CloseAndCancel()
    {
        MudDialogInstance.Close(DialogResult.Cancel());

        PenaltyToEdit = null;
    }
}


/// <summary>
/// Every input change is written straight into TrainingToEdit, so the entity holds the edits even
/// when the user cancels.
/// </summary>
public class TrainingDialog : ComponentBase
{
    [CascadingParameter] public MudDialogInstance MudDialogInstance { get; set; }

    [Parameter] public IEnumerable<Weiterbildung> TrainingTypes { get; set; }
    [Parameter] public FahrerWeiterbildung TrainingToEdit { get; set; }
    [Parameter] public Flottenmanager001Context TenantDb { get; set; }
    /// <summary>
    /// Driver key written into the record on save, overriding whatever IdFahrer the record held.
    /// </summary>
    [Parameter] public int DriverId { get; set; }

    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.OpenComponent<MudDialog>(0);
        builder.AddAttribute(1, "DialogContent", (RenderFragment)(content =>
        {
            content.OpenComponent<MudText>(2);
            content.AddAttribute(3, "Typo", Typo.h5);
            content.AddAttribute(4, "Color", Color.Primary);
            content.AddAttribute(5, "Class", "mb-4");
            content.AddAttribute(6, "ChildContent", (RenderFragment)(title =>
            {
                title.AddContent(7, TrainingToEdit.Id == 0 ? "Weiterbildung hinzufügen" : "Weiterbildung bearbeiten");
            }));
            content.CloseComponent();

            content.OpenComponent<MudGrid>(8);
            content.AddAttribute(9, "ChildContent", (RenderFragment)(grid =>
            {
                grid.OpenComponent<MudItem>(10);
                // Twelve of the grid's twelve columns on extra-small and small screens, so each
                // input takes a full row.
                grid.AddAttribute(11, "xs", 12);
                grid.AddAttribute(12, "sm", 12);
                grid.AddAttribute(13, "ChildContent", (RenderFragment)(item =>
                {
                    // The value type int? matches IdWeiterbildung, so a record with no training
                    // type picked keeps null.
                    item.OpenComponent<SfDropDownList<int?, Weiterbildung>>(14);
                    item.AddAttribute(15, "Placeholder", "Weiterbildungsart");
                    item.AddAttribute(16, "DataSource", TrainingTypes);
                    item.AddAttribute(17, "AllowFiltering", true);
                    // Typed text matches anywhere in the displayed text, not only at its start.
                    item.AddAttribute(18, "FilterType", Syncfusion.Blazor.DropDowns.FilterType.Contains);
                    item.AddAttribute(19, "FloatLabelType", FloatLabelType.Auto);
                    item.AddAttribute(20, "Value", TrainingToEdit.IdWeiterbildung);
                    // ValueChanged writes the picked Id back, and ValueExpression names the bound
                    // property; together they do what @bind-Value does in Razor markup.
                    item.AddAttribute(21, "ValueChanged", EventCallback.Factory.Create<int?>(this, value => { TrainingToEdit.IdWeiterbildung = value; }));
                    item.AddAttribute(22, "ValueExpression", (Expression<Func<int?>>)(() => TrainingToEdit.IdWeiterbildung));
                    item.AddAttribute(23, "ChildContent", (RenderFragment)(fields =>
                    {
                        fields.OpenComponent<DropDownListFieldSettings>(24);
                        // Maps each Weiterbildung's Id to the selected value and its Bezeichnung
                        // to the shown text.
                        fields.AddAttribute(25, "Value", "Id");
                        fields.AddAttribute(26, "Text", "Bezeichnung");
                        fields.CloseComponent();
                    }));
                    item.CloseComponent();
                }));
                grid.CloseComponent();

                grid.OpenComponent<MudItem>(27);
                grid.AddAttribute(28, "xs", 12);
                grid.AddAttribute(29, "sm", 12);
                grid.AddAttribute(30, "ChildContent", (RenderFragment)(item =>
                {
                    item.OpenComponent<SfDatePicker<DateTime?>>(31);
                    item.AddAttribute(32, "Placeholder", "Datum");
                    item.AddAttribute(33, "FloatLabelType", FloatLabelType.Auto);
                    item.AddAttribute(34, "Value", TrainingToEdit.Prueftag);
                    // Same binding pattern as the dropdown; clearing the picker writes null into
                    // Prueftag.
                    item.AddAttribute(35, "ValueChanged", EventCallback.Factory.Create<DateTime?>(this, value => { TrainingToEdit.Prueftag = value; }));
                    item.AddAttribute(36, "ValueExpression", (Expression<Func<DateTime?>>)(() => TrainingToEdit.Prueftag));
                    item.CloseComponent();
                }));
                grid.CloseComponent();

                grid.OpenComponent<MudItem>(37);
                grid.AddAttribute(38, "xs", 12);
                grid.AddAttribute(39, "sm", 12);
                grid.AddAttribute(40, "ChildContent", (RenderFragment)(item =>
                {
                    item.OpenComponent<SfTextBox>(41);
                    item.AddAttribute(42, "Placeholder", "Notiz");
                    item.AddAttribute(43, "Type", Syncfusion.Blazor.Inputs.InputType.Text);
                    item.AddAttribute(44, "FloatLabelType", FloatLabelType.Auto);
                    item.AddAttribute(45, "Multiline", true);
                    // The note is bound as a multi-line string to Hinweis, using the same Value,
                    // ValueChanged and ValueExpression pattern.
                    item.AddAttribute(46, "Value", TrainingToEdit.Hinweis);
                    item.AddAttribute(47, "ValueChanged", EventCallback.Factory.Create<string>(this, value => { TrainingToEdit.Hinweis = value; }));
                    item.AddAttribute(48, "ValueExpression", (Expression<Func<string>>)(() => TrainingToEdit.Hinweis));
                    item.CloseComponent();
                }));
                grid.CloseComponent();

                grid.OpenComponent<MudItem>(49);
                grid.AddAttribute(50, "xs", 12);
                grid.AddAttribute(51, "ChildContent", (RenderFragment)(item =>
                {
                    item.OpenComponent<MudElement>(52);
                    item.AddAttribute(53, "Class", "d-flex flex-row justify-space-between py-1 px-1 mt-2");
                    item.AddAttribute(54, "ChildContent", (RenderFragment)(buttons =>
                    {
                        buttons.OpenComponent<MudButton>(55);
                        buttons.AddAttribute(56, "Class", "pa-2");
                        buttons.AddAttribute(57, "Color", Color.Primary);
                        buttons.AddAttribute(58, "Variant", Variant.Filled);
                        // Both buttons use no-argument method groups; the factory ignores the
                        // MouseEventArgs and lets this component re-render after the handler
                        // finishes.
                        buttons.AddAttribute(59, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, CancelTrainingAddOrEdit));
                        buttons.AddAttribute(60, "ChildContent", (RenderFragment)(label => label.AddContent(61, "Abbrechen")));
                        buttons.CloseComponent();

                        buttons.OpenComponent<MudButton>(62);
                        buttons.AddAttribute(63, "Class", "pa-2");
                        buttons.AddAttribute(64, "Color", Color.Success);
                        buttons.AddAttribute(65, "Variant", Variant.Filled);
                        buttons.AddAttribute(66, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, SaveTrainingAddOrEdit));
                        buttons.AddAttribute(67, "ChildContent", (RenderFragment)(label => label.AddContent(68, "Speichern")));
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

    /// <summary>
    /// Speichern von Weiterbildung
    /// </summary>
    public async Task SaveTrainingAddOrEdit()
    {
        // Set on every save, so the record always belongs to the driver the dialog was opened for.
        TrainingToEdit.IdFahrer = DriverId;
        // Angelegt keeps the time of the first save, in the server's local time.
        TrainingToEdit.Angelegt ??= DateTime.Now;

        // A record with Id 0 is new and is added here; a record with an Id is not attached, so its
        // edits reach the database only if TenantDb already tracks that instance.
        if (TrainingToEdit.Id == 0)
        {
            TenantDb.FahrerWeiterbildungs.Add(TrainingToEdit);
        }

        // A failing save throws before Close, leaving the dialog open with the edited values.
        await TenantDb.SaveChangesAsync();

        MudDialogInstance.Close(DialogResult.Ok(TrainingToEdit));
        TrainingToEdit = null;
    }

    /// <summary>
    /// Abbruch des Blazor-Dialogs
    /// </summary>
    public async Task CancelTrainingAddOrEdit()
    {
        // Cancel only closes the dialog; values the inputs already wrote into TrainingToEdit are
        // not reverted, and a tracked instance would still carry them into a later
        // SaveChangesAsync on TenantDb.
        MudDialogInstance.Close(DialogResult.Cancel());

        TrainingToEdit = null;
    }
}
