/*
 * Shows a read-only summary of a reservation being built, with buttons to submit it, and writes
 * the result to the tenant database. BuildRenderTree has two modes. If ReservationToAppend is set,
 * it summarises an existing ride and offers AppendAppointment, which adds the driver in Kalender
 * as a passenger to that ride. Otherwise it summarises Kalender and shows a submit button chosen
 * by Settings.VehicleSelectionType. That button calls either ReserveUserVehicle or
 * ReserveWithoutVehicle. Each submit path opens its own tenant context and saves Kalender with
 * state Requested. It can queue mail rows, may broadcast over the layout's SignalR hub, and
 * finally navigates to the dashboard.
 */
namespace FmWeb.Blazor.Components.Pages.Applications.Drivers.WebRes.NewReservationComponents
{
    using FmWeb.Blazor.Factories;
    using FmWeb.Blazor.Models.Identities;
    using FmWeb.Blazor.Models.WebRes;
    using FmWeb.Blazor.Shared.Drivers;
    using FmWeb.Blazor.Extensions;
    using FmWeb.Blazor.Shared;
    using FmWeb.Blazor;
    using FmWeb.Blazor.Interfaces;
    using MudBlazor;
    using Microsoft.AspNetCore.Components;
    using Microsoft.AspNetCore.Components.Rendering;
    using Microsoft.AspNetCore.Components.Web;
    using Microsoft.AspNetCore.SignalR.Client;
    using Microsoft.EntityFrameworkCore;
    using Microsoft.Extensions.Localization;
    using ClientDb;
    using RestSharp;
    using FmWeb.Blazor.Helpers;
    using FmWeb.Core.Enums.WebRes;
    using Newtonsoft.Json;
    using Microsoft.AspNetCore.Components.Authorization;
    using Microsoft.Extensions.Configuration;
    using Microsoft.Extensions.Logging;

    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Threading.Tasks;
    using FmWeb.Blazor.Models;
    using Syncfusion.Blazor.Grids;

    /// <summary>
    /// The markup is built by hand in BuildRenderTree; all data comes from parameters set by the
    /// parent, plus the cascaded layout.
    /// </summary>
    public class Overview : ComponentBase
    {
        /// <summary>
        /// Supplies Identity, whose Id and TenantId are used when confirming as manager, and
        /// NewReservationHub, which carries the broadcast after a reservation is saved.
        /// </summary>
        [CascadingParameter]
        public DriverLayout DriverLayout { get; set; }

        /// <summary>
        /// The reservation being submitted. The reserve methods add this exact instance to the
        /// database, after setting Created, Country and ResStatus, and IdFuhrpark or IdFda where
        /// relevant.
        /// </summary>
        [Parameter]
        public Kalender Kalender { get; set; }

        /// <summary>
        /// Used only to turn Kalender.IdFuhrpark into a vehicle number for display, by matching
        /// Pkwnr.
        /// </summary>
        [Parameter]
        public List<Kfz> Kfzs { get; set; }

        /// <summary>
        /// A lookup from country id to display text; the reserve methods also copy the matched text
        /// into Kalender.Country before saving.
        /// </summary>
        [Parameter]
        public DropdownSelectItem[] Countries { get; set; }

        /// <summary>
        /// A lookup from cost-centre id to display text, used only for the summary line.
        /// </summary>
        [Parameter]
        public DropdownSelectItem[] CostCentres { get; set; }

        /// <summary>
        /// A lookup from driver id to display name, used for the driver lines in both modes.
        /// </summary>
        [Parameter]
        public DropdownSelectItem[] Drivers { get; set; }

        /// <summary>
        /// TenantId selects the tenant database and IsWebResManager chooses which reserve button
        /// appears. DisplayName goes into the broadcast text, and TenantId also goes to the mail
        /// text-mark filler.
        /// </summary>
        [Parameter]
        public DriverIdentity DriverIdentity { get; set; }

        /// <summary>
        /// GoBack moves this tab set one panel back, and ReserveSystemVehicle jumps it to the first
        /// panel when no vehicle is free.
        /// </summary>
        [Parameter]
        public MudTabs Tabs { get; set; }

        /// <summary>
        /// VehicleSelectionType chooses the submit button; the Should...Mail flags and the
        /// ...MailTemplateId values control whether mail rows are queued.
        /// </summary>
        [Parameter]
        public WebResSettings Settings { get; set; }

