using System;

namespace FmWeb.Blazor.Helpers
{
    public class ScheduleUtils
    {
        /// <summary>
        /// Returns the given weekday (0 = Sunday) on or before date, 0 to 6 days back; day is never
        /// positive.
        /// </summary>
        internal static DateTime GetWeekFirstDate(DateTime date, double firstDayOfWeek)
        {
            double day = (firstDayOfWeek - (int)date.DayOfWeek - 7) % 7;
            return date.AddDays(day);
        }

        internal static DateTime FirstDateOfMonth(DateTime date)
        {
            return new DateTime(date.Year, date.Month, 1);
        }

        internal static DateTime LastDateOfMonth(DateTime date)
        {
            DateTime firstDateInNextMonth = new DateTime(date.Year, date.Month, 1).AddMonths(1);
            return firstDateInNextMonth.AddDays(-1);
        }
    }
}
