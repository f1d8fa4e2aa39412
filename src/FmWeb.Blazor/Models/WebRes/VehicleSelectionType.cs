/*
 * Description attributes hold display texts; the values are 0 and 2, and no member has 1.
 */
using System.ComponentModel;

namespace FmWeb.Blazor.Models.WebRes
{
  public enum VehicleSelectionType
  {
    [Description("Fahrer sucht das Fahrzeug aus")]
    User = 0,

    [Description("Fuhrparkleiter vergibt das Fahrzeug")]
    WebResManager = 2

  }
}
