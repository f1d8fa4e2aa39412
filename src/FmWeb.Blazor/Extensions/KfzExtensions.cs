/*
 * Builds Entity Framework queries over vehicles (Kfz) for driver reservations and for user-facing
 * vehicle lists. Each public method starts from the caller's Kfz query and eager-loads related
 * data, though how much differs by method. It then narrows the query by pool membership, active
 * status, appointments overlapping a date window, or the user's allowed locations. Driver-facing
 * methods combine the driver's assigned pools with the pool from the reservation settings. The
 * driver's free-vehicle query then passes through the two private leasing filters in order. Except
 * for the first method, results stay deferred queries until the caller enumerates them.
 */
using ClientDb;
using FmWeb.Blazor.Helpers;
using FmWeb.Blazor.Models;
using FmWeb.Blazor.Models.WebRes;
using Microsoft.EntityFrameworkCore;
using SystemDb;

namespace FmWeb.Blazor.Extensions;

public static class KfzExtensions
{
   /// <summary>
   /// Runs the query immediately and returns an array of all active vehicles in any pool the driver
   /// may use, with fleet, vignette, appointment, type, model, brand, location, info and leasing
   /// data loaded.
   /// </summary>
   public static async Task<IEnumerable<Kfz>> GetAllVehiclesForLoggedInDriver(this IQueryable<Kfz> me,
      Flottenmanager001Context tenantDb, int driverId)
   {
      // The reservation settings supply a general pool that is added to the driver's own pools
      // below.
      var settings = await SettingsHelper.GetWebResSettings(tenantDb);
      var driverPool = await tenantDb.FahrerFahrzeugPools.Where(x => x.FahrerId == driverId).Select(x => x.FahrzeugPoolId).ToListAsync();
      
      // poolIds refers to the same list as driverPool, so Add extends the driver's pool list
      // itself. A driver with no pool assignments still gets the settings pool.
      List<int> poolIds = driverPool;
      poolIds.Add(settings.PoolId);
      
      // Vehicles without a pool are dropped first. In the status filter, `!= true` lets a flag
      // that is false or null pass, so only sold, decommissioned, inactive or in-workshop vehicles
      // are excluded.
      var kfzes = await me
         .Include(kfz => kfz.Fuhrpark)
         .ThenInclude(kfz => kfz.FuhrparkVignettes)
         .ThenInclude(x => x.Country)
         .Include(kfz => kfz.Termine)
         .Include(kfz => kfz.Bauarten)
         .Include(kfz => kfz.Modelle)
         .Include(kfz => kfz.Marken)
         .Include(kfz => kfz.Fuhrpark.Standort)
         .Include(kfz => kfz.KfzInfo)
         .Include(kfz => kfz.Leasing)
         .Where(x => x.Fuhrpark.Fahrzeugpool != null)
         .Where(x => poolIds.Contains(x.Fuhrpark.Fahrzeugpool!.Value))
         .Where(x =>
            x.Fuhrpark.FdVerkauft != true && x.Fuhrpark.FdStatStillgelegt != true &&
            x.Fuhrpark.Inaktiv != true &&
            x.Fuhrpark.FdStatInwerkst != true)
            .ToArrayAsync();
      
      return kfzes;
   }

