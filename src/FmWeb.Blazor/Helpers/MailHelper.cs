/*
 * Fills a reservation mail template by replacing curly-brace placeholders with vehicle, calendar
 * and driver data, and adds confirm, reject and edit links built on the configured "ServerUrl".
 * The confirm and reject links each end in a token from AnswerLinkToken. The token is computed
 * over the same reservation id, target state, responsible driver id and tenant that make up the
 * link path. Both tokens are computed on every call, even for templates without link placeholders,
 * so "AnswerLinkKey" must always be configured. Missing related records leave their placeholders
 * empty, while a null template throws.
 */
namespace FmWeb.Blazor.Helpers;

using System.Security.Cryptography;
using System.Text;
using ClientDb;
using FmWeb.Core.Enums.WebRes;
using Microsoft.Extensions.Configuration;

public static class MailHelper
{
    public static string FillMailTextmarks(
        string mailTemplate,
        Fuhrpark fuhrpark,
        Kalender kalender,
        Fahrer fahrer,
        Fahrer mitfahrer,
        Fahrer verantwortlicher,
        ReservationState webResState,
        int tenantId,
        IConfiguration configuration)
    {
        // String.Replace with a null new value removes the placeholder, so a missing calendar or
        // driver yields empty text. Name placeholders become a single space when both name parts
        // are null.
        var result = mailTemplate.Replace("{kennzeichen}", fuhrpark?.Knummer ?? string.Empty)
                .Replace("{startzeitpunkt}", kalender?.StartDateTime.ToString("dd.MM.yyyy HH:mm"))
                .Replace("{endzeitpunkt}", kalender?.EndDateTime?.ToString("dd.MM.yyyy HH:mm"))
                .Replace("{fahrername}", $"{fahrer?.Vorname} {fahrer?.Name}")
                .Replace("{reservierungsnummer}", $"{kalender?.EventId}")
                .Replace("{zielort}", kalender?.Location)
                .Replace("{reservierertelefon}", fahrer?.Handy)
                .Replace("{verantwortlicher}", $"{verantwortlicher?.Vorname} {verantwortlicher?.Name}")
                .Replace("{bestaetigen}", $"<a href=\"{configuration.GetValue<string>("ServerUrl")}/applications/webres/anon/UpdateReservationStateAnonymous/{kalender?.EventId}/{(int)ReservationState.Fixed}/{verantwortlicher?.Id}/{tenantId}/{AnswerLinkToken(configuration, kalender?.EventId, (int)ReservationState.Fixed, verantwortlicher?.Id, tenantId)}\">Bestätigen</a>")
                .Replace("{ablehnen}", $"<a href=\"{configuration.GetValue<string>("ServerUrl")}/applications/webres/anon/UpdateReservationStateAnonymous/{kalender?.EventId}/{(int)ReservationState.NotApproved}/{verantwortlicher?.Id}/{tenantId}/{AnswerLinkToken(configuration, kalender?.EventId, (int)ReservationState.NotApproved, verantwortlicher?.Id, tenantId)}\">Ablehnen</a>")
                .Replace("{bearbeiten}", $"<a href=\"{configuration.GetValue<string>("ServerUrl")}/applications/webres/editReservation/{kalender?.EventId}\">Bearbeiten</a>");

        // The check guards the direct member access on the passenger; without a passenger both
        // placeholders are emptied.
        if (mitfahrer != null)
        {
            result = result.Replace("{mitfahrertelefon}", mitfahrer.Handy)
                .Replace("{mitfahrername}", $"{mitfahrer.Vorname} {mitfahrer.Name}");
        }
        else
        {
            result = result.Replace("{mitfahrertelefon}", string.Empty).Replace("{mitfahrername}", string.Empty);
        }

        // Only these three states set a label; for any other state "{status}" stays in the text
        // unchanged.
        switch (webResState)
        {
            case ReservationState.Fixed:
                result = result.Replace("{status}", "Genehmigt");
                break;
            case ReservationState.NotApproved:
                result = result.Replace("{status}", "Abgelehnt");
                break;
            case ReservationState.Canceled:
                result = result.Replace("{status}", "Storniert");
                break;
        }

        return result;
    }

    /// <summary>
    /// Signs the reservation, state, driver and tenant of an answer link with the key
    /// "AnswerLinkKey" of the settings, so that only the link of a mail changes a reservation.
    /// </summary>
    public static string AnswerLinkToken(IConfiguration configuration, int? reservationId, int state, int? driverId, int tenantId)
    {
        // The message joins the four values with "/", and a null id formats as empty, so 42, 3,
        // null, 7 gives "42/3//7". HMAC-SHA256 gives 32 bytes, returned as 64 uppercase hex
        // characters. A missing key makes GetBytes throw.
        return Convert.ToHexString(HMACSHA256.HashData(Encoding.UTF8.GetBytes(configuration.GetValue<string>("AnswerLinkKey")!),
            Encoding.UTF8.GetBytes($"{reservationId}/{state}/{driverId}/{tenantId}")));
    }
}
