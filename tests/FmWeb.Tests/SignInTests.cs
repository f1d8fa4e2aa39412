/*
 * Drives the sign-in pages with bUnit over seeded system and tenant data, and checks which users,
 * tenants and drivers are offered, which logins succeed and where they navigate. The tests also
 * cover logout and the language switch. Each test gets its own database files from TestHost. The
 * constructor's seed is the baseline: two tenants, three users with the third blocked, and two
 * drivers in tenant 1 with the second blocked. Tests add rows on top of it before rendering,
 * because a page reads its lists only when it loads.
 */
using Bunit;
using ClientDb;
using FmWeb.Blazor.Auth;
using FmWeb.Blazor.Components.Pages.Authentication;
using FmWeb.Blazor.Controllers;
using FmWeb.Blazor.Models.Identities;
using FmWeb.Blazor.Shared.Users;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using Microsoft.Extensions.DependencyInjection;
using MudBlazor;
using SystemDb;
using Xunit;

namespace FmWeb.Tests;

public class SignInTests : TestHost
{
    /// <summary>
    /// Each context is saved on its own: the system rows go to the system file and the drivers to
    /// tenant 1's file. Without either SaveChanges, the page's own contexts would find nothing.
    /// </summary>
    public SignInTests()
    {
        SystemDb.Mandantens.AddRange(
            new Mandanten { Kartnr = 1, Nr = 1, Bezeichnung = "Nord" },
            new Mandanten { Kartnr = 2, Nr = 2, Bezeichnung = "Süd" });
        SystemDb.Benutzers.AddRange(
            new Benutzer { Kartnr = 1, Benutzer1 = "Anna", Kennwort = "a" },
            new Benutzer { Kartnr = 2, Benutzer1 = "Bernd", Kennwort = "b" },
            new Benutzer { Kartnr = 3, Benutzer1 = "Carla", Kennwort = "c", Gesperrt = true });
        SystemDb.SaveChanges();
        TenantDb.Fahrers.AddRange(
            new Fahrer { Id = 1, Vorname = "Max", Name = "Muster", Kennwort = "max" },
            new Fahrer { Id = 2, Vorname = "Eva", Name = "Gesperrt", Kennwort = "eva", Fahrersperre = true });
        TenantDb.SaveChanges();
    }

    /// <summary>
    /// Returns the option texts of the select at position select in render order. On the user page,
    /// 0 is the user list and 1 is the tenant list. WaitForElements waits until at least one select
    /// exists, but not for the one at that position.
    /// </summary>
    private static string[] Options(IRenderedComponent<User> page, int select) =>
        page.WaitForElements("select").Skip(select).First().QuerySelectorAll("option").Select(o => o.TextContent).ToArray();

    [Fact]
    public void LoginSelection_cards_lead_to_the_driver_and_the_user_sign_in()
    {
        // The first card leads to the driver sign-in and the second to the user sign-in. Path
        // compares path and query only, so the test host's base URI does not matter.
        var page = Render<LoginSelection>();
        page.WaitForElements(".mud-card")[0].Click();
        Assert.Equal("/authentication/driver", Path);
        page.FindAll(".mud-card")[1].Click();
        Assert.Equal("/authentication/user", Path);
    }

    [Fact]
    public void User_sign_in_leaves_out_blocked_users_and_offers_all_tenants_without_assignments()
    {
        var page = Render<User>();
        // The lists load after the first render, so the check is retried. With no rows in
        // BezBenMen, every tenant is offered.
        page.WaitForAssertion(() => Assert.Equal(new[] { "Nord", "Süd" }, Options(page, 1)));
        // The blocked third user is left out, so two names remain.
        Assert.Equal(new[] { "Anna", "Bernd" }, Options(page, 0));
    }

    [Fact]
    public void User_sign_in_offers_only_the_assigned_tenants()
    {
        // User 1 is tied to tenant 1 and user 2 to tenant 2. The added user 4 gets no row.
        SystemDb.BezBenMen.AddRange(new BezBenMan { KeyBenutzer = 1, KeyMandant = 1 }, new BezBenMan { KeyBenutzer = 2, KeyMandant = 2 });
        SystemDb.Benutzers.Add(new Benutzer { Kartnr = 4, Benutzer1 = "Dora", Kennwort = "d" });
        SystemDb.SaveChanges();
        var page = Render<User>();
        page.WaitForAssertion(() => Assert.Equal(new[] { "Nord" }, Options(page, 1)));
        // The option values are list positions, not Kartnr. "1" picks the second listed user,
        // whose only tenant is Süd. Kartnr 1 would have given Nord.
        page.FindAll("select")[0].Change("1");
        page.WaitForAssertion(() => Assert.Equal(new[] { "Süd" }, Options(page, 1)));
        // Dora has no tenant: no tenant list, password or button.
        page.FindAll("select")[0].Change("2");
        page.WaitForAssertion(() => Assert.Single(page.FindAll("select")));
        Assert.Empty(page.FindAll("button"));
    }

    [Fact]
    public void User_sign_in_with_a_wrong_password_shows_the_error_and_with_the_right_one_opens_the_dashboard()
    {
        var page = Render<User>();
        page.WaitForElement("input[type=password]").Change("falsch");
        page.Find("button").Click();
        page.WaitForAssertion(() => Assert.Contains(Services.GetRequiredService<ISnackbar>().ShownSnackbars, s => s.Message == "Leider stimmen die Login Daten nicht."));
        // After the failed attempt the page must still be showing, so the path must not be the
        // dashboard.
        Assert.NotEqual("/applications/dashboard", Path);

        page.Find("input[type=password]").Change("a");
        page.Find("button").Click();
        page.WaitForAssertion(() => Assert.Equal("/applications/dashboard", Path));
    }

