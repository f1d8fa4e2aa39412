namespace FmWeb.Blazor.Tasks.License;

public class LicenseTaskSettings : BaseTaskSettings
{
    public bool NoCpu { get; set; }

    public LicenseTaskSettings()
    {
        
    }
}
