/*
 * Scheduler view options: interval, slot count and grouping option.
 */
namespace FmWeb.Blazor.Models.Dispo
{
    public class Settings
    {
        public int Interval { get; set; }

        public int Slots { get; set; }

        public string GroupingOption { get; set; }
    }
}
