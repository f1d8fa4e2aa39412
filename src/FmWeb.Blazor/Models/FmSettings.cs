namespace FmWeb.Blazor.Models
{
    /// <summary>
    /// Settings of the office-user side, stored as JSON in the system Konfiguration row "FmSettings".
    /// </summary>
    public class FmSettings
    {
        /// <summary>
        /// When set, vehicle, driver and dispo lists show only the locations assigned to the user.
        /// </summary>
        public bool ShowOnlyAllowedDataToUser { get; set; }
    }
}