    [Fact]
    public async Task Driver_sign_in_lists_unblocked_drivers_stores_the_identity_and_opens_the_dashboard()
    {
        var page = Render<Driver>();
        page.WaitForAssertion(() => Assert.Equal(new[] { "Max Muster" }, page.FindAll("select")[1].QuerySelectorAll("option").Select(o => o.TextContent)));

        // The Input event followed by Enter in KeyUp sends the form without the button, as a
        // second way to submit.
        page.Find("input[type=password]").Input("falsch");
        page.Find("input[type=password]").KeyUp(key: "Enter");
        page.WaitForAssertion(() => Assert.Contains(Services.GetRequiredService<ISnackbar>().ShownSnackbars, s => s.Message == "Leider stimmen die Login Daten nicht."));

        page.Find("input[type=password]").Change("max");
        page.Find("button").Click();
        page.WaitForAssertion(() => Assert.Equal("/applications/webres/dashboard", Path));
        // The signed-in driver is written to browser storage under "currentDriver". JSInterop runs
        // in loose mode, so the call is only recorded.
        Assert.Contains(JSInterop.Invocations, i => i.Identifier == "localStorage.setItem" && (string)i.Arguments[0] == "currentDriver");
        // The auth state provider is scoped, so this is the same instance the page used, and it
        // holds the driver identity with Id 1.
        var state = await Services.GetRequiredService<CustomAuthStateProvider>().GetAuthenticationStateAsync();
        Assert.Equal(1, state.User.Identities.OfType<DriverIdentity>().Single().Id);

        // Tenant Süd has only a blocked driver: no driver list, password or button.
        using var tenant2 = NewTenantDb(2);
        // TestHost creates only tenant 1's schema, so tenant 2's file needs its tables here before
        // rows can be added.
        tenant2.Database.EnsureCreated();
        tenant2.Fahrers.Add(new Fahrer { Id = 1, Vorname = "Ina", Name = "Aktiv", Fahrersperre = true });
        tenant2.SaveChanges();
        // The first select is now the tenant list. Position 1 is tenant Süd, which has only a
        // blocked driver.
        page.Find("select").Change("1");
        page.WaitForAssertion(() => Assert.Single(page.FindAll("select")));
        Assert.Empty(page.FindAll("button"));

        // A driver without first name signs in.
        TenantDb.Fahrers.Add(new Fahrer { Id = 3, Name = "Ohne", Kennwort = "ohne" });
        TenantDb.SaveChanges();
        // The call is made directly rather than through the page, with tenant 1, driver 3 and the
        // password. A missing first name must not make the login fail.
        Assert.True(await Services.GetRequiredService<CustomAuthStateProvider>().ValidateDriverLogin(1, 3, "ohne"));
    }

    [Fact]
    public async Task User_logout_from_the_avatar_menu_goes_back_to_the_start()
    {
        var auth = Services.GetRequiredService<CustomAuthStateProvider>();
        // Signing in first lets UserLayout render its signed-in part, including the avatar that
        // opens the menu.
        Assert.True(await auth.ValidateUserLogin(1, 1, "a"));
        var layout = Render<UserLayout>();
        layout.WaitForAssertion(() => layout.Find(".mud-avatar"));
        layout.Find(".mud-avatar").Click();
        layout.WaitForElements(".mud-list-item").Single(i => i.TextContent.Contains("Logout")).Click();
        // The stored login is removed from browser storage. The check waits for this because the
        // handler runs asynchronously.
        layout.WaitForAssertion(() => Assert.Contains(JSInterop.Invocations, i => i.Identifier == "localStorage.removeItem"));
        Assert.Equal("/", Path);
        var state = await auth.GetAuthenticationStateAsync();
        // The provider no longer reports a UserIdentity after logout.
        Assert.Empty(state.User.Identities.OfType<UserIdentity>());
    }

    [Fact]
    public async Task Language_menu_sets_the_culture_through_the_controller_and_returns_to_the_page()
    {
        // Signs in user 1 to tenant 1 so that UserLayout renders its menus.
        await Services.GetRequiredService<CustomAuthStateProvider>().ValidateUserLogin(1, 1, "a");
        var layout = Render<UserLayout>();
        layout.WaitForAssertion(() => layout.Find(".mud-avatar"));
        layout.Find(".mud-menu button").Click();
        layout.WaitForElements(".mud-list-item").Single(i => i.TextContent.Contains("Deutsch")).Click();
        // The menu only navigates. The culture value and the current path, "/" encoded as %2F, go
        // to the controller in the query.
        layout.WaitForAssertion(() => Assert.Equal("/Culture/SetCulture?culture=de-DE&redirectUri=%2F", Path));

        // bUnit does not run the HTTP request, so the controller is called directly with a bare
        // HttpContext to get a response that can take the cookie.
        var controller = new CultureController { ControllerContext = new ControllerContext { HttpContext = new DefaultHttpContext() } };
        var result = Assert.IsType<LocalRedirectResult>(controller.SetCulture("de-DE", "/"));
        Assert.Equal("/", result.Url);
        // The cookie value is in the ASP.NET Core request-culture format c=…|uic=…, URL-encoded,
        // with both parts set to de-DE.
        Assert.Contains(".AspNetCore.Culture=c%3Dde-DE%7Cuic%3Dde-DE", controller.Response.Headers.SetCookie.ToString());
    }
}
