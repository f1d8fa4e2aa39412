using Bunit;
using FmWeb.Blazor.Auth;
using FmWeb.Blazor.Shared.Drivers;
using Microsoft.AspNetCore.Components;
using Microsoft.Extensions.DependencyInjection;
using Xunit;

namespace FmWeb.Tests;

/// <summary>The driver pages: a hub on a loopback port, the demo drivers and vehicles, a signed-in driver.</summary>
public abstract class DriverTestHost : TestHost
{
    private Microsoft.AspNetCore.Builder.WebApplication hub;

    protected DriverTestHost() => Seed.DriversAndVehicles(TenantDb);

    protected override async Task Initialize() => hub = await StartHub();

    protected override async Task Cleanup() => await hub.DisposeAsync();

    /// <summary>Signs the driver in and renders the page inside DriverLayout, as the router does.</summary>
    protected async Task<IRenderedComponent<DriverLayout>> SignInAndOpen<TPage>(int driverId, string password, params (string Name, object Value)[] parameters) where TPage : IComponent
    {
        Assert.True(await Services.GetRequiredService<CustomAuthStateProvider>().ValidateDriverLogin(1, driverId, password));
        return OpenInLayout<DriverLayout, TPage>(parameters);
    }

    protected static Task Click(IRenderedComponent<DriverLayout> layout, string button) =>
        ClickOn(layout, "button", b => IsEnabled(b, button));

    /// <summary>Whether the layout shows an enabled button with that text.</summary>
    protected static bool CanClick(IRenderedComponent<DriverLayout> layout, string button) => layout.FindAll("button").Any(b => IsEnabled(b, button));

    private static bool IsEnabled(AngleSharp.Dom.IElement b, string button) => b.TextContent.Trim() == button && !b.HasAttribute("disabled");
}