        /// <summary>
        /// When non-null, the component switches to ride-share mode; its EventId identifies the
        /// stored reservation that AppendAppointment updates.
        /// </summary>
        [Parameter]
        public Kalender ReservationToAppend { get; set; }

        /// <summary>
        /// Optional. When set, ReserveWithoutVehicle saves it before Kalender so that its generated
        /// Id can be written to Kalender.IdFda.
        /// </summary>
        [Parameter]
        public Fahrdienstauftrag Fahrdienstauftrag { get; set; } 

        /// <summary>
        /// Read only when Fahrdienstauftrag is set; each entry becomes one FdaOptionen row, so it
        /// must not be null in that case.
        /// </summary>
        [Parameter]
        public FdaOptionTexte[] FdaOptionTextes { get; set; } 

        [Inject]
        private IToast Toast { get; set; }

        /// <summary>
        /// Passed to DbContextFactory for every tenant context that this component opens.
        /// </summary>
        [Inject]
        private ILoggerFactory LoggerFactory { get; set; }

        [Inject]
        private NavigationManager NavigationManager { get; set; }

        public string Host { get; set; }

        /// <summary>
        /// Passed to DbContextFactory, to MailHelper.FillMailTextmarks and to the manager
        /// confirmation call.
        /// </summary>
        [Inject]
        private IConfiguration Configuration { get; set; }