   /// <summary>
   /// Vehicles the driver may book for the window from startDate to endDate. The return type is
   /// IEnumerable, but the value is still an unexecuted query that runs when the caller enumerates
   /// it.
   /// </summary>
   public static async Task<IEnumerable<Kfz>> GetFreeVehiclesForSelection(this IQueryable<Kfz> me,
      Flottenmanager001Context context, WebResSettings settings, DateTime startDate, DateTime endDate, int countryId, int countPassenger, int driverId)
   {
      var driverPool = await context.FahrerFahrzeugPools.Where(x => x.FahrerId == driverId).Select(x => x.FahrzeugPoolId).ToListAsync();
      
      List<int> poolIds = driverPool;
      poolIds.Add(settings.PoolId);
      
      // Collects the fleet ids of blocking, maintenance and reservation calendar entries that
      // touch the window, including entries that touch only at an endpoint. Example: an entry from
      // 10:00 to 12:00 against a request from 11:00 to 13:00 matches the third condition. Distinct
      // keeps the list that is sent back into the vehicle query short.
      var allAppointsmentsInTime = await context.Kalenders
         .Where(kalender => (kalender.StartDateTime >= startDate && kalender.StartDateTime <= endDate) ||
                            (kalender.StartDateTime <= startDate && kalender.EndDateTime >= endDate) ||
                            (kalender.EndDateTime >= startDate && kalender.StartDateTime <= endDate) ||
                            (kalender.EndDateTime >= startDate && kalender.EndDateTime <= endDate))
         .Where(kalender => kalender.ResStatus == (int)ResType.Geblockt || kalender.ResStatus == (int)ResType.Maintenance ||
                            kalender.ResStatus == (int)ResType.Reservierung)
         .Where(kalender => kalender.IdFuhrpark.HasValue)
         .Select(kalender => kalender.IdFuhrpark!.Value).Distinct().ToArrayAsync();
      // Booked ids from the calendar are compared with Kfz.Pkwnr. The seat filter asks for one
      // seat more than countPassenger, so 3 passengers need at least 4 seats.
      var freeKfzesQueryable = me
         .Include(kfz => kfz.Fuhrpark)
         .ThenInclude(kfz => kfz.FuhrparkVignettes)
         .ThenInclude(x => x.Country)
         .Include(kfz => kfz.Termine)
         .Include(kfz => kfz.Bauarten)
         .Include(kfz => kfz.Modelle)
         .Include(kfz => kfz.Marken)
         .Include(kfz => kfz.Fuhrpark.Standort)
         .Include(kfz => kfz.KfzInfo)
         .Include(kfz => kfz.Leasing)
         .Where(kal => !allAppointsmentsInTime.Contains(kal.Pkwnr))
         .Where(x => x.Fuhrpark.Fahrzeugpool != null)
         .Where(x => poolIds.Contains(x.Fuhrpark.Fahrzeugpool!.Value))
         .Where(x => x.Fuhrpark.FdVerkauft != true && x.Fuhrpark.FdStatStillgelegt != true &&
                     x.Fuhrpark.Inaktiv != true &&
                     x.Fuhrpark.FdStatInwerkst != true)
         .Where(x =>
            x.Fuhrpark.Sitzplaetze >= countPassenger + 1);
      
      // The leasing contract filter runs before the overuse filter. Both only add Where clauses,
      // so the combined query is still translated as a whole.
      freeKfzesQueryable = UseLeasingContractEnd(freeKfzesQueryable, settings, endDate);
      freeKfzesQueryable = UseHideLeasingUsage(freeKfzesQueryable, settings);
      
      return freeKfzesQueryable;
   }
   
   /// <summary>
   /// When the setting is on, keeps vehicles with no leasing row, or whose first leasing row has a
   /// contract end on or after endDateTime. Example: a contract ending on the 10th excludes a
   /// booking that ends on the 11th.
   /// </summary>
   private static IQueryable<Kfz> UseLeasingContractEnd(IQueryable<Kfz> queryable, WebResSettings settings, DateTime endDateTime)
   {
      if (settings.ShouldUseUtilisationRateOnLeasingVehicles)
      {
         queryable = queryable.Where(kfz => kfz.Leasing.Any() == false || kfz.Leasing.FirstOrDefault()!.VertrEnde >= endDateTime);
      }

      return queryable;
   }

