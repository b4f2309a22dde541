using System;

namespace OMS.Shared.Common.Helpers;

/// <summary>
/// Start dates of the dashboard's preset periods, counted from a business date. A week starts on
/// Sunday and a quarter in January, April, July or October, as in <see cref="ReportDateHelper"/>.
/// </summary>
public static class DateHelper
{
    /// <summary>
    /// Today's business date: the local date without its time. It is nullable like the business
    /// dates it stands in for (DashboardBlockParamsModel.BusinessDate).
    /// </summary>
    public static DateTime? BusinessDateFromDateTimeToday() => DateTime.Today;

    public static DateTime GetMonthToDateStartDate(DateTime businessDate) => GetCurrentMonthStartDate(businessDate);

    public static DateTime GetCurrentMonthStartDate(DateTime businessDate) => new DateTime(businessDate.Year, businessDate.Month, 1);

    public static DateTime GetPreviousMonthStartDate(DateTime businessDate) => GetCurrentMonthStartDate(businessDate).AddMonths(-1);

    /// <summary>
    /// For example, 15 August gives 1 July.
    /// </summary>
    public static DateTime GetQuarterStartDate(DateTime businessDate) => new DateTime(businessDate.Year, (businessDate.Month - 1) / 3 * 3 + 1, 1);

    public static DateTime GetPreviousQuarterStartDate(DateTime businessDate) => GetQuarterStartDate(businessDate).AddMonths(-3);

    public static DateTime GetYearToDateStartDate(DateTime businessDate) => GetCurrentYearStartDate(businessDate);

    public static DateTime GetCurrentYearStartDate(DateTime businessDate) => new DateTime(businessDate.Year, 1, 1);

    /// <summary>
    /// The Sunday on or before the date. For example, a Wednesday gives the Sunday three days
    /// before.
    /// </summary>
    public static DateTime GetCurrentWeekStartDate(DateTime businessDate) => businessDate.Date.AddDays(-(int)businessDate.DayOfWeek);
}
