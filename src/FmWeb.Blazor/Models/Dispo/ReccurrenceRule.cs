/*
 * Wraps a recurrence rule as a single text value for scheduling.
 */
namespace FmWeb.Blazor.Models.Dispo
{
    public class ReccurrenceRule
    {
        public string Rule { get; set; }
    }
}
