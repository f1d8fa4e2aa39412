/*
 * Builds a multi-step vehicle reservation wizard as a hand-written Blazor render tree: general
 * trip data, an optional step for appending to an existing reservation, vehicle choice, and a
 * summary handed to the Overview component. Every input writes straight into one shared Kalender
 * object, and the loaded lists (drivers, countries, cost centres, appendable reservations,
 * vehicles) live in fields, so every tab sees the same state. Nothing renders until
 * OnAfterRenderAsync has loaded the tenant's web-reservation settings and lookup data on the first
 * render. All tab panels are disabled, so the user moves only through the buttons, which call
 * ActivatePanel. When the append or vehicle tab becomes active, OnTabSelected reloads that tab's
 * list from the tenant database using the data already entered.
 */
#pragma warning disable BL0005

using System.Linq.Expressions;
using ClientDb;
using FmWeb.Blazor.Extensions;
using FmWeb.Blazor.Factories;
using FmWeb.Blazor.Helpers;
using FmWeb.Blazor.Models;
using FmWeb.Blazor.Models.WebRes;
using FmWeb.Blazor.Shared.Drivers;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.EntityFrameworkCore;
using Microsoft.Extensions.Configuration;
using MudBlazor;
using Syncfusion.Blazor.Calendars;
using Syncfusion.Blazor.DropDowns;
using Syncfusion.Blazor.Grids;
using Syncfusion.Blazor.Inputs;

namespace FmWeb.Blazor.Components.Pages.Applications.Drivers.WebRes.NewReservationComponents;

public class NewReservationWorkflow0 : DriverIdentityComponentBase
{
    #region Members

    /// <summary>
    /// SVG path markup handed to MudIcon by AddBooleanIcon; CheckIcon is used for true and
    /// CloseIcon for false.
    /// </summary>
    private const string CheckIcon = "<path d=\"M0 0h24v24H0z\" fill=\"none\"/><path d=\"M9 16.17L4.83 12l-1.42 1.41L9 19 21 7l-1.41-1.41z\"/>";
    private const string CloseIcon = "<path d=\"M0 0h24v24H0z\" fill=\"none\"/><path d=\"M12 2C6.47 2 2 6.47 2 12s4.47 10 10 10 10-4.47 10-10S17.53 2 12 2zm5 13.59L15.59 17 12 13.41 8.41 17 7 15.59 10.59 12 7 8.41 8.41 7 12 10.59 15.59 7 17 8.41 13.41 12 17 15.59z\"/>";

    public MudTabs tabs;
    public int activeIndex = 0;
    public DropdownSelectItem[] DriverDropdownValues;
    public DropdownSelectItem[] CountryDropdownValues;
    public DropdownSelectItem[] CostCentresDropdownValues;
    public List<Fahrer> Drivers;
    public int SelectedDriverId;
    /// <summary>
    /// The reservation being built. Every input binds to one of its properties, and the same
    /// instance is passed to Overview, so edits made in any tab are visible in all of them.
    /// </summary>
    public Kalender kalender = new Kalender();
    /// <summary>
    /// Set when the component is created and moved forward on first render by the configured
    /// minimum lead time. The date pickers use it as their lower bound, and IsFirstStepValid
    /// requires the start to lie after it.
    /// </summary>
    public DateTime MinDateTime = DateTime.Now;
    /// <summary>
    /// Stays at default(DateTime) until first render sets it to now plus the configured number of
    /// days.
    /// </summary>
    public DateTime MaxDateTime;
    public WebResSettings settings;
    /// <summary>
    /// Null until the append tab is first entered; LoadAppendableReservations fills it.
    /// </summary>
    public List<Kalender> AppendableReservations;
    /// <summary>
    /// Null until the vehicle tab is first entered. BuildVehicleSelectionTab treats null (not
    /// loaded yet) differently from empty (loaded, nothing free).
    /// </summary>
    public List<Kfz>? Vehicles;
    /// <summary>
    /// The existing reservation picked in the append grid. A non-null value makes
    /// ChooseNextStepAfterAppendAppointment skip vehicle selection and makes GoBack return from the
    /// overview to the append tab.
    /// </summary>
    public Kalender ReservationToAppend;

    #endregion Members

    #region Inject

