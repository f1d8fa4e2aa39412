/*
 * Backs the background-task dashboard page. After the first render it loads the task log query, a
 * tenant dropdown and the settings of three tasks (license, mail, FleetSync) from the
 * Konfigurations table, where each is stored as a JSON string under a fixed key. The three Save
 * methods write back to the same keys, so Load and Save must use identical key strings.
 * MarkLicenseToRenew flags every registration and runs the license task at once.
 * CheckFleetsyncSettings sends the stored FleetSync credentials to the external API and sets
 * FleetsyncIsValid from the reply text.
 */
using FmWeb.Blazor.Models;
using FmWeb.Blazor.Shared.Users;
using FmWeb.Blazor.Tasks.FleetSync;
using FmWeb.Blazor.Tasks.License;
using FmWeb.Blazor.Tasks.Mail;
using Microsoft.AspNetCore.Components;
using Microsoft.EntityFrameworkCore;
using Newtonsoft.Json;
using RestSharp;
using SystemDb;

namespace FmWeb.Blazor.Components.Pages.Applications.Users.BackgroundTasks
{
    [Route("/applications/backgroundtasks/dashboard")]
    [Layout(typeof(UserLayout))]
    public partial class Dashboard : UserIdentityComponentBase
    {
        public bool FleetsyncIsValid { get; set; }
        /// <summary>
        /// An unexecuted query over all task logs. It stays null until the first render finishes,
        /// so the markup must handle null.
        /// </summary>
        public IQueryable<TaskLog> taskLogs;
        public LicenseTaskSettings licenseTaskSettings;
        public MailTaskSettings mailTaskSettings;
        public FleetSyncTaskSettings fleetSyncTaskSettings;
        public DropdownSelectItem[] TenantDropdownSelection;
        /// <summary>
        /// The page-size choices offered for the task log listing.
        /// </summary>
        public int[] Pagesizes = new[] { 5, 10, 25, 50, 75, 100 };


        /// <summary>
        /// Data is loaded only after the first render, so every field below is null during that
        /// render. StateHasChanged is needed because finishing OnAfterRenderAsync does not
        /// re-render the page on its own.
        /// </summary>
        protected override async Task OnAfterRenderAsync(bool firstRender)
        {
            await base.OnAfterRenderAsync(firstRender);

            if (firstRender)
            {
                taskLogs = base.FpSystemContext.TaskLogs;
                var tenants =  await base.FpSystemContext.Mandantens.OrderBy(x => x.Bezeichnung).ToArrayAsync();
                // Tenants are shown by Bezeichnung in alphabetical order, and Kartnr is the value
                // the dropdown returns.
                TenantDropdownSelection = tenants.Select(x => new DropdownSelectItem() { DisplayText = x.Bezeichnung, Value = x.Kartnr }).ToArray();

                // The loads are awaited one after another because a single EF Core context cannot
                // run overlapping operations.
                licenseTaskSettings = await LoadLicenseTaskSettings();
                mailTaskSettings = await LoadMailTaskSettings();
                fleetSyncTaskSettings = await LoadFleetSyncTaskSettings();
                StateHasChanged();
            }
        }

        public async Task MarkLicenseToRenew()
        {
            // Every Registrierung row is loaded and flagged, and the flags are saved before the
            // license task runs.
            var registrierungs = await base.FpSystemContext.Registrierungs.ToArrayAsync();
            foreach (var registrierung in registrierungs)
            {
                registrierung.Doregistering = true;
                // Hwh is set together with Doregistering on each row. The LicenseTask may rely on
                // both flags.
                registrierung.Hwh = true;
            }


            // The task reads the flags through its own context.
            await base.FpSystemContext.SaveChangesAsync();
            // The task is built from the same configuration and runs inline, so the UI waits until
            // it finishes before showing the toast.
            var task = new LicenseTask(this.Configuration);
            await task.ExecuteLicenseTask();

            Toast.ShowSuccess("Die Lizenzen wurden neu abgeholt.");
        }

        /// <summary>
        /// Upserts the license settings: the existing row under the key is updated, and a new one
        /// is added only when none exists. The other two Save methods follow the same pattern.
        /// </summary>
        public async Task SaveLicenseTaskSettings()
        {
            var setting = await base.FpSystemContext.Konfigurations.FirstOrDefaultAsync(x => x.Key == "LicenseTaskSettings");

            if (setting != null)
            {
                setting.Value = JsonConvert.SerializeObject(licenseTaskSettings);
                // Geaendert stores local server time, not UTC.
                setting.Geaendert = DateTime.Now;
            }
            else
            {
                var newSetting = new Konfiguration()
                {
                    Key = "LicenseTaskSettings",
                    Geaendert = DateTime.Now,
                    Value = JsonConvert.SerializeObject(licenseTaskSettings)
                };
                // AddAsync only stages the row, and nothing is written until SaveChangesAsync. If
                // two saves run at once with no row yet, each may add its own row for the key.
                await base.FpSystemContext.Konfigurations.AddAsync(newSetting);
            }

            await base.FpSystemContext.SaveChangesAsync();
            Toast.ShowSuccess("Die Lizenz Task Einstellungen wurden erfolgreich gespeichert.");
        }

