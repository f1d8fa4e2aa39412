/*
 * Expands a recurrence rule string with parts such as COUNT, UNTIL, INTERVAL, BYDAY, BYMONTHDAY
 * and BYMONTH into concrete dates, stepping a cursor forward from the start date for daily,
 * weekly, monthly or yearly rules. The rule is flattened into a key/value array that
 * RecurrenceHelper.FindKeyIndex reads into local strings, and FindWeeklyRule prepares the
 * ';'-split array that the weekly branch uses. A run length j comes from COUNT, a caller maximum
 * or the default of 43, and an UNTIL date or a window end can extend or replace it. When both
 * window bounds are given, dates outside them are dropped, and excluded days are removed last.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Globalization;
using System.Linq;

namespace FmWeb.Blazor.Helpers
{
    public class RecurrenceDateGenerator
    {
        /// <summary>
        /// To hold the maximum number of occurrence event count.
        /// </summary>
        private const int MAXOCCURENCE = 43;
        /// <summary>
        /// Gets the reccurence dates of the rule, limited to the maximum occurrence count.
        /// </summary>
        /// <param name="RRule">RRule string value</param>
        /// <param name="RecStartDate">Recurrence start date</param>
        /// <returns>Collection of Date time</returns>     
        public static IEnumerable<DateTime> GetRecurrenceDateTimeCollection(string RRule, DateTime RecStartDate)
        {

            // Passes no range, no exclusions and no maximum, so the rule's COUNT applies, or 43
            // occurrences when the rule has none.
            return GetRecurrenceDateCollection(RRule, RecStartDate, null, null, null, null);
        }

        /// <summary>
        /// Gets the collection of date from the recurrence pattern.
        /// </summary>
        /// <returns> collection of date. </returns>
        public static IEnumerable<DateTime> GetRecurrenceDateCollection(string rRule, DateTime recurrenceStartDate, string excludedDates, DateTime? specificStartDate = null, DateTime? specificEndDate = null, int? maximumCount = null)
        {
            // A window end given as a plain date would otherwise cut off occurrences later that
            // day. For example, 5 Mar 00:00 becomes 5 Mar 23:59:59, so the inclusive window checks
            // reach that second.
            if (specificEndDate != null)
                specificEndDate = new DateTime(specificEndDate.Value.Date.Year, specificEndDate.Value.Date.Month, specificEndDate.Value.Date.Day, 23, 59, 59);
            ObservableCollection<DateTime> recurrenceDates = new ObservableCollection<DateTime>();
            // Window mode needs both bounds. With only one given, no window filtering is done and
            // that bound is not used.
            bool isLoadOnDemand = specificStartDate != null && specificEndDate != null;
            var charsToSplit = new char[] { '=', ';', ',' };
            // Splitting on '=' as well puts keys and values side by side in one array, so
            // FREQ=DAILY;COUNT=5 gives FREQ, DAILY, COUNT, 5. A null rule throws here, before the
            // emptiness test below is reached.
            var ruleArr = rRule.Split(charsToSplit);
            // j is the target count. It counts loop passes for plain daily, monthly by day of
            // month and yearly rules, counted days for daily BYDAY and weekly rules, and collected
            // dates for monthly BYDAY rules. A value of 0 leaves the end date as the only bound.
            int j = 0;
            string countValue, countIndex, dailyValue, weeklyValue, monthlyValue, yearlyValue, setPositionIndex, byWeekNumber, interValIndex, interVal,
                untilIndex, until, dailyType, byDayIndex, byDay, byMonthDayIndex, byMonthDay, byMonthIndex, byMonth, weeklyByDay;
            int byDayPosition, byMonthDayPosition, weekIndex;
            RecurrenceHelper.FindKeyIndex(ruleArr, out countValue, out countIndex, out dailyValue, out weeklyValue, out monthlyValue, out yearlyValue, out setPositionIndex, out byWeekNumber,
                out interValIndex, out interVal, out untilIndex, out until, out dailyType, out byDayIndex, out byDay, out byMonthDayIndex, out byMonthDay, out byMonthIndex, out byMonth, out weeklyByDay, out byDayPosition, out byMonthDayPosition);
            // weekArray is handed to FindWeeklyRule and replaced through its out parameter, along
            // with weeklyByDay and weekIndex, based on the start date's weekday. Only the weekly
            // branch reads weekArray and weekIndex afterwards.
            string[] weekArray = rRule.Split(';');
            RecurrenceHelper.FindWeeklyRule(out weekArray, out weeklyByDay, out weekIndex, weekArray, recurrenceStartDate.DayOfWeek);
            // For an empty rule this block is skipped, so only the exclusion step runs and the
            // result is empty.
            if (ruleArr.Length != 0 && !string.IsNullOrEmpty(rRule))
            {
                // startDate is the cursor that each branch advances, while recurrenceStartDate
                // stays fixed. The monthly and yearly branches compare against recurrenceStartDate
                // to place or skip the first dates.
                DateTime startDate = recurrenceStartDate;
                // A caller maximum overrides COUNT, and 43 applies only when neither is given. For
                // example, COUNT=5 with maximumCount 10 gives j = 10. int.Parse throws on a
                // non-numeric COUNT.
                if (!string.IsNullOrEmpty(countValue))
                {
                    j = int.Parse(countValue);
                }
                if (maximumCount != null)
                {
                    j = maximumCount.Value;
                }
                if (string.IsNullOrEmpty(countValue) && maximumCount == null)
                {
                    j = MAXOCCURENCE;
                }
                DateTime? endDate = null;
                // UNTIL is detected by a substring test, and its value comes from the until string
                // that FindKeyIndex extracted.
                if (rRule.Contains("UNTIL"))
                {
                    // ParseExact throws unless the value has exactly the yyyyMMddTHHmmssZ shape.
                    // The next line keeps only the day and sets 23:59, so occurrences up to that
                    // minute on the UNTIL day pass the <= endDate tests.
                    endDate = DateTime.ParseExact(until, "yyyyMMddTHHmmssZ", CultureInfo.InvariantCulture);
                    endDate = new DateTime(endDate.Value.Year, endDate.Value.Month, endDate.Value.Day, 23, 59, 0);
                    // In window mode the earlier of UNTIL and the window end becomes the end date,
                    // so the loops stop at whichever comes first.
                    if (isLoadOnDemand)
                    {
                        endDate = endDate.Value >= specificEndDate.Value ? specificEndDate : endDate;
                    }
                    // Example: start 1 Mar 00:00 and UNTIL 10 Mar 23:59 give ceiling(9.99) = 10
                    // days. That is under 43, so the count is dropped and only the end date bounds
                    // the loops; the default count of 43 is dropped for any span.
                    var daysCount = (int)Math.Ceiling((endDate.Value - startDate).TotalDays);
                    if ((daysCount) < MAXOCCURENCE || string.IsNullOrEmpty(countValue) && maximumCount == null)
                    {
                        j = 0;
                    }
                }
                // A window with neither COUNT nor UNTIL uses the window end as the end date. Here
                // j is still 43 or the maximum, so the loops run until both that many steps are
                // done and the window end is passed.
                if (isLoadOnDemand && !rRule.Contains("COUNT") && endDate == null)
                {
                    endDate = specificEndDate;
                }
                // At most one frequency branch runs, tested in the order DAILY, WEEKLY, MONTHLY,
                // YEARLY, and a rule matching none gives no dates. Each loop continues while fewer
                // than j steps are done or, when an end date exists, while the cursor has not
                // passed it. Whichever bound reaches further therefore decides the length.
                if (dailyValue == "DAILY")
                {
                    // Any BYDAY in a daily rule means Monday to Friday here, because this branch
                    // reads neither the listed days nor INTERVAL.
                    if (rRule.Contains("BYDAY"))
                    {
                        // The count covers every weekday from the start, also those before a range.
                        int weekDays = 0;
                        // Example: a Friday start with COUNT=3 adds Friday, Monday and Tuesday,
                        // skips the weekend between them, and stops once weekDays reaches 3.
                        while (weekDays < j || (endDate != null && startDate <= endDate))
                        {
                            if (startDate.DayOfWeek != DayOfWeek.Sunday && startDate.DayOfWeek != DayOfWeek.Saturday)
                            {
                                weekDays++;
                                if (isLoadOnDemand)
                                {
                                    // Both window bounds are inclusive, here and in every branch
                                    // below.
                                    if (startDate >= specificStartDate.Value && startDate <= specificEndDate.Value)
                                    {
                                        recurrenceDates.Add(startDate);
                                    }
                                }
                                else
                                {
                                    recurrenceDates.Add(startDate);
                                }
                            }
                            // Dates past the range are not added, so the loop ends at the range's
                            // end.
                            if (isLoadOnDemand && startDate > specificEndDate.Value)
                                break;
                            startDate = startDate.AddDays(1);
                        }
                    }
                    else
                    {
                        // The daily step is INTERVAL days, found by a substring test. For example,
                        // INTERVAL=2 from the 1st with COUNT=3 gives the 1st, 3rd and 5th.
                        int interval = rRule.Contains("INTERVAL") ? int.Parse(interVal) : 1;
                        for (int i = 0; i < j || (endDate != null && startDate <= endDate); i++)
                        {
                            // Window mode still walks from the rule start, so steps before the
                            // window use up j without adding dates.
                            if (isLoadOnDemand)
                            {
                                if (startDate >= specificStartDate.Value && startDate <= specificEndDate.Value)
                                {
                                    recurrenceDates.Add(startDate);
                                }
                            }
                            else
                            {
                                recurrenceDates.Add(startDate);
                            }
                            startDate = startDate.AddDays(interval);
                        }
                    }
                }
                else if (weeklyValue == "WEEKLY")
                {
                    int weekCount = 0;
                    // INTERVAL counts only when the flattened rule has more than four parts and
                    // interValIndex reads INTERVAL. Otherwise the step is one week.
                    int intervalVal = ruleArr.Length > 4 && interValIndex == "INTERVAL" ? int.Parse(interVal) : 1;
                    // When weekArray[weekIndex] has six characters or fewer, the count no longer
                    // keeps the loop going and only an end date can.
                    bool hasWeekDays = weekArray[weekIndex].Length > 6;
                    while ((weekCount < j && hasWeekDays) || (endDate != null && startDate <= endDate))
                    {
                        // This branch adds no dates itself. For each day it passes the collection
                        // to SetWeeklyRecurrenceDate together with weekArray and weekIndex.
                        if (isLoadOnDemand)
                        {
                            if (startDate >= specificStartDate.Value && startDate <= specificEndDate.Value)
                            {
                                RecurrenceHelper.SetWeeklyRecurrenceDate(startDate, weekArray, weekIndex, recurrenceDates);
                            }
                            // In window mode the loop ends once the day passes the window end,
                            // even if fewer than j matching days were counted.
                            if (startDate > specificEndDate.Value)
                                break;
                        }
                        else
                        {
                            RecurrenceHelper.SetWeeklyRecurrenceDate(startDate, weekArray, weekIndex, recurrenceDates);
                        }
                        // weekCount counts matching days whether or not they fell inside the
                        // window, so j is measured from the rule start.
                        if (RecurrenceHelper.IsRecurrenceDate(startDate, weekArray, weekIndex))
                        {
                            weekCount++;
                        }
                        // Weeks run Sunday to Saturday. Days advance one at a time, and after a
                        // Saturday the jump is (interval - 1) weeks plus one day, which lands on
                        // the Sunday that starts the next active week. For example, INTERVAL=2
                        // turns a Saturday into the Sunday 8 days later, skipping one whole week.
                        startDate = startDate.DayOfWeek == DayOfWeek.Saturday ? startDate.AddDays((intervalVal - 1) * 7 + 1) : startDate.AddDays(1);
                    }
                }
                else if (monthlyValue == "MONTHLY")
                {
                    // Uses the same INTERVAL test as the weekly branch, but here the step is that
                    // many months.
                    int intervalVal = ruleArr.Length > 4 && interValIndex == "INTERVAL" ? int.Parse(interVal) : 1;
                    if (byMonthDayIndex == "BYMONTHDAY")
                    {
                        // int.Parse throws on a non-numeric BYMONTHDAY.
                        int monthDayVal = int.Parse(byMonthDay);
                        // Values of 31 and above take the month-end branch, so 31 always lands on
                        // the last day of each month.
                        if (monthDayVal < 31)
                        {
                            int startDateDay = int.Parse(recurrenceStartDate.Day.ToString());
                            // A start month that lacks the day (February) starts on its last day.
                            DateTime dateValue = new DateTime(startDate.Year, startDate.Month, Math.Min(monthDayVal, DateTime.DaysInMonth(startDate.Year, startDate.Month)), startDate.Hour, startDate.Minute, startDate.Second);
                            // A requested day earlier than the start's day moves the first date to
                            // the next month. For example, a start on the 20th with BYMONTHDAY=15
                            // first gives the 15th of the following month. The start's own day is
                            // compared, not the clamped one.
                            startDate = (monthDayVal < startDateDay) ? dateValue.AddMonths(1) : dateValue;
                            for (int i = 0; i < j || (endDate != null && startDate <= endDate); i++)
                            {
                                // Only February can be shorter than a day under 31, so only
                                // February is clamped, e.g. 29 becomes 28 Feb in a non-leap year.
                                if (startDate.Month == 2 && monthDayVal > 28)
                                {
                                    startDate = new DateTime(startDate.Year, startDate.Month, DateTime.DaysInMonth(startDate.Year, 2), startDate.Hour, startDate.Minute, startDate.Second);
                                    if (isLoadOnDemand)
                                    {
                                        if (startDate >= specificStartDate.Value && startDate <= specificEndDate.Value)
                                        {
                                            recurrenceDates.Add(startDate);
                                        }
                                        if (startDate > specificEndDate.Value)
                                            break;
                                    }
                                    else
                                    {
                                        recurrenceDates.Add(startDate);
                                    }
                                    startDate = startDate.AddMonths(intervalVal);
                                    // Restores the requested day after the clamp, so the month
                                    // after February gets 29 again rather than 28 (a yearly step
                                    // onto February keeps its last day).
                                    startDate = new DateTime(startDate.Year, startDate.Month, Math.Min(monthDayVal, DateTime.DaysInMonth(startDate.Year, startDate.Month)), startDate.Hour, startDate.Minute, startDate.Second);
                                }
                                else
                                {
                                    if (isLoadOnDemand)
                                    {
                                        if (startDate >= specificStartDate.Value && startDate <= specificEndDate.Value)
                                        {
                                            recurrenceDates.Add(startDate);
                                        }
                                        if (startDate > specificEndDate.Value)
                                            break;
                                    }
                                    else
                                    {
                                        recurrenceDates.Add(startDate);
                                    }
                                    // Stepping onto February from a day above 28 lets AddMonths
                                    // clamp it. The next pass then takes the February branch,
                                    // which restores the day afterwards.
                                    startDate = startDate.AddMonths(intervalVal);
                                }
                            }
                        }
                        else
                        {
                            // The month-end series starts on the last day of the start month at
                            // the start's time, which is never before the start day.
                            startDate = new DateTime(startDate.Year, startDate.Month, DateTime.DaysInMonth(startDate.Year, startDate.Month), startDate.Hour, startDate.Minute, startDate.Second);
                            for (int i = 0; i < j || (endDate != null && startDate <= endDate); i++)
                            {
                                if (isLoadOnDemand)
                                {
                                    if (startDate >= specificStartDate.Value && startDate <= specificEndDate.Value)
                                    {
                                        recurrenceDates.Add(startDate);
                                    }
                                    if (startDate > specificEndDate.Value)
                                        break;
                                }
                                else
                                {
                                    recurrenceDates.Add(startDate);
                                }
                                startDate = startDate.AddMonths(intervalVal);
                                // Recomputing the last day after each step keeps the series on
                                // month ends, for example 31 Jan, then 28 or 29 Feb, then 31 Mar.
                                // AddMonths alone would stay on the 28th after February.
                                startDate = new DateTime(startDate.Year, startDate.Month, DateTime.DaysInMonth(startDate.Year, startDate.Month), startDate.Hour, startDate.Minute, startDate.Second);
                            }
                        }
                    }
                    else if (byDayIndex == "BYDAY")
                    {
                        // The loop tests recurrenceDates.Count against j. Separately, i counts
                        // every occurrence on or after the rule start, in or out of the window,
                        // and the window check below uses i.
                        int i = 0;
                        while (recurrenceDates.Count < j || (endDate != null && startDate <= endDate))
                        {
                            //Get first month date
                            DateTime firstDate = new DateTime(startDate.Year, startDate.Month, 1, startDate.Hour, startDate.Minute, startDate.Second);
                            //Go back to Sunday date which occured last time to 'firstDate'
                            DateTime weekMonthStart = firstDate.AddDays(-(int)firstDate.DayOfWeek);
                            //Get the 'FirstDate's DayOfWeek value
                            int firstDateValue = (int)firstDate.DayOfWeek;
                            // WeekDay is added to a Sunday and compared with DayOfWeek values, so
                            // it is read as 0 for Sunday through 6 for Saturday.
                            int WeekDay = RecurrenceHelper.GetWeekDay(byDay);
                            int weekCount;

                            // If the month's 1st falls on or before the wanted weekday, the first
                            // such weekday lies in the Sunday-based week containing the 1st, so
                            // the nth one is n - 1 weeks on; otherwise it is n weeks on. Example:
                            // week 2 on Tuesday (2) in a month starting on Thursday (4) gives
                            // weekCount 2. weekMonthStart is the 1st minus 4 days, and adding 14
                            // and then 2 days gives the 13th, the second Tuesday.
                            if (firstDateValue <= WeekDay) { weekCount = int.Parse(byWeekNumber) - 1; }
                            else { weekCount = int.Parse(byWeekNumber); }
                            //Get the starting date from 'weekMonthStart' date
                            if (int.Parse(byWeekNumber) == -1)
                            {
                                // Week number -1 takes the month's last date and steps back 0 to 6
                                // days to the wanted weekday, which is the last such weekday of
                                // the month.
                                DateTime lastDate = ScheduleUtils.LastDateOfMonth(firstDate);
                                startDate = ScheduleUtils.GetWeekFirstDate(lastDate, WeekDay);
                            }
                            else
                            {
                                startDate = weekMonthStart.AddDays(weekCount * 7);
                                startDate = startDate.AddDays(WeekDay);
                            }

                            // The loop checks the month's 1st; a weekday after UNTIL ends the series
                            // once the count is reached.
                            if (endDate != null && startDate > endDate && i >= j)
                                break;
                            // A date before the rule start is skipped without counting. The next
                            // pass rebuilds from the 1st of startDate's month, so only the month
                            // reached by this AddMonths matters.
                            if (startDate.CompareTo(recurrenceStartDate) < 0)
                            {
                                startDate = startDate.AddMonths(1);
                            }
                            else
                            {
                                if (isLoadOnDemand)
                                {
                                    // With UNTIL in the rule, any in-window date is kept.
                                    // Otherwise only the first j occurrences counted from the rule
                                    // start are kept.
                                    if ((startDate >= specificStartDate.Value && startDate <= specificEndDate.Value && i < j) || (startDate >= specificStartDate.Value && startDate <= specificEndDate.Value && rRule.Contains("UNTIL")))
                                    {
                                        recurrenceDates.Add(startDate);
                                    }
                                    if (startDate > specificEndDate.Value)
                                        break;
                                }
                                else
                                {
                                    recurrenceDates.Add(startDate);
                                }
                                //Get the starting date from 'firstMonthDay' date
                                if (int.Parse(byWeekNumber) == -1)
                                {
                                    // Both paths move to the 1st of the month and then add the
                                    // interval, so the next pass finds the nth weekday afresh in
                                    // the new month.
                                    startDate = new DateTime(startDate.Year, startDate.Month, 1, startDate.Hour, startDate.Minute, startDate.Second).AddMonths(intervalVal);
                                }
                                else
                                {
                                    startDate = startDate.AddDays(-(startDate.Day - 1)).AddMonths(intervalVal);
                                }
                                i++;
                            }
                        }
                    }
                }

                else if (yearlyValue == "YEARLY")
                {
                    // Here INTERVAL is a number of years, under the same more-than-four-parts
                    // test.
                    int intervalVal = ruleArr.Length > 4 && interValIndex == "INTERVAL" ? int.Parse(interVal) : 1;
                    if (byMonthDayIndex == "BYMONTHDAY")
                    {
                        // Dates come only from a BYMONTH of 1 to 12 whose month, in the start
                        // year, has the BYMONTHDAY; otherwise the branch adds nothing. For
                        // example, day 29 with month 2 in a non-leap start year gives no dates.
                        int monthVal = int.Parse(byMonth);
                        int monthDayValue = int.Parse(byMonthDay);
                        if (monthVal > 0 && monthVal <= 12)
                        {
                            var dayCount = DateTime.DaysInMonth(startDate.Year, monthVal);
                            if (dayCount >= monthDayValue)
                            {
                                DateTime StartDate = new DateTime(startDate.Year, monthVal, monthDayValue, startDate.Hour, startDate.Minute, startDate.Second);
                                // When this year's date is already past, next year's is added at
                                // once and the loop starts from it. The loop's first pass then
                                // finds it present and adds nothing, so the total still equals j.
                                if (StartDate < startDate)
                                {
                                    startDate = StartDate;
                                    startDate = startDate.AddYears(1);
                                    if (isLoadOnDemand)
                                    {
                                        if (startDate >= specificStartDate.Value && startDate <= specificEndDate.Value)
                                        {
                                            recurrenceDates.Add(startDate);
                                        }
                                    }
                                    else
                                    {
                                        recurrenceDates.Add(startDate);
                                    }
                                }
                                else
                                    startDate = StartDate;
                                for (int i = 0; i < j || (endDate != null && startDate <= endDate); i++)
                                {
                                    if (!recurrenceDates.Contains(startDate))
                                    {
                                        if (isLoadOnDemand)
                                        {
                                            if (startDate >= specificStartDate.Value && startDate <= specificEndDate.Value)
                                            {
                                                recurrenceDates.Add(startDate);
                                            }
                                            if (startDate > specificEndDate.Value)
                                                break;
                                        }
                                        else
                                        {
                                            recurrenceDates.Add(startDate);
                                        }
                                    }
                                    startDate = startDate.AddYears(intervalVal);
                                }
                            }
                        }
                    }
                    else if (byDayIndex == "BYDAY")
                    {
                        int monthVal = int.Parse(byMonth);
                        // The nth weekday of BYMONTH in the start year is found as in the monthly
                        // BYDAY branch, counting from the Sunday on or before the 1st.
                        DateTime firstDate = new DateTime(startDate.Year, monthVal, 1, startDate.Hour, startDate.Minute, startDate.Second);
                        //Go back to Sunday date which occured last time to 'firstDate'
                        DateTime weekMonthStart = firstDate.AddDays(-(int)firstDate.DayOfWeek);
                        //Get the 'FirstDate's DayOfWeek value
                        int firstDateValue = (int)firstDate.DayOfWeek;
                        int WeekDay = RecurrenceHelper.GetWeekDay(byDay);
                        int weekCount;

                        if (firstDateValue <= WeekDay) { weekCount = int.Parse(byWeekNumber) - 1; }
                        else { weekCount = int.Parse(byWeekNumber); }
                        //Get the starting date from 'weekMonthStart' date
                        if (int.Parse(byWeekNumber) == -1)
                        {
                            DateTime lastDate = ScheduleUtils.LastDateOfMonth(firstDate);
                            firstDate = ScheduleUtils.GetWeekFirstDate(lastDate, WeekDay);
                        }
                        else
                        {
                            firstDate = weekMonthStart.AddDays(weekCount * 7);
                            firstDate = firstDate.AddDays(WeekDay);
                        }
                        // A first date before the rule start moves the series to the next year;
                        // this is judged by day, and within the start's own month also by time.
                        // That year's date is computed the same way and added at once.
                        if ((firstDate.Month != startDate.Month && firstDate.Date < startDate.Date) || (firstDate.Month == startDate.Month && (firstDate.Date < startDate.Date || firstDate.CompareTo(recurrenceStartDate) < 0)))
                        {
                            startDate = startDate.AddYears(1);
                            firstDate = new DateTime(startDate.Year, monthVal, 1, startDate.Hour, startDate.Minute, startDate.Second);
                            weekMonthStart = firstDate.AddDays(-(int)firstDate.DayOfWeek);
                            firstDateValue = (int)firstDate.DayOfWeek;
                            WeekDay = RecurrenceHelper.GetWeekDay(byDay);
                            if (firstDateValue <= WeekDay) { weekCount = int.Parse(byWeekNumber) - 1; }
                            else { weekCount = int.Parse(byWeekNumber); }
                            if (int.Parse(byWeekNumber) == -1)
                            {
                                DateTime lastDate = ScheduleUtils.LastDateOfMonth(firstDate);
                                firstDate = ScheduleUtils.GetWeekFirstDate(lastDate, WeekDay);
                            }
                            else
                            {
                                firstDate = weekMonthStart.AddDays(weekCount * 7);
                                firstDate = firstDate.AddDays(WeekDay);
                            }
                            startDate = firstDate;
                            if (!recurrenceDates.Contains(startDate))
                            {
                                if (isLoadOnDemand)
                                {
                                    if (startDate >= specificStartDate.Value && startDate <= specificEndDate.Value)
                                    {
                                        recurrenceDates.Add(startDate);
                                    }
                                }
                                else
                                {
                                    recurrenceDates.Add(startDate);
                                }
                            }
                        }
                        else
                        {
                            startDate = firstDate;
                        }
                        // If the first date was already added above, the first pass finds it
                        // present and only steps on; otherwise the first pass adds it.
                        for (int i = 0; i < j || (endDate != null && startDate <= endDate); i++)
                        {
                            if (!recurrenceDates.Contains(startDate))
                            {
                                if (isLoadOnDemand)
                                {
                                    if (startDate >= specificStartDate.Value && startDate <= specificEndDate.Value)
                                    {
                                        recurrenceDates.Add(startDate);
                                    }
                                    if (startDate > specificEndDate.Value)
                                        break;
                                }
                                else
                                {
                                    recurrenceDates.Add(startDate);
                                }
                            }
                            startDate = startDate.AddYears(intervalVal);
                            // After each yearly step the date is rebuilt from the 1st of BYMONTH,
                            // because the nth weekday falls on a different day number each year.
                            firstDate = new DateTime(startDate.Year, monthVal, 1, startDate.Hour, startDate.Minute, startDate.Second);
                            weekMonthStart = firstDate.AddDays(-(int)firstDate.DayOfWeek);
                            firstDateValue = (int)firstDate.DayOfWeek;
                            WeekDay = RecurrenceHelper.GetWeekDay(byDay);
                            if (firstDateValue <= WeekDay) { weekCount = int.Parse(byWeekNumber) - 1; }
                            else { weekCount = int.Parse(byWeekNumber); }
                            if (int.Parse(byWeekNumber) == -1)
                            {
                                DateTime lastDate = ScheduleUtils.LastDateOfMonth(firstDate);
                                firstDate = ScheduleUtils.GetWeekFirstDate(lastDate, WeekDay);
                            }
                            else
                            {
                                firstDate = weekMonthStart.AddDays(weekCount * 7);
                                firstDate = firstDate.AddDays(WeekDay);
                            }
                            // A rebuilt date that lies in an earlier month and before the cursor
                            // is pushed a further year and added here. Any other rebuilt date
                            // becomes the cursor for the next pass.
                            if (firstDate.Month != startDate.Month && firstDate.Date < startDate.Date)
                            {
                                startDate = firstDate;
                                startDate = startDate.AddYears(1);
                                if (!recurrenceDates.Contains(startDate))
                                {
                                    if (isLoadOnDemand)
                                    {
                                        if (startDate >= specificStartDate.Value && startDate <= specificEndDate.Value)
                                        {
                                            recurrenceDates.Add(startDate);
                                        }
                                        if (startDate > specificEndDate.Value)
                                            break;
                                    }
                                    else
                                    {
                                        recurrenceDates.Add(startDate);
                                    }
                                }
                            }
                            else
                            {
                                startDate = firstDate;
                            }
                        }
                    }
                }
            }
            // Each comma-separated exclusion must match yyyyMMddTHHmmssZ or ParseExact throws.
            // Matching is by calendar day only, so an exclusion removes every occurrence on that
            // day whatever its time. The collection is rebuilt once per exclusion.
            if (!string.IsNullOrEmpty(excludedDates))
            {
                string[] excludedDatesArray = excludedDates.Split(',');
                foreach (var date in excludedDatesArray)
                {
                    recurrenceDates = new ObservableCollection<DateTime>(recurrenceDates.ToList().FindAll(exDate => exDate.Date != DateTime.ParseExact(date, "yyyyMMddTHHmmssZ", CultureInfo.InvariantCulture).Date));
                }
            }
            return recurrenceDates;
        }
    }
}
