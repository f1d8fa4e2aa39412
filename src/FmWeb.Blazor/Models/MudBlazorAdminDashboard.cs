/*
 * Builds a MudBlazor theme that sets only a light palette (blue primary and app bar, white drawer,
 * grey background) and a 4px corner radius; all else keeps MudTheme's defaults.
 */
using MudBlazor;

namespace FmWeb.Blazor.Models
{
    /// <summary>
    /// The theme of the application's layouts.
    /// </summary>
    public class MudBlazorAdminDashboard : MudTheme
    {
        public MudBlazorAdminDashboard()
        {
            PaletteLight = new PaletteLight
            {
                Primary = "#1E88E5",
                AppbarBackground = "#1E88E5",
                DrawerBackground = "#FFFFFF",
                Background = "#F5F5F5",
            };
            LayoutProperties = new LayoutProperties
            {
                DefaultBorderRadius = "4px",
            };
        }
    }
}
