/*
 * Builds a multi-step reservation wizard as a hand-written render tree with three parts: a
 * general-data tab, a driving-service tab that appears only when the tenant settings enable
 * driving service requests, and an overview tab. Nothing renders until the first-render handler
 * has loaded the settings and every dropdown list from the tenant database, set default values and
 * asked for a re-render. The first tab's inputs bind two-way to the shared kalender record. That
 * record and fahrdienstauftrag are handed to child components and finally to the overview. Every
 * tab is disabled, so the user moves between them only through the Weiter and Zurück buttons,
 * which call GoToNextTab and GoBack.
 */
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
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using System.Threading.Tasks;

namespace FmWeb.Blazor.Components.Pages.Applications.Drivers.WebRes.NewReservationComponents
{
    /// <summary>
    /// Holds the reservation being built and all lookup lists as public fields, so the render
    /// methods and the child components read the same instances. None of these fields is a
    /// [Parameter], so the component loads its own data instead of receiving it from a parent.
    /// </summary>
    public class NewReservationWorkflow2 : DriverIdentityComponentBase
    {
        #region Private Fields

        /// <summary>
        /// Used together with the identity's tenant id to open the tenant database context in both
        /// OnAfterRenderAsync and LoadAppendableReservations.
        /// </summary>
        [Inject]
        private IConfiguration Configuration { get; set; }

        [Inject]
        private NavigationManager NavigationManager { get; set; }

        #endregion

        #region Public Fields

        /// <summary>
        /// Assigned by the component reference capture in BuildRenderTree once MudTabs has
        /// rendered. GoToNextTab, GoBack and the overview read ActivePanel and ActivePanelIndex
        /// from it, so it is null before the tabs are first drawn.
        /// </summary>
        public MudTabs tabs;

        /// <summary>
        /// The reservation under construction. Each input on the first tab writes into it through
        /// ValueChanged, OnAfterRenderAsync fills in its defaults, and the overview receives this
        /// same instance.
        /// </summary>
        public Kalender kalender = new Kalender();

        public int activeIndex;

        public DropdownSelectItem[] DriverDropdownValues;

        public DropdownSelectItem[] CountryDropdownValues;

        public DropdownSelectItem[] CostCentresDropdownValues;

        public List<Fahrer> Drivers;
        public int SelectedDriverId;
        /// <summary>
        /// Initialised when the component is constructed; OnAfterRenderAsync later adds the lead
        /// time to it. The earliest allowed start is therefore measured from construction, not from
        /// when loading finished.
        /// </summary>
        public DateTime MinDateTime = DateTime.Now;
        public DateTime MaxDateTime;
        /// <summary>
        /// Null until the first-render load completes. BuildRenderTree draws nothing while it is
        /// null, which also keeps IsFirstStepValid from reading settings before they exist.
        /// </summary>
        public WebResSettings settings;
        /// <summary>
        /// Filled only by LoadAppendableReservations. GoBack treats a null list and an empty list
        /// the same way.
        /// </summary>
        public List<Kalender> AppendableReservations;

        /// <summary>
        /// The existing reservation chosen in a grid through GetSelectedAppointment; it is passed
        /// unchanged to the overview.
        /// </summary>
        public Kalender ReservationToAppend;

        /// <summary>
        /// Driving service request shared by reference with FahrdienstauftragComponent and the
        /// overview. GoToNextTab copies the destination and the times into it from kalender.
        /// </summary>
        public Fahrdienstauftrag fahrdienstauftrag = new Fahrdienstauftrag();
        public FdaForm[] FdaForms;
        public DropdownSelectItem[] FachbereichDropdownValues;
        public DropdownSelectItem[] StartortDropdownValues;
        public DropdownSelectItem[] ReisezweckDropdownValues;
        public FdaOptionTexte[] FdaOptionTextes;
        #endregion

