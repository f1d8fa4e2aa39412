/*
 * Renders a MudBlazor dialog for adding or editing one leasing contract and saves it through the
 * tenant database context. BuildRenderTree wraps BuildDialogContent, which draws a title and a
 * grid filled by BuildContractFields. Each grid cell comes from a helper that returns a
 * RenderFragment bound two-way to one property of SelectedOrNewContract through a value, a
 * ValueChanged callback and a ValueExpression. Inputs write straight into the passed contract
 * object. Saving stores the vehicle id, then adds or updates the contract by its Id and closes the
 * dialog with it; cancelling closes with a cancel result.
 */
using System;
using System.Collections.Generic;
using System.Linq.Expressions;
using System.Threading.Tasks;
using ClientDb;
using FmWeb.Blazor.Models;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using MudBlazor;
using Syncfusion.Blazor.Buttons;
using Syncfusion.Blazor.Calendars;
using Syncfusion.Blazor.DropDowns;
using Syncfusion.Blazor.Inputs;
using Color = MudBlazor.Color;
using InputType = Syncfusion.Blazor.Inputs.InputType;
using Variant = MudBlazor.Variant;

namespace FmWeb.Blazor.Components.Pages.Applications.Users.Vehicles.VehicleComponents
{
    public class ContractDialog : ComponentBase
    {
        /// <summary>
        /// Supplied by the surrounding MudBlazor dialog; both button handlers close the dialog
        /// through it.
        /// </summary>
        [CascadingParameter]
        public MudDialogInstance MudDialogInstance { get; set; }

        /// <summary>
        /// Every input writes into this object directly, and an Id of 0 makes the title and the
        /// save path treat it as a new record.
        /// </summary>
        [Parameter]
        public Leasing SelectedOrNewContract { get; set; }

        /// <summary>
        /// Options for the company dropdown; each item's Value property is bound to IdAdressen and
        /// DisplayText is shown.
        /// </summary>
        [Parameter]
        public DropdownSelectItem[] AdderssesLeasingContracts { get; set; }

        /// <summary>
        /// Copied into the contract's IdFuhrpark on save, whatever value the contract had before.
        /// </summary>
        [Parameter]
        public int VehicleId { get; set; }

        /// <summary>
        /// The context the contract is added to or updated in; SaveContractAddOrEdit calls
        /// SaveChangesAsync on it.
        /// </summary>
        [Parameter]
        public Flottenmanager001Context TenantDb { get; set; }

        /// <summary>
        /// The tree is built by hand, so the numbers passed to each builder call are fixed sequence
        /// ids that Blazor's diffing uses to match frames between renders; they must stay constant
        /// per call site.
        /// </summary>
        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.OpenComponent<MudDialog>(0);
            // Passed as a delegate, so the content is rebuilt from the current contract values on
            // every render of this component.
            builder.AddAttribute(1, "DialogContent", (RenderFragment)BuildDialogContent);
            builder.CloseComponent();
        }

        private void BuildDialogContent(RenderTreeBuilder builder)
        {
            builder.OpenComponent<MudText>(0);
            builder.AddComponentParameter(1, "Typo", Typo.h5);
            builder.AddComponentParameter(2, "Color", Color.Primary);
            builder.AddComponentParameter(3, "Class", "mb-4");
            // An h6 MudText is nested inside the h5 MudText that carries the colour and bottom
            // margin.
            builder.AddAttribute(4, "ChildContent", (RenderFragment)(title =>
            {
                title.OpenComponent<MudText>(5);
                title.AddComponentParameter(6, "Typo", Typo.h6);
                // An unsaved contract (Id 0) shows the add title, a stored one the edit title.
                title.AddAttribute(7, "ChildContent", (RenderFragment)(text =>
                    text.AddContent(8, SelectedOrNewContract.Id == 0
                        ? "Vertrag hinzufügen"
                        : "Vertrag bearbeiten " + SelectedOrNewContract.VertrNr)));
                title.CloseComponent();
            }));
            builder.CloseComponent();

            builder.OpenComponent<MudGrid>(9);
            // Each AddItem call below gets its own region sequence from 0 to 24, and its contents
            // number from 0 again inside that region. The optional item 23 therefore appears or
            // disappears without renumbering its neighbours.
            builder.AddAttribute(10, "ChildContent", (RenderFragment)BuildContractFields);
            builder.CloseComponent();
        }

