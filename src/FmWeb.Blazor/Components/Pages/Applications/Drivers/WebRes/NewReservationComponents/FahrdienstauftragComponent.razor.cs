/*
 * Renders an editable transport order form by building the render tree in code instead of markup.
 * BuildRenderTree opens an outer MudGrid, and BuildFormItems fills it with fields. Each field is
 * wrapped by AddItem in a MudItem that is full width on small screens and spans an optional number
 * of md columns. Factory methods return RenderFragments that pass a value, a setter callback and a
 * value expression to MudBlazor or Syncfusion inputs. Every edit therefore writes straight back
 * into the fahrdienstauftrag parameter or into the FdaOptionTextes entries. Captions come from
 * FdaForms through GetFdaFormFieldText, with the language fixed to "DE".
 */
using System;
using ClientDb;
using FmWeb.Blazor.Models;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using MudBlazor;
using Syncfusion.Blazor.Buttons;
using Syncfusion.Blazor.Calendars;
using Syncfusion.Blazor.DropDowns;
using Syncfusion.Blazor.Inputs;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;

namespace FmWeb.Blazor.Components.Pages.Applications.Drivers.WebRes.NewReservationComponents
{
    public class FahrdienstauftragComponent : ComponentBase
    {
        /// <summary>
        /// The bound order object, mutated in place by every setter callback; it must be set before
        /// rendering because BuildFormItems dereferences it.
        /// </summary>
        [Parameter] public Fahrdienstauftrag fahrdienstauftrag { get; set; }
        /// <summary>
        /// Caption lookup table searched by Keyname; it must be non-null because FirstOrDefault is
        /// called on it for every caption.
        /// </summary>
        [Parameter] public FdaForm[] FdaForms { get; set; }
        /// <summary>
        /// Each entry becomes one checkbox whose Active flag is written directly on that entry; it
        /// must be non-null because it is enumerated on every render.
        /// </summary>
        [Parameter] public FdaOptionTexte[] FdaOptionTextes { get; set; }

        [Parameter] public DropdownSelectItem[] FachbereichDropdownValues { get; set; }
        [Parameter] public DropdownSelectItem[] StartortDropdownValues { get; set; }
        [Parameter] public DropdownSelectItem[] ReisezweckDropdownValues { get; set; }

        /// <summary>
        /// Turns a key template into a display caption, for example "FDA_KEY_CAP_{0}_1" becomes
        /// "FDA_KEY_CAP_DE_1" and is looked up in FdaForms.
        /// </summary>
        string GetFdaFormFieldText(string key)
        {
            string keyWithLanguage = String.Format(key, "DE");
            var item = FdaForms.FirstOrDefault(x => x.Keyname == keyWithLanguage);
            // With no match the formatted key itself is shown, so a missing caption appears as the
            // key and not as blank text; if several entries match, the first one wins.
            return item?.Caption ?? keyWithLanguage;
        }

        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.OpenComponent<MudGrid>(0);
            builder.AddComponentParameter(1, "Spacing", 2);
            // The grid invokes BuildFormItems with its own builder, so sequence numbers inside it
            // start again at 0.
            builder.AddAttribute(2, "ChildContent", (RenderFragment)BuildFormItems);
            builder.CloseComponent();
        }