        #region Rendering

        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            // The tab layout and the location placeholder both read settings, so the render before
            // loading produces an empty tree. The StateHasChanged call at the end of loading then
            // draws the tabs.
            if (settings == null)
            {
                return;
            }

            builder.OpenComponent<MudTabs>(0);
            builder.AddAttribute(1, "ChildContent", (RenderFragment)(panels =>
            {
                panels.OpenComponent<MudTabPanel>(2);
                // Every panel is disabled, so clicking a tab header does nothing. Movement happens
                // only through ActivatePanel calls, and the calls in GoToNextTab and GoBack's
                // default branch pass true to ignore the disabled state.
                panels.AddComponentParameter(3, "Disabled", true);
                panels.AddComponentParameter(4, "Text", "Dateneingabe");
                panels.AddComponentParameter(5, "ID", (object)"GeneralDataTab");
                panels.AddAttribute(6, "ChildContent", (RenderFragment)RenderGeneralDataTab);
                panels.CloseComponent();

                // The optional panel keeps its own fixed sequence numbers 7 to 11, so the diff can
                // still match the overview panel whether or not this block runs. When this panel
                // is present the overview sits at index 2, otherwise at index 1; GoBack relies on
                // these indexes.
                if (settings.HasDrivingServiceRequest)
                {
                    panels.OpenComponent<MudTabPanel>(7);
                    panels.AddComponentParameter(8, "Disabled", true);
                    panels.AddComponentParameter(9, "Text", "Fahrdienstauftrag");
                    panels.AddComponentParameter(10, "ID", (object)"FDA");
                    panels.AddAttribute(11, "ChildContent", (RenderFragment)RenderDrivingServiceTab);
                    panels.CloseComponent();
                }

                panels.OpenComponent<MudTabPanel>(12);
                panels.AddComponentParameter(13, "Disabled", true);
                panels.AddComponentParameter(14, "Text", "Übersicht");
                panels.AddComponentParameter(15, "ID", (object)"Overview");
                panels.AddAttribute(16, "ChildContent", (RenderFragment)RenderOverviewTab);
                panels.CloseComponent();
            }));
            // Stores the MudTabs instance after each render so the navigation methods can read the
            // active panel and switch between panels.
            builder.AddComponentReferenceCapture(17, value => tabs = (MudTabs)value);
            builder.CloseComponent();
        }

