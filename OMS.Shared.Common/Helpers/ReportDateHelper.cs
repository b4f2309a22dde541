/*
 * Date arithmetic for dashboard reports keyed by DashboardDateType: stepping one period forward or
 * back, finding the start of the period holding a date, building the previous range to compare
 * with, and splitting a report range into calendar-aligned periods. GetPreviuosDateFromTo builds
 * on GetDateWithMargin and AddPeriod. Each switch throws ArgumentOutOfRangeException for a type it
 * does not handle.
 */
using OMS.Shared.Common.Attributes;
using OMS.Shared.Common.Enums.Dashboard;
using System;
using System.Collections.Generic;

namespace OMS.Shared.Common.Helpers;

public class ReportDateHelper
{
    /// <summary>
    /// A positive range means that many days and overrides type; a zero or negative range steps one
    /// period of type, e.g. Quarter adds three months.
    /// </summary>
    public static DateTime AddPeriod(DateTime date, DashboardDateType type, int range)
    {
        if (range > 0)
        {
            return date.AddDays(range);
        }

        switch (type)
        {
            case DashboardDateType.Day:
                return date.AddDays(1);
            case DashboardDateType.Week:
                return date.AddDays(7);
            case DashboardDateType.Month:
                return date.AddMonths(1);
            case DashboardDateType.Quarter:
                return date.AddMonths(3);
            case DashboardDateType.Year:
                return date.AddYears(1);
            default:
                throw new ArgumentOutOfRangeException(nameof(type), type, null);
        }
    }

    /// <summary>
    /// Steps back one period. Year drops the time of day and steps back only when addYear is set;
    /// the other cases keep the time.
    /// </summary>
    public static DateTime GetDateWithMargin(DashboardDateType type, DateTime date, bool addYear = true)
    {
        switch (type)
        {
            case DashboardDateType.Day:
                return date.AddDays(-1);
            case DashboardDateType.Week:
                return date.AddDays(-7);
            case DashboardDateType.Month:
                return date.AddMonths(-1);
            case DashboardDateType.Quarter:
                return date.AddMonths(-3);
            case DashboardDateType.Year:
                var dateTime = new DateTime(date.Year, date.Month, date.Day);
                return addYear ? dateTime.AddYears(-1) : dateTime;
            default:
                throw new ArgumentOutOfRangeException(nameof(type), type, null);
        }
    }

    /// <summary>
    /// Gives midnight at the start of the period holding date, except Day, which gives midnight of
    /// the day before.
    /// </summary>
    public static DateTime GetDateFrom(DashboardDateType dateType, DateTime date)
    {
        switch (dateType)
        {
            case DashboardDateType.Day:
                return date.Date.AddDays(-1);

            case DashboardDateType.Week:
                // Days since the last Sunday, e.g. Wednesday gives 3, so a Week starts on Sunday.
                int givenDayOfWeek = (7 + (int)date.DayOfWeek -
                                      (int)DayOfWeek.Sunday) % 7;
                return date.AddDays(-givenDayOfWeek).Date;

            case DashboardDateType.Month:
                return new DateTime(date.Year, date.Month, 1);

            case DashboardDateType.Quarter:
                // Month 8 gives quarter 3, whose first month is 7.
                int quarter = (date.Month - 1) / 3 + 1;
                return new DateTime(date.Year, (quarter - 1) * 3 + 1, 1);

            case DashboardDateType.Year:
                return new DateTime(date.Year, 1, 1);

            default:
                throw new ArgumentOutOfRangeException();
        }
    }

    /// <summary>
    /// If nextDay has crossed into another month, currentDate is returned instead, so a forward
    /// step stays inside currentDate's month.
    /// </summary>
    public static DateTime CheckLastDayOfTheMonth(DateTime nextDay, DateTime currentDate)
    {
        if (nextDay.Month != currentDate.Month)
            return currentDate;

        return nextDay;

    }

