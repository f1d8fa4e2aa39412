/*
 * Builds the driver sign-in form: a heading, a tenant drop-down and, once a tenant with drivers is
 * selected, a driver drop-down, a password field and a login button. Every input writes into the
 * LoginModel inherited from DriverBase through a two-way binding. A tenant change also calls
 * TenantSelectionChanged, which reloads driverDropdownValues and preselects a driver; the next
 * render shows or hides the driver section from that state. Enter in the password field and the
 * button both end in Login, which reads TenantId, UserId and Password from LoginModel. Both lists
 * are first filled by DriverBase's OnInitializedAsync, which preselects the first tenant by name
 * and loads its drivers.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.Extensions.Configuration;
using MudBlazor;
using Syncfusion.Blazor.DropDowns;
using FmWeb.Blazor.Components.Layout;
using FmWeb.Blazor.Models;
using FmWeb.Blazor.Pages.Authentication;

namespace FmWeb.Blazor.Components.Pages.Authentication
{
    /// <summary>
    /// Rendered inside LoginLayout rather than the application's default layout.
    /// </summary>
    [Microsoft.AspNetCore.Components.Layout(typeof(LoginLayout))]
    [Route("/authentication/driver")]
    public class Driver : DriverBase
    {
        /// <summary>
        /// Sequence numbers are literal and unique. The renderer matches nodes by them across
        /// renders, so keep each one fixed, including inside the conditional blocks.
        /// </summary>
        protected override void BuildRenderTree(Microsoft.AspNetCore.Components.Rendering.RenderTreeBuilder __builder)
        {
            // Heading of the form, rendered in every state of the page.
            __builder.OpenComponent<global::MudBlazor.MudText>(0);
            __builder.AddComponentParameter(1, "Typo", (object?)Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<global::MudBlazor.Typo>(global::MudBlazor.Typo.h4));
            __builder.AddComponentParameter(2, "GutterBottom", (object?)Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<bool>(true));
            __builder.AddAttribute(3, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)((__builder2) =>
            {
                __builder2.AddContent(4, "Fahrer Login");
            }
            ));
            __builder.CloseComponent();
            __builder.AddMarkupContent(5, "\r\n\r\n");
            // Tenant picker, always shown. The selected item's Value is written to
            // LoginModel.TenantId through the two-way binding.
            __builder.OpenComponent<global::Syncfusion.Blazor.DropDowns.SfDropDownList<int, global::FmWeb.Blazor.Models.DropdownSelectItem>>(6);
            // While OnInitializedAsync is still awaiting the database, Blazor renders once before
            // tenantDropdownValues is assigned, so the list can be null on that first render.
            __builder.AddComponentParameter(7, "DataSource", (object?)Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<global::System.Collections.Generic.IEnumerable<FmWeb.Blazor.Models.DropdownSelectItem>>(tenantDropdownValues));
            __builder.AddComponentParameter(8, "AllowFiltering", (object?)Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<bool>(true));
            // Contains matches anywhere in the display text, so typing "Nord" finds "Fuhrpark
            // Nord" as well as "Nordhafen".
            __builder.AddComponentParameter(9, "FilterType", (object?)Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<global::Syncfusion.Blazor.DropDowns.FilterType>(global::Syncfusion.Blazor.DropDowns.FilterType.Contains));
            // On that early render TenantId is still 0. Once initialization ends it holds the
            // preselected tenant's Nr, and the list shows that entry.
            __builder.AddComponentParameter(10, "Value", (object?)Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<int>(LoginModel.TenantId));
            // The callback is created on this component, so after it stores the new id the
            // component re-renders and the conditional block below is evaluated again.
            __builder.AddComponentParameter(11, "ValueChanged", (object?)Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<global::Microsoft.AspNetCore.Components.EventCallback<int>>(Microsoft.AspNetCore.Components.EventCallback.Factory.Create<int>(this, Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.CreateInferredEventCallback(this, (int __value) => LoginModel.TenantId = __value, LoginModel.TenantId))));
            // ValueExpression tells the list which model property it is bound to, alongside the
            // Value/ValueChanged pair.
            __builder.AddComponentParameter(12, "ValueExpression", (object?)Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<global::System.Linq.Expressions.Expression<global::System.Func<int>>>((() => LoginModel.TenantId)));
            // These child components set up the parent list's events and field mapping. They
            // render no visible content of their own.
            __builder.AddAttribute(13, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)((__builder2) =>
            {
                // A tenant change also invokes TenantSelectionChanged; the binding above only
                // stores the id.
                __builder2.OpenComponent<global::Syncfusion.Blazor.DropDowns.DropDownListEvents<int, global::FmWeb.Blazor.Models.DropdownSelectItem>>(14);
                // TenantSelectionChanged reads args.Value rather than LoginModel.TenantId, so it
                // does not depend on whether the binding has stored the id yet. It also overwrites
                // UserId with the new tenant's first driver. For example, picking driver 17 under
                // one tenant and then switching tenants replaces 17 with the other tenant's first
                // driver, or with 0 if it has none.
                __builder2.AddComponentParameter(15, "ValueChange", (object?)Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<global::Microsoft.AspNetCore.Components.EventCallback<global::Syncfusion.Blazor.DropDowns.ChangeEventArgs<int, FmWeb.Blazor.Models.DropdownSelectItem>>>(Microsoft.AspNetCore.Components.EventCallback.Factory.Create<global::Syncfusion.Blazor.DropDowns.ChangeEventArgs<int, FmWeb.Blazor.Models.DropdownSelectItem>>(this, TenantSelectionChanged)));
                __builder2.CloseComponent();
                // Whitespace between the two child components; it has no effect on behaviour.
                __builder2.AddMarkupContent(16, "\r\n    ");
                __builder2.OpenComponent<global::Syncfusion.Blazor.DropDowns.DropDownListFieldSettings>(17);
                // These are property names of DropdownSelectItem given as strings. Renaming Value
                // or DisplayText there breaks this mapping without a compile error.
                __builder2.AddComponentParameter(18, "Value", (object?)"Value");
                __builder2.AddComponentParameter(19, "Text", (object?)"DisplayText");
                __builder2.CloseComponent();
            }
            ));
            __builder.CloseComponent();
            // Zero stands for no tenant. The driver picker, password field and login button render
            // only once a nonzero tenant is chosen and the driver list is non-null and non-empty.
            // An empty list hides the login button too.
            if (LoginModel.TenantId != 0 && driverDropdownValues != null && driverDropdownValues.Any())
            {
                // The null check guards the early render described above and any render before
                // TenantSelectionChanged has filled the list for the first time.
                __builder.OpenComponent<global::Syncfusion.Blazor.DropDowns.SfDropDownList<int, global::FmWeb.Blazor.Models.DropdownSelectItem>>(20);
                // TenantSelectionChanged assigns a new array for each tenant, so the list receives
                // a fresh data source after every tenant change.
                __builder.AddComponentParameter(21, "DataSource", (object?)Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<global::System.Collections.Generic.IEnumerable<FmWeb.Blazor.Models.DropdownSelectItem>>(driverDropdownValues));
                __builder.AddComponentParameter(22, "AllowFiltering", (object?)Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<bool>(true));
                __builder.AddComponentParameter(23, "FilterType", (object?)Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<global::Syncfusion.Blazor.DropDowns.FilterType>(global::Syncfusion.Blazor.DropDowns.FilterType.Contains));
                // Bound to LoginModel.UserId, where zero again means no driver chosen.
                __builder.AddComponentParameter(24, "Value", (object?)Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<int>(LoginModel.UserId));
                // Picking a driver only stores the id. Unlike the tenant list, no event handler is
                // attached here because nothing has to be reloaded.
                __builder.AddComponentParameter(25, "ValueChanged", (object?)Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<global::Microsoft.AspNetCore.Components.EventCallback<int>>(Microsoft.AspNetCore.Components.EventCallback.Factory.Create<int>(this, Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.CreateInferredEventCallback(this, (int __value) => LoginModel.UserId = __value, LoginModel.UserId))));
                __builder.AddComponentParameter(26, "ValueExpression", (object?)Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<global::System.Linq.Expressions.Expression<global::System.Func<int>>>((() => LoginModel.UserId)));
                __builder.AddAttribute(27, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)((__builder2) =>
                {
                    // Same string mapping as the tenant list, so it depends on the
                    // DropdownSelectItem property names in the same way.
                    __builder2.OpenComponent<global::Syncfusion.Blazor.DropDowns.DropDownListFieldSettings>(28);
                    __builder2.AddComponentParameter(29, "Value", (object?)"Value");
                    __builder2.AddComponentParameter(30, "Text", (object?)"DisplayText");
                    __builder2.CloseComponent();
                }
                ));
                __builder.CloseComponent();
                // The password field appears only after a driver is picked. The login button below
                // sits outside this check and shows even while UserId is 0.
                if (LoginModel.UserId != 0)
                {
                    // Masked input labelled Passwort, two-way bound to LoginModel.Password; every
                    // key release is forwarded to OnKeyUp.
                    __builder.OpenComponent<global::MudBlazor.MudTextField<string>>(31);
                    // Label text shown to the user; it is the German word for password.
                    __builder.AddComponentParameter(32, "Label", "Passwort");
                    __builder.AddComponentParameter(33, "Variant", global::MudBlazor.Variant.Text);
                    __builder.AddComponentParameter(34, "InputType", global::MudBlazor.InputType.Password);
                    // Each key release reaches OnKeyUp, which calls Login only for the Enter key,
                    // using whatever LoginModel holds at that moment.
                    __builder.AddComponentParameter(35, "OnKeyUp", Microsoft.AspNetCore.Components.EventCallback.Factory.Create<global::Microsoft.AspNetCore.Components.Web.KeyboardEventArgs>(this, OnKeyUp));
                    // The field is bound to LoginModel.Password, which Login passes to
                    // ValidateDriverLogin, and not to DriverBase's separate Password property.
                    __builder.AddComponentParameter(36, "Value", LoginModel.Password);
                    // No TypeCheck wrapper is used here because the parameters are passed as plain
                    // string values.
                    __builder.AddComponentParameter(37, "ValueChanged", Microsoft.AspNetCore.Components.EventCallback.Factory.Create<string>(this, Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.CreateInferredEventCallback(this, (string __value) => LoginModel.Password = __value, LoginModel.Password)));
                    __builder.CloseComponent();
                }
                // Line break separating the password field, or the driver list when the password
                // field is hidden, from the button.
                __builder.AddMarkupContent(38, "<br>\r\n    ");
                // Full-width primary button. It renders whenever the driver list renders,
                // including while UserId is 0.
                __builder.OpenComponent<global::MudBlazor.MudButton>(39);
                __builder.AddComponentParameter(40, "Variant", (object?)Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<global::MudBlazor.Variant>(global::MudBlazor.Variant.Filled));
                __builder.AddComponentParameter(41, "Color", (object?)Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<global::MudBlazor.Color>(global::MudBlazor.Color.Primary));
                __builder.AddComponentParameter(42, "Size", (object?)Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<global::MudBlazor.Size>(global::MudBlazor.Size.Large));
                __builder.AddComponentParameter(43, "FullWidth", (object?)Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<bool>(true));
                // Login validates tenant, driver and password together. On failure it shows an
                // error toast and leaves the page in place; on success it navigates to the
                // dashboard with a full reload.
                __builder.AddComponentParameter(44, "OnClick", (object?)Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<global::Microsoft.AspNetCore.Components.EventCallback<global::Microsoft.AspNetCore.Components.Web.MouseEventArgs>>(Microsoft.AspNetCore.Components.EventCallback.Factory.Create<global::Microsoft.AspNetCore.Components.Web.MouseEventArgs>(this, Login)));
                __builder.AddAttribute(45, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)((__builder2) =>
                {
                    __builder2.AddContent(46, "Einloggen");
                }
                ));
                __builder.CloseComponent();
            }
        }
        #pragma warning disable 1591
        /// <summary>
        /// This private property belongs to this class alone. DriverBase has its own private
        /// configuration of the same name, which TenantSelectionChanged passes to DbContextFactory,
        /// and both are filled by injection.
        /// </summary>
        [Inject] private IConfiguration configuration { get; set; }
        #pragma warning restore 1591
    }
}
