/*
 * SignalR hub that relays a text message to every connected client.
 */
namespace FmWeb.Blazor.Hubs
{
    using System.Threading.Tasks;
    using Microsoft.AspNetCore.SignalR;

    public class NewReservationHub : Hub
    {
        /// <summary>
        /// Route path constant for this hub.
        /// </summary>
        public const string Path = "/newreservationhub";

        /// <summary>
        /// Clients.All includes the caller, which also receives its own message.
        /// </summary>
        public async Task Broadcast(string message)
        {
            await Clients.All.SendAsync("Broadcast", message);
        }
    }
}
