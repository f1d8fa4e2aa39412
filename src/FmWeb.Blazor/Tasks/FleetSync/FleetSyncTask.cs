/*
 * Runs a loop that reloads its settings each pass from the Konfigurations row
 * "FleetSyncTaskSettings". When the settings are enabled, it fetches all drivers from the fleet
 * API once. It then replaces the FsFleetControls rows of each listed tenant with that list and
 * logs the outcome. The systemContext and taskSetting fields are rebuilt at the start of each pass
 * and read by ProcessFleetInnovcation, so that method depends on them being set first.
 */
using ClientDb;
using FmWeb.Core.Enums;
using Microsoft.EntityFrameworkCore;
using Newtonsoft.Json;
using RestSharp;
using System.Data.SqlTypes;
using System.Net;

namespace FmWeb.Blazor.Tasks.FleetSync
{
    public class FleetSyncTask : BaseTaskRunner
    {
        private SystemDb.FpSystemContext systemContext;
        private readonly IConfiguration configuration;

        public FleetSyncTask(IConfiguration configuration)
        {
            this.configuration = configuration;
        }

        FleetSyncTaskSettings taskSetting;

        protected override async Task ExecuteAsync(CancellationToken stoppingToken)
        {
            while (!stoppingToken.IsCancellationRequested)
            {
                var optionsBuilder = new DbContextOptionsBuilder<SystemDb.FpSystemContext>();
                optionsBuilder.UseSqlServer(configuration.GetConnectionString("FpSystemContext"));
                // Releases the previous pass's context before replacing it, so only one system
                // context is open at a time.
                systemContext?.Dispose();
                systemContext = new SystemDb.FpSystemContext(optionsBuilder.Options);
                // These defaults apply when no configuration row exists; the empty tenant list
                // means no tenant would be written.
                taskSetting = new FleetSyncTaskSettings();
                taskSetting.SendMailForTenantIds = new int[] { };
                var konfigurations = await systemContext.Konfigurations.FirstOrDefaultAsync(x => x.Key == "FleetSyncTaskSettings");
                if (konfigurations != null)
                {
                    // The stored JSON replaces the defaults entirely. If it lacks
                    // SendMailForTenantIds, the loop over tenants meets null and throws, and the
                    // catch block logs that.
                    taskSetting = JsonConvert.DeserializeObject<FleetSyncTaskSettings>(konfigurations.Value);
                }

                if (taskSetting.IsEnabled)
                {
                    await ProcessFleetInnovcation();
                    // WaitFor is in minutes, and the 10-second delay below still follows it. With
                    // WaitFor 60, runs start about 60 minutes 10 seconds apart. When disabled, the
                    // setting is rechecked every 10 seconds.
                    await Task.Delay(TimeSpan.FromMinutes(taskSetting.WaitFor), stoppingToken);
                }
                await Task.Delay(10000, stoppingToken);
            }
        }

        private async Task ProcessFleetInnovcation()
        {
            try
            {
                var apiclient = new RestClient(configuration.GetValue("ExternalServices:FleetApiUrl", "https://api.fleet-id.de/"));
                var request = new RestRequest("api.php");
                request.AddQueryParameter("APIUSER", taskSetting.ApiUser);
                request.AddQueryParameter("APIKEY", taskSetting.ApiKey);
                request.AddQueryParameter("getdrivers", "");
                var response = await apiclient.GetAsync(request);
                // Any status other than 200 stops this run before any tenant is touched, so every
                // tenant keeps its previous rows.
                if (response.StatusCode != HttpStatusCode.OK)
                {
                    await Log(systemContext, LogLevel.Failure, "No answer from FleetInnovcation!", "");
                    return;
                }
                var drivers = FleetInnovation.ParseDriverFromJsonAnswer(response.Content);
                foreach (var tenantId in taskSetting.SendMailForTenantIds)
                {
                    // FirstAsync throws when no tenant has this Kartnr. The catch then logs it,
                    // and the remaining tenants are skipped while earlier ones stay committed.
                    var tenant = await systemContext.Mandantens.FirstAsync(x=> x.Kartnr == tenantId);
                    var tenantOptionsBuilder = new DbContextOptionsBuilder<Flottenmanager001Context>();
                    // The tenant number is padded to three digits and placed into the template, so
                    // Nr 7 becomes "007".
                    tenantOptionsBuilder.UseSqlServer(string.Format(configuration.GetConnectionString("TenantContextTemplate"), tenant.Nr.Value.ToString("000")));

                    using (var tenantDb = new Flottenmanager001Context(tenantOptionsBuilder.Options))
                    {
                        // Saves the delete before inserting, in one transaction, so if the insert
                        // fails the tenant keeps its records.
                        await using var transaction = await tenantDb.Database.BeginTransactionAsync();
                        tenantDb.FsFleetControls.RemoveRange(tenantDb.FsFleetControls);
                        await tenantDb.SaveChangesAsync();
                        // The same parsed driver list is written to every tenant.
                        var fsData = drivers.Select(CreateEntityFromData).ToArray();
                        await tenantDb.FsFleetControls.AddRangeAsync(fsData);
                        await tenantDb.SaveChangesAsync();
                        await transaction.CommitAsync();
                    }
                }
                await Log(systemContext, LogLevel.Complete, "FleetInnovation complete", "");
            }
            catch (Exception ex)
            {
                await Log(systemContext, LogLevel.Failure, ex.Message, ex.StackTrace);
            }
        }

        /// <summary>
        /// SQL Server's datetime type cannot hold DateTime.MinValue, so the no-date marker is
        /// swapped for SqlDateTime.MinValue, the smallest value that type accepts. FID is stored as
        /// FsLabel and CHECK_LAST as GezeigtAm.
        /// </summary>
        private FsFleetControl CreateEntityFromData(FleetSyncFahrer arg)
        {
            return new FsFleetControl
            {
                FiCheckFirst = (arg.CHECK_FIRST != DateTime.MinValue? arg.CHECK_FIRST : SqlDateTime.MinValue.Value),
                FiCheckInterval = arg.CHECK_INTERVAL,
                FiCheckNext = (arg.CHECK_NEXT != DateTime.MinValue ? arg.CHECK_NEXT : SqlDateTime.MinValue.Value),
                FiFirstname = arg.FIRSTNAME,
                FiKid = arg.KID,
                FiLicenceplate = arg.LICENCEPLATE,
                FiName = arg.NAME,
                FiPnumber = arg.PNUMBER,
                FiStatus = arg.STATUS,
                FiUsermail = arg.USEREMAIL,
                ImportiertAm = DateTime.Now,
                Typ = 1,
                GezeigtAm = (arg.CHECK_LAST != DateTime.MinValue ? arg.CHECK_LAST : SqlDateTime.MinValue.Value),
                FsLabel = arg.FID
            };
        }
    }
}