        private void BuildContractFields(RenderTreeBuilder builder)
        {
            AddItem(builder, 0, true, NumericField("Vertragstyp (Todo Dropdownvertragstypen)", SelectedOrNewContract.VertrTyp, value => SelectedOrNewContract.VertrTyp = value, () => SelectedOrNewContract.VertrTyp));
            AddItem(builder, 1, true, CompanyDropDown());
            AddItem(builder, 2, true, TextField("Vertragsnummer", SelectedOrNewContract.VertrNr, value => SelectedOrNewContract.VertrNr = value, () => SelectedOrNewContract.VertrNr));
            AddItem(builder, 3, true, DateField("Vertragsbeginn", SelectedOrNewContract.VertrStart, value => SelectedOrNewContract.VertrStart = value, () => SelectedOrNewContract.VertrStart));
            AddItem(builder, 4, true, DateField("Vertragsende", SelectedOrNewContract.VertrEnde, value => SelectedOrNewContract.VertrEnde = value, () => SelectedOrNewContract.VertrEnde));
            AddItem(builder, 5, true, NumericField("Betrag", SelectedOrNewContract.VertrBetrag, value => SelectedOrNewContract.VertrBetrag = value, () => SelectedOrNewContract.VertrBetrag));
            AddItem(builder, 6, false, SectionTitle("Vetragsdaten"));
            AddItem(builder, 7, true, TextField("Kundennummer", SelectedOrNewContract.LeasKunum, value => SelectedOrNewContract.LeasKunum = value, () => SelectedOrNewContract.LeasKunum));
            AddItem(builder, 8, true, NumericField("Rabatt in %", SelectedOrNewContract.Rabatt, value => SelectedOrNewContract.Rabatt = value, () => SelectedOrNewContract.Rabatt));
            AddItem(builder, 9, true, NumericField("Grundpreis in €", SelectedOrNewContract.FzGrundgpreis, value => SelectedOrNewContract.FzGrundgpreis = value, () => SelectedOrNewContract.FzGrundgpreis));
            AddItem(builder, 10, true, NumericField("Anzahlung in €", SelectedOrNewContract.FzAnzahlung, value => SelectedOrNewContract.FzAnzahlung = value, () => SelectedOrNewContract.FzAnzahlung));
            AddItem(builder, 11, true, NumericField("MA. Wunsch in €", SelectedOrNewContract.FzWunschausstattung, value => SelectedOrNewContract.FzWunschausstattung = value, () => SelectedOrNewContract.FzWunschausstattung));
            AddItem(builder, 12, true, NumericField("Überführungskosten in €", SelectedOrNewContract.FzKostUeberfuehrung, value => SelectedOrNewContract.FzKostUeberfuehrung = value, () => SelectedOrNewContract.FzKostUeberfuehrung));
            AddItem(builder, 13, true, NumericField("Zulassung in €", SelectedOrNewContract.FzKostZulassung, value => SelectedOrNewContract.FzKostZulassung = value, () => SelectedOrNewContract.FzKostZulassung));
            AddItem(builder, 14, true, NumericField("Listenpreis in €", SelectedOrNewContract.FzGesamtPreis, value => SelectedOrNewContract.FzGesamtPreis = value, () => SelectedOrNewContract.FzGesamtPreis));
            AddItem(builder, 15, true, NumericField("Reswert in €", SelectedOrNewContract.FzRestwert, value => SelectedOrNewContract.FzRestwert = value, () => SelectedOrNewContract.FzRestwert));
            AddItem(builder, 16, true, DateField("Auslieferung", SelectedOrNewContract.Auslieferung, value => SelectedOrNewContract.Auslieferung = value, () => SelectedOrNewContract.Auslieferung));
            AddItem(builder, 17, true, DateField("Rückgabe", SelectedOrNewContract.Abgabetag, value => SelectedOrNewContract.Abgabetag = value, () => SelectedOrNewContract.Abgabetag));
            AddItem(builder, 18, true, NumericField("Leasing Faktor in %", SelectedOrNewContract.LeasFaktor, value => SelectedOrNewContract.LeasFaktor = value, () => SelectedOrNewContract.LeasFaktor));
            AddItem(builder, 19, true, NumericField("Abweichende KM", SelectedOrNewContract.FzVertrKmMax, value => SelectedOrNewContract.FzVertrKmMax = value, () => SelectedOrNewContract.FzVertrKmMax));
            AddItem(builder, 20, true, NumericField("Mehr KM", SelectedOrNewContract.FzVertrKmPlus, value => SelectedOrNewContract.FzVertrKmPlus = value, () => SelectedOrNewContract.FzVertrKmPlus));
            AddItem(builder, 21, true, NumericField("Weniger KM", SelectedOrNewContract.FzVertrKmMinus, value => SelectedOrNewContract.FzVertrKmMinus = value, () => SelectedOrNewContract.FzVertrKmMinus));
            AddItem(builder, 22, true, LimitedRefundCheckBox());
            // A null flag counts as false, so the maximum-refund field stays hidden until the
            // checkbox is ticked. Ticking it sets the flag, the callback re-renders this
            // component, and this branch then adds item 23. Unticking hides the field but leaves
            // MaxRueckKm as it was.
            if (SelectedOrNewContract.RueckverguetungBegrenzt.GetValueOrDefault())
            {
                AddItem(builder, 23, true, NumericField("KM werden maximal rückvergütet", SelectedOrNewContract.MaxRueckKm, value => SelectedOrNewContract.MaxRueckKm = value, () => SelectedOrNewContract.MaxRueckKm));
            }
            AddItem(builder, 24, false, DialogButtons());
        }