    [Inject] private IConfiguration Configuration { get; set; }
    [Inject] private NavigationManager NavigationManager { get; set; }

    #endregion Inject

    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        // settings is null until OnAfterRenderAsync has loaded it, so the first render is empty
        // and the StateHasChanged at the end of that load brings up the tabs.
        if (settings is not null)
        {
            builder.OpenComponent<MudTabs>(0);
            // Lets OnTabSelected load data for the panel that has just become active.
            builder.AddComponentParameter(1, "ActivePanelIndexChanged", EventCallback.Factory.Create<int>(this, OnTabSelected));
            builder.AddComponentParameter(2, "ChildContent", (RenderFragment)(tabsBuilder =>
            {
                AddTabPanel(tabsBuilder, 0, "Dateneingabe", "GeneralDataTab", BuildGeneralDataTab);

                // 4. Mitfahrgelegenheit
                if (settings.CanAppendAppointment)
                {
                    AddTabPanel(tabsBuilder, 1, "Mitfahrgelegenheit", "AppendAppointment", BuildAppendAppointmentTab);
                }

                // Without the append panel this one sits at index 1, so the first tab's Weiter
                // (ActivePanelIndex + 1) goes straight to vehicle selection. The region sequence
                // stays 2 either way, so the render diff still matches it.
                AddTabPanel(tabsBuilder, 2, "Fahrzeugauswahl", "VehicleSelection", BuildVehicleSelectionTab);
                AddTabPanel(tabsBuilder, 3, "Übersicht", "Overview", BuildOverviewTab);
            }));
            // The captured MudTabs is what every button and handler navigates with; it is only
            // assigned once MudTabs has rendered.
            builder.AddComponentReferenceCapture(3, value => tabs = (MudTabs)value);
            builder.CloseComponent();
        }
    }

    /// <summary>
    /// First step. Each helper receives the current value, a setter and an expression for the same
    /// Kalender property, which gives two-way binding without Razor's bind syntax.
    /// </summary>
    private void BuildGeneralDataTab(RenderTreeBuilder builder)
    {
        // 1. Fahrer
        AddDropDownList(builder, 0, "Fahrer auswählen", DriverDropdownValues, kalender.IdFahrer,
            value => kalender.IdFahrer = value, () => kalender.IdFahrer);

        // 2. Start- und Endzeit
        AddDateTimePicker(builder, 1, "Startzeit:", kalender.StartDateTime,
            value => kalender.StartDateTime = value, () => kalender.StartDateTime);
        AddDateTimePicker(builder, 2, "Endzeit:", kalender.EndDateTime,
            value => kalender.EndDateTime = value, () => kalender.EndDateTime);

        AddDropDownList(builder, 3, "Zielland auswählen", CountryDropdownValues, kalender.CountryId,
            value => kalender.CountryId = value, () => kalender.CountryId);

        AddTextBox(builder, 4, "Fahrtziel" + (settings.LocationIsNotOptional ? " *" : ""), kalender.Location,
            value => kalender.Location = value, () => kalender.Location);

        AddDropDownList(builder, 5, "Kostenstelle auswählen", CostCentresDropdownValues, kalender.IdKostenstellen,
            value => kalender.IdKostenstellen = value, () => kalender.IdKostenstellen);

        AddTextBox(builder, 6, "Betreff", kalender.Subject,
            value => kalender.Subject = value, () => kalender.Subject);
        AddTextBox(builder, 7, "Notiz", kalender.Body,
            value => kalender.Body = value, () => kalender.Body, multiline: true);

        // Passenger count input, built inline. Min 0 and Step 1 set the control's lower bound and
        // increment. OnAfterRenderAsync preloads 0, so the HasValue check in IsFirstStepValid
        // passes until the user clears the field.
        builder.OpenComponent<SfNumericTextBox<int?>>(8);
        builder.AddComponentParameter(9, "Placeholder", "Anzahl Mitfahrer (exkl. Fahrer)");
        builder.AddComponentParameter(10, "FloatLabelType", FloatLabelType.Auto);
        builder.AddComponentParameter(11, "Min", (int?)0);
        builder.AddComponentParameter(12, "Step", (int?)1);
        builder.AddComponentParameter(13, "Value", kalender.CountPassenger);
        builder.AddComponentParameter(14, "ValueChanged", EventCallback.Factory.Create<int?>(this, value => kalender.CountPassenger = value));
        builder.AddComponentParameter(15, "ValueExpression", (Expression<Func<int?>>)(() => kalender.CountPassenger));
        builder.CloseComponent();

        AddButtonRow(builder, 16, "d-flex flex-row-reverse py-2 px-1", rowBuilder =>
        {
            // Weiter stays disabled while IsFirstStepValid is false, and it is re-evaluated on
            // every render. Each ValueChanged callback is created with this as receiver, so each
            // edit re-renders and rechecks it. Passing true to ActivatePanel lets the disabled
            // target panel be activated.
            AddButton(rowBuilder, 0, "my-2 pa-2", "Weiter",
                EventCallback.Factory.Create<MouseEventArgs>(this, () => tabs.ActivatePanel(tabs.ActivePanelIndex + 1, true)),
                !IsFirstStepValid());
        });
    }

    /// <summary>
    /// Grid of existing reservations the new trip could be appended to. Selecting a row stores it
    /// in ReservationToAppend through GetSelectedAppointment.
    /// </summary>
    private void BuildAppendAppointmentTab(RenderTreeBuilder builder)
    {
        builder.OpenComponent<SfGrid<Kalender>>(0);
        builder.AddComponentParameter(1, "DataSource", (IEnumerable<Kalender>)AppendableReservations);
        builder.AddComponentParameter(2, "AllowPaging", true);
        builder.AddComponentParameter(3, "EnableVirtualization", true);
        builder.AddComponentParameter(4, "ChildContent", (RenderFragment)(gridBuilder =>
        {
            gridBuilder.OpenComponent<GridEvents<Kalender>>(0);
            gridBuilder.AddComponentParameter(1, "RowSelected", EventCallback.Factory.Create<RowSelectEventArgs<Kalender>>(this, GetSelectedAppointment));
            gridBuilder.CloseComponent();

            gridBuilder.OpenComponent<GridPageSettings>(2);
            gridBuilder.AddComponentParameter(3, "PageCount", 10);
            gridBuilder.CloseComponent();

            gridBuilder.OpenComponent<GridColumns>(4);
            gridBuilder.AddComponentParameter(5, "ChildContent", (RenderFragment)(columnsBuilder =>
            {
                AddGridColumn(columnsBuilder, 0, "StartDateTime", "Start");
                AddGridColumn(columnsBuilder, 1, "EndDateTime", "Ende");
                AddGridColumn(columnsBuilder, 2, "Fahrer.DisplayName", "Fahrername");
                AddGridColumn(columnsBuilder, 3, "Fahrer.Handy", "Handynummer");
            }));
            gridBuilder.CloseComponent();
        }));
        builder.CloseComponent();

        AddButtonRow(builder, 5, "d-flex flex-row justify-space-between py-1 px-1 mt-2", rowBuilder =>
        {
            AddButton(rowBuilder, 0, "pa-2", "Zurück",
                EventCallback.Factory.Create<MouseEventArgs>(this, () => tabs.ActivatePanel("GeneralDataTab", true)));
            // Weiter is never disabled here. With a selected reservation it goes to the overview;
            // otherwise it goes on to vehicle selection.
            AddButton(rowBuilder, 1, "pa-2", "Weiter",
                EventCallback.Factory.Create<MouseEventArgs>(this, ChooseNextStepAfterAppendAppointment));
        });
    }

    private void BuildVehicleSelectionTab(RenderTreeBuilder builder)
    {
        // The utilisation view appears only when the settings ask for it and vehicles have been
        // loaded with none free. Before the first load Vehicles is null, so nothing extra shows.
        if (Vehicles != null && !Vehicles.Any() && settings.ShowVehicleUtilisation)
        {
            builder.OpenComponent<VehicleUtilization>(0);
            builder.CloseComponent();
            builder.AddMarkupContent(1, "<br>");
        }

        builder.OpenComponent<SfGrid<Kfz>>(2);
        builder.AddComponentParameter(3, "DataSource", (IEnumerable<Kfz>)Vehicles);
        builder.AddComponentParameter(4, "AllowPaging", true);
        builder.AddComponentParameter(5, "EnableVirtualization", true);
        builder.AddComponentParameter(6, "ChildContent", (RenderFragment)(gridBuilder =>
        {
            gridBuilder.OpenComponent<GridPageSettings>(0);
            gridBuilder.AddComponentParameter(1, "PageCount", 10);
            gridBuilder.CloseComponent();

            gridBuilder.OpenComponent<GridEvents<Kfz>>(2);
            gridBuilder.AddComponentParameter(3, "RowSelected", EventCallback.Factory.Create<RowSelectEventArgs<Kfz>>(this, GetSelectedVehicle));
            gridBuilder.CloseComponent();

            gridBuilder.OpenComponent<GridColumns>(4);
            gridBuilder.AddComponentParameter(5, "ChildContent", (RenderFragment)(columnsBuilder =>
            {
                // Template-only column, so no Field is passed. The grid hands the row in as
                // object, and it is cast back to Kfz.
                AddGridColumn(columnsBuilder, 0, null, "Fahrzeugdetails", context => detailsBuilder =>
                {
                    Kfz vehicle = context as Kfz;
                    detailsBuilder.OpenElement(0, "b");
                    detailsBuilder.AddContent(1, vehicle.Fuhrpark.Knummer);
                    detailsBuilder.CloseElement();
                    detailsBuilder.AddMarkupContent(2, "<br>");
                    detailsBuilder.AddContent(3, vehicle.Marken?.Bezeichnung);
                    detailsBuilder.AddMarkupContent(4, "<br>");
                    detailsBuilder.AddContent(5, vehicle.Modelle?.Bezeichnung);
                    detailsBuilder.AddMarkupContent(6, "<br>");
                    detailsBuilder.AddContent(7, "KM-Stand:");
                    detailsBuilder.AddContent(8, vehicle.Fuhrpark.AktKm);
                });
                AddGridColumn(columnsBuilder, 1, "AutomatikGetriebe", "Automatik?", context => iconBuilder =>
                {
                    Kfz vehicle = context as Kfz;
                    AddBooleanIcon(iconBuilder, vehicle.AutomatikGetriebe.GetValueOrDefault());
                });
                AddGridColumn(columnsBuilder, 2, "Navigation", "Navi?", context => iconBuilder =>
                {
                    Kfz vehicle = context as Kfz;
                    AddBooleanIcon(iconBuilder, vehicle.Navigation.GetValueOrDefault());
                });
                AddGridColumn(columnsBuilder, 3, "FeinstaubPlakette", "E-Fahrzeug?", context => iconBuilder =>
                {
                    Kfz vehicle = context as Kfz;
                    // Shows CheckIcon only when the value equals 7; a null value counts as 0
                    // through GetValueOrDefault.
                    AddBooleanIcon(iconBuilder, vehicle != null && vehicle.FeinstaubPlakette.GetValueOrDefault() == 7);
                });
                AddGridColumn(columnsBuilder, 4, "Fuhrpark.Standort.Bezeichnung", "Standort");
                AddGridColumn(columnsBuilder, 5, "Fuhrpark.WebResVignette", "Vignette");
                AddGridColumn(columnsBuilder, 6, "Fuhrpark.Sitzplaetze", "Sitzplätze");
            }));
            gridBuilder.CloseComponent();
        }));
        builder.CloseComponent();

        AddButtonRow(builder, 7, "d-flex flex-row justify-space-between py-1 px-1 mt-2", rowBuilder =>
        {
            AddButton(rowBuilder, 0, "pa-2", "Zurück",
                EventCallback.Factory.Create<MouseEventArgs>(this, GoBack));
            // Weiter unlocks once GetSelectedVehicle has set IdFuhrpark. LoadVehicles clears it
            // again if the chosen vehicle is no longer among the free ones.
            AddButton(rowBuilder, 1, "pa-2", "Weiter",
                EventCallback.Factory.Create<MouseEventArgs>(this, () => tabs.ActivatePanel("Overview", true)),
                !kalender.IdFuhrpark.HasValue);
        });
    }

    private void BuildOverviewTab(RenderTreeBuilder builder)
    {
        // Hands the lookup arrays, the shared kalender, the vehicle list, the chosen reservation,
        // the identity and the settings to Overview, along with the captured tabs reference.
        builder.OpenComponent<Overview>(0);
        builder.AddComponentParameter(1, "CostCentres", CostCentresDropdownValues);
        builder.AddComponentParameter(2, "Tabs", tabs);
        builder.AddComponentParameter(3, "Countries", CountryDropdownValues);
        builder.AddComponentParameter(4, "Drivers", DriverDropdownValues);
        builder.AddComponentParameter(5, "Kalender", kalender);
        builder.AddComponentParameter(6, "Kfzs", Vehicles);
        builder.AddComponentParameter(7, "DriverIdentity", Identity);
        builder.AddComponentParameter(8, "Settings", settings);
        builder.AddComponentParameter(9, "ReservationToAppend", ReservationToAppend);
        builder.CloseComponent();
    }

    /// <summary>
    /// Every panel is disabled, so clicking tab headers does nothing and only the buttons move
    /// between steps. The ID is what OnTabSelected, GoBack and the named ActivatePanel calls look
    /// up.
    /// </summary>
    private static void AddTabPanel(RenderTreeBuilder builder, int sequence, string text, string id, RenderFragment content)
    {
        builder.OpenRegion(sequence);
        builder.OpenComponent<MudTabPanel>(0);
        builder.AddComponentParameter(1, "Disabled", true);
        builder.AddComponentParameter(2, "Text", text);
        builder.AddComponentParameter(3, "ID", id);
        builder.AddComponentParameter(4, "ChildContent", content);
        builder.CloseComponent();
        builder.CloseRegion();
    }

    /// <summary>
    /// Wraps a filterable Syncfusion drop-down over DropdownSelectItem, whose Value and DisplayText
    /// properties are mapped by the field settings. The region gives each call its own sequence
    /// space, so the fixed numbers 0 to 9 inside never clash between calls.
    /// </summary>
    private void AddDropDownList(RenderTreeBuilder builder, int sequence, string placeholder, DropdownSelectItem[] dataSource,
        int? value, Action<int?> valueChanged, Expression<Func<int?>> valueExpression)
    {
        builder.OpenRegion(sequence);
        builder.OpenComponent<SfDropDownList<int?, DropdownSelectItem>>(0);
        builder.AddComponentParameter(1, "Placeholder", placeholder);
        builder.AddComponentParameter(2, "DataSource", (IEnumerable<DropdownSelectItem>)dataSource);
        builder.AddComponentParameter(3, "AllowFiltering", true);
        builder.AddComponentParameter(4, "FilterType", Syncfusion.Blazor.DropDowns.FilterType.Contains);
        builder.AddComponentParameter(5, "FloatLabelType", FloatLabelType.Auto);
        builder.AddComponentParameter(6, "Value", value);
        builder.AddComponentParameter(7, "ValueChanged", EventCallback.Factory.Create(this, valueChanged));
        builder.AddComponentParameter(8, "ValueExpression", valueExpression);
        builder.AddComponentParameter(9, "ChildContent", (RenderFragment)(fieldBuilder =>
        {
            fieldBuilder.OpenComponent<DropDownListFieldSettings>(0);
            fieldBuilder.AddComponentParameter(1, "Value", "Value");
            fieldBuilder.AddComponentParameter(2, "Text", "DisplayText");
            fieldBuilder.CloseComponent();
        }));
        builder.CloseComponent();
        builder.CloseRegion();
    }

    /// <summary>
    /// Generic so it can bind both the non-nullable StartDateTime and the nullable EndDateTime.
    /// Both pickers share MinDateTime and MaxDateTime as their limits.
    /// </summary>
    private void AddDateTimePicker<TValue>(RenderTreeBuilder builder, int sequence, string placeholder,
        TValue value, Action<TValue> valueChanged, Expression<Func<TValue>> valueExpression)
    {
        builder.OpenRegion(sequence);
        builder.OpenComponent<SfDateTimePicker<TValue>>(0);
        builder.AddComponentParameter(1, "Placeholder", placeholder);
        builder.AddComponentParameter(2, "FloatLabelType", FloatLabelType.Auto);
        builder.AddComponentParameter(3, "Min", MinDateTime);
        builder.AddComponentParameter(4, "Max", MaxDateTime);
        builder.AddComponentParameter(5, "Value", value);
        builder.AddComponentParameter(6, "ValueChanged", EventCallback.Factory.Create(this, valueChanged));
        builder.AddComponentParameter(7, "ValueExpression", valueExpression);
        builder.CloseComponent();
        builder.CloseRegion();
    }

    private void AddTextBox(RenderTreeBuilder builder, int sequence, string placeholder, string value,
        Action<string> valueChanged, Expression<Func<string>> valueExpression, bool multiline = false)
    {
        builder.OpenRegion(sequence);
        builder.OpenComponent<SfTextBox>(0);
        builder.AddComponentParameter(1, "Placeholder", placeholder);
        builder.AddComponentParameter(2, "Type", Syncfusion.Blazor.Inputs.InputType.Text);
        builder.AddComponentParameter(3, "FloatLabelType", FloatLabelType.Auto);
        // Multiline is added only when requested. Leaving out sequence 4 is fine, because each
        // position always keeps its own number.
        if (multiline)
        {
            builder.AddComponentParameter(4, "Multiline", true);
        }
        builder.AddComponentParameter(5, "Value", value);
        builder.AddComponentParameter(6, "ValueChanged", EventCallback.Factory.Create(this, valueChanged));
        builder.AddComponentParameter(7, "ValueExpression", valueExpression);
        builder.CloseComponent();
        builder.CloseRegion();
    }

    /// <summary>
    /// Field is left out for template-only columns and Template is added only when given. A plain
    /// column shows the bound property path as text, and nested paths such as Fahrer.DisplayName
    /// are allowed.
    /// </summary>
    private static void AddGridColumn(RenderTreeBuilder builder, int sequence, string? field, string headerText, RenderFragment<object>? template = null)
    {
        builder.OpenRegion(sequence);
        builder.OpenComponent<GridColumn>(0);
        if (field is not null)
        {
            builder.AddComponentParameter(1, "Field", field);
        }
        builder.AddComponentParameter(2, "HeaderText", headerText);
        builder.AddComponentParameter(3, "TextAlign", Syncfusion.Blazor.Grids.TextAlign.Left);
        if (template is not null)
        {
            builder.AddComponentParameter(4, "Template", template);
        }
        builder.CloseComponent();
        builder.CloseRegion();
    }

    /// <summary>
    /// Not wrapped in a region, because it is only called as the sole content of a column template.
    /// </summary>
    private static void AddBooleanIcon(RenderTreeBuilder builder, bool value)
    {
        builder.OpenComponent<MudIcon>(0);
        builder.AddComponentParameter(1, "Icon", value ? CheckIcon : CloseIcon);
        builder.AddComponentParameter(2, "Title", value ? "Ja" : "Nein");
        builder.CloseComponent();
    }

    /// <summary>
    /// Puts the buttons into a full-width MudGrid item whose CSS class decides their arrangement.
    /// For example, flex-row-reverse keeps a single Weiter on the right, and justify-space-between
    /// pushes Zurück and Weiter to opposite ends.
    /// </summary>
    private static void AddButtonRow(RenderTreeBuilder builder, int sequence, string cssClass, RenderFragment buttons)
    {
        builder.OpenRegion(sequence);
        builder.OpenComponent<MudGrid>(0);
        builder.AddComponentParameter(1, "ChildContent", (RenderFragment)(gridBuilder =>
        {
            gridBuilder.OpenComponent<MudItem>(0);
            gridBuilder.AddComponentParameter(1, "xs", 12);
            gridBuilder.AddComponentParameter(2, "md", 12);
            gridBuilder.AddComponentParameter(3, "ChildContent", (RenderFragment)(itemBuilder =>
            {
                itemBuilder.OpenComponent<MudElement>(0);
                itemBuilder.AddComponentParameter(1, "Class", cssClass);
                itemBuilder.AddComponentParameter(2, "ChildContent", buttons);
                itemBuilder.CloseComponent();
            }));
            gridBuilder.CloseComponent();
        }));
        builder.CloseComponent();
        builder.CloseRegion();
    }

    private static void AddButton(RenderTreeBuilder builder, int sequence, string cssClass, string text,
        EventCallback<MouseEventArgs> onClick, bool? disabled = null)
    {
        builder.OpenRegion(sequence);
        builder.OpenComponent<MudButton>(0);
        builder.AddComponentParameter(1, "Class", cssClass);
        builder.AddComponentParameter(2, "Color", Color.Primary);
        builder.AddComponentParameter(3, "Variant", Variant.Filled);
        builder.AddComponentParameter(4, "OnClick", onClick);
        // Disabled is set only when a value is given, so buttons without one keep MudButton's
        // default.
        if (disabled.HasValue)
        {
            builder.AddComponentParameter(5, "Disabled", disabled.Value);
        }
        builder.AddComponentParameter(6, "ChildContent", (RenderFragment)(contentBuilder => contentBuilder.AddContent(0, text)));
        builder.CloseComponent();
        builder.CloseRegion();
    }

    /// <summary>
    /// Loads the settings and lookup lists only on the first render. Nothing re-renders after
    /// OnAfterRenderAsync on its own, so the closing StateHasChanged is what makes the tabs appear.
    /// </summary>
    protected override async Task OnAfterRenderAsync(bool firstRender)
    {
        await base.OnAfterRenderAsync(firstRender);

        if (firstRender)
        {
            // A tenant context disposed when this block ends; each later load opens its own.
            await using var tenantDb = DbContextFactory.GetFlottenmanager001Context(Identity.TenantId, Configuration, LoggerFactory);
            settings = await SettingsHelper.GetWebResSettings(tenantDb);

            var drivers = await tenantDb.Fahrers.GetAllDriversForWebRes(settings, Identity).ToArrayAsync();
            // Drivers are sorted by display name for the list, with the display text trimmed and
            // the id used as the value.
            DriverDropdownValues = drivers.OrderBy(x => x.DisplayName).Select(x => new DropdownSelectItem { DisplayText = x.DisplayName.Trim(), Value = x.Id }).ToArray();

            Drivers = drivers.ToList();

            var countries = await tenantDb.WebResCountries.OrderBy(x => x.Name).ToArrayAsync();
            CountryDropdownValues = countries.Select(x => new DropdownSelectItem { DisplayText = x.Name.Trim(), Value = x.Id }).ToArray();

            var costCentres = await tenantDb.Kostenstellens.OrderBy(x => x.Bezeichnung).ToArrayAsync();
            CostCentresDropdownValues = costCentres.Select(x => new DropdownSelectItem { DisplayText = x.Bezeichnung.Trim(), Value = x.Id }).ToArray();

            // Example: created at 10:00 with a 30-minute lead gives MinDateTime 10:30. With 14
            // days, MaxDateTime is 14 days after the load time.
            MinDateTime = MinDateTime.AddMinutes(settings.MinTimeInFutureInMinutesForReservation);
            MaxDateTime = DateTime.Now.AddDays(settings.CanReserveForFutureInDays);

            // Defaults to a start one hour from now and a one-hour length. With the example above,
            // 11:00 to 12:00 passes IsFirstStepValid. The driver and the person reserving both
            // default to the current identity.
            kalender.StartDateTime = DateTime.Now.AddHours(1);
            kalender.EndDateTime = kalender.StartDateTime.AddHours(1);
            kalender.IdFahrer = Identity.Id;
            // Preselects the country with the lowest id; First throws if the tenant has no
            // countries.
            kalender.CountryId = CountryDropdownValues.OrderBy(x => x.Value).First().Value;

            kalender.CountPassenger = 0;
            kalender.ResDurch = Identity.Id;
            kalender.IdStandort = Identity.LocationId;

            StateHasChanged();
        }
    }

    /// <summary>
    /// Switches on the active panel's ID rather than the index argument, because panel indexes
    /// shift when the append tab is hidden.
    /// </summary>
    public async Task OnTabSelected(int activeTab)
    {
        switch (tabs.ActivePanel.ID)
        {
            case "AppendAppointment":
                await LoadAppendableReservations();

                // With no candidates the append step is skipped straight to vehicle selection.
                if (!AppendableReservations.Any())
                {
                    tabs.ActivatePanel("VehicleSelection", true);
                }

                break;
            case "VehicleSelection":
                await LoadVehicles();
                break;
        }
    }

    private async Task LoadAppendableReservations()
    {
        await using var tenantDb = DbContextFactory.GetFlottenmanager001Context(Identity.TenantId, Configuration, LoggerFactory);

        // The query needs the country name as well as its id. This line throws when CountryId is
        // null or is not in the loaded list.
        var countryName = CountryDropdownValues.First(x => x.Value == kalender.CountryId.Value).DisplayText;
        AppendableReservations = await tenantDb.Kalenders.GetAppendableReservations(countryName, kalender.StartDateTime, kalender.CountryId.Value, kalender.Location).IncludeAllNeededProportiesForGrid().ToListAsync();
        // A trip picked before that no longer fits the changed data is dropped.
        if (!AppendableReservations.Any(x => x.EventId == ReservationToAppend?.EventId)) ReservationToAppend = null;

        StateHasChanged();
    }

    private async Task LoadVehicles()
    {
        await using var tenantDb = DbContextFactory.GetFlottenmanager001Context(Identity.TenantId, Configuration, LoggerFactory);

        // The .Value reads require these fields to be set. IsFirstStepValid, which gates the first
        // Weiter, ensures EndDateTime, IdFahrer and CountPassenger have values.
        IEnumerable<Kfz> vehiclesBasedOnService = await tenantDb.Kfzs.GetFreeVehiclesForSelection(tenantDb, settings,
            kalender.StartDateTime, kalender.EndDateTime.Value, kalender.CountryId.Value, kalender.CountPassenger.Value, kalender.IdFahrer.Value);

        Vehicles = vehiclesBasedOnService.ToList();
        // A vehicle chosen before that is no longer free for the changed data is dropped.
        if (!Vehicles.Any(x => x.Pkwnr == kalender.IdFuhrpark)) kalender.IdFuhrpark = null;
    }

    /// <summary>
    /// A row event without data leaves the previous choice in place. The re-render that follows the
    /// EventCallback re-enables Weiter once IdFuhrpark is set.
    /// </summary>
    public async Task GetSelectedVehicle(RowSelectEventArgs<Kfz> args)
    {
        var vehicle = args.Data;

        if (vehicle is not null)
        {
            kalender.IdFuhrpark = vehicle.Pkwnr;
        }
    }

    /// <summary>
    /// Location is checked first, and only when the settings make it mandatory; a whitespace-only
    /// location counts as empty.
    /// </summary>
    public bool IsFirstStepValid()
    {
        if (settings.LocationIsNotOptional && string.IsNullOrWhiteSpace(kalender.Location))
        {
            return false;
        }

        // The end time, the driver and the passenger count are required. The start must be
        // strictly after MinDateTime, the end strictly after the start, and the end strictly
        // before MaxDateTime. For example, with MinDateTime 10:30, a start of 10:30 is rejected
        // and a start of 10:31 is accepted.
        if (!kalender.EndDateTime.HasValue || kalender.StartDateTime <= MinDateTime || kalender.EndDateTime <= kalender.StartDateTime || kalender.EndDateTime >= MaxDateTime
            || !kalender.IdFahrer.HasValue || !kalender.CountPassenger.HasValue)
        {
            return false;
        }

        return true;
    }

    /// <summary>
    /// Both middle tabs return to the first one. From the overview it returns to the append tab
    /// only when a reservation was chosen there, since that choice skipped vehicle selection.
    /// </summary>
    public async Task GoBack()
    {
        switch (tabs.ActivePanel.ID)
        {
            case "AppendAppointment":
                tabs.ActivatePanel("GeneralDataTab", true);
                break;
            case "VehicleSelection":
                tabs.ActivatePanel("GeneralDataTab", true);
                break;
            case "Overview":
                tabs.ActivatePanel(ReservationToAppend is null ? "VehicleSelection" : "AppendAppointment", true);
                break;
        }
    }

    /// <summary>
    /// The chosen row stays chosen across reloads only while it is still among the appendable
    /// reservations.
    /// </summary>
    public async Task GetSelectedAppointment(RowSelectEventArgs<Kalender> args)
    {
        var reservation = args.Data;

        if (reservation is not null)
        {
            ReservationToAppend = reservation;
        }
    }

    /// <summary>
    /// Picking a reservation to append to skips vehicle selection and goes straight to the
    /// overview.
    /// </summary>
    public async Task ChooseNextStepAfterAppendAppointment()
    {
        if (ReservationToAppend is not null)
        {
            tabs.ActivatePanel("Overview", true);
        }
        else
        {
            tabs.ActivatePanel("VehicleSelection", true);
        }
    }
}
