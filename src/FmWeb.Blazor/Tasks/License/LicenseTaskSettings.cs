namespace FmWeb.Blazor.Tasks.License;

public class LicenseTaskSettings : BaseTaskSettings
{
    /// <summary>
    /// Leaves the processor id out of the hardware hash. Changing it invalidates stored hashes.
    /// </summary>
    public bool NoCpu { get; set; }

    public LicenseTaskSettings()
    {
        // As the dashboard shows them when no row is stored: enabled, every 20 minutes.
        IsEnabled = true;
        WaitFor = 20;
    }
}
