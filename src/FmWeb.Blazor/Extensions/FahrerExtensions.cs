/*
 * Narrows a Fahrer query to rows that are neither inactive nor blocked. When the settings ask for
 * it, it also narrows to the identity's location (WebRes) or to the user's allowed locations (Fm).
 * Both methods only compose the IQueryable, which runs when the caller enumerates it.
 */
using ClientDb;
using FmWeb.Blazor.Models;
using System.Linq;
using System.Threading.Tasks;

namespace FmWeb.Blazor.Extensions
{
    public static class FahrerExtensions
    {
        public static IQueryable<ClientDb.Fahrer> GetAllDriversForWebRes(this IQueryable<ClientDb.Fahrer> me, FmWeb.Blazor.Models.WebRes.WebResSettings settings, Models.Identities.DriverIdentity driverIdentity)
        {
            // The != true test keeps rows whose flags are null as well as those set to false.
            var drivers = me.Where(x => x.Inaktiv != true && x.Fahrersperre != true);
            if (settings.ShowOnlyVehiclesForLocation)
            {
                drivers = drivers.Where(x => x.IdStandort == driverIdentity.LocationId);
            }
            return drivers;
        }

        public static async Task<IQueryable<ClientDb.Fahrer>> GetAllDriversForFm(this IQueryable<ClientDb.Fahrer> me, SystemDb.FpSystemContext systemContext, FmSettings settings, Models.Identities.UserIdentity identity)
        {
            var drivers = me.Where(x => x.Inaktiv != true && x.Fahrersperre != true);
            if (settings.ShowOnlyAllowedDataToUser)
            {
                var allowedLocationIds = await Helpers.UserHelper.GetAllAllowedLocationIdsForUser(systemContext, identity.TenantId, identity.Id);
                // Rows without a location are dropped, and an empty allowed set leaves no drivers.
                drivers = drivers.Where(x => x.IdStandort.HasValue && allowedLocationIds.Contains(x.IdStandort.Value));
            }
            return drivers;
        }
    }
}
