/*
 * Loads each tab's lookup lists and records for the vehicle edit page when a tab is selected, and
 * handles grid actions for leasing contracts and vouchers by opening MudBlazor dialogs. It also
 * restores and saves the vehicle's insurance row. Each handler first replaces TenantDb with a new
 * context from GetNewTenantDbContext, and each dialog gets its own separate context. The lists a
 * dialog receives (CostTypes, Mwsts, Addresses and others) are the fields filled by the matching
 * tab case, so they hold whatever that case last loaded. After a dialog closes, the edited entity
 * is detached, the selection is cleared, and the list is read again when the dialog was saved.
 */
using FmWeb.Blazor.Components.Pages.Applications.Users.Vehicles.VehicleComponents;
using FmWeb.Blazor.Extensions;
using FmWeb.Blazor.Models;
using FmWeb.Blazor.Shared.Users;
using ClientDb;
using SystemDb;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Authorization;
using Microsoft.EntityFrameworkCore;
using MudBlazor;
using Syncfusion.Blazor.Grids;
using Syncfusion.Blazor.RichTextEditor;
using System.Linq;
using System.Runtime.CompilerServices;
using Action = Syncfusion.Blazor.Grids.Action;
using DialogOptions = MudBlazor.DialogOptions;

namespace FmWeb.Blazor.Components.Pages.Applications.Users.Vehicles;

