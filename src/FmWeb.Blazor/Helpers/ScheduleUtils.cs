using System;
using System.Globalization;

namespace FmWeb.Blazor.Helpers
{
    public class ScheduleUtils
    {
        /// <summary>
        /// Returns the given weekday (0 = Sunday) on or before date, 0 to 6 days back. The FirstDay
        /// term is zero, so day is never positive.
        /// </summary>
        internal static DateTime GetWeekFirstDate(DateTime date, double firstDayOfWeek)
        {
            double day = (firstDayOfWeek - (int)date.DayOfWeek + ((int)CalendarWeekRule.FirstDay - 7)) % 7;
            DateTime weekStartDate = date.AddDays(day);
            return weekStartDate;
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