   /// <summary>
   /// When hiding overused leasing vehicles is enabled, filters by the utilisation figure that the
   /// configured type selects. Otherwise the query comes back unchanged.
   /// </summary>
   private static IQueryable<Kfz> UseHideLeasingUsage(IQueryable<Kfz> freeKfzesAsQueryable, WebResSettings settings)
   {
      if (settings.HideOverusedLeasingVehicles == false)
      {
         return freeKfzesAsQueryable;
      }

      // Cutoff for the last appointment. With 30 days configured, the cutoff is 30 days before the
      // current local time.
      var dateTimeToCheck = DateTime.Now.Subtract(TimeSpan.FromDays(settings.OverusedDaysSinceLastReservation));

      // An unrecognised type matches neither case, so no utilisation filter is added, but the
      // location include below still applies.
      switch (settings.LeasingRateUtilisationType)
      {
         // Because && binds tighter than ||, a vehicle passes if any of these holds: it has no
         // info row, its rate is below the threshold, its rate is above the threshold and it has
         // no appointments, or its latest appointment ended before the cutoff. A rate exactly
         // equal to the threshold passes only through the last condition.
         case LeasingRateUtilisationType.HistoryBasedData:
            freeKfzesAsQueryable = freeKfzesAsQueryable
               .Where(x => x.KfzInfo.Any() == false || 
                           x.KfzInfo.FirstOrDefault()!.LeasingNutzungsgradToday < settings.OverusedRateInPercentageForLeasingVehicles ||
                           (x.KfzInfo.FirstOrDefault()!.LeasingNutzungsgradToday > settings.OverusedRateInPercentageForLeasingVehicles &&
                            x.Termine.Any() == false || x.Termine.OrderByDescending(termin => termin.EndDateTime).FirstOrDefault().EndDateTime < dateTimeToCheck));
            break;
         // Same structure as the history case, but tested against the projected utilisation
         // instead of today's rate.
         case LeasingRateUtilisationType.FutureCalculation:
            freeKfzesAsQueryable = freeKfzesAsQueryable
               .Where(x => x.KfzInfo.Any() == false || 
                           x.KfzInfo.FirstOrDefault()!.LeasingNutzungsHochrechnung < settings.OverusedRateInPercentageForLeasingVehicles ||
                           (x.KfzInfo.FirstOrDefault()!.LeasingNutzungsHochrechnung > settings.OverusedRateInPercentageForLeasingVehicles &&
                            x.Termine.Any() == false || x.Termine.OrderByDescending(termin => termin.EndDateTime).FirstOrDefault().EndDateTime < dateTimeToCheck));
            break;
      }

      freeKfzesAsQueryable = freeKfzesAsQueryable
         .Include(kfz => kfz.Fuhrpark.Standort);
      
      return freeKfzesAsQueryable;
   }
   
   /// <summary>
   /// Returns a deferred query with the full set of includes. It is optionally limited to active
   /// vehicles and, when the system settings require it, to vehicles at locations the user is
   /// allowed to see.
   /// </summary>
   public static async Task<IQueryable<Kfz>> GetKfzsWithAllIncludes(this IQueryable<Kfz> me, 
      FpSystemContext systemContext, 
      Flottenmanager001Context tenantDb,  
      int tenantId, 
      int userId, bool onlyActive)
   {
      var queryable = me
         .Include(kfz => kfz.Fuhrpark)
         .ThenInclude(kfz => kfz.FuhrparkVignettes)
         .ThenInclude(x => x.Country)
         .Include(kfz => kfz.Termine)
         .Include(kfz => kfz.Bauarten)
         .Include(kfz => kfz.Modelle)
         .Include(kfz => kfz.Marken)
         .Include(kfz => kfz.Fuhrpark.Standort)
         .Include(kfz => kfz.KfzInfo)
         .Include(kfz => kfz.Leasing)
         .Where(x => true);
      
      // With onlyActive false, sold, decommissioned, inactive and workshop vehicles stay in the
      // result.
      if (onlyActive == true)
      {
         queryable = queryable.Where(x =>
            x.Fuhrpark.FdVerkauft != true && x.Fuhrpark.FdStatStillgelegt != true &&
            x.Fuhrpark.Inaktiv != true &&
            x.Fuhrpark.FdStatInwerkst != true);
      }
      
      var fmSettings = await SettingsHelper.GetFmSettings(systemContext);

      // Vehicles with no location id are excluded whenever the restriction applies, since they
      // cannot match any allowed id.
      if (fmSettings.ShowOnlyAllowedDataToUser)
      {
         var allowedLocationIds = await UserHelper.GetAllAllowedLocationIdsForUser(systemContext, tenantId, userId);
         queryable = queryable.Where(x => x.Fuhrpark.IdStandort.HasValue && allowedLocationIds.Contains(x.Fuhrpark.IdStandort.Value));
      }

      return queryable;
   }
   
