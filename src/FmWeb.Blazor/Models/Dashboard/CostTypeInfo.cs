/*
 * Total amount booked for one cost type on the dashboard.
 */
namespace FmWeb.Blazor.Models.Dashboard
{
    public class CostTypeInfo
    {
        public string CostType { get; set; }

        public decimal Amount { get; set; }
    }
}