        /// <summary>
        /// Wraps content in a grid item inside its own region. xs 12 gives a full-width row on
        /// small screens; halfWidth adds md 6, so two such items share a row from medium width up,
        /// while the section title and the buttons always span the row.
        /// </summary>
        private static void AddItem(RenderTreeBuilder builder, int sequence, bool halfWidth, RenderFragment content)
        {
            builder.OpenRegion(sequence);
            builder.OpenComponent<MudItem>(0);
            builder.AddComponentParameter(1, "xs", 12);
            if (halfWidth)
            {
                builder.AddComponentParameter(2, "md", 6);
            }
            builder.AddAttribute(3, "ChildContent", content);
            builder.CloseComponent();
            builder.CloseRegion();
        }

        /// <summary>
        /// T is inferred from the bound property, so each numeric input gets a text box of that
        /// exact type. The value is read when the fragment is built; after the setter runs, the
        /// component re-renders and builds a new fragment with the updated value.
        /// </summary>
        private RenderFragment NumericField<T>(string placeholder, T value, Action<T> setValue, Expression<Func<T>> valueExpression) => builder =>
        {
            builder.OpenComponent<SfNumericTextBox<T>>(0);
            builder.AddComponentParameter(1, "Placeholder", placeholder);
            builder.AddComponentParameter(2, "FloatLabelType", FloatLabelType.Auto);
            builder.AddComponentParameter(3, "Value", value);
            // Creating the callback with this component as receiver makes Blazor re-render the
            // dialog after the setter has run, which keeps displayed values and the conditional
            // field current.
            builder.AddComponentParameter(4, "ValueChanged", EventCallback.Factory.Create<T>(this, setValue));
            // Hands the input the expression naming the bound property, as the bind directive
            // would.
            builder.AddComponentParameter(5, "ValueExpression", valueExpression);
            builder.CloseComponent();
        };

