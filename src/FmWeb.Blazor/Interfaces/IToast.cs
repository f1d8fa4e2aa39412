/*
 * Shows MudBlazor snackbars by severity and returns each one so Hide can dismiss it.
 */
using MudBlazor;

namespace FmWeb.Blazor.Interfaces
{
  public interface IToast
  {

    Snackbar Show(string textToShow);
    Snackbar ShowSuccess(string textToShow);
    Snackbar ShowError(string textToShow);
    Snackbar ShowInfo(string textToShow);
    Snackbar ShowWarning(string textToShow);
    void Hide(Snackbar snackbarItem);
  }
}
