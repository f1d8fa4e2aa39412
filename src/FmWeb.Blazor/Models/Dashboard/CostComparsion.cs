/*
 * One month's costs, compared between the former and current year.
 */
namespace FmWeb.Blazor.Models.Dashboard
{
    public class CostComparsion
    {
        public string Month { get; set; }

        public decimal FormerYear { get; set; }

        public decimal CurrentYear { get; set; }
    }
}