public partial class AddOrEdit : UserIdentityComponentBase
{
    /// <summary>
    /// Each selection reloads the data for the active panel index, so the data is fresh on every
    /// visit. Only indexes 3, 4, 6 and 7 load anything; any other index just swaps in a new
    /// context. On the insurance tab (4), FirstAsync throws when the vehicle has no Versicherungs
    /// row. Insurers are addresses with Typ 7, and SF classes are limited to Land "DEU" with IdNr
    /// other than -1. The history includes its address navigation.
    /// </summary>
    public async Task OnTabSelected()
    {
        TenantDb = GetNewTenantDbContext(nameof(AddOrEdit));
        switch (BaseTabs.ActivePanelIndex)
        {
            // Belege Tab
            case 3:
                // Each lookup table is read in full and mapped to DropdownSelectItem in memory.
                // VAT rows are kept when they are valid today (GueltigBis null means open-ended),
                // reduced to the first row per MwstSatz and sorted ascending by rate.
                Vouchers = await TenantDb.Beleges
                                        .OrderByDescending(x => x.Belegdatum)
                                        .Where(x => x.Pkwnr == VehicleId)
                                        .ToArrayAsync();
                // Kostenarten
                CostTypes = (await TenantDb.Kostenartens.ToArrayAsync())
                            .Select(x => new DropdownSelectItem
                            {
                                DisplayText = x.Kostenart, Value = x.Count
                            }).ToArray();
                // Warensorte
                Warensortens = (await TenantDb.Warensortes.OrderBy(x => x.Bezeichnung).ToArrayAsync())
                            .Select(x => new DropdownSelectItem
                            {
                                DisplayText = x.Bezeichnung, Value = x.Id
                            }).ToArray();
                // MwSt
                Mwsts = (await TenantDb.Mwsts.Where(x => x.GueltigVon.Value <= DateTime.Now && (x.GueltigBis == null || x.GueltigBis.Value >= DateTime.Now)).ToArrayAsync())
                                             .DistinctBy(x => x.MwstSatz)
                                             .OrderBy(x => x.MwstSatz)
                                             .ToArray();
                // Every address is offered here, not filtered by Typ, sorted by name with Id as
                // the value.
                Addresses = (await TenantDb.Adressens.OrderBy(x => x.Name).ToArrayAsync())
                            .Select(x => new DropdownSelectItem
                            {
                                DisplayText = x.Name, Value = x.Id
                            }).ToArray();
                // Unlike addresses, the electricity mix uses Count as the dropdown value, so the
                // stored key is Count rather than Id.
                ElectroMix = (await TenantDb.StromMixes.OrderBy(x => x.Bezeichnung).ToArrayAsync())
                            .Select(x => new DropdownSelectItem
                            {
                                DisplayText = x.Bezeichnung, Value = x.Count
                            }).ToArray();
                break;
            // Versicherungen Tab
            case 4:
                // Init Versicherer
                Insurer = (await TenantDb.Adressens.Where(x => x.Typ == 7).ToArrayAsync())
                          .Select(x => new DropdownSelectItem { DisplayText = x.Name, Value = x.Id }).ToArray();
                // Init Versicherung
                Insurance = await TenantDb.Versicherungs.FirstAsync(x => x.IdFuhrpark == VehicleId);
                // Init Zahlungsweise
                BillingMethode = (await TenantDb.Zahlungens.ToArrayAsync())
                                                    .Select(x => new DropdownSelectItem
                                                    {
                                                        DisplayText = x.Bezeichnung, Value = x.Count
                                                    }).ToArray();
                // Init Konten
                BankAccounts = (await TenantDb.Kontos.ToArrayAsync())
                               .Select(x => new DropdownSelectItem
                               {
                                   DisplayText = x.Bezeichnung, Value = x.Count
                               }).ToArray();
                // Init VersicherungsArt
                InsuranceTypes = (await TenantDb.Versicherungsarts.ToArrayAsync())
                                 .Select(x => new DropdownSelectItem
                                 {
                                     DisplayText = x.Bezeichnung, Value = x.Count
                                 }).ToArray();
                // Init SfClasses
                SfClasses = (await TenantDb.Sfs.Where(x => x.Land == "DEU" && x.IdNr != -1).ToArrayAsync())
                            .Select(x => new Sf
                            {
                                Klasse = x.Klasse, IdNr = x.IdNr
                            }).ToArray();
                // Init Versicherungshistorie
                InsuranceHistory = await TenantDb.HisVersicherungs.Include(x => x.Versicherungsadresse)
                                           .Where(x => x.IdFuhrpark == VehicleId)
                                           .ToArrayAsync();
                break;
            // Wartung & Reparatur Tab
            case 6:
                // Names are trimmed for display, and the Id is the value.
                CostCentresDropdownValues = (await TenantDb.Kostenstellens.OrderBy(x => x.Bezeichnung).ToArrayAsync()).Select(
                                                                                                     x => new DropdownSelectItem
                                                                                                     {
                                                                                                         DisplayText = x.Bezeichnung.Trim(), Value = x.Id
                                                                                                     })
                                                                                                 .ToArray();
                // The driver query comes from GetAllDriversForFm with the system context, settings
                // and identity. Sorting by DisplayName happens in memory after the rows are
                // fetched.
                DriverDropdownValues = (await (await TenantDb.Fahrers.GetAllDriversForFm(FpSystemContext,
                                                                   FmSettings,
                                                                   Identity))
                                                    .ToArrayAsync())
                                               .OrderBy(x => x.DisplayName)
                                                                      .Select(x => new DropdownSelectItem
                                                                       {
                                                                           DisplayText = x.DisplayName.Trim(), Value = x.Id
                                                                       })
                                                                      .ToArray();

                // Grouping is reset to WithoutGrouping each time this tab is entered.
                SelectedGroupData = WithoutGrouping;
                break;
            // Verträge Tab
            case 7:
                // Init Autohaus

                CarDealers = (await TenantDb.Adressens.AsNoTracking().Where(x => x.Typ == 2)
                                            .ToArrayAsync())
                             .OrderBy(x => x.Name)
                             .Select(x => new DropdownSelectItem
                             {
                                 DisplayText = x.Name + " " + x.Name2, Value = x.Id
                             }).ToArray();
                // Dealers are read untracked and shown as Name plus Name2. A null Name2 leaves a
                // trailing space, for example "Autohaus Nord ". The vehicle's current dealer is
                // looked up separately by key.
                CarDealer = await TenantDb.Adressens.FindAsync(Kfz.IdAdressenAutohaus);
                break;
        }
    }

    /// <summary>
    /// Grid action hook for contracts: Add and BeginEdit open the custom dialog instead of the grid
    /// editor, and Delete removes the row and refreshes the lists and totals.
    /// </summary>
    public async Task ContractOnActionBegin(ActionEventArgs<Leasing> args)
    {
        TenantDb = GetNewTenantDbContext(nameof(AddOrEdit));

        #region start dialog
        // Start dialog
        if (args.Data != null)
        {
            if (args.RequestType == Action.BeginEdit || args.RequestType == Action.Add)
            {
                // An Id of 0 marks a row the grid has not saved yet, so a fresh contract bound to
                // this vehicle is created instead of a lookup.
                if (args.Data.Id == 0)
                {
                    SelectedOrNewContract = new Leasing
                    {
                        Angelegt = DateTime.Now,
                        IdFuhrpark = VehicleId
                    };
                }
                else
                {
                    // An existing contract is read by key from the new context so the dialog edits
                    // the stored values, not the grid's copy.
                    SelectedOrNewContract = await TenantDb.Leasings.FindAsync(args.Data.Id);
                }

                // The dialog is awaited until it closes. Setting args.Cancel afterwards stops the
                // grid from opening or committing its own edit.
                await StartContractDialog();

                // Cancel event
                args.Cancel = true;

                StateHasChanged();
                await Task.Delay(1500);
            }
        }
        #endregion

        #region deleting current data
        // Remove attaches the grid's row to the new context as deleted, so SaveChangesAsync
        // deletes it by key. The totals are then recomputed from the remaining rows.
        if (args.Data != null && args.RequestType == Action.Delete)
        {
            TenantDb.Leasings.Remove(args.Data);
            await TenantDb.SaveChangesAsync();

            await ReloadLeasingContracts();
        }
        #endregion
    }