        public async Task SaveMailTaskSettings()
        {
            var setting = await base.FpSystemContext.Konfigurations.FirstOrDefaultAsync(x => x.Key == "MailTaskSettings");

            if (setting != null)
            {
                setting.Value = JsonConvert.SerializeObject(mailTaskSettings);
                setting.Geaendert = DateTime.Now;
            }
            else
            {
                var newSetting = new Konfiguration()
                {
                    Key = "MailTaskSettings",
                    Geaendert = DateTime.Now,
                    Value = JsonConvert.SerializeObject(mailTaskSettings)
                };
                await base.FpSystemContext.Konfigurations.AddAsync(newSetting);
            }

            await base.FpSystemContext.SaveChangesAsync();
            Toast.ShowSuccess("Die Mail Task Einstellungen wurden erfolgreich gespeichert.");
        }

        public async Task SaveFleetsyncTaskSettings()
        {
            var setting = await base.FpSystemContext.Konfigurations.FirstOrDefaultAsync(x => x.Key == "FleetSyncTaskSettings");

            if (setting != null)
            {
                setting.Value = JsonConvert.SerializeObject(fleetSyncTaskSettings);
                setting.Geaendert = DateTime.Now;
            }
            else
            {
                var newSetting = new Konfiguration()
                {
                    Key = "FleetSyncTaskSettings",
                    Geaendert = DateTime.Now,
                    Value = JsonConvert.SerializeObject(fleetSyncTaskSettings)
                };
                await base.FpSystemContext.Konfigurations.AddAsync(newSetting);
            }

            await base.FpSystemContext.SaveChangesAsync();
            Toast.ShowSuccess("Die FleetSync Task Einstellungen wurden erfolgreich gespeichert.");
        }

        /// <summary>
        /// With no stored row the license task defaults to enabled with WaitFor 20. These defaults
        /// are not written to the database until SaveLicenseTaskSettings runs.
        /// </summary>
        private async Task<LicenseTaskSettings> LoadLicenseTaskSettings()
        {
            var savedSettings = await base.FpSystemContext.Konfigurations.FirstOrDefaultAsync(x => x.Key == "LicenseTaskSettings");

            if (savedSettings != null)
            {
                return JsonConvert.DeserializeObject<LicenseTaskSettings>(savedSettings.Value);
            }

            return new LicenseTaskSettings()
            {
                IsEnabled = true,
                WaitFor = 20
            };
        }

        private async Task<MailTaskSettings> LoadMailTaskSettings()
        {
            var savedSettings = await base.FpSystemContext.Konfigurations.FirstOrDefaultAsync(x => x.Key == "MailTaskSettings");

            if (savedSettings != null)
            {
                return JsonConvert.DeserializeObject<MailTaskSettings>(savedSettings.Value);
            }

            // The mail task defaults to disabled with WaitFor 5 when nothing is stored.
            return new MailTaskSettings()
            {
                IsEnabled = false,
                WaitFor = 5
            };
        }

        private async Task<FleetSyncTaskSettings> LoadFleetSyncTaskSettings()
        {
            var savedSettings = await base.FpSystemContext.Konfigurations.FirstOrDefaultAsync(x => x.Key == "FleetSyncTaskSettings");

            if (savedSettings != null)
            {
                return JsonConvert.DeserializeObject<FleetSyncTaskSettings>(savedSettings.Value);
            }

            // FleetSync uses the same defaults as mail: disabled, WaitFor 5.
            return new FleetSyncTaskSettings()
            {
                IsEnabled = false,
                WaitFor = 5
            };
        }

        /// <summary>
        /// Requires fleetSyncTaskSettings to be loaded first, because ApiUser and ApiKey are read
        /// from it. The base URL comes from configuration, with a built-in default.
        /// </summary>
        private async Task CheckFleetsyncSettings()
        {
            var client = new RestClient(Configuration.GetValue("ExternalServices:FleetApiUrl", "https://api.fleet-id.de/"));
            var request = new RestRequest("api.php");
            request.AddQueryParameter("APIUSER", this.fleetSyncTaskSettings.ApiUser);
            request.AddQueryParameter("APIKEY", this.fleetSyncTaskSettings.ApiKey);
            // getdrivers is sent with an empty value, so only its presence in the query selects
            // the API call.
            request.AddQueryParameter("getdrivers", "");
            var response = await client.GetAsync(request);
            // Validity is judged only by whether the reply text contains the not-authorised
            // phrase. Any other content, including other error replies, counts as valid.
            this.FleetsyncIsValid = !response.Content.Contains("Benutzer nicht authorisiert");

            if (!this.FleetsyncIsValid)
            {
                Toast.ShowWarning("Die FleetSync Task Einstellungen sind nicht korrekt.");
            }
            else
            {
                Toast.ShowSuccess("Die FleetSync Task Einstellungen sind korrekt.");
            }
        }
    }
}
