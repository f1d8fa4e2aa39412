/*
 * Renders a driver account page where the signed-in driver changes their password. The first
 * render shows only the heading. After it, the component opens a tenant database context, loads
 * the driver record by the identity's Id and re-renders, which makes the password form appear. The
 * button runs SavePassword, which validates the form through the captured field references,
 * compares the current password with the loaded record, writes the new value to that tracked
 * entity and saves it through the same context. PasswordStrength and PasswordMatch are per-field
 * validators that return a German message on failure or null on success.
 */
using ClientDb;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.EntityFrameworkCore;
using MudBlazor;
using System.Text.RegularExpressions;
using System.Threading.Tasks;

namespace FmWeb.Blazor.Components.Pages.Applications.Drivers.WebRes;

/// <summary>
/// Page for the driver layout; the Identity, Toast and GetNewTenantDbContext members it uses come
/// from the base class.
/// </summary>
[Route("/applications/webres/profile")]
[Layout(typeof(FmWeb.Blazor.Shared.Drivers.DriverLayout))]
public class Profile : FmWeb.Blazor.Shared.Drivers.DriverIdentityComponentBase
{
    /// <summary>
    /// Set by component reference capture during rendering, so this and the two text-field
    /// references stay null until the form has rendered once, which needs _currentDriver to be
    /// loaded.
    /// </summary>
    MudForm passwordForm = null!;
    MudTextField<string> oldPassword = null!;
    MudTextField<string> newPassword = null!;
    /// <summary>
    /// True while SavePassword runs; the button is disabled and shows a spinner with "speichert"
    /// instead of "Speichern". Every return path of SavePassword resets it.
    /// </summary>
    bool isPasswordProcessing = false;

    /// <summary>
    /// Stays null until OnAfterRenderAsync loads the record, and it stays null if no driver matches
    /// Identity.Id, in which case the form is never shown.
    /// </summary>
    Fahrer _currentDriver = null!;

    /// <summary>
    /// Kept for the component's lifetime because the loaded driver is tracked by this context, and
    /// SavePassword's SaveChangesAsync persists the password change only through this same
    /// instance.
    /// </summary>
    Flottenmanager001Context _tenantDb = null!;

