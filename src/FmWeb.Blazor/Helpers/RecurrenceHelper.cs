using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;

namespace FmWeb.Blazor.Helpers
{
    /// <summary>
    /// Reads the parts of an RRule (e.g. "FREQ=WEEKLY;BYDAY=MO,WE;INTERVAL=1;COUNT=5") for
    /// RecurrenceDateGenerator and tells which week days a weekly rule falls on.
    /// </summary>
    public static class RecurrenceHelper
    {
        private static readonly string[] Keys = { "FREQ", "COUNT", "INTERVAL", "UNTIL", "BYDAY", "BYMONTHDAY", "BYMONTH", "BYSETPOS", "WKST", "EXDATE" };

        private static readonly string[] WeekDays = { "SU", "MO", "TU", "WE", "TH", "FR", "SA" };

        /// <summary>
        /// Finds the keys and their values in the rule split on '=', ';' and ','. A key's
        /// "...Index" output is the key itself when the rule has it; BYDAY may list several days, and
        /// a position for BYDAY comes from BYSETPOS or a prefix such as "2MO" or "-1FR".
        /// </summary>
        public static void FindKeyIndex(string[] ruleArr, out string countValue, out string countIndex, out string dailyValue, out string weeklyValue,
            out string monthlyValue, out string yearlyValue, out string setPositionIndex, out string byWeekNumber, out string interValIndex, out string interVal,
            out string untilIndex, out string until, out string dailyType, out string byDayIndex, out string byDay, out string byMonthDayIndex,
            out string byMonthDay, out string byMonthIndex, out string byMonth, out string weeklyByDay, out int byDayPosition, out int byMonthDayPosition)
        {
            countValue = countIndex = dailyValue = weeklyValue = monthlyValue = yearlyValue = setPositionIndex = byWeekNumber = null;
            interValIndex = interVal = untilIndex = until = dailyType = byDayIndex = byDay = byMonthDayIndex = byMonthDay = byMonthIndex = byMonth = weeklyByDay = null;
            byDayPosition = byMonthDayPosition = -1;
            for (var i = 0; i < ruleArr.Length; i++)
            {
                var value = i + 1 < ruleArr.Length ? ruleArr[i + 1] : null;
                switch (ruleArr[i])
                {
                    case "FREQ":
                        dailyValue = value == "DAILY" ? value : dailyValue;
                        weeklyValue = value == "WEEKLY" ? value : weeklyValue;
                        monthlyValue = value == "MONTHLY" ? value : monthlyValue;
                        yearlyValue = value == "YEARLY" ? value : yearlyValue;
                        break;
                    case "COUNT":
                        countIndex = ruleArr[i];
                        countValue = value;
                        break;
                    case "INTERVAL":
                        interValIndex = ruleArr[i];
                        interVal = value;
                        break;
                    case "UNTIL":
                        untilIndex = ruleArr[i];
                        until = value;
                        break;
                    case "BYSETPOS":
                        setPositionIndex = ruleArr[i];
                        byWeekNumber = value;
                        break;
                    case "BYMONTHDAY":
                        byMonthDayIndex = ruleArr[i];
                        byMonthDay = value;
                        byMonthDayPosition = i;
                        break;
                    case "BYMONTH":
                        byMonthIndex = ruleArr[i];
                        byMonth = value;
                        break;
                    case "BYDAY":
                        byDayIndex = ruleArr[i];
                        byDayPosition = i;
                        var days = ruleArr.Skip(i + 1).TakeWhile(x => !Keys.Contains(x) && x.Length > 0).ToList();
                        weeklyByDay = string.Join(",", days);
                        var first = days.FirstOrDefault() ?? "";
                        byDay = first.Length > 2 ? first[^2..] : first;
                        if (first.Length > 2)
                        {
                            byWeekNumber ??= first[..^2];
                        }
                        break;
                }
            }
            if (dailyValue != null && byDayIndex != null)
            {
                dailyType = "WEEKDAYS";
            }
        }

        /// <summary>
        /// Finds the "BYDAY=..." part of the rule split on ';'. A weekly rule without BYDAY
        /// recurs on the weekday of its start, so that part is added.
        /// </summary>
        public static void FindWeeklyRule(out string[] weekArray, out string weeklyByDay, out int weekIndex, string[] ruleParts, DayOfWeek startDay)
        {
            weekArray = ruleParts;
            weekIndex = Array.FindIndex(weekArray, x => x.StartsWith("BYDAY="));
            if (weekIndex < 0)
            {
                weekArray = ruleParts.Append("BYDAY=" + WeekDays[(int)startDay]).ToArray();
                weekIndex = weekArray.Length - 1;
            }
            weeklyByDay = weekArray[weekIndex].Substring("BYDAY=".Length);
        }

        /// <summary>Adds the date when the weekly rule falls on its weekday.</summary>
        public static void SetWeeklyRecurrenceDate(DateTime date, string[] weekArray, int weekIndex, ObservableCollection<DateTime> recurrenceDates)
        {
            if (IsRecurrenceDate(date, weekArray, weekIndex))
            {
                recurrenceDates.Add(date);
            }
        }

        public static bool IsRecurrenceDate(DateTime date, string[] weekArray, int weekIndex) =>
            weekArray[weekIndex].Substring("BYDAY=".Length).Split(',').Contains(WeekDays[(int)date.DayOfWeek]);

        /// <summary>The day's offset from Sunday: "SU" 0, "MO" 1 ... "SA" 6.</summary>
        public static int GetWeekDay(string byDay) => Array.IndexOf(WeekDays, byDay);
    }
}