        private RenderFragment TextField(string placeholder, string value, Action<string> setValue, Expression<Func<string>> valueExpression) => builder =>
        {
            builder.OpenComponent<SfTextBox>(0);
            builder.AddComponentParameter(1, "Placeholder", placeholder);
            builder.AddComponentParameter(2, "Type", InputType.Text);
            builder.AddComponentParameter(3, "FloatLabelType", FloatLabelType.Auto);
            builder.AddComponentParameter(4, "Value", value);
            builder.AddComponentParameter(5, "ValueChanged", EventCallback.Factory.Create<string>(this, setValue));
            builder.AddComponentParameter(6, "ValueExpression", valueExpression);
            builder.CloseComponent();
        };

        /// <summary>
        /// Date inputs are bound as nullable DateTime, so an empty picker stores null in the
        /// contract.
        /// </summary>
        private RenderFragment DateField(string placeholder, DateTime? value, Action<DateTime?> setValue, Expression<Func<DateTime?>> valueExpression) => builder =>
        {
            builder.OpenComponent<SfDatePicker<DateTime?>>(0);
            builder.AddComponentParameter(1, "Placeholder", placeholder);
            builder.AddComponentParameter(2, "FloatLabelType", FloatLabelType.Auto);
            builder.AddComponentParameter(3, "Value", value);
            builder.AddComponentParameter(4, "ValueChanged", EventCallback.Factory.Create<DateTime?>(this, setValue));
            builder.AddComponentParameter(5, "ValueExpression", valueExpression);
            builder.CloseComponent();
        };

        /// <summary>
        /// Shows the company list with contains-filtering on typed text and binds the chosen item's
        /// key to IdAdressen; with no selection the value is null.
        /// </summary>
        private RenderFragment CompanyDropDown() => builder =>
        {
            builder.OpenComponent<SfDropDownList<int?, DropdownSelectItem>>(0);
            builder.AddComponentParameter(1, "Placeholder", "Gesellschaft");
            // The array is cast because the parameter is declared as an enumerable of items.
            builder.AddComponentParameter(2, "DataSource", (IEnumerable<DropdownSelectItem>)AdderssesLeasingContracts);
            builder.AddComponentParameter(3, "AllowFiltering", true);
            builder.AddComponentParameter(4, "FilterType", Syncfusion.Blazor.DropDowns.FilterType.Contains);
            builder.AddComponentParameter(5, "FloatLabelType", FloatLabelType.Auto);
            builder.AddComponentParameter(6, "Value", SelectedOrNewContract.IdAdressen);
            builder.AddComponentParameter(7, "ValueChanged", EventCallback.Factory.Create<int?>(this, (Action<int?>)(value => SelectedOrNewContract.IdAdressen = value)));
            builder.AddComponentParameter(8, "ValueExpression", (Expression<Func<int?>>)(() => SelectedOrNewContract.IdAdressen));
            // The field settings child maps the dropdown's value and text onto the named
            // properties of DropdownSelectItem.
            builder.AddAttribute(9, "ChildContent", (RenderFragment)(fields =>
            {
                fields.OpenComponent<DropDownListFieldSettings>(10);
                fields.AddComponentParameter(11, "Value", "Value");
                fields.AddComponentParameter(12, "Text", "DisplayText");
                fields.CloseComponent();
            }));
            builder.CloseComponent();
        };

        /// <summary>
        /// Static because it uses only its text argument and no component state.
        /// </summary>
        private static RenderFragment SectionTitle(string text) => builder =>
        {
            builder.OpenComponent<MudText>(0);
            builder.AddComponentParameter(1, "Typo", Typo.subtitle1);
            builder.AddAttribute(2, "ChildContent", (RenderFragment)(content => content.AddContent(3, text)));
            builder.CloseComponent();
        };

