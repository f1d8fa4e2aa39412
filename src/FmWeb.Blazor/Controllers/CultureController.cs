/*
 * Stores the chosen culture in the cookie that CookieRequestCultureProvider reads; a null culture
 * sets no cookie, and the redirect still happens.
 */
using Microsoft.AspNetCore.Localization;
using Microsoft.AspNetCore.Mvc;

namespace FmWeb.Blazor.Controllers;

[Route("[controller]/[action]")]
public class CultureController : Controller
{
  public IActionResult SetCulture(string culture, string redirectUri)
  {
    if (culture != null)
    {
      HttpContext.Response.Cookies.Append(
          CookieRequestCultureProvider.DefaultCookieName,
          CookieRequestCultureProvider.MakeCookieValue(new RequestCulture(culture)));
    }

    // LocalRedirect throws for a URI that is not local.
    return LocalRedirect(redirectUri);
  }
}
