/*
 * Serves the root page, which offers driver or user login, and also answers reservation links
 * whose route carries a reservation, a target state, a driver, a tenant and a token. After the
 * first render, a link whose token matches is applied to that tenant's calendar entry. The two
 * flags below record whether a link was handled and whether the update could go ahead.
 */
using System.Security.Cryptography;
using System.Text;
using ClientDb;
using FmWeb.Blazor.Extensions;
using FmWeb.Blazor.Factories;
using FmWeb.Blazor.Helpers;
using FmWeb.Core.Enums.WebRes;
using Microsoft.AspNetCore.Components;
using Microsoft.EntityFrameworkCore;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.Logging;
using MudBlazor;

namespace FmWeb.Blazor.Components.Pages.Authentication
{
    [Route("/")]
    [Route("/applications/webres/anon/UpdateReservationStateAnonymous/{reservationId:int}/{newState:int}/{driverId:int}/{tenantId:int}")]
    [Route("/applications/webres/anon/UpdateReservationStateAnonymous/{reservationId:int}/{newState:int}/{driverId:int}/{tenantId:int}/{token}")]
    public partial class LoginSelection
    {
        [Inject]
        private ILoggerFactory LoggerFactory { get; set; } = default!;

        [Inject]
        private IConfiguration Configuration { get; set; } = default!;

        [Inject]
        private NavigationManager NavigationManager { get; set; } = default!;

        [Parameter]
        public int? newState { get; set; }

        [Parameter]
        public int? reservationId { get; set; }

        [Parameter]
        public int? driverId { get; set; }

        [Parameter]
        public int? tenantId { get; set; }

        [Parameter]
        public string? token { get; set; }

        /// <summary>
        /// Becomes true only once a link passes the token check; on the plain root route it stays
        /// false.
        /// </summary>
        public bool requestReservation = false;
        /// <summary>
        /// Starts true and turns false only when the found entry has no IdFuhrpark, in which case
        /// no state change is attempted.
        /// </summary>
        private bool reservationCouldBeUpdated = true;

        private ReservationState stateToSet { get; set; }

        /// <summary>
        /// Handles the link only on the first render, so the StateHasChanged calls below, which
        /// cause further renders, do not apply the update twice. On the root route all parameters
        /// are null and nothing happens. A missing token is compared as an empty string, and
        /// FixedTimeEquals returns false for byte arrays of different lengths.
        /// </summary>
        protected override async Task OnAfterRenderAsync(bool firstRender)
        {
            await base.OnAfterRenderAsync(firstRender);

            // Only a link whose token signs these values, as the mails build it, changes a reservation.
            if (reservationId.HasValue && driverId.HasValue && tenantId.HasValue && newState.HasValue && firstRender
                && CryptographicOperations.FixedTimeEquals(Encoding.UTF8.GetBytes(token ?? string.Empty), Encoding.UTF8.GetBytes(MailHelper.AnswerLinkToken(Configuration, reservationId, newState.Value, driverId, tenantId.Value))))
            {
                requestReservation = true;
                // The route integer is cast straight to the enum with no range check, e.g.
                // newState 2 becomes ReservationState value 2.
                stateToSet = (ReservationState)newState.Value;

                // The context is opened for the tenant id taken from the link and disposed when
                // the method ends.
                using var tenantDb = DbContextFactory.GetFlottenmanager001Context(tenantId!.Value, Configuration, LoggerFactory);

                // FirstAsync throws if no calendar entry has this event id; the driver is loaded
                // along with the entry.
                var reservierung = await tenantDb.Kalenders.Include(x => x.Fahrer).FirstAsync(x => x.EventId == reservationId);
                var settings = await SettingsHelper.GetWebResSettings(tenantDb);

                // Without IdFuhrpark the update is skipped and the page re-renders to show the
                // failure flag.
                if (!reservierung.IdFuhrpark.HasValue)
                {
                    reservationCouldBeUpdated = false;
                    StateHasChanged();
                    return;
                }

                await reservierung.UpdateStateForAppointmentForWebRes(stateToSet, tenantDb, settings, driverId!.Value, Configuration, tenantId!.Value);

                // Changes made after a render are not shown until another render is requested.
                StateHasChanged();
            }
        }

        /// <summary>
        /// Navigates client-side with no forced reload and adds a history entry instead of
        /// replacing the current one.
        /// </summary>
        private async Task NavigateToDriverLogin()
        {
            NavigationManager.NavigateTo("/authentication/driver", false, false);
        }

        private async Task NavigateToUserLogin()
        {
            NavigationManager.NavigateTo("/authentication/user", false, false);
        }
    }
}