    protected override void BuildRenderTree(Microsoft.AspNetCore.Components.Rendering.RenderTreeBuilder __builder)
    {
        __builder.OpenComponent<global::MudBlazor.MudText>(0);
        __builder.AddComponentParameter(1, "Typo", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck(global::MudBlazor.Typo.h5));
        __builder.AddComponentParameter(2, "Color", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck(global::MudBlazor.Color.Primary));
        __builder.AddComponentParameter(3, "Class", "mb-4");
        __builder.AddAttribute(4, "ChildContent", (global::Microsoft.AspNetCore.Components.RenderFragment)((__builder2) =>
        {
            __builder2.AddContent(5, "Account");
        }));
        __builder.CloseComponent();
        // On the first render this is false, so only the heading appears; the form shows after the
        // load in OnAfterRenderAsync calls StateHasChanged.
        if (_currentDriver != null)
        {
            __builder.OpenComponent<global::MudBlazor.MudPaper>(6);
            __builder.AddComponentParameter(7, "Class", "pa-4 mb-4");
            __builder.AddAttribute(8, "ChildContent", (global::Microsoft.AspNetCore.Components.RenderFragment)((__builder2) =>
            {
                __builder2.OpenComponent<global::MudBlazor.MudForm>(9);
                __builder2.AddAttribute(10, "ChildContent", (global::Microsoft.AspNetCore.Components.RenderFragment)((__builder3) =>
                {
                    __builder3.OpenComponent<global::MudBlazor.MudGrid>(11);
                    __builder3.AddAttribute(12, "ChildContent", (global::Microsoft.AspNetCore.Components.RenderFragment)((__builder4) =>
                    {
                        __builder4.OpenComponent<global::MudBlazor.MudItem>(13);
                        __builder4.AddComponentParameter(14, "xs", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck(12));
                        __builder4.AddAttribute(15, "ChildContent", (global::Microsoft.AspNetCore.Components.RenderFragment)((__builder5) =>
                        {
                            __builder5.OpenComponent<global::MudBlazor.MudTextField<string>>(16);
                            __builder5.AddComponentParameter(17, "Label", "Aktuelles Passwort");
                            __builder5.AddComponentParameter(18, "Required", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck(true));
                            __builder5.AddComponentParameter(19, "RequiredError", "Aktuelles Passwort ist erforderlich!");
                            __builder5.AddComponentParameter(20, "InputType", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck(global::MudBlazor.InputType.Password));
                            __builder5.AddComponentReferenceCapture(21, (__value) =>
                            {
                                oldPassword = (global::MudBlazor.MudTextField<string>)__value;
                            });
                            __builder5.CloseComponent();
                        }));
                        __builder4.CloseComponent();
                        __builder4.AddMarkupContent(22, "\r\n                ");
                        __builder4.OpenComponent<global::MudBlazor.MudItem>(23);
                        __builder4.AddComponentParameter(24, "xs", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck(12));
                        __builder4.AddAttribute(25, "ChildContent", (global::Microsoft.AspNetCore.Components.RenderFragment)((__builder5) =>
                        {
                            __builder5.OpenComponent<global::MudBlazor.MudTextField<string>>(26);
                            __builder5.AddComponentParameter(27, "Label", "Neues Passwort");
                            __builder5.AddComponentParameter(28, "Required", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck(true));
                            __builder5.AddComponentParameter(29, "RequiredError", "Neues Passwort ist erforderlich!");
                            __builder5.AddComponentParameter(30, "InputType", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck(global::MudBlazor.InputType.Password));
                            // Runs PasswordStrength on the new-password value; a non-null string
                            // marks the field invalid and is shown as its error text.
                            __builder5.AddComponentParameter(31, "Validation", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<object>(new global::System.Func<string, string>(PasswordStrength)));
                            __builder5.AddComponentReferenceCapture(32, (__value) =>
                            {
                                newPassword = (global::MudBlazor.MudTextField<string>)__value;
                            });
                            __builder5.CloseComponent();
                            __builder5.AddMarkupContent(33, "\r\n                    ");
                            __builder5.OpenComponent<global::MudBlazor.MudTextField<string>>(34);
                            __builder5.AddComponentParameter(35, "Label", "Neues Passwort wiederholen");
                            __builder5.AddComponentParameter(36, "Required", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck(true));
                            __builder5.AddComponentParameter(37, "RequiredError", "Neues Passwort wiederholen ist erforderlich!");
                            __builder5.AddComponentParameter(38, "InputType", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck(global::MudBlazor.InputType.Password));
                            // The repeat field is not captured by reference; its own value reaches
                            // PasswordMatch, which reads the new password from the captured
                            // newPassword field.
                            __builder5.AddComponentParameter(39, "Validation", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<object>(new global::System.Func<string, string>(PasswordMatch)));
                            __builder5.CloseComponent();
                        }));
                        __builder4.CloseComponent();
                        __builder4.AddMarkupContent(40, "\r\n                ");
                        __builder4.OpenComponent<global::MudBlazor.MudItem>(41);
                        __builder4.AddComponentParameter(42, "xs", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck(12));
                        __builder4.AddAttribute(43, "ChildContent", (global::Microsoft.AspNetCore.Components.RenderFragment)((__builder5) =>
                        {
                            __builder5.OpenComponent<global::MudBlazor.MudButton>(44);
                            __builder5.AddComponentParameter(45, "Variant", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck(global::MudBlazor.Variant.Filled));
                            __builder5.AddComponentParameter(46, "Color", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck(global::MudBlazor.Color.Primary));
                            // Bound with this component as the receiver, so after SavePassword's
                            // awaited steps the component re-renders and the button state follows
                            // isPasswordProcessing.
                            __builder5.AddComponentParameter(47, "OnClick", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck(Microsoft.AspNetCore.Components.EventCallback.Factory.Create<Microsoft.AspNetCore.Components.Web.MouseEventArgs>(this, SavePassword)));
                            __builder5.AddComponentParameter(48, "Disabled", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck(isPasswordProcessing));
                            __builder5.AddAttribute(49, "ChildContent", (global::Microsoft.AspNetCore.Components.RenderFragment)((__builder6) =>
                            {
                                // Switches the button content between a small spinner with
                                // "speichert" while saving and the plain "Speichern" label.
                                if (isPasswordProcessing == true)
                                {
                                    __builder6.OpenComponent<global::MudBlazor.MudProgressCircular>(50);
                                    __builder6.AddComponentParameter(51, "Class", "ms-n1");
                                    __builder6.AddComponentParameter(52, "Size", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck(global::MudBlazor.Size.Small));
                                    __builder6.AddComponentParameter(53, "Indeterminate", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck(true));
                                    __builder6.CloseComponent();
                                    __builder6.AddMarkupContent(54, "\r\n                            ");
                                    __builder6.OpenComponent<global::MudBlazor.MudText>(55);
                                    __builder6.AddComponentParameter(56, "Class", "ms-2");
                                    __builder6.AddAttribute(57, "ChildContent", (global::Microsoft.AspNetCore.Components.RenderFragment)((__builder7) =>
                                    {
                                        __builder7.AddContent(58, "speichert");
                                    }));
                                    __builder6.CloseComponent();
                                }
                                else
                                {
                                    __builder6.OpenComponent<global::MudBlazor.MudText>(59);
                                    __builder6.AddAttribute(60, "ChildContent", (global::Microsoft.AspNetCore.Components.RenderFragment)((__builder7) =>
                                    {
                                        __builder7.AddContent(61, "Speichern");
                                    }));
                                    __builder6.CloseComponent();
                                }
                            }));
                            __builder5.CloseComponent();
                        }));
                        __builder4.CloseComponent();
                    }));
                    __builder3.CloseComponent();
                }));
                // Captures the form so SavePassword can call Validate and read IsValid across all
                // three fields.
                __builder2.AddComponentReferenceCapture(62, (__value) =>
                {
                    passwordForm = (global::MudBlazor.MudForm)__value;
                });
                __builder2.CloseComponent();
            }));
            __builder.CloseComponent();
        }
    }

