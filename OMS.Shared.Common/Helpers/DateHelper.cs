using System;
using OMS.Shared.Common.Enums.Dashboard;

namespace OMS.Shared.Common.Helpers;

/// <summary>
/// Start dates of the dashboard's preset periods, counted from a business date, through
/// <see cref="ReportDateHelper.GetDateFrom"/> (a week starts on Sunday, a quarter in January,
/// April, July or October).
/// </summary>
public static class DateHelper
{
    /// <summary>
    /// Today's business date: the local date without its time. It is nullable like the business
    /// dates it stands in for (DashboardBlockParamsModel.BusinessDate).
    /// </summary>
    public static DateTime? BusinessDateFromDateTimeToday() => DateTime.Today;

    public static DateTime GetMonthToDateStartDate(DateTime businessDate) => GetCurrentMonthStartDate(businessDate);

    public static DateTime GetCurrentMonthStartDate(DateTime businessDate) => ReportDateHelper.GetDateFrom(DashboardDateType.Month, businessDate);

    public static DateTime GetPreviousMonthStartDate(DateTime businessDate) => GetCurrentMonthStartDate(businessDate).AddMonths(-1);

    public static DateTime GetQuarterStartDate(DateTime businessDate) => ReportDateHelper.GetDateFrom(DashboardDateType.Quarter, businessDate);

    public static DateTime GetPreviousQuarterStartDate(DateTime businessDate) => GetQuarterStartDate(businessDate).AddMonths(-3);

    public static DateTime GetYearToDateStartDate(DateTime businessDate) => GetCurrentYearStartDate(businessDate);

    public static DateTime GetCurrentYearStartDate(DateTime businessDate) => ReportDateHelper.GetDateFrom(DashboardDateType.Year, businessDate);

    public static DateTime GetCurrentWeekStartDate(DateTime businessDate) => ReportDateHelper.GetDateFrom(DashboardDateType.Week, businessDate);
}
