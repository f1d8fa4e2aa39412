/*
 * Description attributes hold display texts; HistoryBasedData is 0 and FutureCalculation is 1.
 */
using System.ComponentModel;

namespace FmWeb.Blazor.Models.WebRes
{
  public enum LeasingRateUtilisationType
  {
    [Description("Historische Daten")]
    HistoryBasedData = 0,

    [Description("Hochrechnung")]
    FutureCalculation
  }
}