    /// <summary>
    /// Loading happens after the first render and not during initialization, so the page appears
    /// with its heading before the database query completes.
    /// </summary>
    protected override async Task OnAfterRenderAsync(bool firstRender)
    {
        await base.OnAfterRenderAsync(firstRender);
        // Later renders must not reload the driver or replace the context, because that would
        // discard the tracked entity that SavePassword changes.
        if (!firstRender) return;
        _tenantDb = GetNewTenantDbContext("Profile");

        // FindAsync looks up by primary key and returns an entity that the context tracks, or null
        // when no row matches.
        Fahrer driver1000 = await _tenantDb.Fahrers.FindAsync(Identity.Id);
        _currentDriver = driver1000;

        // Needed because the load finishes after rendering; without it, _currentDriver would be
        // set but the form would not appear until some other event caused a re-render.
        StateHasChanged();
    }

    /// <summary>
    /// Stops at the first failed step: form validation, then the current-password check. Only when
    /// both pass is the new password assigned and saved.
    /// </summary>
    async Task SavePassword()
    {
        // Setting this before the first await lets the button re-render as disabled while
        // validation and saving are running.
        isPasswordProcessing = true;
        // Reruns every field validator, including PasswordStrength and PasswordMatch, so IsValid
        // reflects the current values even for fields the user never touched.
        await passwordForm.Validate();
        if (passwordForm.IsValid == false)
        {
            isPasswordProcessing = false;
            return;
        }

        // Compares the stored Kennwort with the typed text exactly as strings, so any difference
        // in case or spacing counts as a mismatch.
        if (_currentDriver.Kennwort != oldPassword.Value)
        {
            Toast.ShowError("Das aktuelle Passwort stimmt nicht überein!");
            isPasswordProcessing = false;
            return;
        }

        // Changing the tracked entity marks it modified, and the following SaveChangesAsync writes
        // the change.
        _currentDriver.Kennwort = newPassword.Value;
        await _tenantDb.SaveChangesAsync();
        Toast.ShowSuccess("Passwort wurde geändert.");
        isPasswordProcessing = false;
    }

    /// <summary>
    /// Returns an error when the repeat text differs from the current new-password value. For
    /// example, "Abcdef1!" against "Abcdef1?" gives the mismatch message; equal values, including
    /// both null, return null.
    /// </summary>
    string? PasswordMatch(string? pw)
    {
        if (newPassword.Value != pw) return "Neue Passwörter stimmen nicht überein!";
        return null;
    }

    /// <summary>
    /// Checks the rules in a fixed order and returns only the first failure. For example, "Abc1!"
    /// fails the length rule, "abcdefg1!" fails the uppercase rule, and "Abcdefg1!" passes every
    /// rule and yields null.
    /// </summary>
    string? PasswordStrength(string? pw)
    {
        if (string.IsNullOrWhiteSpace(pw))
        {
            return "Neues Passwort ist erforderlich!";
        }
        // The null-forgiving operator is sound here because the whitespace check above has already
        // returned for null.
        if (pw!.Length < 8)
        {
            return "Neues Passwort muss mind. 8 Zeichen lang sein!";
        }
        if (Regex.IsMatch(pw, "[A-Z]") == false)
        {
            return "Neues Passwort muss mind. ein Großbuchstaben enthalten!";
        }
        if (Regex.IsMatch(pw, "[a-z]") == false)
        {
            return "Neues Passwort muss mind. ein Kleinbuchstaben enthalten!";
        }
        if (Regex.IsMatch(pw, "[0-9]") == false)
        {
            return "Neues Passwort muss mind. eine Zahl enthalten!";
        }
        // Since whitespace is excluded from this class, "Abcdefg1 x" fails here with the
        // special-character message before the whitespace rule is reached.
        if (Regex.IsMatch(pw, "[^a-zA-Z0-9\\s]") == false) // Special characters: all that is not a letter, digit or whitespace
        {
            return "Neues Passwort muss mind. eine Sonderzeichen enthalten!";
        }
        // Only reached when every earlier rule passed, so "Abcdef1! x" ends here with the
        // no-spaces message.
        if (Regex.IsMatch(pw, @"\s") == true) return "Neues Passwort darf kein Leerzeichen enthalten!";
        return null;
    }
}
