/*
 * Loads data for the driver edit page's tabs on demand, saves the driver's vehicle pool rights and
 * lock flag, and routes the penalty grid's edits into a modal dialog. OnTabSelected fills one
 * array per tab index from TenantDb, filtered by DriverId. SaveRights replaces the pool
 * assignments and then updates Driver. PenaltyGridActionBeginHandler intercepts the grid's add,
 * edit and delete actions; add and edit set PenaltyToEdit and call StartPenaltyDialog, which gives
 * the dialog its own context and reloads the penalty list unless the dialog is cancelled. tabs
 * must be bound before OnTabSelected runs, since it reads the active index.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using ClientDb;
using FmWeb.Blazor.Components.Pages.Applications.Users.Drivers.DriversComponents;
using FmWeb.Blazor.Helpers;
using FmWeb.Blazor.Models;
using FmWeb.Blazor.Shared.Users;
using Microsoft.AspNetCore.Components;
using Microsoft.EntityFrameworkCore;
using MudBlazor;
using Syncfusion.Blazor.Grids;

namespace FmWeb.Blazor.Components.Pages.Applications.Users.Drivers;

public partial class AddOrEdit : UserIdentityComponentBase
{
    public Fahrer Driver { get; set; } = new Fahrer();
    public DropdownStringValueSelectItem[] SalutationSelectItems { get; set; } = SalutationHelper.GetDropdownSelectItems();
    public MudTabs? tabs;

    [Inject]
    private IDialogService dialogService { get; set; }

    /// <summary>
    /// Validation messages keyed by rule name; only "required" is defined here.
    /// </summary>
    private IDictionary<string, object> messages = new Dictionary<string, object>
    {
        {"required","Das Feld ist eine Pflichtangabe." },
    };

    public async Task OnTabSelected()
    {
        // Only indexes 1, 3, 6, 7, 8 and 9 load data, and any other tab keeps what it had. Each
        // case re-queries on every selection, so returning to a tab shows fresh rows.
        switch (tabs.ActivePanelIndex)
        {
            case 1:
                Vacation = await TenantDb.FahrerUrlaubs.Where(x => x.IdFahrer == DriverId).OrderByDescending(x => x.Start).ToArrayAsync();
                break;
            case 3:
                // Projects to a new Email with only five columns filled, so the other Email
                // properties stay at their defaults in the list.
                Emails = await TenantDb.Emails.Where(x => x.User == DriverId).Select(x => new Email()
                {
                    Absender = x.Absender,
                    Betreff = x.Betreff,
                    Mailadresse = x.Mailadresse,
                    Id = x.Id,
                    Gesendet = x.Gesendet,
                }).ToArrayAsync();
                break;
            case 6:
                Appointments = await TenantDb.Kalenders.Include(x => x.Fuhrpark).Where(x => x.IdFahrer == DriverId)
                    .OrderByDescending(x => x.StartDateTime).ToArrayAsync();
                break;
            case 7:

                Trainings = await TenantDb.FahrerWeiterbildungs.Include(x => x.Weiterbildung)
                    .Where(x => x.IdFahrer == DriverId).OrderByDescending(x => x.Prueftag).ToArrayAsync();
                break;
            case 8:
                Strafmandates = await TenantDb.Strafmandates.Include(x => x.Fuhrpark).Include(x => x.Adressen).Include(x=>x.Vergkatalog).Where(x => x.IdFahrer == DriverId).OrderByDescending(x=>x.Eingang).ToArrayAsync();
               break;
            case 9:
                AllPools = await TenantDb.Pools.OrderBy(x => x.Bezeichnung).ToArrayAsync();
                // These are the ids the driver is linked to in the join table. AssignedPoolIds
                // keeps only those that also exist in AllPools: links to pools 2, 5 and 9, with
                // only 2 and 9 present, yield [2, 9].
                int[] allDriverPoolIds = await TenantDb.FahrerFahrzeugPools.Where(x => x.FahrerId == DriverId)
                    .Select(x => x.FahrzeugPoolId).Distinct().ToArrayAsync();
                AssignedPoolIds = AllPools.Where(x => allDriverPoolIds.Contains(x.Id)).Select(x => x.Id).ToArray();
                break;

        }
    }


    public async Task SaveRights()
    {
        // This is a full replace. Every existing link for the driver is deleted and saved before
        // the selected ids are inserted, so a pool unticked in the UI disappears, and an empty
        // AssignedPoolIds leaves the driver with no pools.
        FahrerFahrzeugPool[] allDriverPools = await TenantDb.FahrerFahrzeugPools
            .Where(x => x.FahrerId == DriverId).ToArrayAsync();
        TenantDb.RemoveRange(allDriverPools);
        await TenantDb.SaveChangesAsync();

        foreach (int poolId in AssignedPoolIds)
        {
            var tmpFahrzeugPool = new FahrerFahrzeugPool
            {
                FahrerId = DriverId,
                FahrzeugPoolId = poolId,
                Geaendert = DateTime.Now
            };
            TenantDb.FahrerFahrzeugPools.Add(tmpFahrzeugPool);
            await TenantDb.SaveChangesAsync();
            // Detaching after each save stops the context from tracking the new rows.
            TenantDb.Entry(tmpFahrzeugPool).State = EntityState.Detached;
        }

        // A null Fahrersperre counts as false, which clears who set the lock.
        if (Driver.Fahrersperre.GetValueOrDefault())
        {
            Driver.FahrersperreDurch = Identity.Id;
        }
        else
        {
            Driver.FahrersperreDurch = null;
        }
        
        // Update marks the whole Driver entity as modified, so all its properties are written.
        TenantDb.Fahrers.Update(Driver);
        await TenantDb.SaveChangesAsync();
        Toast.ShowSuccess("Die Rechte wurden erfolgreich gespeichert.");
    }


    public async Task PenaltyGridActionBeginHandler(ActionEventArgs<Strafmandate> args)
    {
        // A separate context keyed "AddOrEdit" keeps the loading and deleting here apart from
        // entities tracked by TenantDb.
        var innerTenantDb = GetNewTenantDbContext("AddOrEdit");
        if (args.Data != null)
        {
            if (args.RequestType == Syncfusion.Blazor.Grids.Action.BeginEdit ||
                args.RequestType == Syncfusion.Blazor.Grids.Action.Add)
            {
                // Id 0 means a new row, so a fresh penalty is prefilled with the driver and the
                // creation time; otherwise the stored record is loaded by key.
                if (args.Data.Id == 0)
                {
                    PenaltyToEdit = new Strafmandate() { IdFahrer = DriverId, Angelegt = DateTime.Now };
                }
                else
                {
                    PenaltyToEdit = await innerTenantDb.Strafmandates.FindAsync(args.Data.Id);
                }

                await StartPenaltyDialog();
                // Cancelling stops the grid's own inline editing, because the dialog does the edit
                // instead.
                args.Cancel = true;
            }
        }

        if (args.Data is not null &&
            args.RequestType == Syncfusion.Blazor.Grids.Action.Delete)
        {
            // Removes the row object the grid passed in through the inner context, then reloads
            // the list from that same context.
            innerTenantDb.Strafmandates.Remove(args.Data);
            await innerTenantDb.SaveChangesAsync();
            Strafmandates = await innerTenantDb.Strafmandates.Include(x => x.Fuhrpark).Include(x => x.Adressen).Include(x => x.Vergkatalog)
                .Where(x => x.IdFahrer == DriverId).OrderByDescending(x => x.Eingang).ToArrayAsync();
            Toast.ShowSuccess("Das Strafmandat wurde erfolgreich gelöscht.");
        }
    }

    private async Task StartPenaltyDialog()
    {
        var innerTenantDb = GetNewTenantDbContext("AddOrEdit");
        // The dialog receives the penalty and its own context as parameters, looked up by these
        // names.
        var parameters = new DialogParameters { { "PenaltyToEdit", PenaltyToEdit }, {"TenantDb",innerTenantDb}};

        var dialog = dialogService.Show<PenaltyDialog>(null, parameters,
            new DialogOptions { CloseButton = true, MaxWidth = MaxWidth.ExtraExtraLarge, FullWidth = true, BackdropClick = false, Position = DialogPosition.TopCenter });
        var result = await dialog.Result;

        if (!result.Canceled)
        {
            // Both outcomes detach PenaltyToEdit from the dialog's context and clear it. Only a
            // confirmed dialog reloads the list from TenantDb and shows the success message.
            innerTenantDb.Entry(PenaltyToEdit).State = EntityState.Detached;
            PenaltyToEdit = null;
            Strafmandates = await TenantDb.Strafmandates.Include(x => x.Fuhrpark).Include(x => x.Adressen).Include(x => x.Vergkatalog)
                            .Where(x => x.IdFahrer == DriverId).OrderByDescending(x => x.Eingang).ToArrayAsync();
            Toast.ShowSuccess("Das Strafmandat wurde erfolgreich gespeichert.");
            StateHasChanged();
        }
        else
        {
            innerTenantDb.Entry(PenaltyToEdit).State = EntityState.Detached;
            PenaltyToEdit = null;
        }
    }
}