        private void BuildFormItems(RenderTreeBuilder builder)
        {
            // Sequences go up in steps of 10 because AddItem uses sequence through sequence+3, for
            // example 0–3 here and 10–13 next; smaller steps would make the items collide. Each
            // item's number must stay constant at its call site so Blazor's diff can match it
            // across renders.
            AddItem(builder, 0, 6, DropDown("FDA_KEY_CAP_{0}_0", FachbereichDropdownValues, fahrdienstauftrag.IdFachbereich,
                value => fahrdienstauftrag.IdFachbereich = value, () => fahrdienstauftrag.IdFachbereich));
            AddItem(builder, 10, 6, TextBox("FDA_KEY_CAP_{0}_1", fahrdienstauftrag.Ansprechpartner,
                value => fahrdienstauftrag.Ansprechpartner = value, () => fahrdienstauftrag.Ansprechpartner));
            AddItem(builder, 20, 6, TextBox("FDA_KEY_CAP_{0}_2", fahrdienstauftrag.Telefon,
                value => fahrdienstauftrag.Telefon = value, () => fahrdienstauftrag.Telefon));
            AddItem(builder, 30, 6, TextBox("FDA_KEY_CAP_{0}_3", fahrdienstauftrag.Zimmer,
                value => fahrdienstauftrag.Zimmer = value, () => fahrdienstauftrag.Zimmer));

            // A null md sets only xs=12, so the heading fills the row at every breakpoint.
            AddItem(builder, 40, null, Heading("Auftrag"));

            AddItem(builder, 50, 6, DatePicker("FDA_KEY_CAP_{0}_4", fahrdienstauftrag.DateStart,
                value => fahrdienstauftrag.DateStart = value, () => fahrdienstauftrag.DateStart));
            AddItem(builder, 60, 6, DatePicker("FDA_KEY_CAP_{0}_5", fahrdienstauftrag.DateEnde,
                value => fahrdienstauftrag.DateEnde = value, () => fahrdienstauftrag.DateEnde));
            // md 12 gives the departure time a full row, while most other fields take half a row
            // (6 of 12 columns).
            AddItem(builder, 70, 12, TimePicker("FDA_KEY_CAP_{0}_6", fahrdienstauftrag.AbfahrtDateTime,
                value => fahrdienstauftrag.AbfahrtDateTime = value, () => fahrdienstauftrag.AbfahrtDateTime));
            AddItem(builder, 80, 6, DropDown("FDA_KEY_CAP_{0}_7", StartortDropdownValues, fahrdienstauftrag.IdStartorte,
                value => fahrdienstauftrag.IdStartorte = value, () => fahrdienstauftrag.IdStartorte));
            // Screen order follows the order of these calls, not the number at the end of the
            // caption key, so key 11 appears between keys 7 and 8.
            AddItem(builder, 90, 6, TextBox("FDA_KEY_CAP_{0}_11", fahrdienstauftrag.Abfahrtort,
                value => fahrdienstauftrag.Abfahrtort = value, () => fahrdienstauftrag.Abfahrtort));
            AddItem(builder, 100, 6, TextBox("FDA_KEY_CAP_{0}_8", fahrdienstauftrag.Fahrziel,
                value => fahrdienstauftrag.Fahrziel = value, () => fahrdienstauftrag.Fahrziel));
            AddItem(builder, 110, 6, TextBox("FDA_KEY_CAP_{0}_9", fahrdienstauftrag.PlzOrt,
                value => fahrdienstauftrag.PlzOrt = value, () => fahrdienstauftrag.PlzOrt));
            AddItem(builder, 120, 6, TextBox("FDA_KEY_CAP_{0}_10", fahrdienstauftrag.StrasseNr,
                value => fahrdienstauftrag.StrasseNr = value, () => fahrdienstauftrag.StrasseNr));
            AddItem(builder, 130, 6, TextBox("FDA_KEY_CAP_{0}_12", fahrdienstauftrag.HinweisBm,
                value => fahrdienstauftrag.HinweisBm = value, () => fahrdienstauftrag.HinweisBm));
            AddItem(builder, 140, 6, DropDown("FDA_KEY_CAP_{0}_13", ReisezweckDropdownValues, fahrdienstauftrag.IdReisezwecke,
                value => fahrdienstauftrag.IdReisezwecke = value, () => fahrdienstauftrag.IdReisezwecke));
            AddItem(builder, 150, 6, TextBox("FDA_KEY_CAP_{0}_14", fahrdienstauftrag.HinweisRz,
                value => fahrdienstauftrag.HinweisRz = value, () => fahrdienstauftrag.HinweisRz));
            AddItem(builder, 160, 6, TimePicker("FDA_KEY_CAP_{0}_15", fahrdienstauftrag.VeranstStart,
                value => fahrdienstauftrag.VeranstStart = value, () => fahrdienstauftrag.VeranstStart));
            AddItem(builder, 170, 6, TimePicker("FDA_KEY_CAP_{0}_16", fahrdienstauftrag.VeranstEnde,
                value => fahrdienstauftrag.VeranstEnde = value, () => fahrdienstauftrag.VeranstEnde));
            AddItem(builder, 180, 6, TimePicker("FDA_KEY_CAP_{0}_17", fahrdienstauftrag.Rueckkehr,
                value => fahrdienstauftrag.Rueckkehr = value, () => fahrdienstauftrag.Rueckkehr));

            // The item has no md, so it spans the full row; the nested grid then lays out the
            // option checkboxes in its own 12-column system.
            AddItem(builder, 190, null, optionGrid =>
            {
                optionGrid.OpenComponent<MudGrid>(0);
                optionGrid.AddComponentParameter(1, "Spacing", 2);
                optionGrid.AddAttribute(2, "ChildContent", (RenderFragment)BuildOptionItems);
                optionGrid.CloseComponent();
            });

            AddItem(builder, 200, null, Heading("Bemerkungen"));

            // Every iteration reuses the sequences 210–213, as a loop must, because sequence
            // numbers identify the code location and not the item.
            foreach (var fdaOption in FdaOptionTextes)
            {
                // The lambdas capture the per-iteration fdaOption, so each checkbox toggles its
                // own entry; md 3 places four checkboxes per row on medium and larger screens.
                AddItem(builder, 210, 3, CheckBox(fdaOption.Bezeichnung, fdaOption.Active,
                    value => fdaOption.Active = value, () => fdaOption.Active));
            }
        }