        private RenderFragment LimitedRefundCheckBox() => builder =>
        {
            // The checkbox is typed as nullable bool to match RueckverguetungBegrenzt.
            builder.OpenComponent<SfCheckBox<bool?>>(0);
            builder.AddComponentParameter(1, "Label", "Begrenzte Rückvergütung?");
            builder.AddComponentParameter(2, "Checked", SelectedOrNewContract.RueckverguetungBegrenzt);
            // This setter drives the conditional field in BuildContractFields through the
            // re-render that the callback triggers.
            builder.AddComponentParameter(3, "CheckedChanged", EventCallback.Factory.Create<bool?>(this, (Action<bool?>)(value => SelectedOrNewContract.RueckverguetungBegrenzt = value)));
            builder.AddComponentParameter(4, "CheckedExpression", (Expression<Func<bool?>>)(() => SelectedOrNewContract.RueckverguetungBegrenzt));
            builder.CloseComponent();
        };

        private RenderFragment DialogButtons() => builder =>
        {
            builder.OpenComponent<MudElement>(0);
            // Places cancel on the left and save on the right, pushed to opposite ends.
            builder.AddComponentParameter(1, "Class", "d-flex flex-row justify-space-between py-1 px-1 mt-2");
            builder.AddAttribute(2, "ChildContent", (RenderFragment)(buttons =>
            {
                AddButton(buttons, 3, Color.Primary, CancelContractAddOrEdit, "Abbrechen");
                AddButton(buttons, 4, Color.Success, SaveContractAddOrEdit, "Speichern");
            }));
            builder.CloseComponent();
        };

        /// <summary>
        /// Each button sits in its own region so both can use the same inner sequence numbers. The
        /// handler is wrapped in an EventCallback, so Blazor awaits the returned task and then
        /// re-renders this component.
        /// </summary>
        private void AddButton(RenderTreeBuilder builder, int sequence, Color color, Func<Task> onClick, string text)
        {
            builder.OpenRegion(sequence);
            builder.OpenComponent<MudButton>(0);
            builder.AddComponentParameter(1, "Class", "pa-2");
            builder.AddComponentParameter(2, "Color", color);
            builder.AddComponentParameter(3, "Variant", Variant.Filled);
            builder.AddComponentParameter(4, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, onClick));
            builder.AddAttribute(5, "ChildContent", (RenderFragment)(content => content.AddContent(6, text)));
            builder.CloseComponent();
            builder.CloseRegion();
        }

        /// <summary>
        /// Sets the vehicle key first, so that it is included in the insert or update.
        /// </summary>
        public async Task SaveContractAddOrEdit()
        {
            SelectedOrNewContract.IdFuhrpark = VehicleId;
            // A zero Id means the contract is not stored yet; Add has EF Core insert it, while
            // Update marks the existing entity and all its properties as modified.
            if (SelectedOrNewContract.Id == 0)
            {
                TenantDb.Leasings.Add(SelectedOrNewContract);
            }
            else
            {
                TenantDb.Leasings.Update(SelectedOrNewContract);
            }
            // If saving throws, the lines below do not run, so the dialog stays open and the
            // contract reference is kept.
            await TenantDb.SaveChangesAsync();
            // Closing happens only after a successful save; the OK result carries the contract
            // object, including any values EF Core set on it during the save.
            MudDialogInstance.Close(DialogResult.Ok(SelectedOrNewContract));
            SelectedOrNewContract = null;
        }

        public Task CancelContractAddOrEdit()
        {
            // The contract object already holds every edit made in the inputs; closing here does
            // not undo them.
            MudDialogInstance.Close(DialogResult.Cancel());
            SelectedOrNewContract = null;
            return Task.CompletedTask;
        }
    }
}