        /// <summary>
        /// Renders the first step. Each input binds to one kalender property through a Value,
        /// ValueChanged and ValueExpression triple, and the Weiter button follows the inputs. Each
        /// dropdown stores the id from DropdownSelectItem.Value and shows DisplayText, as mapped by
        /// its DropDownListFieldSettings child.
        /// </summary>
        private void RenderGeneralDataTab(RenderTreeBuilder content)
        {
            // driver
            content.OpenComponent<SfDropDownList<int?, DropdownSelectItem>>(0);
            content.AddComponentParameter(1, "Placeholder", "Fahrer auswählen");
            content.AddComponentParameter(2, "DataSource", (IEnumerable<DropdownSelectItem>)DriverDropdownValues);
            content.AddComponentParameter(3, "AllowFiltering", true);
            content.AddComponentParameter(4, "FilterType", Syncfusion.Blazor.DropDowns.FilterType.Contains);
            content.AddComponentParameter(5, "FloatLabelType", FloatLabelType.Auto);
            // Starts as the signed-in identity's id, set in OnAfterRenderAsync, so a user who
            // never touches the dropdown reserves for themselves.
            content.AddComponentParameter(6, "Value", kalender.IdFahrer);
            content.AddComponentParameter(7, "ValueChanged", EventCallback.Factory.Create<int?>(this, value => kalender.IdFahrer = value));
            content.AddComponentParameter(8, "ValueExpression", (Expression<Func<int?>>)(() => kalender.IdFahrer));
            content.AddAttribute(9, "ChildContent", (RenderFragment)(fields =>
            {
                // Nested fragments restart their sequence numbers at 0 because each RenderFragment
                // builds its own frame range.
                fields.OpenComponent<DropDownListFieldSettings>(0);
                fields.AddComponentParameter(1, "Value", "Value");
                fields.AddComponentParameter(2, "Text", "DisplayText");
                fields.CloseComponent();
            }));
            content.CloseComponent();

            // start time
            content.OpenComponent<SfDateTimePicker<DateTime>>(10);
            content.AddComponentParameter(11, "Placeholder", "Startzeit:");
            content.AddComponentParameter(12, "FloatLabelType", FloatLabelType.Auto);
            // The pickers limit choices to the range MinDateTime to MaxDateTime. IsFirstStepValid
            // checks the same bounds strictly, so a value exactly on either bound still keeps
            // Weiter disabled.
            content.AddComponentParameter(13, "Min", MinDateTime);
            content.AddComponentParameter(14, "Max", MaxDateTime);
            content.AddComponentParameter(15, "Value", kalender.StartDateTime);
            content.AddComponentParameter(16, "ValueChanged", EventCallback.Factory.Create<DateTime>(this, value => kalender.StartDateTime = value));
            content.AddComponentParameter(17, "ValueExpression", (Expression<Func<DateTime>>)(() => kalender.StartDateTime));
            content.CloseComponent();

            // end time
            content.OpenComponent<SfDateTimePicker<DateTime?>>(18);
            content.AddComponentParameter(19, "Placeholder", "Endzeit:");
            content.AddComponentParameter(20, "FloatLabelType", FloatLabelType.Auto);
            content.AddComponentParameter(21, "Min", MinDateTime);
            content.AddComponentParameter(22, "Max", MaxDateTime);
            // The end time is nullable, unlike the start time. A cleared end makes
            // IsFirstStepValid return false.
            content.AddComponentParameter(23, "Value", kalender.EndDateTime);
            content.AddComponentParameter(24, "ValueChanged", EventCallback.Factory.Create<DateTime?>(this, value => kalender.EndDateTime = value));
            content.AddComponentParameter(25, "ValueExpression", (Expression<Func<DateTime?>>)(() => kalender.EndDateTime));
            content.CloseComponent();

            // destination country
            content.OpenComponent<SfDropDownList<int?, DropdownSelectItem>>(26);
            content.AddComponentParameter(27, "Placeholder", "Zielland auswählen");
            content.AddComponentParameter(28, "DataSource", (IEnumerable<DropdownSelectItem>)CountryDropdownValues);
            content.AddComponentParameter(29, "AllowFiltering", true);
            content.AddComponentParameter(30, "FilterType", Syncfusion.Blazor.DropDowns.FilterType.Contains);
            content.AddComponentParameter(31, "FloatLabelType", FloatLabelType.Auto);
            content.AddComponentParameter(32, "Value", kalender.CountryId);
            content.AddComponentParameter(33, "ValueChanged", EventCallback.Factory.Create<int?>(this, value => kalender.CountryId = value));
            content.AddComponentParameter(34, "ValueExpression", (Expression<Func<int?>>)(() => kalender.CountryId));
            content.AddAttribute(35, "ChildContent", (RenderFragment)(fields =>
            {
                fields.OpenComponent<DropDownListFieldSettings>(0);
                fields.AddComponentParameter(1, "Value", "Value");
                fields.AddComponentParameter(2, "Text", "DisplayText");
                fields.CloseComponent();
            }));
            content.CloseComponent();

            // destination
            content.OpenComponent<SfTextBox>(36);
            // The asterisk only marks the field as required; IsFirstStepValid is what actually
            // enforces it.
            content.AddComponentParameter(37, "Placeholder", "Fahrtziel" + (settings.LocationIsNotOptional ? " *" : ""));
            content.AddComponentParameter(38, "Type", Syncfusion.Blazor.Inputs.InputType.Text);
            content.AddComponentParameter(39, "FloatLabelType", FloatLabelType.Auto);
            content.AddComponentParameter(40, "Value", kalender.Location);
            content.AddComponentParameter(41, "ValueChanged", EventCallback.Factory.Create<string>(this, value => kalender.Location = value));
            content.AddComponentParameter(42, "ValueExpression", (Expression<Func<string>>)(() => kalender.Location));
            content.CloseComponent();

            // cost centre
            content.OpenComponent<SfDropDownList<int?, DropdownSelectItem>>(43);
            content.AddComponentParameter(44, "Placeholder", "Kostenstelle auswählen");
            content.AddComponentParameter(45, "DataSource", (IEnumerable<DropdownSelectItem>)CostCentresDropdownValues);
            content.AddComponentParameter(46, "AllowFiltering", true);
            content.AddComponentParameter(47, "FilterType", Syncfusion.Blazor.DropDowns.FilterType.Contains);
            content.AddComponentParameter(48, "FloatLabelType", FloatLabelType.Auto);
            content.AddComponentParameter(49, "Value", kalender.IdKostenstellen);
            content.AddComponentParameter(50, "ValueChanged", EventCallback.Factory.Create<int?>(this, value => kalender.IdKostenstellen = value));
            content.AddComponentParameter(51, "ValueExpression", (Expression<Func<int?>>)(() => kalender.IdKostenstellen));
            content.AddAttribute(52, "ChildContent", (RenderFragment)(fields =>
            {
                fields.OpenComponent<DropDownListFieldSettings>(0);
                fields.AddComponentParameter(1, "Value", "Value");
                fields.AddComponentParameter(2, "Text", "DisplayText");
                fields.CloseComponent();
            }));
            content.CloseComponent();

            // subject
            content.OpenComponent<SfTextBox>(53);
            content.AddComponentParameter(54, "Placeholder", "Betreff");
            content.AddComponentParameter(55, "Type", Syncfusion.Blazor.Inputs.InputType.Text);
            content.AddComponentParameter(56, "FloatLabelType", FloatLabelType.Auto);
            content.AddComponentParameter(57, "Value", kalender.Subject);
            content.AddComponentParameter(58, "ValueChanged", EventCallback.Factory.Create<string>(this, value => kalender.Subject = value));
            content.AddComponentParameter(59, "ValueExpression", (Expression<Func<string>>)(() => kalender.Subject));
            content.CloseComponent();

            // note
            content.OpenComponent<SfTextBox>(60);
            content.AddComponentParameter(61, "Placeholder", "Notiz");
            content.AddComponentParameter(62, "Type", Syncfusion.Blazor.Inputs.InputType.Text);
            content.AddComponentParameter(63, "FloatLabelType", FloatLabelType.Auto);
            content.AddComponentParameter(64, "Multiline", true);
            content.AddComponentParameter(65, "Value", kalender.Body);
            content.AddComponentParameter(66, "ValueChanged", EventCallback.Factory.Create<string>(this, value => kalender.Body = value));
            content.AddComponentParameter(67, "ValueExpression", (Expression<Func<string>>)(() => kalender.Body));
            content.CloseComponent();

            // passengers
            content.OpenComponent<SfNumericTextBox<int?>>(68);
            content.AddComponentParameter(69, "Placeholder", "Anzahl Mitfahrer (exkl. Fahrer)");
            content.AddComponentParameter(70, "FloatLabelType", FloatLabelType.Auto);
            // The count excludes the driver. Min 0 stops negative values in the control, and
            // OnAfterRenderAsync sets the starting count to 0.
            content.AddComponentParameter(71, "Min", (int?)0);
            content.AddComponentParameter(72, "Step", (int?)1);
            content.AddComponentParameter(73, "Value", kalender.CountPassenger);
            content.AddComponentParameter(74, "ValueChanged", EventCallback.Factory.Create<int?>(this, value => kalender.CountPassenger = value));
            content.AddComponentParameter(75, "ValueExpression", (Expression<Func<int?>>)(() => kalender.CountPassenger));
            content.CloseComponent();

            content.OpenComponent<MudGrid>(76);
            content.AddAttribute(77, "ChildContent", (RenderFragment)(grid =>
            {
                grid.OpenComponent<MudItem>(0);
                grid.AddComponentParameter(1, "xs", 12);
                grid.AddComponentParameter(2, "md", 12);
                grid.AddAttribute(3, "ChildContent", (RenderFragment)(item =>
                {
                    item.OpenComponent<MudElement>(0);
                    item.AddComponentParameter(1, "Class", "d-flex flex-row-reverse py-2 px-1");
                    item.AddAttribute(2, "ChildContent", (RenderFragment)(element =>
                    {
                        element.OpenComponent<MudButton>(0);
                        element.AddComponentParameter(1, "Class", "my-2 pa-2");
                        element.AddComponentParameter(2, "Color", Color.Primary);
                        element.AddComponentParameter(3, "Variant", Variant.Filled);
                        element.AddComponentParameter(4, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, GoToNextTab));
                        // Every ValueChanged callback is created with this component as its
                        // receiver, so each input change re-renders the component and re-evaluates
                        // this validation.
                        element.AddComponentParameter(5, "Disabled", !IsFirstStepValid());
                        element.AddAttribute(6, "ChildContent", (RenderFragment)(button => button.AddContent(0, "Weiter")));
                        element.CloseComponent();
                    }));
                    item.CloseComponent();
                }));
                grid.CloseComponent();
            }));
            content.CloseComponent();
        }

        /// <summary>
        /// Renders the second step: the driving-service form bound to the shared fahrdienstauftrag,
        /// then a row with Zurück, an empty column and Weiter.
        /// </summary>
        private void RenderDrivingServiceTab(RenderTreeBuilder content)
        {
            content.OpenComponent<FahrdienstauftragComponent>(0);
            content.AddComponentParameter(1, "FachbereichDropdownValues", FachbereichDropdownValues);
            content.AddComponentParameter(2, "fahrdienstauftrag", fahrdienstauftrag);
            content.AddComponentParameter(3, "FdaForms", FdaForms);
            content.AddComponentParameter(4, "FdaOptionTextes", FdaOptionTextes);
            content.AddComponentParameter(5, "ReisezweckDropdownValues", ReisezweckDropdownValues);
            content.AddComponentParameter(6, "StartortDropdownValues", StartortDropdownValues);
            content.CloseComponent();

            content.OpenComponent<MudGrid>(7);
            content.AddAttribute(8, "ChildContent", (RenderFragment)(grid =>
            {
                grid.OpenComponent<MudItem>(0);
                grid.AddComponentParameter(1, "xs", 4);
                grid.AddAttribute(2, "ChildContent", (RenderFragment)(item =>
                {
                    item.OpenComponent<MudButton>(0);
                    item.AddComponentParameter(1, "Class", "my-2 pa-2");
                    item.AddComponentParameter(2, "Color", Color.Primary);
                    item.AddComponentParameter(3, "Variant", Variant.Filled);
                    item.AddComponentParameter(4, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, GoBack));
                    item.AddAttribute(5, "ChildContent", (RenderFragment)(button => button.AddMarkupContent(0, "Zurück")));
                    item.CloseComponent();
                }));
                grid.CloseComponent();

                // This empty xs=4 item fills the middle third of the 12-column grid, keeping the
                // two buttons in the outer columns.
                grid.OpenComponent<MudItem>(3);
                grid.AddComponentParameter(4, "xs", 4);
                grid.CloseComponent();

                grid.OpenComponent<MudItem>(5);
                grid.AddComponentParameter(6, "xs", 4);
                grid.AddAttribute(7, "ChildContent", (RenderFragment)(item =>
                {
                    item.OpenComponent<MudButton>(0);
                    item.AddComponentParameter(1, "Class", "my-2 pa-2");
                    item.AddComponentParameter(2, "Color", Color.Primary);
                    item.AddComponentParameter(3, "Variant", Variant.Filled);
                    item.AddComponentParameter(4, "FullWidth", true);
                    item.AddComponentParameter(5, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, GoToNextTab));
                    item.AddAttribute(6, "ChildContent", (RenderFragment)(button => button.AddContent(0, "Weiter")));
                    item.CloseComponent();
                }));
                grid.CloseComponent();
            }));
            content.CloseComponent();
        }

        /// <summary>
        /// Hands the overview every lookup list, the tabs reference and the identity, so it can
        /// show names for the stored ids and move between tabs itself.
        /// </summary>
        private void RenderOverviewTab(RenderTreeBuilder content)
        {
            content.OpenComponent<Overview>(0);
            content.AddComponentParameter(1, "CostCentres", CostCentresDropdownValues);
            content.AddComponentParameter(2, "Tabs", tabs);
            content.AddComponentParameter(3, "Countries", CountryDropdownValues);
            content.AddComponentParameter(4, "Drivers", DriverDropdownValues);
            content.AddComponentParameter(5, "Kalender", kalender);
            content.AddComponentParameter(6, "DriverIdentity", Identity);
            content.AddComponentParameter(7, "Settings", settings);
            content.AddComponentParameter(8, "ReservationToAppend", ReservationToAppend);
            // When the feature is off, null is passed, so the overview receives no driving-service
            // request even though the field always holds an object.
            content.AddComponentParameter(9, "Fahrdienstauftrag", settings.HasDrivingServiceRequest ? fahrdienstauftrag : null);
            content.AddComponentParameter(10, "FdaOptionTextes", FdaOptionTextes);
            content.CloseComponent();
        }

        #endregion

        #region Public Methods

        /// <summary>
        /// Loads data on the first render only. Later renders skip the whole block, so the lists
        /// are not reloaded and the user's entries are not overwritten by defaults.
        /// </summary>
        protected override async Task OnAfterRenderAsync(bool firstRender)
        {
            await base.OnAfterRenderAsync(firstRender);

            if (firstRender)
            {
                // The context is disposed at the end of the if block, after every query has been
                // materialised with ToArrayAsync.
                using var tenantDb = DbContextFactory.GetFlottenmanager001Context(Identity.TenantId, Configuration, LoggerFactory);

                // Settings are loaded first because the driver query and the date limits below
                // depend on them.
                settings = await SettingsHelper.GetWebResSettings(tenantDb);

                var drivers = await tenantDb.Fahrers.GetAllDriversForWebRes(settings, Identity).ToArrayAsync();
                // Sorting uses the untrimmed display name, while the dropdown shows the trimmed
                // one.
                DriverDropdownValues = drivers
                    .OrderBy(x => x.DisplayName)
                    .Select(x => new DropdownSelectItem { DisplayText = x.DisplayName.Trim(), Value = x.Id })
                    .ToArray();

                // initializes Countries
                var countries = await tenantDb.WebResCountries.OrderBy(x => x.Name).ToArrayAsync();
                CountryDropdownValues = countries
                    .Select(x => new DropdownSelectItem { DisplayText = x.Name.Trim(), Value = x.Id })
                    .ToArray();

                // initializes CostCentres
                var costCentres = await tenantDb.Kostenstellens.OrderBy(x => x.Bezeichnung).ToArrayAsync();
                CostCentresDropdownValues = costCentres
                    .Select(x => new DropdownSelectItem { DisplayText = x.Bezeichnung.Trim(), Value = x.Id })
                    .ToArray();

                // The forms are kept whole rather than mapped to dropdown items, because
                // GetFdaFormFieldText looks up their captions by Keyname.
                var formResult = await tenantDb.FdaForms.OrderBy(x => x.Keyname).ToArrayAsync();
                FdaForms = formResult;

                var Fachbereiche = await tenantDb.Fachbereiches.OrderBy(x => x.Bezeichnung).ToArrayAsync();
                FachbereichDropdownValues = Fachbereiche
                    .Select(x => new DropdownSelectItem { DisplayText = x.Bezeichnung.Trim(), Value = x.Id })
                    .ToArray();

                var Startortes = await tenantDb.Startortes.OrderBy(x => x.Bezeichnung).ToArrayAsync();
                StartortDropdownValues = Startortes
                    .Select(x => new DropdownSelectItem { DisplayText = x.Bezeichnung.Trim(), Value = x.Id })
                    .ToArray();

                var Reisezweckes = await tenantDb.Reisezweckes.OrderBy(x => x.Bezeichnung).ToArrayAsync();
                ReisezweckDropdownValues = Reisezweckes
                    .Select(x => new DropdownSelectItem { DisplayText = x.Bezeichnung.Trim(), Value = x.Id })
                    .ToArray();

                var fdaOptionTextes = await tenantDb.FdaOptionTextes.OrderBy(x => x.Bezeichnung).ToArrayAsync();
                FdaOptionTextes = fdaOptionTextes;

                
                // standard values
                MinDateTime = MinDateTime.AddMinutes(settings.MinTimeInFutureInMinutesForReservation);
                // Example: with a 30-minute lead time and 14 days, a component built at 10:00 on
                // day 1 allows starts after 10:30 and ends before about 10:00 on day 15. The upper
                // bound is measured from load time, not from construction.
                MaxDateTime = DateTime.Now.AddDays(settings.CanReserveForFutureInDays);
                // The default start is one hour ahead and the default end one hour after that.
                // With a lead time of 60 minutes or more, the default start is not after
                // MinDateTime, so Weiter stays disabled until the user changes the start.
                kalender.StartDateTime = DateTime.Now.AddHours(1);
                kalender.EndDateTime = kalender.StartDateTime.AddHours(1);
                kalender.IdFahrer = Identity.Id;
                // Chooses the country with the smallest id, not the first one alphabetically.
                // First throws if the tenant has no countries.
                kalender.CountryId = CountryDropdownValues.OrderBy(x => x.Value).First().Value;
                kalender.CountPassenger =0;
                // The booking person and the driver both start as the current identity. Only the
                // driver can be changed on the first tab; the booking person stays the identity.
                kalender.ResDurch = Identity.Id;
                kalender.IdStandort = Identity.LocationId;

                // OnAfterRenderAsync does not re-render on its own. Without this call the empty
                // first render would stay on screen until some other event arrives.
                StateHasChanged();
            }
        }
        /// <summary>
        /// Loads existing reservations that the new one could be attached to, matched on country
        /// name and id, start time and location taken from kalender. CountryId must be set and
        /// present in CountryDropdownValues; otherwise .Value or First throws.
        /// </summary>
        private async Task LoadAppendableReservations()
        {
            using var tenantDb = DbContextFactory.GetFlottenmanager001Context(Identity.TenantId, Configuration, LoggerFactory);

            var countryName = CountryDropdownValues.First(x => x.Value == kalender.CountryId.Value).DisplayText;
            AppendableReservations = await tenantDb.Kalenders
                .GetAppendableReservations(countryName, kalender.StartDateTime, kalender.CountryId.Value, kalender.Location)
                .IncludeAllNeededProportiesForGrid()
                .ToListAsync();


            // An explicit re-render is requested after the list is assigned.
            StateHasChanged();
        }

        /// <summary>
        /// Grid row-select handler that stores the chosen vehicle's Pkwnr as the reservation's
        /// vehicle id. An event without row data leaves the previous choice in place.
        /// </summary>
        public async Task GetSelectedVehicle(RowSelectEventArgs<Kfz> args)
        {
            if (args.Data != null)
            {
                kalender.IdFuhrpark = args.Data.Pkwnr;
            }
        }

        /// <summary>
        /// Chooses the next step from the active panel's ID string, which must match the IDs given
        /// in BuildRenderTree. The overview has no case, so pressing Weiter there does nothing.
        /// </summary>
        public async Task GoToNextTab()
        {
            switch (tabs.ActivePanel.ID)
            {
                case "GeneralDataTab":
                    
                    // The copy runs every time Weiter is pressed on the first tab. Changing the
                    // destination or times on the first tab and moving forward again therefore
                    // overwrites those fields in the driving-service form.
                    if (settings.HasDrivingServiceRequest)
                    {
                        fahrdienstauftrag.Fahrziel = kalender.Location;
                        fahrdienstauftrag.DateStart = kalender.StartDateTime;

                        // The departure time and the start date both take the reservation start.
                        fahrdienstauftrag.AbfahrtDateTime = kalender.StartDateTime ;
                        fahrdienstauftrag.DateEnde = kalender.EndDateTime;
                        tabs.ActivatePanel("FDA", true);
                       
                    }
                    else
                    {
                        tabs.ActivatePanel("Overview", true);
                    }
                    
                    break;
                case "FDA":
                    
                    tabs.ActivatePanel("Overview", true);
                    break;
            }
        }
       
        /// <summary>
        /// Decides whether the first tab's Weiter button is enabled; rendering calls it on every
        /// pass.
        /// </summary>
        public bool IsFirstStepValid()
        {
            // The location is checked only when the tenant makes it mandatory, and a value made
            // only of whitespace counts as empty.
            if (settings.LocationIsNotOptional)
            {
                if (kalender.Location == null ||
                    string.IsNullOrWhiteSpace(kalender.Location))
                {
                    return false;
                }
            }

            // All three bounds are strict. For example, with a 30-minute lead time set at 10:00,
            // MinDateTime is 10:30, so a start of exactly 10:30 is rejected and 10:31 is accepted.
            // The end is required, after the start and before MaxDateTime.
            if (!kalender.EndDateTime.HasValue || kalender.StartDateTime <= MinDateTime ||
                kalender.EndDateTime <= kalender.StartDateTime ||
                kalender.EndDateTime >= MaxDateTime)
            {
                return false;
            }

            return true;
        }
        
        public async Task GoBack()
        {
            // Works on the panel index rather than the ID, so the result depends on whether the
            // driving-service panel was rendered.
            switch(tabs.ActivePanelIndex)
            {
                // Index 2 exists only when the driving-service tab is present. The target is index
                // 1 when appendable reservations were loaded and the list is not empty, and index
                // 0 otherwise. With no such reservations, going back from the overview skips the
                // driving-service tab.
                case 2: // from overview to details
                    tabs.ActivatePanel(AppendableReservations != null && AppendableReservations.Any() ? 1 : 0, false);
                    break;
                
                // Without the driving-service tab the overview is index 1, so this branch returns
                // to 0. From the driving-service tab at index 1 it also returns to 0.
                default: // generic: go back by one
                    var activeTabIndex = tabs.ActivePanelIndex - 1;
                    tabs.ActivatePanel(activeTabIndex, true);
                    break;
            }
        }

        /// <summary>
        /// Grid row-select handler that records the chosen existing reservation. An event without
        /// row data keeps the earlier selection.
        /// </summary>
        public async Task GetSelectedAppointment(RowSelectEventArgs<Kalender> args)
        {
            if (args.Data != null)
            {
                ReservationToAppend = args.Data;
            }
        }

        /// <summary>
        /// key is a format string whose {0} receives the language code. For example "Label_{0}"
        /// becomes "Label_DE", which is matched against Keyname. The formatted key itself is
        /// returned when no form matches or the matching form's caption is null.
        /// </summary>
        private string GetFdaFormFieldText(string key)
        {
            var keyWithLanguage = string.Format(key, "DE");
            var formResult = FdaForms.FirstOrDefault(x => x.Keyname == keyWithLanguage);
            return formResult?.Caption ?? keyWithLanguage;
        }

        #endregion
    }
}