        /// <summary>
        /// Fills the nested option grid with four checkboxes whose captions come from the
        /// FDA_KEY_OPT keys 0, 1, 4 and 5.
        /// </summary>
        private void BuildOptionItems(RenderTreeBuilder builder)
        {
            AddItem(builder, 0, 3, CheckBox(GetFdaFormFieldText("FDA_KEY_OPT_{0}_0"), fahrdienstauftrag.OptKraftfahrer,
                value => fahrdienstauftrag.OptKraftfahrer = value, () => fahrdienstauftrag.OptKraftfahrer));
            AddItem(builder, 10, 3, CheckBox(GetFdaFormFieldText("FDA_KEY_OPT_{0}_1"), fahrdienstauftrag.OptSelbstfahrer,
                value => fahrdienstauftrag.OptSelbstfahrer = value, () => fahrdienstauftrag.OptSelbstfahrer));
            AddItem(builder, 20, 3, CheckBox(GetFdaFormFieldText("FDA_KEY_OPT_{0}_4"), fahrdienstauftrag.OptUnterlagen,
                value => fahrdienstauftrag.OptUnterlagen = value, () => fahrdienstauftrag.OptUnterlagen));
            AddItem(builder, 30, 3, CheckBox(GetFdaFormFieldText("FDA_KEY_OPT_{0}_5"), fahrdienstauftrag.OptKeinKfEinsatz,
                value => fahrdienstauftrag.OptKeinKfEinsatz = value, () => fahrdienstauftrag.OptKeinKfEinsatz));
        }

        /// <summary>
        /// Wraps content in a MudItem that always has xs=12 and gets md only when one is given. It
        /// consumes up to four sequence numbers starting at sequence; sequence+2 is simply left out
        /// when md is null.
        /// </summary>
        private static void AddItem(RenderTreeBuilder builder, int sequence, int? md, RenderFragment content)
        {
            builder.OpenComponent<MudItem>(sequence);
            builder.AddComponentParameter(sequence + 1, "xs", 12);
            if (md.HasValue)
            {
                builder.AddComponentParameter(sequence + 2, "md", md.Value);
            }
            builder.AddAttribute(sequence + 3, "ChildContent", content);
            builder.CloseComponent();
        }

        /// <summary>
        /// Static because it uses no instance state; it renders the text as an h5 in the primary
        /// color with a bottom margin.
        /// </summary>
        private static RenderFragment Heading(string text) => builder =>
        {
            builder.OpenComponent<MudText>(0);
            builder.AddComponentParameter(1, "Typo", Typo.h5);
            builder.AddComponentParameter(2, "Color", Color.Primary);
            builder.AddComponentParameter(3, "Class", "mb-4");
            builder.AddAttribute(4, "ChildContent", (RenderFragment)(content => content.AddContent(0, text)));
            builder.CloseComponent();
        };