   /// <summary>
   /// Lighter variant that loads only fleet with pool, type, model and brand. It takes already
   /// loaded settings instead of reading them from the system context.
   /// </summary>
   public static async Task<IQueryable<Kfz>> GetKfzWithFuhrparkForUser(this IQueryable<Kfz> me, FpSystemContext systemContext, 
      FmSettings fmSettings,
      int tenantId, 
      int userId, bool onlyActive)
   {
      var queryable = me.Include(kfz => kfz.Fuhrpark)
         .ThenInclude(x => x.Pool)
         .Include(x => x.Bauarten)
         .Include(x => x.Modelle)
         .Include(x => x.Marken)
         .AsQueryable();
      
      if(onlyActive)
      {
         queryable = queryable.Where(x =>
            x.Fuhrpark.FdVerkauft != true && x.Fuhrpark.FdStatStillgelegt != true &&
            x.Fuhrpark.Inaktiv != true &&
            x.Fuhrpark.FdStatInwerkst != true);
      }
      
      if (fmSettings.ShowOnlyAllowedDataToUser)
      {
         var allowedLocationIds = await UserHelper.GetAllAllowedLocationIdsForUser(systemContext, tenantId, userId);
         queryable = queryable.Where(x => x.Fuhrpark.IdStandort.HasValue && allowedLocationIds.Contains(x.Fuhrpark.IdStandort.Value));
      }

      return queryable;
   }
   
   /// <summary>
   /// Overload for user views. It applies no pool, seat or leasing rules and loads only the fleet
   /// record. Vehicles are filtered by calendar overlap, optional active status and allowed
   /// locations.
   /// </summary>
   public static async Task<IQueryable<Kfz>> GetFreeVehiclesForSelection(this IQueryable<Kfz> me, 
      FpSystemContext systemContext, 
      Flottenmanager001Context context, FmSettings settings, 
      DateTime startDate, 
      DateTime endDate,
      bool onlyActive, 
      int tenantId, int userId)
   {
      // Uses the same overlap and status conditions as the driver overload, so both treat a
      // vehicle as occupied in the same way.
      var allAppointsmentsInTime = await context.Kalenders
         .Where(kalender => (kalender.StartDateTime >= startDate && kalender.StartDateTime <= endDate) ||
                            (kalender.StartDateTime <= startDate && kalender.EndDateTime >= endDate) ||
                            (kalender.EndDateTime >= startDate && kalender.StartDateTime <= endDate) ||
                            (kalender.EndDateTime >= startDate && kalender.EndDateTime <= endDate))
         .Where(kalender => kalender.ResStatus == (int)ResType.Geblockt || kalender.ResStatus == (int)ResType.Maintenance ||
                            kalender.ResStatus == (int)ResType.Reservierung)
         .Where(kalender => kalender.IdFuhrpark.HasValue)
         .Select(kalender => kalender.IdFuhrpark!.Value).Distinct().ToArrayAsync();
      var freeKfzes = me.Include(kfz => kfz.Fuhrpark)
         .Where(kal => !allAppointsmentsInTime.Contains(kal.Pkwnr));

      if (onlyActive == true)
      {
         freeKfzes = freeKfzes.Where(x => x.Fuhrpark.FdVerkauft != true && x.Fuhrpark.FdStatStillgelegt != true &&
                                          x.Fuhrpark.Inaktiv != true &&
                                          x.Fuhrpark.FdStatInwerkst != true);
      }

      // The location list is fetched only when the restriction is enabled, which avoids a system
      // database query otherwise.
      if (settings.ShowOnlyAllowedDataToUser)
      {
         var allowedLocationIds = await UserHelper.GetAllAllowedLocationIdsForUser(systemContext, tenantId, userId);
         freeKfzes = freeKfzes.Where(x => x.Fuhrpark.IdStandort.HasValue && allowedLocationIds.Contains(x.Fuhrpark.IdStandort.Value));
      }

      return freeKfzes;
   }
}