    /// <summary>
    /// The previous range starts at currentDateFrom stepped back by MarginType; its end is returned
    /// through previousDateTo.
    /// </summary>
    public static DateTime GetPreviuosDateFromTo(DashboardDateRangeDependenceValueAttribute attribute, DateTime currentDateFrom, DateTime currentDateTo, int range, out DateTime previousDateTo)
    {
        var previousFromDate = GetDateWithMargin(attribute.MarginType, currentDateFrom, addYear: true);

        if (attribute.ToDate)
        {
            // When the month margin is used at the end of February, a fixed 28 or 29 days is
            // stepped back instead of AddMonths(-1).
            if (attribute.MarginType == DashboardDateType.Month && DateTimeHelper.EndOfTheFeb(currentDateTo))
            {
                previousDateTo = currentDateTo.AddDays(DateTimeHelper.IsLeapYear(currentDateTo) ? -29 : -28);
            }
            else
            {
                previousDateTo = GetDateWithMargin(attribute.MarginType, currentDateTo, addYear: true);
            }

            // The end keeps currentDateTo's time of day, also for Year, whose stepped date lost
            // it.
            previousDateTo = previousDateTo.Date;
            previousDateTo = previousDateTo.Add(currentDateTo.TimeOfDay);
        }
        else
        {
            // Without ToDate the end is one MainType period (or range days) after the previous
            // start, less a second, e.g. a Month from midnight on the first ends at 23:59:59 on
            // its last day.
            previousDateTo = AddPeriod(previousFromDate, attribute.MainType, range).AddSeconds(-1);
        }

        return previousFromDate;
    }

    public static List<(DateTime FromDate, DateTime ToDate)> GetPeriodDates(DashboardDateType splitDateRange, DateTime reportDateFrom, DateTime reportDateTo)
    {
        reportDateFrom = reportDateFrom.Date;
        // The range runs from midnight of the first day to the last millisecond of the last day.
        reportDateTo = reportDateTo.Date.AddDays(1).AddMilliseconds(-1);

        var periodEnds = new[] { 1, 4, 7, 10 };

        var start = reportDateFrom;
        var end = reportDateFrom.AddDays(1).AddMilliseconds(-1);

        var weekNumbers = new List<(DateTime FromDate, DateTime ToDate)>();

        // The first period ends at the next calendar boundary, so it may be partial: Quarter walks
        // day by day to the 1st of January, April, July or October, and Week walks to the end of
        // Saturday.
        switch (splitDateRange)
        {
            case DashboardDateType.Year:
                end = new DateTime(start.Year + 1, 1, 1).AddMilliseconds(-1);
                break;
            case DashboardDateType.Quarter:
                end = start;
                do
                {
                    end = end.AddDays(1);
                } while (end.Day != 1 || !periodEnds.Contains(end.Month));
                end = end.AddMilliseconds(-1);
                break;
            case DashboardDateType.Month:
                end = start;
                do
                {
                    end = end.AddDays(1);
                } while (end.Day != 1);
                end = end.AddMilliseconds(-1);
                break;
            case DashboardDateType.Week:
                while (end.DayOfWeek != DayOfWeek.Saturday)
                {
                    end = end.AddDays(1);
                }
                break;
            case DashboardDateType.Day:
                end = start.AddDays(1).AddMilliseconds(-1);
                break;
            default:
                throw new ArgumentOutOfRangeException(nameof(splitDateRange), splitDateRange, null);
        }

        do
        {
            // A period reaching past the range is cut at its end; the next start then lies past
            // the range and the loop stops.
            if (end > reportDateTo)
            {
                end = reportDateTo;
            }

            weekNumbers.Add((start, end));
            // The next period starts at the following midnight, and the switch gives it one full
            // unit.
            start = end.AddMilliseconds(1);
            
            end = end.AddDays(1).Date;

            switch (splitDateRange)
            {
                case DashboardDateType.Year:
                    end = start.AddYears(1).AddMilliseconds(-1);
                    break;
                case DashboardDateType.Quarter:
                    end = start.AddMonths(3).AddMilliseconds(-1);
                    break;
                case DashboardDateType.Month:
                    end = start.AddMonths(1).AddMilliseconds(-1);
                    break;
                case DashboardDateType.Week:
                    end = start.AddDays(7).AddMilliseconds(-1);
                    break;
                case DashboardDateType.Day:
                    end = start.AddDays(1).AddMilliseconds(-1);
                    break;
                default:
                    throw new ArgumentOutOfRangeException(nameof(splitDateRange), splitDateRange, null);
            }
        } while (end <= reportDateTo);

        // Adds the last partial period, e.g. a Month split from January 10 to March 20 yields
        // January 10 to 31, all of February, then March 1 to 20 here.
        if (start < reportDateTo)
        {
            weekNumbers.Add((start, reportDateTo));
        }

        return weekNumbers;
    }
}