        /// <summary>
        /// Binds a nullable id to a Syncfusion drop-down. The caption becomes a floating
        /// placeholder. value is read when BuildFormItems runs, so the control shows whatever the
        /// property held at the last render.
        /// </summary>
        private RenderFragment DropDown(string key, DropdownSelectItem[] dataSource, int? value,
            Action<int?> setValue, Expression<Func<int?>> valueExpression) => builder =>
        {
            builder.OpenComponent<SfDropDownList<int?, DropdownSelectItem>>(0);
            builder.AddComponentParameter(1, "Placeholder", GetFdaFormFieldText(key));
            builder.AddComponentParameter(2, "DataSource", (IEnumerable<DropdownSelectItem>)dataSource);
            builder.AddComponentParameter(3, "AllowFiltering", true);
            // Contains filtering matches typed text anywhere in the display text, not only at its
            // start.
            builder.AddComponentParameter(4, "FilterType", Syncfusion.Blazor.DropDowns.FilterType.Contains);
            builder.AddComponentParameter(5, "FloatLabelType", FloatLabelType.Auto);
            builder.AddComponentParameter(6, "Value", value);
            // Creating the callback with this as receiver makes ComponentBase re-render this
            // component after setValue has written the new value.
            builder.AddComponentParameter(7, "ValueChanged", EventCallback.Factory.Create(this, setValue));
            // The expression tells the input which property it is bound to.
            builder.AddComponentParameter(8, "ValueExpression", valueExpression);
            builder.AddAttribute(9, "ChildContent", (RenderFragment)(fields =>
            {
                fields.OpenComponent<DropDownListFieldSettings>(0);
                // The strings name the DropdownSelectItem properties Value and DisplayText;
                // renaming those properties breaks the mapping without a compile error.
                fields.AddComponentParameter(1, "Value", "Value");
                fields.AddComponentParameter(2, "Text", "DisplayText");
                fields.CloseComponent();
            }));
            builder.CloseComponent();
        };

        /// <summary>
        /// Same binding pattern as DropDown, for a plain text input.
        /// </summary>
        private RenderFragment TextBox(string key, string value,
            Action<string> setValue, Expression<Func<string>> valueExpression) => builder =>
        {
            builder.OpenComponent<SfTextBox>(0);
            builder.AddComponentParameter(1, "Type", Syncfusion.Blazor.Inputs.InputType.Text);
            builder.AddComponentParameter(2, "FloatLabelType", FloatLabelType.Auto);
            builder.AddComponentParameter(3, "Placeholder", GetFdaFormFieldText(key));
            builder.AddComponentParameter(4, "Value", value);
            builder.AddComponentParameter(5, "ValueChanged", EventCallback.Factory.Create(this, setValue));
            builder.AddComponentParameter(6, "ValueExpression", valueExpression);
            builder.CloseComponent();
        };

        /// <summary>
        /// Nullable DateTime lets the date field stay empty.
        /// </summary>
        private RenderFragment DatePicker(string key, DateTime? value,
            Action<DateTime?> setValue, Expression<Func<DateTime?>> valueExpression) => builder =>
        {
            builder.OpenComponent<SfDatePicker<DateTime?>>(0);
            builder.AddComponentParameter(1, "Placeholder", GetFdaFormFieldText(key));
            builder.AddComponentParameter(2, "Value", value);
            builder.AddComponentParameter(3, "ValueChanged", EventCallback.Factory.Create(this, setValue));
            builder.AddComponentParameter(4, "ValueExpression", valueExpression);
            builder.CloseComponent();
        };

        /// <summary>
        /// Generic so that TValue is inferred from each bound property, letting departure, event
        /// and return times bind with whatever type those properties declare.
        /// </summary>
        private RenderFragment TimePicker<TValue>(string key, TValue value,
            Action<TValue> setValue, Expression<Func<TValue>> valueExpression) => builder =>
        {
            builder.OpenComponent<SfTimePicker<TValue>>(0);
            builder.AddComponentParameter(1, "Placeholder", GetFdaFormFieldText(key));
            builder.AddComponentParameter(2, "Value", value);
            builder.AddComponentParameter(3, "ValueChanged", EventCallback.Factory.Create(this, setValue));
            builder.AddComponentParameter(4, "ValueExpression", valueExpression);
            builder.CloseComponent();
        };

        /// <summary>
        /// Generic over the bound type; unlike the other inputs it binds through Checked,
        /// CheckedChanged and CheckedExpression.
        /// </summary>
        private RenderFragment CheckBox<TChecked>(string label, TChecked value,
            Action<TChecked> setValue, Expression<Func<TChecked>> valueExpression) => builder =>
        {
            builder.OpenComponent<SfCheckBox<TChecked>>(0);
            builder.AddComponentParameter(1, "Label", label);
            builder.AddComponentParameter(2, "Checked", value);
            builder.AddComponentParameter(3, "CheckedChanged", EventCallback.Factory.Create(this, setValue));
            builder.AddComponentParameter(4, "CheckedExpression", valueExpression);
            builder.CloseComponent();
        };
    }
}
