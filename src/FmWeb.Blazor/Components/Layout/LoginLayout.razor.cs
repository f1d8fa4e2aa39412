/*
 * Lays out the login pages as a MudBlazor shell. Theme, dialog, snackbar and popover providers
 * come first, then a layout with an app bar showing the application title and a main area that
 * renders the routed page's Body. The render tree is built by hand in BuildRenderTree, and the
 * title is written twice inside MudHidden blocks so that only one size appears at a given screen
 * width.
 */
using FmWeb.Blazor.Models;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using MudBlazor;

namespace FmWeb.Blazor.Components.Layout;

public class LoginLayout : LayoutComponentBase
{
    /// <summary>
    /// Passed to MudThemeProvider through a cast to MudTheme, so the whole layout takes its palette
    /// and typography from this instance.
    /// </summary>
    private MudBlazorAdminDashboard _theme = new();

    public bool _drawerOpen = true;

    /// <summary>
    /// Every frame carries a fixed sequence number, and Blazor's diff matches frames between
    /// renders by these numbers, so an added element needs its own distinct number rather than
    /// reusing another's.
    /// </summary>
    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.OpenComponent<MudThemeProvider>(0);
        builder.AddComponentParameter(1, "Theme", (MudTheme)_theme);
        builder.CloseComponent();
        builder.AddMarkupContent(2, "\r\n");
        builder.OpenComponent<MudDialogProvider>(3);
        builder.CloseComponent();
        builder.AddMarkupContent(4, "\r\n");
        builder.OpenComponent<MudSnackbarProvider>(5);
        builder.CloseComponent();
        // Popover-based components such as menus and selects need this provider somewhere in the
        // tree.
        builder.OpenComponent<MudPopoverProvider>(39);
        builder.CloseComponent();
        builder.AddMarkupContent(6, "\r\n\r\n");

        builder.OpenComponent<MudLayout>(7);
        builder.AddAttribute(8, "ChildContent", (RenderFragment)(layout =>
        {
            layout.OpenComponent<MudAppBar>(9);
            layout.AddComponentParameter(10, "Elevation", 25);
            layout.AddAttribute(11, "ChildContent", (RenderFragment)(appBar =>
            {
                // Breakpoint.Xs hides this larger h6 title on extra-small screens.
                appBar.OpenComponent<MudHidden>(12);
                appBar.AddComponentParameter(13, "Breakpoint", Breakpoint.Xs);
                appBar.AddAttribute(14, "ChildContent", (RenderFragment)(hidden =>
                {
                    hidden.OpenComponent<MudText>(15);
                    hidden.AddComponentParameter(16, "Typo", Typo.h6);
                    hidden.AddComponentParameter(17, "Class", "ml-4");
                    hidden.AddAttribute(18, "ChildContent",
                        (RenderFragment)(text => text.AddContent(19, "Flottenmanager Web")));
                    hidden.CloseComponent();
                }));
                appBar.CloseComponent();
                appBar.AddMarkupContent(20, "\r\n        ");

                // Invert shows this block only on extra-small screens, so exactly one title is
                // visible: subtitle2 on a phone, and h6 with a left margin elsewhere.
                appBar.OpenComponent<MudHidden>(21);
                appBar.AddComponentParameter(22, "Breakpoint", Breakpoint.Xs);
                appBar.AddComponentParameter(23, "Invert", true);
                appBar.AddAttribute(24, "ChildContent", (RenderFragment)(hidden =>
                {
                    hidden.OpenComponent<MudText>(25);
                    hidden.AddComponentParameter(26, "Typo", Typo.subtitle2);
                    hidden.AddAttribute(27, "ChildContent",
                        (RenderFragment)(text => text.AddContent(28, "Flottenmanager Web")));
                    hidden.CloseComponent();
                }));
                appBar.CloseComponent();
                appBar.AddMarkupContent(29, "\r\n        ");

                appBar.OpenComponent<MudSpacer>(30);
                appBar.CloseComponent();
            }));
            layout.CloseComponent();
            layout.AddMarkupContent(31, "\r\n    ");

            layout.OpenComponent<MudMainContent>(32);
            layout.AddAttribute(33, "ChildContent", (RenderFragment)(main =>
            {
                main.OpenComponent<MudContainer>(34);
                // MaxWidth.False lets the container span the full width, and the page Body is
                // rendered inside it.
                main.AddComponentParameter(35, "MaxWidth", MaxWidth.False);
                main.AddComponentParameter(36, "Class", "mt-4");
                main.AddAttribute(37, "ChildContent", (RenderFragment)(container => container.AddContent(38, Body)));
                main.CloseComponent();
            }));
            layout.CloseComponent();
        }));
        builder.CloseComponent();
    }

    private void DrawerToggle()
    {
        _drawerOpen = !_drawerOpen;
    }

    protected override void OnInitialized()
    {
        StateHasChanged();
    }
}
