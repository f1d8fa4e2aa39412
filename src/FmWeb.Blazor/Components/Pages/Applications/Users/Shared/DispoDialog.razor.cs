/*
 * Shows a MudBlazor dialog that creates or edits a calendar appointment (Kalender) through the
 * tenant database passed in by the caller. If the appointment already belongs to a series,
 * OnInitializedAsync first asks through DispoEditSeriesDialog whether to edit just that entry or
 * the whole series, and stores the answer in EditRecurrence. The appointment editor is shown only
 * after that question is settled. Saving takes one of three paths: a new appointment with a
 * recurrence rule becomes a set of rows sharing one series key; a series edit copies the shared
 * fields onto every row with that key; anything else saves a single row.
 */
using ClientDb;

using FmWeb.Blazor.Components.Pages.Applications.Users.Dispo.DispoComponents;
using FmWeb.Blazor.Helpers;
using FmWeb.Blazor.Interfaces;
using FmWeb.Blazor.Models;
using FmWeb.Blazor.Models.Dispo;

using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.EntityFrameworkCore;

using MudBlazor;

namespace FmWeb.Blazor.Components.Pages.Applications.Users.Shared;

public class DispoDialog : ComponentBase
{
    /// <summary>
    /// Used only to show the edit-one-or-series question before editing starts.
    /// </summary>
    [Inject]
    private IDialogService dialogService { get; set; }

    [Inject]
    private IToast Toast { get; set; }

    /// <summary>
    /// Supplied by the MudBlazor dialog host, and every close in this class goes through it. The
    /// appointment is returned as an Ok result, and a cancel returns Cancel.
    /// </summary>
    [CascadingParameter]
    public MudDialogInstance MudDialogInstance { get; set; }

    /// <summary>
    /// Dereferenced in OnInitializedAsync without a null check, so callers must pass it. An EventId
    /// of 0 marks a new appointment, and it is set to null after the dialog closes on the
    /// single-save and cancel paths.
    /// </summary>
    [Parameter]
    public Kalender AppointmentToEdit { get; set; }

    [Parameter]
    public List<Kfz> Vehicles { get; set; }

    [Parameter]
    public DropdownSelectItem[] CostCentresDropdownValues { get; set; }

    [Parameter]
    public DropdownSelectItem[] DriverDropdownValues { get; set; }

    /// <summary>
    /// All reads and writes run on this caller-owned context, so whether entities are tracked
    /// affects what SaveChangesAsync writes.
    /// </summary>
    [Parameter]
    public Flottenmanager001Context TenantDb { get; set; }

    /// <summary>
    /// Set only from the series question. When true, the delete-series button appears and a save
    /// without a rule updates every row in the series.
    /// </summary>
    public bool EditRecurrence { get; set; }

    [Inject]
    private ILoggerFactory LoggerFactory { get; set; }
    [Inject]
    private IConfiguration Configuration { get; set; }

