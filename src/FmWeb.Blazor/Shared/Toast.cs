/*
 * Wraps the injected MudBlazor snackbar service. Each public method forwards its text to the
 * private Show with a fixed severity, and returns the created Snackbar so that a caller can later
 * hand it to Hide to remove it.
 */
using FmWeb.Blazor.Interfaces;
using MudBlazor;

namespace FmWeb.Blazor.Shared
{
    public class Toast : IToast
    {
        private readonly ISnackbar _snackbar;

        public Toast(ISnackbar snackbar)
        {
            _snackbar = snackbar;
        }

        private Snackbar Show(string content, Severity type)
            => _snackbar.Add(content, type);

        public Snackbar Show(string textToShow) => Show(textToShow, Severity.Normal);
        public Snackbar ShowSuccess(string textToShow) => Show(textToShow, Severity.Success);
        public Snackbar ShowError(string textToShow) => Show(textToShow, Severity.Error);
        public Snackbar ShowInfo(string textToShow) => Show(textToShow, Severity.Info);
        public Snackbar ShowWarning(string textToShow) => Show(textToShow, Severity.Warning);
        public void Hide(Snackbar snackbarItem)
            => _snackbar.Remove(snackbarItem);
    }
}
