/*
 * Settings stored as JSON in the configuration table. They hold the API credentials sent as query
 * parameters and the tenant numbers, matched against Kartnr, whose fleet-control rows get
 * replaced.
 */
using System.ComponentModel.DataAnnotations;

namespace FmWeb.Blazor.Tasks.FleetSync
{
    public class FleetSyncTaskSettings : BaseTaskSettings
    {
        public string ApiUser { get; set; }
        public string ApiKey { get; set; }
        public int[] SendMailForTenantIds { get; set; }
    }
}