        /// <summary>
        /// Sequence numbers are fixed literals that Blazor's diffing relies on. The two modes use
        /// separate ranges, 0–68 and 69–161, so a new element needs an unused number. If both
        /// ReservationToAppend and Kalender are null, nothing is rendered.
        /// </summary>
        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            // Ride-share mode; the return at the end keeps the normal Kalender summary from also
            // being rendered.
            if (ReservationToAppend is not null)
            {
                builder.OpenComponent<MudText>(0);
                builder.AddAttribute(1, "ChildContent", (RenderFragment)(content =>
                {
                    content.AddContent(2, "Fahrer der Mitfahrgelegenheit:");
                    content.AddContent(3, " ");
                    // ReservationToAppend.IdFahrer must have a value, because .Value on a null
                    // nullable throws; an id missing from Drivers only yields empty text because
                    // of ?..
                    content.AddContent(4, Drivers.FirstOrDefault(x => x.Value == ReservationToAppend.IdFahrer.Value)?.DisplayText);
                }));
                builder.CloseComponent();

                builder.OpenComponent<MudText>(6);
                builder.AddAttribute(7, "ChildContent", (RenderFragment)(content =>
                {
                    content.AddContent(8, "Fahrer:");
                    content.AddContent(9, " ");
                    // Here the name shown is that of the driver in Kalender, who is the person
                    // joining the ride.
                    content.AddContent(10, Drivers.FirstOrDefault(x => x.Value == Kalender.IdFahrer.Value)?.DisplayText);
                }));
                builder.CloseComponent();

                builder.OpenComponent<MudText>(12);
                builder.AddAttribute(13, "ChildContent", (RenderFragment)(content =>
                {
                    content.AddContent(14, "Startzeit der Mitfahrgelegenheit:");
                    content.AddContent(15, " ");
                    content.AddContent(16, ReservationToAppend.StartDateTime);
                }));
                builder.CloseComponent();

                builder.OpenComponent<MudText>(18);
                builder.AddAttribute(19, "ChildContent", (RenderFragment)(content =>
                {
                    content.AddContent(20, "Endzeit der Mitfahrgelegenheit:");
                    content.AddContent(21, " ");
                    content.AddContent(22, ReservationToAppend.EndDateTime);
                }));
                builder.CloseComponent();

                builder.OpenComponent<MudText>(24);
                builder.AddAttribute(25, "ChildContent", (RenderFragment)(content =>
                {
                    content.AddContent(26, "Land:");
                    content.AddContent(27, " ");
                    // The country comes from the existing ride, while destination and subject
                    // below come from Kalender.
                    content.AddContent(28, Countries.FirstOrDefault(x => x.Value == ReservationToAppend.CountryId)?.DisplayText);
                }));
                builder.CloseComponent();

                builder.OpenComponent<MudText>(30);
                builder.AddAttribute(31, "ChildContent", (RenderFragment)(content =>
                {
                    content.AddContent(32, "Fahrtziel:");
                    content.AddContent(33, " ");
                    content.AddContent(34, Kalender.Location);
                }));
                builder.CloseComponent();

                builder.OpenComponent<MudText>(36);
                builder.AddAttribute(37, "ChildContent", (RenderFragment)(content =>
                {
                    content.AddContent(38, "Betreff:");
                    content.AddContent(39, " ");
                    content.AddContent(40, Kalender.Subject);
                }));
                builder.CloseComponent();

                // Three items of xs=4 fill the 12-column row: back on the left, an empty spacer in
                // the middle, and the action on the right.
                builder.OpenComponent<MudGrid>(42);
                builder.AddAttribute(43, "ChildContent", (RenderFragment)(grid =>
                {
                    grid.OpenComponent<MudItem>(44);
                    grid.AddAttribute(45, "xs", 4);
                    grid.AddAttribute(46, "ChildContent", (RenderFragment)(item =>
                    {
                        item.OpenComponent<MudButton>(47);
                        item.AddAttribute(48, "Class", "my-2 pa-2");
                        item.AddAttribute(49, "Color", Color.Primary);
                        item.AddAttribute(50, "Variant", Variant.Filled);
                        item.AddAttribute(51, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, GoBack));
                        item.AddAttribute(52, "ChildContent", (RenderFragment)(text => text.AddContent(53, "Zurück")));
                        item.CloseComponent();
                    }));
                    grid.CloseComponent();

                    // An empty item that only keeps the booking button in the right-hand third.
                    grid.OpenComponent<MudItem>(55);
                    grid.AddAttribute(56, "xs", 4);
                    grid.CloseComponent();

                    grid.OpenComponent<MudItem>(58);
                    grid.AddAttribute(59, "xs", 4);
                    grid.AddAttribute(60, "ChildContent", (RenderFragment)(item =>
                    {
                        item.OpenComponent<MudButton>(61);
                        item.AddAttribute(62, "Class", "my-2 pa-2");
                        item.AddAttribute(63, "Color", Color.Primary);
                        item.AddAttribute(64, "Variant", Variant.Filled);
                        item.AddAttribute(65, "FullWidth", true);
                        item.AddAttribute(66, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, () => AppendAppointment()));
                        item.AddAttribute(67, "ChildContent", (RenderFragment)(text => text.AddContent(68, "Mitfahrgelegenheit buchen")));
                        item.CloseComponent();
                    }));
                    grid.CloseComponent();
                }));
                builder.CloseComponent();
                return;
            }

            // Normal mode: summarises the new reservation held in Kalender.
            if (Kalender is not null)
            {
                builder.OpenComponent<MudText>(69);
                builder.AddAttribute(70, "ChildContent", (RenderFragment)(content =>
                {
                    content.AddContent(71, "Fahrer:");
                    content.AddContent(72, " ");
                    content.AddContent(73, Drivers.FirstOrDefault(x => x.Value == Kalender.IdFahrer.Value)?.DisplayText);
                }));
                builder.CloseComponent();

                // A vehicle id of 0 counts as no vehicle. The line is also skipped when Kfzs is
                // null or empty, so a missing list never throws here.
                if (Kalender.IdFuhrpark.HasValue && Kalender.IdFuhrpark.Value != 0 && Kfzs != null && Kfzs.Any())
                {
                    builder.OpenComponent<MudText>(74);
                    builder.AddAttribute(75, "ChildContent", (RenderFragment)(content =>
                    {
                        content.AddContent(76, "Fahrzeug:");
                        content.AddContent(77, " ");
                        // If no Kfz has this Pkwnr, or its Fuhrpark is not loaded, the ?. chain
                        // yields null and the line shows only the label.
                        content.AddContent(78, Kfzs.FirstOrDefault(x => x.Pkwnr == Kalender.IdFuhrpark.Value)?.Fuhrpark?.Knummer);
                    }));
                    builder.CloseComponent();
                }

                builder.OpenComponent<MudText>(79);
                builder.AddAttribute(80, "ChildContent", (RenderFragment)(content =>
                {
                    content.AddContent(81, "Startzeit:");
                    content.AddContent(82, " ");
                    content.AddContent(83, Kalender.StartDateTime);
                }));
                builder.CloseComponent();

                builder.OpenComponent<MudText>(85);
                builder.AddAttribute(86, "ChildContent", (RenderFragment)(content =>
                {
                    content.AddContent(87, "Endzeit:");
                    content.AddContent(88, " ");
                    content.AddContent(89, Kalender.EndDateTime);
                }));
                builder.CloseComponent();

                builder.OpenComponent<MudText>(91);
                builder.AddAttribute(92, "ChildContent", (RenderFragment)(content =>
                {
                    content.AddContent(93, "Land:");
                    content.AddContent(94, " ");
                    // Unlike the ride-share branch, this uses CountryId.Value, so
                    // Kalender.CountryId must be set before rendering.
                    content.AddContent(95, Countries.FirstOrDefault(x => x.Value == Kalender.CountryId.Value)?.DisplayText);
                }));
                builder.CloseComponent();

                builder.OpenComponent<MudText>(97);
                builder.AddAttribute(98, "ChildContent", (RenderFragment)(content =>
                {
                    content.AddContent(99, "Fahrtziel:");
                    content.AddContent(100, " ");
                    content.AddContent(101, Kalender.Location);
                }));
                builder.CloseComponent();

                builder.OpenComponent<MudText>(103);
                builder.AddAttribute(104, "ChildContent", (RenderFragment)(content =>
                {
                    content.AddContent(105, "Betreff:");
                    content.AddContent(106, " ");
                    content.AddContent(107, Kalender.Subject);
                }));
                builder.CloseComponent();

                // As with the vehicle, a cost-centre id of 0 counts as none and hides the line.
                if (Kalender.IdKostenstellen.HasValue && Kalender.IdKostenstellen.Value != 0)
                {
                    builder.OpenComponent<MudText>(108);
                    builder.AddAttribute(109, "ChildContent", (RenderFragment)(content =>
                    {
                        content.AddContent(110, "Kostenstelle:");
                        content.AddContent(111, " ");
                        content.AddContent(112, CostCentres.FirstOrDefault(x => x.Value == Kalender.IdKostenstellen.Value)?.DisplayText);
                    }));
                    builder.CloseComponent();
                }

                builder.OpenComponent<MudText>(113);
                builder.AddAttribute(114, "ChildContent", (RenderFragment)(content =>
                {
                    content.AddContent(115, "Anzahl Mitfahrer (exkl. Fahrer):");
                    content.AddContent(116, " ");
                    content.AddContent(117, Kalender.CountPassenger);
                }));
                builder.CloseComponent();

                builder.OpenComponent<MudGrid>(119);
                builder.AddAttribute(120, "ChildContent", (RenderFragment)(grid =>
                {
                    grid.OpenComponent<MudItem>(121);
                    grid.AddAttribute(122, "xs", 4);
                    grid.AddAttribute(123, "ChildContent", (RenderFragment)(item =>
                    {
                        item.OpenComponent<MudButton>(124);
                        item.AddAttribute(125, "Class", "my-2 pa-2");
                        item.AddAttribute(126, "Color", Color.Primary);
                        item.AddAttribute(127, "Variant", Variant.Filled);
                        item.AddAttribute(128, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, GoBack));
                        item.AddAttribute(129, "ChildContent", (RenderFragment)(text => text.AddContent(130, "Zurück")));
                        item.CloseComponent();
                    }));
                    grid.CloseComponent();

                    grid.OpenComponent<MudItem>(132);
                    grid.AddAttribute(133, "xs", 4);
                    grid.CloseComponent();

                    grid.OpenComponent<MudItem>(135);
                    grid.AddAttribute(136, "xs", 4);
                    grid.AddAttribute(137, "ChildContent", (RenderFragment)(item =>
                    {
                        // Only two enum values produce a button; for any other
                        // VehicleSelectionType the right-hand column stays empty.
                        switch (Settings.VehicleSelectionType)
                        {
                            case VehicleSelectionType.User:
                                // Managers get a single button that saves the reservation and
                                // confirms it right away; other users only create a request.
                                if (DriverIdentity.IsWebResManager)
                                {
                                    item.OpenComponent<MudButton>(138);
                                    item.AddAttribute(139, "Class", "my-2 pa-2");
                                    item.AddAttribute(140, "Color", Color.Primary);
                                    item.AddAttribute(141, "Variant", Variant.Filled);
                                    item.AddAttribute(142, "FullWidth", true);
                                    item.AddAttribute(143, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, () => ReserveUserVehicle(true)));
                                    item.AddAttribute(144, "ChildContent", (RenderFragment)(text => text.AddContent(145, "Fahrzeug reservieren und bestätigen")));
                                    item.CloseComponent();
                                }
                                else
                                {
                                    item.OpenComponent<MudButton>(146);
                                    item.AddAttribute(147, "Class", "my-2 pa-2");
                                    item.AddAttribute(148, "Color", Color.Primary);
                                    item.AddAttribute(149, "Variant", Variant.Filled);
                                    item.AddAttribute(150, "FullWidth", true);
                                    item.AddAttribute(151, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, () => ReserveUserVehicle(false)));
                                    item.AddAttribute(152, "ChildContent", (RenderFragment)(text => text.AddContent(153, "Fahrzeug reservieren")));
                                    item.CloseComponent();
                                }
                                break;

                            // In this mode the user picks no vehicle, so the submission is stored
                            // without one.
                            case VehicleSelectionType.WebResManager:
                                item.OpenComponent<MudButton>(154);
                                item.AddAttribute(155, "Class", "my-2 pa-2");
                                item.AddAttribute(156, "Color", Color.Primary);
                                item.AddAttribute(157, "Variant", Variant.Filled);
                                item.AddAttribute(158, "FullWidth", true);
                                item.AddAttribute(159, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, () => ReserveWithoutVehicle()));
                                item.AddAttribute(160, "ChildContent", (RenderFragment)(text => text.AddContent(161, "Fahrantrag stellen")));
                                item.CloseComponent();
                                break;
                        }
                    }));
                    grid.CloseComponent();
                }));
                builder.CloseComponent();
            }
        }

        /// <summary>
        /// Moves to the previous tab, for example from panel 2 to panel 1. The method awaits
        /// nothing, so it finishes synchronously.
        /// </summary>
        public async Task GoBack()
        {
            var index = Tabs.ActivePanelIndex - 1;
            Tabs.ActivatePanel(index, true);
        }

        /// <summary>
        /// Checks that the chosen vehicle is still free, saves Kalender as Requested, optionally
        /// queues request mails, optionally confirms as manager, then broadcasts and navigates.
        /// Kalender needs EndDateTime and IdFuhrpark set; the busy check runs just before the
        /// insert, because the vehicle was picked on an earlier panel.
        /// </summary>
        public async Task ReserveUserVehicle(bool confirmAsManager)
        {
            // await using disposes the context when the method ends, so all entities in this
            // method, Kalender included, are tracked by this one context.
            await using var tenantDb = DbContextFactory.GetFlottenmanager001Context(DriverIdentity.TenantId, Configuration, LoggerFactory);

            var busyVehicles = await tenantDb.Kalenders.GetAllBusyVehiclesForSelection(Kalender.StartDateTime, Kalender.EndDateTime.Value);
            // If the vehicle is now taken, the user goes back one panel to choose again, and
            // nothing is written.
            if (busyVehicles.Contains(Kalender.IdFuhrpark.Value))
            {
                Toast.ShowError("Das Fahrzeug wurde bereits reserviert. Bitte wählen Sie ein neues Fahrzeug aus.");
                await GoBack();
                return;
            }

            // Country stores the display text, not the id; an unmatched id stores null.
            Kalender.Created = DateTime.Now;
            Kalender.Country = Countries.FirstOrDefault(x => x.Value == Kalender.CountryId)?.DisplayText;

            Kalender.ResStatus = (int)ReservationState.Requested;

            await tenantDb.Kalenders.AddAsync(Kalender);
            // This first save inserts Kalender, so the mail step and confirmation below work on a
            // stored row.
            await tenantDb.SaveChangesAsync();

            if (Settings.ShouldSendReservationRequestMail)
            {
                // Kalender came from the component rather than a query, so its navigations are
                // loaded here explicitly so the mail text marks can read vehicle and driver data.
                if (Kalender.IdFuhrpark.HasValue)
                {
                    await tenantDb.Entry(Kalender).Reference(x => x.Fuhrpark).LoadAsync();
                }

                if (Kalender.IdFahrer.HasValue)
                {
                    await tenantDb.Entry(Kalender).Reference(x => x.Fahrer).LoadAsync();
                }

                await SendRequestReservationMail(Kalender.Fuhrpark, Kalender, Kalender.Fahrer, ReservationState.Requested, Settings, tenantDb);
            }

            // Confirmation runs after the request mail has been queued and saved, so managers get
            // the request mail even when the reservation is confirmed at once. The extra save
            // persists whatever the state update changed.
            if (confirmAsManager)
            {
                await Kalender.UpdateStateForAppointmentForWebRes(ReservationState.Confirmed, tenantDb, Settings, DriverLayout.Identity.Id, Configuration, DriverLayout.Identity.TenantId);
                await tenantDb.SaveChangesAsync();
            }

            // The success toast appears before the broadcast, so a failing hub does not change
            // what the user sees; the exception is only written to the console.
            Toast.ShowSuccess("Das Fahrzeug wurde erfolgreich reserviert.");

            try
            {
                // Starts the hub if it is not connected, so this path tries to broadcast even
                // after the connection has dropped.
                if (DriverLayout.NewReservationHub.State != HubConnectionState.Connected)
                {
                    await DriverLayout.NewReservationHub.StartAsync();
                }

                await DriverLayout.NewReservationHub.SendAsync("Broadcast", $"Eine neue Reservierung von {DriverIdentity.DisplayName} ist eingegangen.");
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex);
            }

            // Navigation happens last, after every await above has finished, including the mail
            // and confirmation saves.
            NavigationManager.NavigateTo("/applications/webres/dashboard");
        }

        /// <summary>
        /// Instead of a user-picked vehicle, this takes the first free vehicle whose IdBauarten
        /// matches Kalender's, then saves the reservation just like ReserveUserVehicle. Kalender
        /// needs EndDateTime, CountryId, CountPassenger, IdFahrer and IdBauarten set, because each
        /// is read with .Value.
        /// </summary>
        public async Task ReserveSystemVehicle(bool confirmAsManager)
        {
            await using var tenantDb = DbContextFactory.GetFlottenmanager001Context(DriverIdentity.TenantId, Configuration, LoggerFactory);

            var vehicles = await tenantDb.Kfzs.GetFreeVehiclesForSelection(tenantDb, Settings, Kalender.StartDateTime, Kalender.EndDateTime.Value, Kalender.CountryId.Value, Kalender.CountPassenger.Value, Kalender.IdFahrer.Value);

            // The first match in the order returned by GetFreeVehiclesForSelection is taken; no
            // other ranking is applied here.
            var assignedVehicle = vehicles.FirstOrDefault(x => x.IdBauarten == Kalender.IdBauarten.Value);
            // With no match nothing is saved, and the user goes back to the first panel to pick
            // another time.
            if (assignedVehicle is null)
            {
                Toast.ShowError("Es wurde kein Fahrzeug gefunden. Bitte versuchen Sie es zu einem anderen Zeitpunkt.");
                Tabs.ActivatePanel(0, false);
                return;
            }

            // Writes the chosen vehicle id into Kalender before the insert, so the stored
            // reservation points at that vehicle.
            Kalender.IdFuhrpark = assignedVehicle.Pkwnr;
            Kalender.Created = DateTime.Now;
            Kalender.Country = Countries.FirstOrDefault(x => x.Value == Kalender.CountryId)?.DisplayText;

            Kalender.ResStatus = (int)ReservationState.Requested;

            await tenantDb.Kalenders.AddAsync(Kalender);
            await tenantDb.SaveChangesAsync();

            if (Settings.ShouldSendReservationRequestMail)
            {
                await SendRequestReservationMail(Kalender.Fuhrpark, Kalender, Kalender.Fahrer, ReservationState.Requested, Settings, tenantDb);
            }

            if (confirmAsManager)
            {
                await Kalender.UpdateStateForAppointmentForWebRes(ReservationState.Confirmed, tenantDb, Settings, DriverLayout.Identity.Id, Configuration, DriverLayout.Identity.TenantId);
                await tenantDb.SaveChangesAsync();
            }

            Toast.ShowSuccess("Das Fahrzeug wurde erfolgreich reserviert.");

            // Unlike ReserveUserVehicle, the broadcast runs without a try block. It is skipped
            // when no layout or connected hub is available; it does not start the connection.
            if (DriverLayout?.NewReservationHub?.State == HubConnectionState.Connected)
            {
                await DriverLayout.NewReservationHub.SendAsync("Broadcast", $"Eine neue Reservierung von {DriverIdentity.DisplayName} ist eingegangen.");
            }

            NavigationManager.NavigateTo("/applications/webres/dashboard");
        }

        /// <summary>
        /// Queues one mail row per Fahrer flagged ResManager. A template id of 0 turns this off.
        /// FirstAsync throws if no template has that id. Each body is filled separately because the
        /// recipient is a text-mark input.
        /// </summary>
        private async Task SendRequestReservationMail(Fuhrpark fuhrpark, Kalender kalender, Fahrer fahrer, ReservationState webResState, WebResSettings settings, Flottenmanager001Context tenantDb)
        {
            if (settings.ReservationRequestMailTemplateId == 0)
            {
                return;
            }

            var mailTemplate = await tenantDb.EmailVorlagens.FirstAsync(x => x.Id == settings.ReservationRequestMailTemplateId);
            // If no Fahrer has ResManager set, no rows are added; the save at the end still runs.
            var allVerantwortliche = await tenantDb.Fahrers.Where(x => x.ResManager == true).ToArrayAsync();

            foreach (var verantwortlicher in allVerantwortliche)
            {
                // The fifth argument is the passenger slot, which a plain reservation request does
                // not have.
                var mailContent = MailHelper.FillMailTextmarks(mailTemplate.Bodytext, fuhrpark, kalender, fahrer, null, verantwortlicher, webResState, DriverIdentity.TenantId, Configuration);

                // Status 0 with Erstellt set; the row only records the mail in the Emails table.
                var mail = new Email()
                {
                    Betreff = mailTemplate.Betreff,
                    Nachricht = mailContent,
                    Status = 0,
                    Mailadresse = verantwortlicher.Email,
                    Erstellt = DateTime.Now,
                    Absender = "webres@fleet-mail.example"
                };

                await tenantDb.Emails.AddAsync(mail);
            }

            await tenantDb.SaveChangesAsync();
        }

        /// <summary>
        /// Adds the driver from Kalender to the stored ride as a passenger and raises its passenger
        /// count. AdditionalDriverIds holds a JSON int list: for "[3,7]", driver 9 gives "[3,7,9]"
        /// and count +1, while driver 7 leaves both unchanged, so a repeat booking is not counted
        /// twice.
        /// </summary>
        public async Task AppendAppointment()
        {
            await using var tenantDb = DbContextFactory.GetFlottenmanager001Context(DriverIdentity.TenantId, Configuration, LoggerFactory);

            // Reloads the ride through this context so the change is tracked and saved; FirstAsync
            // throws if the ride no longer exists.
            var toUpdate = await tenantDb.Kalenders.IncludeAllNeededProportiesForGrid().FirstAsync(x => x.EventId == ReservationToAppend.EventId);

            if (!string.IsNullOrWhiteSpace(toUpdate.AdditionalDriverIds))
            {
                var drivers = JsonConvert.DeserializeObject<List<int>>(toUpdate.AdditionalDriverIds);

                if (!drivers.Contains(Kalender.IdFahrer.Value))
                {
                    drivers.Add(Kalender.IdFahrer.Value);
                    toUpdate.CountPassenger = (toUpdate.CountPassenger + 1);
                }

                // Reserialised even when the driver was already listed; the list content is
                // unchanged in that case.
                toUpdate.AdditionalDriverIds = JsonConvert.SerializeObject(drivers);
            }
            else
            {
                // A null, empty or whitespace value counts as no passengers, so a new one-element
                // list is written, for example "[9]".
                toUpdate.AdditionalDriverIds = JsonConvert.SerializeObject(new List<int> { Kalender.IdFahrer.Value });
                toUpdate.CountPassenger = (toUpdate.CountPassenger + 1);
            }

            // The passenger change is saved before any mail, so a mail failure does not undo the
            // booking.
            await tenantDb.SaveChangesAsync();

            if (Settings.ShouldSendAppendReservationMail)
            {
                // Loads the joining driver so that person's email address and text marks are
                // available to the mail.
                var fahrer = await tenantDb.Fahrers.FirstAsync(x => x.Id == Kalender.IdFahrer.Value);

                // A null ResStatus falls back to the fixed enum value 5 for the text marks.
                await SendAppendAppointmentMail(toUpdate.Fuhrpark, toUpdate, toUpdate.Fahrer, fahrer, toUpdate.AntwortDurch, (ReservationState)(toUpdate.ResStatus ?? 5), tenantDb);
            }


            Toast.ShowSuccess("Die Mitfahrgelegenheit wurde erfolgreich gebucht.");
            NavigationManager.NavigateTo("/applications/webres/dashboard");
        }

        /// <summary>
        /// Fills the template once and queues two identical rows: one for the ride's driver and one
        /// for the new passenger. A template id of 0 turns this off, and FirstAsync throws if no
        /// template has that id.
        /// </summary>
        private async Task SendAppendAppointmentMail(Fuhrpark fuhrpark, Kalender kalender, Fahrer fahrer, Fahrer mitfahrer, Fahrer verantwortlicher, ReservationState webResState, Flottenmanager001Context tenantDb)
        {
            if (Settings.AppendReservationMailTemplateId == 0)
            {
                return;
            }

            var mailTemplate = await tenantDb.EmailVorlagens.FirstAsync(x => x.Id == Settings.AppendReservationMailTemplateId);
            var mailContent = MailHelper.FillMailTextmarks(mailTemplate.Bodytext, fuhrpark, kalender, fahrer, mitfahrer, verantwortlicher, webResState, DriverIdentity.TenantId, Configuration);

            var mailFahrer = new Email()
            {
                Betreff = mailTemplate.Betreff,
                Nachricht = mailContent,
                Status = 0,
                Mailadresse = fahrer.Email,
                Erstellt = DateTime.Now,
                Absender = "webres@fleet-mail.example"
            };

            await tenantDb.Emails.AddAsync(mailFahrer);

            var mailMitfahrer = new Email()
            {
                Betreff = mailTemplate.Betreff,
                Nachricht = mailContent,
                Status = 0,
                Mailadresse = mitfahrer.Email,
                Erstellt = DateTime.Now,
                Absender = "webres@fleet-mail.example"
            };

            await tenantDb.Emails.AddAsync(mailMitfahrer);

            await tenantDb.SaveChangesAsync();
        }

        /// <summary>
        /// Saves in a set order. The order is saved first so its Id can go into Kalender.IdFda.
        /// Kalender is saved next so its EventId exists. The option rows that reference both ids
        /// come last; changing this order would write option rows with unset ids.
        /// </summary>
        public async Task ReserveWithoutVehicle()
        {
            await using var tenantDb = DbContextFactory.GetFlottenmanager001Context(DriverIdentity.TenantId, Configuration, LoggerFactory);

            if (Fahrdienstauftrag is not null)
            {
                await tenantDb.Fahrdienstauftrags.AddAsync(Fahrdienstauftrag);
                await tenantDb.SaveChangesAsync();

                // The Id is read after SaveChangesAsync, once the order row exists.
                Kalender.IdFda = Fahrdienstauftrag.Id;
            }

            Kalender.Created = DateTime.Now;
            Kalender.Country = Countries.FirstOrDefault(x => x.Value == Kalender.CountryId)?.DisplayText;

            Kalender.ResStatus = (int)ReservationState.Requested;

            await tenantDb.Kalenders.AddAsync(Kalender);
            await tenantDb.SaveChangesAsync();

            if (Fahrdienstauftrag is not null)
            {
                // One row is written per option text, inactive ones included; Status records each
                // option's Active flag.
                foreach (var fdaOption in FdaOptionTextes)
                {
                    var relFdaFdaOption = new FdaOptionen()
                    {
                        IdFda = Fahrdienstauftrag.Id,
                        IdFdaOpt = fdaOption.Id,
                        IdKalender = Kalender.EventId,
                        Status = fdaOption.Active
                    };

                    await tenantDb.FdaOptionens.AddAsync(relFdaFdaOption);
                }

                // All option rows are stored with one save.
                await tenantDb.SaveChangesAsync();
            }

            // No vehicle is chosen on this path; the driver is loaded for the mail's text marks.
            if (Settings.ShouldSendReservationRequestMail)
            {
                if (Kalender.IdFahrer.HasValue)
                {
                    await tenantDb.Entry(Kalender).Reference(x => x.Fahrer).LoadAsync();
                }

                await SendRequestReservationMail(Kalender.Fuhrpark, Kalender, Kalender.Fahrer, ReservationState.Requested, Settings, tenantDb);
            }

            // The toast follows the database work; the broadcast below does not affect it.
            Toast.ShowSuccess("Die Reservierung ist erfolgreich eingegangen.");

            // The request is saved; a hub that is not connected skips the broadcast.
            if (DriverLayout?.NewReservationHub?.State == HubConnectionState.Connected)
            {
                await DriverLayout.NewReservationHub.SendAsync("Broadcast", $"Eine neue Reservierung von {DriverIdentity.DisplayName} ist eingegangen.");
            }

            NavigationManager.NavigateTo("/applications/webres/dashboard");
        }
    }
}
