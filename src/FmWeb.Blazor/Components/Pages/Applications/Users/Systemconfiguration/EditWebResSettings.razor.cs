/*
 * Renders and saves a tenant's WebRes settings page as a tabbed form. The form is built by hand
 * with a RenderTreeBuilder, using MudBlazor for layout and Syncfusion for inputs. After the first
 * render, OnAfterRenderAsync loads the settings object, the pool list and the email templates from
 * the tenant database and fills the dropdown arrays. Each input writes straight into the shared
 * WebResSettings instance through a setter lambda. Visibility rules in BuildWorkflowTab and
 * ChangeWorkflowSelection decide which fields appear and which flags get cleared. Save then
 * replaces the stored JSON row and makes sure a Webresdef row exists for each chosen mail
 * template.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using System.Threading.Tasks;
using ClientDb;
using FmWeb.Blazor.Extensions;
using FmWeb.Blazor.Factories;
using FmWeb.Blazor.Helpers;
using FmWeb.Blazor.Models;
using FmWeb.Blazor.Models.WebRes;
using FmWeb.Blazor.Shared.Users;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.EntityFrameworkCore;
using Microsoft.Extensions.Configuration;
using MudBlazor;
using Syncfusion.Blazor.Buttons;
using Syncfusion.Blazor.DropDowns;
using Syncfusion.Blazor.Inputs;

namespace FmWeb.Blazor.Components.Pages.Applications.Users.Systemconfiguration;

[Layout(typeof(UserLayout))]
[Route("/applications/settings/webRes")]
public class EditWebResSettings : UserIdentityComponentBase
{
    /// <summary>
    /// Shared placeholder for all five email template dropdowns on the E-Mail tab.
    /// </summary>
    private const string EmailTemplatePlaceholder = "E-Mail Vorlage auswählen";

    [Inject] 
    private IConfiguration Configuration { get; set; } = null!;

    /// <summary>
    /// Stays null until OnAfterRenderAsync has loaded it, so BuildRenderTree must check for null
    /// before building any field that reads it.
    /// </summary>
    public WebResSettings WebResSettings { get; set; } = null!;

    /// <summary>
    /// These four arrays are also filled only after the first render. BuildRenderTree reaches code
    /// that reads them only once WebResSettings is set, and WebResSettings is set in the same load
    /// block.
    /// </summary>
    public DropdownSelectItem[] VehicleSelectionTypeDropdownValues = null!;
    public DropdownSelectItem[] VehiclePoolDropdownValues = null!;
    public DropdownSelectItem[] LeasingUtilisationTypeDropdownValues = null!;
    public DropdownSelectItem[] EmailTemplatesDropdownValues = null!;

    /// <summary>
    /// Before the settings are loaded, only the heading is rendered. The tabs and the save button
    /// appear on the re-render that OnAfterRenderAsync triggers.
    /// </summary>
    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.OpenComponent<MudText>(0);
        builder.AddComponentParameter(1, "Typo", MudBlazor.Typo.h5);
        builder.AddComponentParameter(2, "Color", MudBlazor.Color.Primary);
        builder.AddComponentParameter(3, "Class", "mb-4");
        builder.AddComponentParameter(4, "ChildContent", (RenderFragment)(text => text.AddContent(0, "WebRes Einstellungen")));
        builder.CloseComponent();

        // The first render always stops here, because loading happens in OnAfterRenderAsync, which
        // runs after that render.
        if (WebResSettings is null)
        {
            return;
        }

        builder.OpenComponent<MudTabs>(5);
        // Each tab is wrapped in its own region by AddTabPanel. Because of this, the small
        // sequence numbers 0 to 2 here do not clash with the numbers used inside the tab builders.
        builder.AddComponentParameter(6, "ChildContent", (RenderFragment)(tabs =>
        {
            AddTabPanel(tabs, 0, "Allgemein", BuildGeneralTab);
            AddTabPanel(tabs, 1, "Arbeitsweise", BuildWorkflowTab);
            AddTabPanel(tabs, 2, "E-Mails", BuildEmailTab);
        }));
        builder.CloseComponent();

        builder.OpenComponent<MudButton>(7);
        builder.AddComponentParameter(8, "Class", "my-2 pa-2");
        builder.AddComponentParameter(9, "Color", MudBlazor.Color.Primary);
        builder.AddComponentParameter(10, "Variant", MudBlazor.Variant.Filled);
        // Creating the callback with this as its receiver makes Blazor re-render this component
        // after Save finishes.
        builder.AddComponentParameter(11, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, Save));
        builder.AddComponentParameter(12, "ChildContent", (RenderFragment)(button => button.AddContent(0, "Speichern")));
        builder.CloseComponent();
    }

    /// <summary>
    /// Every field binds to a WebResSettings property through three values: the current value, a
    /// setter lambda for ValueChanged, and a getter expression for ValueExpression.
    /// </summary>
    private void BuildGeneralTab(RenderTreeBuilder builder)
    {
        AddGridItem(builder, 0, item => AddNumericField(item,
            "Wie lange muss ein Termin mindestens (in Minuten) in der Zukunft liegen?",
            WebResSettings.MinTimeInFutureInMinutesForReservation,
            value => WebResSettings.MinTimeInFutureInMinutesForReservation = value,
            () => WebResSettings.MinTimeInFutureInMinutesForReservation));

        AddGridItem(builder, 1, item => AddNumericField(item,
            "Wie viel Ladezeit soll nach der Reservierung eines E-Fahrzeugs eingeplant werden (in Minuten)?",
            WebResSettings.HowManyMinutesAfterBookingElectronicCar,
            value => WebResSettings.HowManyMinutesAfterBookingElectronicCar = value,
            () => WebResSettings.HowManyMinutesAfterBookingElectronicCar));

        AddGridItem(builder, 2, item => AddNumericField(item,
            "Wie lange kann in die Zukunft reserviert werden  (in Tagen)?",
            WebResSettings.CanReserveForFutureInDays,
            value => WebResSettings.CanReserveForFutureInDays = value,
            () => WebResSettings.CanReserveForFutureInDays));

        AddGridItem(builder, 3, item => AddNumericField(item,
            "Wie lange sollen Reservierungen aus der Vergangenheit angezeigt werden (in Tagen)?",
            WebResSettings.ShowReservationFromPastInDays,
            value => WebResSettings.ShowReservationFromPastInDays = value,
            () => WebResSettings.ShowReservationFromPastInDays));

        AddGridItem(builder, 4, item => AddDropDown(item,
            VehiclePoolDropdownValues,
            "Standard Fahrzeugpool auswählen",
            WebResSettings.PoolId,
            value => WebResSettings.PoolId = value,
            () => WebResSettings.PoolId));
    }

    private void BuildWorkflowTab(RenderTreeBuilder builder)
    {
        // The workflow select uses int values that come from the VehicleSelectionType enum. Its
        // ValueChanged goes through ChangeWorkflowSelection rather than a plain setter, so that
        // dependent flags get cleared when the workflow changes.
        AddGridItem(builder, 0, item =>
        {
            item.OpenComponent<MudSelect<int>>(0);
            item.AddComponentParameter(1, "Value", WebResSettings.VehicleSelectionTypeAsInt);
            item.AddComponentParameter(2, "Label", "Workflow Auswahl");
            item.AddComponentParameter(3, "Placeholder", "Workflow Auswahl");
            item.AddComponentParameter(4, "ValueChanged", EventCallback.Factory.Create<int>(this, ChangeWorkflowSelection));
            item.AddComponentParameter(5, "ChildContent", (RenderFragment)(select =>
            {
                foreach (var option in VehicleSelectionTypeDropdownValues)
                {
                    select.OpenComponent<MudSelectItem<int>>(0);
                    select.AddComponentParameter(1, "Value", option.Value);
                    select.AddComponentParameter(2, "ChildContent", (RenderFragment)(content => content.AddContent(0, option.DisplayText)));
                    select.CloseComponent();
                }
            }));
            item.CloseComponent();
        });

        // The FDA checkbox is shown only for workflow value 2. Changing it also calls
        // FdaHasChanged.
        if (WebResSettings.VehicleSelectionTypeAsInt == 2)
        {
            // The fixed sequence numbers on conditional items (1, 4, 6 to 9) stay the same whether
            // or not an item is rendered. This lets Blazor's diff match each remaining item to its
            // previous render.
            AddGridItem(builder, 1, item => AddCheckBox(item,
                "FDA ist aktiviert?",
                WebResSettings.HasDrivingServiceRequest,
                value => WebResSettings.HasDrivingServiceRequest = value,
                () => WebResSettings.HasDrivingServiceRequest,
                onChange: FdaHasChanged));
        }

        AddGridItem(builder, 2, item => AddCheckBox(item,
            "Zeige nur Daten für den dem eingeloggten Fahrer zugeordnetem Standort/Fachbereich?",
            WebResSettings.ShowOnlyVehiclesForLocation,
            value => WebResSettings.ShowOnlyVehiclesForLocation = value,
            () => WebResSettings.ShowOnlyVehiclesForLocation));

        AddGridItem(builder, 3, item => AddCheckBox(item,
            "Fahrtziel ist Pflichtfeld?",
            WebResSettings.LocationIsNotOptional,
            value => WebResSettings.LocationIsNotOptional = value,
            () => WebResSettings.LocationIsNotOptional));

        // The carpooling option is shown only for workflow value 0. It is disabled while
        // HasDrivingServiceRequest is true.
        if (WebResSettings.VehicleSelectionTypeAsInt == 0)
        {
            AddGridItem(builder, 4, item => AddCheckBox(item,
                "Mitfahrgelegenheit aktiviert?",
                WebResSettings.CanAppendAppointment,
                value => WebResSettings.CanAppendAppointment = value,
                () => WebResSettings.CanAppendAppointment,
                disabled: WebResSettings.HasDrivingServiceRequest));
        }

        AddGridItem(builder, 5, item => AddCheckBox(item,
            "Soll die Fahrzeugauslastung angezeigt werden?",
            WebResSettings.ShowVehicleUtilisation,
            value => WebResSettings.ShowVehicleUtilisation = value,
            () => WebResSettings.ShowVehicleUtilisation));

        // The leasing options also depend on workflow value 0. Switching the workflow to 2 clears
        // ShouldUseUtilisationRateOnLeasingVehicles, so a stale true is not saved while the
        // options are hidden.
        if (WebResSettings.VehicleSelectionTypeAsInt == 0)
        {
            AddGridItem(builder, 6, item => AddCheckBox(item,
                "Soll die Leasingnutzung bei der Fahrzeugauswahl berücksichtigt werden?",
                WebResSettings.ShouldUseUtilisationRateOnLeasingVehicles,
                value => WebResSettings.ShouldUseUtilisationRateOnLeasingVehicles = value,
                () => WebResSettings.ShouldUseUtilisationRateOnLeasingVehicles));

            // The leasing type dropdown and the hide-overused checkbox appear only after the
            // leasing checkbox is ticked. The percentage threshold appears only after the hide
            // checkbox is ticked as well. Each tick re-renders the page through the component's
            // callback, so the next field shows up at once.
            if (WebResSettings.ShouldUseUtilisationRateOnLeasingVehicles)
            {
                AddGridItem(builder, 7, item => AddDropDown(item,
                    LeasingUtilisationTypeDropdownValues,
                    "Welche Art der Leasingnutzung soll genutzt werden?",
                    WebResSettings.LeasingRateUtilisationTypeAsInt,
                    value => WebResSettings.LeasingRateUtilisationTypeAsInt = value,
                    () => WebResSettings.LeasingRateUtilisationTypeAsInt));

                AddGridItem(builder, 8, item => AddCheckBox(item,
                    "Verstecke Fahrzeuge mit einer zu hohen Laufleistung?",
                    WebResSettings.HideOverusedLeasingVehicles,
                    value => WebResSettings.HideOverusedLeasingVehicles = value,
                    () => WebResSettings.HideOverusedLeasingVehicles));

                if (WebResSettings.HideOverusedLeasingVehicles)
                {
                    AddGridItem(builder, 9, item => AddNumericField(item,
                        "Ab wieviel % Leasingauslastung sollen die Fahrzeuge ausgeblendet werden?",
                        WebResSettings.OverusedRateInPercentageForLeasingVehicles,
                        value => WebResSettings.OverusedRateInPercentageForLeasingVehicles = value,
                        () => WebResSettings.OverusedRateInPercentageForLeasingVehicles));
                }
            }
        }
    }

    /// <summary>
    /// The tab pairs each notification checkbox with its template dropdown. All dropdowns draw from
    /// the same EmailTemplatesDropdownValues array.
    /// </summary>
    private void BuildEmailTab(RenderTreeBuilder builder)
    {
        AddGridItem(builder, 0, item => AddCheckBox(item,
            "Sollen Reservierungsanfragen versendet werden?",
            WebResSettings.ShouldSendReservationRequestMail,
            value => WebResSettings.ShouldSendReservationRequestMail = value,
            () => WebResSettings.ShouldSendReservationRequestMail));

        AddGridItem(builder, 1, item => AddDropDown(item,
            EmailTemplatesDropdownValues,
            EmailTemplatePlaceholder,
            WebResSettings.ReservationRequestMailTemplateId,
            value => WebResSettings.ReservationRequestMailTemplateId = value,
            () => WebResSettings.ReservationRequestMailTemplateId));

        AddGridItem(builder, 2, item => AddCheckBox(item,
            "Sollen Reservierungantworten versendet werden?",
            WebResSettings.ShouldSendReservationAnswerMail,
            value => WebResSettings.ShouldSendReservationAnswerMail = value,
            () => WebResSettings.ShouldSendReservationAnswerMail));

        AddGridItem(builder, 3, item => AddDropDown(item,
            EmailTemplatesDropdownValues,
            EmailTemplatePlaceholder,
            WebResSettings.ReservationAnswerMailTemplateId,
            value => WebResSettings.ReservationAnswerMailTemplateId = value,
            () => WebResSettings.ReservationAnswerMailTemplateId));

        AddGridItem(builder, 4, item => AddCheckBox(item,
            "Sollen Mitteilungen über gebuchte Mitfahrgelegenheiten versendet werden?",
            WebResSettings.ShouldSendAppendReservationMail,
            value => WebResSettings.ShouldSendAppendReservationMail = value,
            () => WebResSettings.ShouldSendAppendReservationMail));

        AddGridItem(builder, 5, item => AddDropDown(item,
            EmailTemplatesDropdownValues,
            EmailTemplatePlaceholder,
            WebResSettings.AppendReservationMailTemplateId,
            value => WebResSettings.AppendReservationMailTemplateId = value,
            () => WebResSettings.AppendReservationMailTemplateId));

        AddGridItem(builder, 6, item => AddCheckBox(item,
            "Sollen Benachrichtigungen an die Mitfahrer versendet werden, wenn der Fahrer eine Fahrt storniert?",
            WebResSettings.ShouldSendDriverRejectReservationWithAdditionalDrivers,
            value => WebResSettings.ShouldSendDriverRejectReservationWithAdditionalDrivers = value,
            () => WebResSettings.ShouldSendDriverRejectReservationWithAdditionalDrivers));

        AddGridItem(builder, 7, item => AddDropDown(item,
            EmailTemplatesDropdownValues,
            EmailTemplatePlaceholder,
            WebResSettings.DriverRejectReservationWithAdditionalDriversMailTemplateId,
            value => WebResSettings.DriverRejectReservationWithAdditionalDriversMailTemplateId = value,
            () => WebResSettings.DriverRejectReservationWithAdditionalDriversMailTemplateId));

        AddGridItem(builder, 8, item => AddCheckBox(item,
            "Sollen Benachrichtigungen versendet werden, wenn ein Mitfahrer seine Mitfahrgelegenheit storniert?",
            WebResSettings.ShouldSendAppendedReservationRejectedByPassengerMail,
            value => WebResSettings.ShouldSendAppendedReservationRejectedByPassengerMail = value,
            () => WebResSettings.ShouldSendAppendedReservationRejectedByPassengerMail));

        AddGridItem(builder, 9, item => AddDropDown(item,
            EmailTemplatesDropdownValues,
            EmailTemplatePlaceholder,
            WebResSettings.AppendedReservationRejectedByPassengerMailTemplateId,
            value => WebResSettings.AppendedReservationRejectedByPassengerMailTemplateId = value,
            () => WebResSettings.AppendedReservationRejectedByPassengerMailTemplateId));
    }

    /// <summary>
    /// OpenRegion gives the panel its own sequence-number space, so the caller's sequence only
    /// needs to be unique among the tabs.
    /// </summary>
    private static void AddTabPanel(RenderTreeBuilder builder, int sequence, string text, RenderFragment gridContent)
    {
        builder.OpenRegion(sequence);
        builder.OpenComponent<MudTabPanel>(0);
        builder.AddComponentParameter(1, "Text", text);
        builder.AddComponentParameter(2, "ChildContent", (RenderFragment)(panel =>
        {
            panel.OpenComponent<MudGrid>(0);
            // The tab builder method is passed on directly as the grid's ChildContent, so it runs
            // each time the grid renders its content.
            panel.AddComponentParameter(1, "ChildContent", gridContent);
            panel.CloseComponent();
        }));
        builder.CloseComponent();
        builder.CloseRegion();
    }

    /// <summary>
    /// xs, sm and md all set to 12 make every item span the full grid width at each breakpoint, so
    /// fields stack one per row.
    /// </summary>
    private static void AddGridItem(RenderTreeBuilder builder, int sequence, RenderFragment content)
    {
        builder.OpenRegion(sequence);
        builder.OpenComponent<MudItem>(0);
        builder.AddComponentParameter(1, "xs", 12);
        builder.AddComponentParameter(2, "sm", 12);
        builder.AddComponentParameter(3, "md", 12);
        builder.AddComponentParameter(4, "ChildContent", content);
        builder.CloseComponent();
        builder.CloseRegion();
    }

    /// <summary>
    /// Min 0 and Step 1 keep the spinner on non-negative whole numbers. The ValueExpression gives
    /// the Syncfusion component the bound property's identity alongside Value and ValueChanged.
    /// </summary>
    private void AddNumericField(RenderTreeBuilder builder, string placeholder, int value, Action<int> setValue, Expression<Func<int>> valueExpression)
    {
        builder.OpenComponent<SfNumericTextBox<int>>(0);
        builder.AddComponentParameter(1, "Placeholder", placeholder);
        builder.AddComponentParameter(2, "FloatLabelType", FloatLabelType.Auto);
        builder.AddComponentParameter(3, "Min", 0);
        builder.AddComponentParameter(4, "Step", 1);
        builder.AddComponentParameter(5, "Value", value);
        builder.AddComponentParameter(6, "ValueChanged", EventCallback.Factory.Create<int>(this, setValue));
        builder.AddComponentParameter(7, "ValueExpression", valueExpression);
        builder.CloseComponent();
    }

    /// <summary>
    /// Disabled and onchange are added only when the caller passes them; otherwise the checkbox
    /// keeps its own defaults. Only the FDA checkbox passes onChange, and only the carpooling
    /// checkbox passes disabled.
    /// </summary>
    private void AddCheckBox(RenderTreeBuilder builder, string label, bool isChecked, Action<bool> setChecked, Expression<Func<bool>> checkedExpression, bool? disabled = null, Action? onChange = null)
    {
        builder.OpenComponent<SfCheckBox<bool>>(0);
        builder.AddComponentParameter(1, "Label", label);
        if (onChange is not null)
        {
            builder.AddComponentParameter(2, "onchange", EventCallback.Factory.Create<ChangeEventArgs>(this, onChange));
        }
        if (disabled is not null)
        {
            builder.AddComponentParameter(3, "Disabled", disabled.Value);
        }
        // CheckedChanged calls the setter and then re-renders this component, which is how
        // conditional fields that depend on the checkbox appear or disappear.
        builder.AddComponentParameter(4, "Checked", isChecked);
        builder.AddComponentParameter(5, "CheckedChanged", EventCallback.Factory.Create<bool>(this, setChecked));
        builder.AddComponentParameter(6, "CheckedExpression", checkedExpression);
        builder.CloseComponent();
    }

    /// <summary>
    /// The dropdown's int value is the Value property of the selected DropdownSelectItem.
    /// </summary>
    private void AddDropDown(RenderTreeBuilder builder, IEnumerable<DropdownSelectItem> dataSource, string placeholder, int value, Action<int> setValue, Expression<Func<int>> valueExpression)
    {
        builder.OpenComponent<SfDropDownList<int, DropdownSelectItem>>(0);
        builder.AddComponentParameter(1, "DataSource", dataSource);
        builder.AddComponentParameter(2, "FloatLabelType", FloatLabelType.Auto);
        builder.AddComponentParameter(3, "Placeholder", placeholder);
        builder.AddComponentParameter(4, "Value", value);
        builder.AddComponentParameter(5, "ValueChanged", EventCallback.Factory.Create<int>(this, setValue));
        builder.AddComponentParameter(6, "ValueExpression", valueExpression);
        builder.AddComponentParameter(7, "ChildContent", (RenderFragment)(settings =>
        {
            // Field settings map the dropdown's value and text onto the DropdownSelectItem
            // properties named Value and DisplayText.
            settings.OpenComponent<DropDownListFieldSettings>(0);
            settings.AddComponentParameter(1, "Value", "Value");
            settings.AddComponentParameter(2, "Text", "DisplayText");
            settings.CloseComponent();
        }));
        builder.CloseComponent();
    }

    /// <summary>
    /// Data is loaded only on the first render. Later renders leave the loaded settings and the
    /// edits made since then untouched.
    /// </summary>
    protected override async Task OnAfterRenderAsync(bool firstRender)
    {
        await base.OnAfterRenderAsync(firstRender);
        if (firstRender)
        {
            // Enum members become dropdown items, with the description as the text and the numeric
            // value as the value. For example, a member with value 2 becomes an item with Value 2.
            VehicleSelectionTypeDropdownValues = Enum.GetValues<VehicleSelectionType>().Select(x => new DropdownSelectItem
            {
                DisplayText = x.GetDescription(),
                Value = (int)x
            }).ToArray();
            
            LeasingUtilisationTypeDropdownValues = Enum.GetValues<LeasingRateUtilisationType>().Select(x => new DropdownSelectItem
            {
                DisplayText = x.GetDescription(),
                Value = (int)x
            }).ToArray();
            
            // The context is disposed when the firstRender block ends, after all three queries
            // have run.
            using var tenantDb = DbContextFactory.GetFlottenmanager001Context(Identity.TenantId, Configuration, LoggerFactory);
            // The settings object assigned here is the single instance that all inputs edit in
            // place and that Save serializes.
            WebResSettings = await SettingsHelper.GetWebResSettings(tenantDb);
            var pools = await tenantDb.Pools.OrderBy(x => x.Bezeichnung).ToArrayAsync();
            VehiclePoolDropdownValues = pools.Select(x => new DropdownSelectItem
            {
                DisplayText = x.Bezeichnung,
                Value = x.Id
            }).ToArray();
            // Only templates whose Bereich equals 10 are offered, ordered by subject.
            var emailTemplates = await tenantDb.EmailVorlagens.Where(x => x.Bereich == 10).OrderBy(x => x.Betreff).ToArrayAsync();
            EmailTemplatesDropdownValues = emailTemplates.Select(x => new DropdownSelectItem
            {
                DisplayText = x.Betreff,
                Value = x.Id
            }).ToArray();
            // Blazor does not re-render on its own after OnAfterRenderAsync. This call is what
            // makes the form appear once the data is in place.
            StateHasChanged();
        }
    }

    /// <summary>
    /// Stores the whole settings object as one JSON row under the "WebResSettings" key of the
    /// tenant's configuration table. Any existing row is deleted and saved first, then a new row is
    /// inserted with a fresh UTC change time, in one transaction. So the row is replaced rather than
    /// updated, and every property of WebResSettings is written, including ones hidden on the page.
    /// </summary>
    public async Task Save()
    {
        const string key = "WebResSettings";
        // Save opens its own context rather than reusing the one from loading, because that one
        // was disposed after the first render.
        using var tenantDb = DbContextFactory.GetFlottenmanager001Context(Identity.TenantId, Configuration, LoggerFactory);
        // One transaction holds the delete and the insert, so a failed insert keeps the old row.
        await using var transaction = await tenantDb.Database.BeginTransactionAsync();
        var configSettingsToRemove = await tenantDb.Konfigurations.FirstOrDefaultAsync(x => x.Key == key);
        if (configSettingsToRemove is not null)
        {
            tenantDb.Konfigurations.Remove(configSettingsToRemove);
            // The delete is saved before the insert, inside the same transaction, so at no point
            // do two rows share the key.
            await tenantDb.SaveChangesAsync();
        }
        await tenantDb.Konfigurations.AddAsync(new Konfiguration
        {
            Key = key, 
            Value = Newtonsoft.Json.JsonConvert.SerializeObject(WebResSettings), 
            Geaendert = DateTime.UtcNow
        });
        await tenantDb.SaveChangesAsync();
        // The transaction ends here, so the mail template updates below run outside it. Each of
        // them saves on its own.
        await transaction.CommitAsync();

        // Each of the five template ids is handled separately. If one of these calls throws, the
        // later ones do not run and no success toast is shown, even though the JSON row is already
        // committed.
        await AddOrRemoveMailTemplateId(WebResSettings.AppendedReservationRejectedByPassengerMailTemplateId, tenantDb);
        await AddOrRemoveMailTemplateId(WebResSettings.AppendReservationMailTemplateId, tenantDb);
        await AddOrRemoveMailTemplateId(WebResSettings.DriverRejectReservationWithAdditionalDriversMailTemplateId, tenantDb);
        await AddOrRemoveMailTemplateId(WebResSettings.ReservationAnswerMailTemplateId, tenantDb);
        await AddOrRemoveMailTemplateId(WebResSettings.ReservationRequestMailTemplateId, tenantDb);
        
        Toast.ShowSuccess("Die Einstellungen wurden erfolgreich gespeichert.");
    }

    
    /// <summary>
    /// When the FDA checkbox changes, carpooling is switched off if it was on. It stays off until
    /// someone turns it on again.
    /// </summary>
    public void FdaHasChanged()
    {
        if (WebResSettings.CanAppendAppointment)
        {
            WebResSettings.CanAppendAppointment = false;
        }
    }

    /// <summary>
    /// For a non-zero id, a Webresdef row with that IdMailvorlage is created if none exists; an
    /// existing row is left as it is. For an id of 0, the first row whose IdMailvorlage is 0 is
    /// removed if there is one. Either way, SaveChangesAsync runs once at the end.
    /// </summary>
    private async Task AddOrRemoveMailTemplateId(int templateId, ClientDb.Flottenmanager001Context tenantDb)
    {
        if (templateId is not 0)
        {
            // Only the first matching row is looked at, so duplicate rows for the same template
            // are left in place.
            var webResDef = await tenantDb.Webresdefs.FirstOrDefaultAsync(x => x.IdMailvorlage == templateId);
            if (webResDef is null)
            {
                webResDef = new Webresdef()
                {
                    IdMailvorlage = templateId
                };
                await tenantDb.Webresdefs.AddAsync(webResDef);
            }
        }
        else
        {
            var webResDef = await tenantDb.Webresdefs.FirstOrDefaultAsync(x => x.IdMailvorlage == templateId);
            if (webResDef is not null)
            {
                tenantDb.Webresdefs.Remove(webResDef);
            }
        }
        await tenantDb.SaveChangesAsync();
    }

    /// <summary>
    /// The new workflow value is stored first, and then the switch clears flags that belong to
    /// other workflows. Value 0 clears HasDrivingServiceRequest. Value 2 clears carpooling and the
    /// leasing rule. Any other value changes nothing else.
    /// </summary>
    private async Task ChangeWorkflowSelection(int newValue)
    {
        WebResSettings.VehicleSelectionTypeAsInt = newValue;
        switch (WebResSettings.VehicleSelectionTypeAsInt)
        {
            case 0:
                WebResSettings.HasDrivingServiceRequest = false;
                break;
            case 2:
                WebResSettings.CanAppendAppointment = false;
                WebResSettings.ShouldUseUtilisationRateOnLeasingVehicles = false;
                break;
        }
    }
}