    /// <summary>
    /// Reloads the vehicle's contracts, then the financial leasing and the sum of the running
    /// contracts, after a contract was deleted, added or edited.
    /// </summary>
    private async Task ReloadLeasingContracts()
    {
        // Newest contract start first, limited to this vehicle.
        LeasingContracts = await TenantDb.Leasings
                                        .AsNoTracking()
                                        .OrderByDescending(x => x.VertrStart)
                                        .Where(x => x.IdFuhrpark == VehicleId)
                                        .ToArrayAsync();

        foreach (var item in LeasingContracts)
            item.Kfz = null;

        // Of the contracts with VertrTyp 2000, the one with the latest VertrEnde is picked. An
        // empty Leasing is used when there is none, so bindings never see null.
        FinancialLeasing = LeasingContracts.Where(x => x.VertrTyp == 2000).OrderByDescending(x => x.VertrEnde)
                                           .FirstOrDefault() ?? new Leasing();

        // The sum starts again from the remaining running contracts; a null amount counts as 0.
        LeasingSum = 0;
        foreach (var item in LeasingContracts)
        {
            // Only contracts whose end lies after now count. For example, running contracts of 300
            // and null plus an ended one of 200 give 300 + 0 = 300.
            if (item.VertrEnde > DateTime.Now)
            {
                LeasingSum = (LeasingSum ?? 0) + (item.VertrBetrag ?? 0);
            }
        }
    }

    /// <summary>
    /// The dialog gets its own context as TenantDb, so its saves are independent of the page's
    /// context. The result only decides the cleanup and the reload.
    /// </summary>
    async Task StartContractDialog()
    {
        var dbContext = GetNewTenantDbContext(nameof(AddOrEdit));

        var parameters = new DialogParameters
        {
            { nameof(SelectedOrNewContract), SelectedOrNewContract },
            { nameof(AdderssesLeasingContracts), AdderssesLeasingContracts },
            { nameof(VehicleId), VehicleId },
            { nameof(TenantDb), dbContext }
        };

        // Disabling backdrop clicks means the dialog closes only through its own buttons or the
        // close button.
        var dialogRef = dialogService.Show<ContractDialog>(null, parameters, new DialogOptions
        {
            CloseButton = true,
            MaxWidth = MaxWidth.Large,
            FullWidth = true,
            BackdropClick = false,
            Position = DialogPosition.TopCenter
        });

        var result = await dialogRef.Result;
        if (!result.Canceled)
        {
            // Both branches detach the entity from the dialog's context and clear the selection,
            // so the next Add or Edit starts from a clean state.
            dbContext.Entry(SelectedOrNewContract).State = EntityState.Detached;
            SelectedOrNewContract = null;

            Toast.ShowSuccess("Der Vertrag wurde erfolgreich gespeichert.");

            // The list is reloaded without tracking and Kfz is cleared on every row, so the grid
            // holds plain rows with no navigation graph attached to the vehicle; the sum and the
            // financial leasing follow the saved contract.
            await ReloadLeasingContracts();

            StateHasChanged();
        }
        else
        {
            dbContext.Entry(SelectedOrNewContract).State = EntityState.Detached;
            SelectedOrNewContract = null;
        }
    }

