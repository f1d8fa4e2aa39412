/*
 * Loads settings stored as JSON under a fixed key in a Konfiguration table. WebRes settings come
 * from the tenant database and Fm settings from the system database. When no row has the key,
 * built-in defaults are returned instead. Otherwise the stored text is deserialized with Json.NET,
 * so fields absent from the JSON are left as the settings class constructs them.
 */
using ClientDb;
using FmWeb.Blazor.Models;
using Microsoft.EntityFrameworkCore;
using Newtonsoft.Json;
using System;
using System.Threading.Tasks;

namespace FmWeb.Blazor.Helpers
{
    public class SettingsHelper
    {
        public static async Task<FmWeb.Blazor.Models.WebRes.WebResSettings> GetWebResSettings(Flottenmanager001Context context)
        {
            string webresSettingsKey = "WebResSettings";
            Konfiguration webresSettingsEntity = await context.Konfigurations.FirstOrDefaultAsync(x => x.Key == webresSettingsKey);
            if (webresSettingsEntity == null)
            {
                return new Models.WebRes.WebResSettings()
                {
                    VehicleSelectionType = Models.WebRes.VehicleSelectionType.User,
                    CanAppendAppointment = false,
                };
            }
            // A stored value of JSON null deserializes to null, not to the defaults above.
            return JsonConvert.DeserializeObject<Models.WebRes.WebResSettings>(webresSettingsEntity.Value);
        }

        public static async Task<FmWeb.Blazor.Models.FmSettings> GetFmSettings(SystemDb.FpSystemContext context)
        {
            string settingsKey = "FmSettings";
            SystemDb.Konfiguration settingsEntity = await context.Konfigurations.FirstOrDefaultAsync(x => x.Key == settingsKey);
            if (settingsEntity == null)
            {
                return new FmSettings()
                {
                    ShowOnlyAllowedDataToUser = false,
                };
            }
            return JsonConvert.DeserializeObject<FmSettings>(settingsEntity.Value);
        }
    }
}