    /// <summary>
    /// Handed to the editor component, and its Rule is checked on save to decide whether to expand
    /// a new appointment into a series.
    /// </summary>
    public ReccurrenceRule RecurrenceRule = new ReccurrenceRule();
    /// <summary>
    /// Stays false until OnInitializedAsync finishes, so renders during the series question show
    /// only the buttons.
    /// </summary>
    public bool hasAsked { get; set; }

    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.OpenComponent<MudDialog>(0);
        builder.AddAttribute(1, "DialogContent", (RenderFragment)(content => {
            // The editor gets the same parameter instances, so its edits to AppointmentToEdit and
            // RecurrenceRule are what CloseDDialog saves.
            if(hasAsked) {
                content.OpenComponent<DispoDialogComponent>(2);
                content.AddComponentParameter(3, "AppointmentToEdit", AppointmentToEdit);
                content.AddComponentParameter(4, "Vehicles", Vehicles);
                content.AddComponentParameter(5, "CostCentresDropdownValues", CostCentresDropdownValues);
                content.AddComponentParameter(6, "TenantDb", TenantDb);
                content.AddComponentParameter(7, "RecurrenceRule", RecurrenceRule);
                content.AddComponentParameter(8, "EditRecurrence", EditRecurrence);
                content.AddComponentParameter(9, "DriverDropdownValues", DriverDropdownValues);
                content.CloseComponent();
            }
            content.OpenComponent<MudGrid>(10);
            content.AddAttribute(11, "ChildContent", (RenderFragment)(grid => {
                grid.OpenComponent<MudItem>(12);
                grid.AddComponentParameter(13, "xs", 12);
                grid.AddComponentParameter(14, "md", 12);
                grid.AddAttribute(15, "ChildContent", (RenderFragment)(item => {
                    item.OpenComponent<MudElement>(16);
                    item.AddComponentParameter(17, "Class", "d-flex flex-row justify-space-between py-1 px-1 mt-2");
                    item.AddAttribute(18, "ChildContent", (RenderFragment)(buttons => {
                        buttons.OpenComponent<MudButton>(19);
                        buttons.AddComponentParameter(20, "Class", "pa-2");
                        buttons.AddComponentParameter(21, "Color", Color.Info);
                        buttons.AddComponentParameter(22, "Variant", Variant.Filled);
                        buttons.AddComponentParameter(23, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, () => CloseDDialog(false)));
                        buttons.AddAttribute(24, "ChildContent", (RenderFragment)(label => label.AddMarkupContent(25, "Schließen")));
                        buttons.CloseComponent();
                        // Deleting a series makes sense only after the user chose to edit the
                        // series.
                        if(EditRecurrence) {
                            buttons.OpenComponent<MudButton>(26);
                            buttons.AddComponentParameter(27, "Class", "pa-2");
                            buttons.AddComponentParameter(28, "Color", Color.Error);
                            buttons.AddComponentParameter(29, "Variant", Variant.Filled);
                            buttons.AddComponentParameter(30, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, CloseDDialogDeleteSeries));
                            buttons.AddAttribute(31, "ChildContent", (RenderFragment)(label => label.AddMarkupContent(32, "Serie Löschen")));
                            buttons.CloseComponent();
                        }
                        buttons.OpenComponent<MudButton>(33);
                        buttons.AddComponentParameter(34, "Class", "pa-2");
                        buttons.AddComponentParameter(35, "Color", Color.Primary);
                        buttons.AddComponentParameter(36, "Variant", Variant.Filled);
                        buttons.AddComponentParameter(37, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, () => CloseDDialog(true)));
                        buttons.AddAttribute(38, "ChildContent", (RenderFragment)(label => label.AddContent(39, "Speichern")));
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

    protected override async Task OnInitializedAsync()
    {
        // A non-null series key means the appointment is part of a series, so the user must choose
        // the scope first.
        if(AppointmentToEdit.SeerienTerminKey != null) {
            await EditSeriesDialog();
        }

        // Set even when the question was cancelled, in which case the dialog has already been
        // closed.
        hasAsked = true;

        await base.OnInitializedAsync();
    }

    /// <summary>
    /// Loads every row sharing the appointment's series key and removes them all in one
    /// SaveChangesAsync.
    /// </summary>
    private async Task CloseDDialogDeleteSeries()
    {
        var events = await TenantDb.Kalenders.Where(x => x.SeerienTerminKey == AppointmentToEdit.SeerienTerminKey).ToArrayAsync();

        foreach(var @event in events) {
            TenantDb.Kalenders.Remove(@event);
        }
        await TenantDb.SaveChangesAsync();

        MudDialogInstance.Close(DialogResult.Ok(AppointmentToEdit));

    }
    private async Task CloseDDialog(bool save)
    {
        if(save) {
            if(RecurrenceRule.Rule != null) {
                // The rule is expanded into start times beginning at the appointment's start. Each
                // new entry keeps the original duration, e.g. 09:30 to the next day 11:15 gives
                // 25:45 after each date; with no end time, EndDateTime stays null.
                var ruleCollection = RecurrenceDateGenerator.GetRecurrenceDateTimeCollection(RecurrenceRule.Rule, AppointmentToEdit.StartDateTime);

                // Only a new appointment is expanded, and the original unsaved appointment itself
                // is not stored.
                if(AppointmentToEdit.EventId == 0) {
                    // The N format gives 32 hex digits with no hyphens; the first 19 become the
                    // key shared by all generated rows.
                    string seriesKey = Guid.NewGuid().ToString("N").Substring(0, 19);

                    foreach(var date in ruleCollection) {
                        var tempEvent = new Kalender {
                            IdFuhrpark = AppointmentToEdit.IdFuhrpark,
                            StartDateTime = date,
                            EndDateTime = AppointmentToEdit.EndDateTime == null ? null : date + (AppointmentToEdit.EndDateTime.Value - AppointmentToEdit.StartDateTime),
                            IdKostenstellen = AppointmentToEdit.IdKostenstellen,
                            Auftragsnr = AppointmentToEdit.Auftragsnr,
                            Subject = AppointmentToEdit.Subject,
                            FsNr = AppointmentToEdit.FsNr,
                            Location = AppointmentToEdit.Location,
                            IdFahrer = AppointmentToEdit.IdFahrer,
                            Body = AppointmentToEdit.Body,
                            SeerienTerminKey = seriesKey
                        };

                        // Each row is saved and then detached, so the context does not keep
                        // tracking every generated entry of the series.
                        TenantDb.Kalenders.Update(tempEvent);
                        await TenantDb.SaveChangesAsync();
                        TenantDb.Entry(tempEvent).State = EntityState.Detached;
                    }

                    // Returns early, skipping the shared save below and leaving AppointmentToEdit
                    // set.
                    MudDialogInstance.Close(DialogResult.Ok(AppointmentToEdit));
                    return;
                }
            }
            else if(EditRecurrence) {

                // The rows are loaded untracked, and Update then marks each one as modified as a
                // whole.
                var events = await TenantDb.Kalenders
                    .AsNoTracking()
                    .Where(x => x.SeerienTerminKey == AppointmentToEdit.SeerienTerminKey)
                    .ToArrayAsync();

                foreach(var dbEvent in events) {
                    dbEvent.IdFuhrpark = AppointmentToEdit.IdFuhrpark;
                    dbEvent.IdKostenstellen = AppointmentToEdit.IdKostenstellen;
                    dbEvent.Auftragsnr = AppointmentToEdit.Auftragsnr;
                    dbEvent.Subject = AppointmentToEdit.Subject;
                    dbEvent.FsNr = AppointmentToEdit.FsNr;
                    dbEvent.Location = AppointmentToEdit.Location;
                    dbEvent.IdFahrer = AppointmentToEdit.IdFahrer;
                    dbEvent.Body = AppointmentToEdit.Body;

                    TenantDb.Kalenders.Update(dbEvent);
                }
            }
            else {
                // A new appointment is staged directly. An existing one is loaded and overwritten
                // so the tracked instance carries the changes.
                if(AppointmentToEdit.EventId == 0)
                    TenantDb.Kalenders.Update(AppointmentToEdit);
                else {
                    var dbEvent = await TenantDb.Kalenders.FindAsync(AppointmentToEdit.EventId);
                    // SetValues copies matching property values onto the tracked row, and only the
                    // values that differ are marked modified.
                    TenantDb.Entry(dbEvent).CurrentValues.SetValues(AppointmentToEdit);
                }
            }

            // A single save covers both the series-wide update and the single-appointment path.
            await TenantDb.SaveChangesAsync();
            MudDialogInstance.Close(DialogResult.Ok(AppointmentToEdit));
            AppointmentToEdit = null;
        }
        else {
            MudDialogInstance.Close(DialogResult.Cancel());
            AppointmentToEdit = null;
        }
    }

    /// <summary>
    /// Waits for the user's answer: Ok carries a bool, where true means the whole series. The close
    /// button cancels and closes this dialog too, and clicking the backdrop does not dismiss it.
    /// </summary>
    private async Task EditSeriesDialog()
    {
        var parameter = new DialogParameters();

        var dialog = dialogService.Show<DispoEditSeriesDialog>(null, parameter,
                    new DialogOptions {
                        CloseButton = true,
                        MaxWidth = MaxWidth.ExtraExtraLarge,
                        FullWidth = true,
                        BackdropClick = false,
                        Position = DialogPosition.TopCenter
                    });

        if(!(await dialog.Result).Canceled) {
            // The cast relies on DispoEditSeriesDialog always closing Ok with a bool.
            EditRecurrence = (bool)(await dialog.Result).Data;
            hasAsked = true;
        }
        else {
            MudDialogInstance.Close(DialogResult.Cancel());
        }
    }
}