    /// <summary>
    /// Same flow as the contract grid, keyed by Zaehler. New vouchers are prefilled for this
    /// vehicle and its driver.
    /// </summary>
    public async Task VoucherOnActionBegin(ActionEventArgs<Belege> args)
    {
        TenantDb = GetNewTenantDbContext(nameof(AddOrEdit));

        #region Start Dialog

        if (args.Data != null)
        {
            if (args.RequestType == Action.BeginEdit || args.RequestType == Action.Add)
            {
                if (args.Data.Zaehler == 0)
                {
                    // The default cost type is the first whose text contains "TANKEN", compared
                    // case-insensitively. It stays null if CostTypes was never loaded or nothing
                    // matches.
                    var dropdown = CostTypes?.FirstOrDefault(x => x.DisplayText.ToUpperInvariant().Contains("Tanken".ToUpperInvariant()));

                    // The driver comes from Fuhrpark.IdFahrer and the date is now.
                    SelectedOrNewBelege = new()
                    {
                        Pkwnr = VehicleId,
                        IdFahrer = Fuhrpark.IdFahrer,
                        Belegdatum = DateTime.Now,
                        IdKostenarten = dropdown?.Value
                    };
                }
                else
                {
                    // An existing voucher is read by key from the new context before editing.
                    SelectedOrNewBelege = await TenantDb.Beleges.FindAsync(args.Data.Zaehler);
                }

                await StartVoucherDialog();

                // Cancel event
                args.Cancel = true;

                StateHasChanged();
                await Task.Delay(1500);
            }
        }

        #endregion

        #region deleting current data
        // Delete works like the contract delete. The list is then re-read with the same
        // date-descending query the voucher tab uses.
        if (args.Data != null && args.RequestType == Action.Delete)
        {
            TenantDb.Beleges.Remove(args.Data);
            await TenantDb.SaveChangesAsync();

            Vouchers = await TenantDb.Beleges
                                     .OrderByDescending(x => x.Belegdatum)
                                     .Where(x => x.Pkwnr == VehicleId)
                                     .ToArrayAsync();
        }

        #endregion
    }

    /// <summary>
    /// Passes the lookup lists filled by the voucher tab, plus Drivers, Kfz and a separate context
    /// for the dialog's own saves.
    /// </summary>
    async Task StartVoucherDialog()
    {
        var dbContext = GetNewTenantDbContext(nameof(AddOrEdit));

        var parameters = new DialogParameters
        {
            { nameof(SelectedOrNewBelege), SelectedOrNewBelege },
            { nameof(CostTypes), CostTypes },
            { nameof(Drivers), Drivers },
            { nameof(Mwsts), Mwsts },
            { nameof(ElectroMix), ElectroMix },
            { nameof(Kfz), Kfz },
            { nameof(Addresses), Addresses },
            { nameof(Warensortens), Warensortens },
            { nameof(VehicleId), VehicleId },
            { nameof(TenantDb), dbContext }
        };

        var dialogRef = dialogService.Show<VoucherDialog>(null, parameters, new DialogOptions
        {
            CloseButton = true,
            MaxWidth = MaxWidth.Large,
            FullWidth = true,
            BackdropClick = false,
            Position = DialogPosition.TopCenter
        });

        var result = await dialogRef.Result;
        if (!result.Canceled)
        {
            dbContext.Entry(SelectedOrNewBelege).State = EntityState.Detached;
            SelectedOrNewBelege = null;

            Toast.ShowSuccess("Der Beleg wurde erfolgreich gespeichert.");

            // After a save, the list is re-read through the page's context so the grid shows the
            // stored row.
            Vouchers = await TenantDb.Beleges
                                     .OrderByDescending(x => x.Belegdatum)
                                     .Where(x => x.Pkwnr == VehicleId)
                                     .ToArrayAsync();

            StateHasChanged();
        }
        else
        {
            dbContext.Entry(SelectedOrNewBelege).State = EntityState.Detached;
            SelectedOrNewBelege = null;
        }
    }

    // Insurance
    public async Task RestoreInsuranceContract()
    {
        // A new context is created first, so the detach below acts on that context.
        TenantDb = GetNewTenantDbContext(nameof(AddOrEdit));
        // Restoring discards unsaved edits by reading the stored row again; like the tab load, it
        // throws if the row is missing.
        TenantDb.Entry(Insurance).State = EntityState.Detached;
        Insurance = await TenantDb.Versicherungs.FirstAsync(x => x.IdFuhrpark == VehicleId);
        StateHasChanged();
    }

    /// <summary>
    /// Update marks the whole Insurance graph as modified in a new context, so every column is
    /// written. Any save exception reaches the caller.
    /// </summary>
    public async Task SaveInsuranceContract()
    {
        TenantDb = GetNewTenantDbContext(nameof(AddOrEdit));
        TenantDb.Versicherungs.Update(Insurance);
        await TenantDb.SaveChangesAsync();
    }
}
