/*
 * Lists the period comparisons a dashboard can offer, each pairing a display label with a
 * DashboardDateRangeDependenceValue triple. The enum draws only Day, Week, Month, Quarter and Year
 * from DashboardDateType, and its numbers run 0 to 42 without gaps. Members 0 to 18 spell out
 * their comparison in the name. Later members reuse the same triples under other labels, so code
 * that reads only the attribute cannot tell, for example, YearToDate from ThisYear.
 */
using OMS.Shared.Common.Attributes;
using System.ComponentModel;

namespace OMS.Shared.Common.Enums.Dashboard;

/// <summary>
/// Each value has a pair (current period, comparison period) plus an optional to-date flag. For
/// example, ThisWeekLastMonthThisWeekToDate is (Week, Month, true): the current week is compared
/// with the same week a month earlier, cut at the same point in time.
/// </summary>
public enum DashboardDateRangeType
{
    /// <summary>
    /// Day against Day without the flag compares the whole of today with the whole of yesterday, as
    /// the label says.
    /// </summary>
    [Description("Today VS Yesterday")]
    [DashboardDateRangeDependenceValue(DashboardDateType.Day, DashboardDateType.Day)]
    TodayYesterday = 0,

    /// <summary>
    /// A Month second value moves the comparison back one month, so on the 15th today is set
    /// against the 15th of the previous month.
    /// </summary>
    [Description("Today VS Last Month Today")]
    [DashboardDateRangeDependenceValue(DashboardDateType.Day, DashboardDateType.Month)]
    TodayLastMonthToday = 1,

    /// <summary>
    /// This has the same shape with Year: today against the same date a year earlier.
    /// </summary>
    [Description("Today VS Last Year Today")]
    [DashboardDateRangeDependenceValue(DashboardDateType.Day, DashboardDateType.Year)]
    TodayLastYearToday = 2,

    /// <summary>
    /// With the flag set, the earlier period is cut at the same elapsed point as the current one.
    /// On a Wednesday, that means last week's Monday to Wednesday.
    /// </summary>
    [Description("This Week VS Last Week To Date")]
    [DashboardDateRangeDependenceValue(DashboardDateType.Week, DashboardDateType.Week, true)]
    ThisWeekLastWeekToDate = 3,

    /// <summary>
    /// Without the flag, the whole earlier period is used.
    /// </summary>
    [Description("This Week VS Last Week")]
    [DashboardDateRangeDependenceValue(DashboardDateType.Week, DashboardDateType.Week)]
    ThisWeekLastWeek = 4,

    [Description("This Week VS Last Month This Week To Date")]
    [DashboardDateRangeDependenceValue(DashboardDateType.Week, DashboardDateType.Month, true)]
    ThisWeekLastMonthThisWeekToDate = 5,

    [Description("This Week VS Last Month This Week")]
    [DashboardDateRangeDependenceValue(DashboardDateType.Week, DashboardDateType.Month)]
    ThisWeekLastMonthThisWeek = 6,

    [Description("This Week VS Last Year This Week To Date")]
    [DashboardDateRangeDependenceValue(DashboardDateType.Week, DashboardDateType.Year, true)]
    ThisWeekLastYearThisWeekToDate = 7,

    [Description("This Week VS Last Year This Week")]
    [DashboardDateRangeDependenceValue(DashboardDateType.Week, DashboardDateType.Year)]
    ThisWeekLastYearThisWeek = 8,

    /// <summary>
    /// Month against Month with the flag means that on the 10th, the 1st to 10th of this month is
    /// compared with the 1st to 10th of last month.
    /// </summary>
    [Description("This Month VS Last Month To Date")]
    [DashboardDateRangeDependenceValue(DashboardDateType.Month, DashboardDateType.Month, true)]
    ThisMonthLastMonthToDate = 9,

    [Description("This Month VS Last Month")]
    [DashboardDateRangeDependenceValue(DashboardDateType.Month, DashboardDateType.Month)]
    ThisMonthLastMonth = 10,

    /// <summary>
    /// The flag with a Year second value compares days 1 to 10 of this month with days 1 to 10 of
    /// the same month a year earlier.
    /// </summary>
    [Description("This Month VS Last Year This Month To Date")]
    [DashboardDateRangeDependenceValue(DashboardDateType.Month, DashboardDateType.Year, true)]
    ThisMonthLastYearThisMonthToDate = 11,

    [Description("This Month VS Last Year This Month")]
    [DashboardDateRangeDependenceValue(DashboardDateType.Month, DashboardDateType.Year)]
    ThisMonthLastYearThisMonth = 12,

    /// <summary>
    /// For quarters, on day 20 of a quarter the first 20 days of the previous quarter are used.
    /// </summary>
    [Description("This Quarter VS Last Quarter To Date")]
    [DashboardDateRangeDependenceValue(DashboardDateType.Quarter, DashboardDateType.Quarter, true)]
    ThisQuarterLastQuarterToDate = 13,

    [Description("This Quarter VS Last Quarter")]
    [DashboardDateRangeDependenceValue(DashboardDateType.Quarter, DashboardDateType.Quarter)]
    ThisQuarterLastQuarter = 14,

    [Description("This Quarter VS Last Year This Quarter To Date")]
    [DashboardDateRangeDependenceValue(DashboardDateType.Quarter, DashboardDateType.Year, true)]
    ThisQuarterLastYearThisQuarterToDate = 15,

    [Description("This Quarter VS Last Year This Quarter")]
    [DashboardDateRangeDependenceValue(DashboardDateType.Quarter, DashboardDateType.Year)]
    ThisQuarterLastYearThisQuarter = 16,

    /// <summary>
    /// The flag is set here as well, making the pair year-to-date against last year to the same
    /// date.
    /// </summary>
    [Description("This Year To Date VS Last Year To Date")]
    [DashboardDateRangeDependenceValue(DashboardDateType.Year, DashboardDateType.Year, true)]
    ThisYearToDateLastYearToDate = 17,

    /// <summary>
    /// Without the flag, both whole years are compared, unlike ThisYearToDateLastYearToDate just
    /// above.
    /// </summary>
    [Description("This Year VS Last Year")]
    [DashboardDateRangeDependenceValue(DashboardDateType.Year, DashboardDateType.Year)]
    ThisYearLastYear = 18,

    /// <summary>
    /// This carries the same triple as ThisMonthLastYearThisMonthToDate and MonthlyYtdVsPrevYear;
    /// only the number and label differ.
    /// </summary>
    [Description("MTD VS Previous Year")]
    [DashboardDateRangeDependenceValue(DashboardDateType.Month, DashboardDateType.Year, true)]
    MtdVsPrevYear = 19,

    /// <summary>
    /// The triple starts with Day, not Month, so the month-to-date span in the label is not
    /// expressed by the attribute.
    /// </summary>
    [Description("Daily MTD VS Previous Year")]
    [DashboardDateRangeDependenceValue(DashboardDateType.Day, DashboardDateType.Year, true)]
    DailyMtdVsPrevYear = 20,

    /// <summary>
    /// Week with Year and the flag is the same triple as ThisWeekLastYearThisWeekToDate.
    /// </summary>
    [Description("Weekly MTD VS Previous Year")]
    [DashboardDateRangeDependenceValue(DashboardDateType.Week, DashboardDateType.Year, true)]
    WeeklyMtdVsPrevYear = 21,

    /// <summary>
    /// The label says year to date, yet the triple is Month, Year, true, the same as MtdVsPrevYear.
    /// </summary>
    [Description("Monthly YTD VS Previous Year")]
    [DashboardDateRangeDependenceValue(DashboardDateType.Month, DashboardDateType.Year, true)]
    MonthlyYtdVsPrevYear = 22,

    /// <summary>
    /// This has the same Year, Year, true triple as ThisYearToDateLastYearToDate, ThisYear,
    /// YearToDate and CurrentFiscalYearToDate.
    /// </summary>
    [Description("YTD VS Previous Year")]
    [DashboardDateRangeDependenceValue(DashboardDateType.Year, DashboardDateType.Year, true)]
    YtdVsPrevYear = 23,

    /// <summary>
    /// Month against Month without the flag is the same triple as ThisMonthLastMonth and
    /// PreviousMonth; the span its label names is not in the attribute.
    /// </summary>
    [Description("TTM")]
    [DashboardDateRangeDependenceValue(DashboardDateType.Month, DashboardDateType.Month)]
    Ttm = 24,

    /// <summary>
    /// Month against Year without the flag matches ThisMonthLastYearThisMonth.
    /// </summary>
    [Description("TTM VS Last Year")]
    [DashboardDateRangeDependenceValue(DashboardDateType.Month, DashboardDateType.Year)]
    TtmLy = 25,

    /// <summary>
    /// Day and Everyday share the plain Day, Day triple of TodayYesterday.
    /// </summary>
    [Description("Day")]
    [DashboardDateRangeDependenceValue(DashboardDateType.Day, DashboardDateType.Day)]
    Day = 26,

    [Description("Everyday")]
    [DashboardDateRangeDependenceValue(DashboardDateType.Day, DashboardDateType.Day)]
    Everyday = 27,

    /// <summary>
    /// This is the only Day, Day member with the flag set.
    /// </summary>
    [Description("Today")]
    [DashboardDateRangeDependenceValue(DashboardDateType.Day, DashboardDateType.Day, true)]
    Today = 28,


    /// <summary>
    /// This has the same triple as ThisWeekLastWeekToDate, and Weekly below matches
    /// ThisWeekLastWeek.
    /// </summary>
    [Description("Current Week")]
    [DashboardDateRangeDependenceValue(DashboardDateType.Week, DashboardDateType.Week, true)]
    CurrentWeek = 29,

    [Description("Weekly")]
    [DashboardDateRangeDependenceValue(DashboardDateType.Week, DashboardDateType.Week)]
    Weekly = 30,

    /// <summary>
    /// CurrentMonth and MonthToDate both match ThisMonthLastMonthToDate.
    /// </summary>
    [Description("Current Month")]
    [DashboardDateRangeDependenceValue(DashboardDateType.Month, DashboardDateType.Month, true)]
    CurrentMonth = 31,

    [Description("Month To Date")]
    [DashboardDateRangeDependenceValue(DashboardDateType.Month, DashboardDateType.Month, true)]
    MonthToDate = 32,

    [Description("Previous Month")]
    [DashboardDateRangeDependenceValue(DashboardDateType.Month, DashboardDateType.Month)]
    PreviousMonth = 33,

    /// <summary>
    /// CurrentQuarter and QuarterToDate match ThisQuarterLastQuarterToDate, and PreviousQuarter
    /// matches ThisQuarterLastQuarter.
    /// </summary>
    [Description("Current Quarter")]
    [DashboardDateRangeDependenceValue(DashboardDateType.Quarter, DashboardDateType.Quarter, true)]
    CurrentQuarter = 34,

    [Description("Quarter To Date")]
    [DashboardDateRangeDependenceValue(DashboardDateType.Quarter, DashboardDateType.Quarter, true)]
    QuarterToDate = 35,

    [Description("Previous Quarter")]
    [DashboardDateRangeDependenceValue(DashboardDateType.Quarter, DashboardDateType.Quarter)]
    PreviousQuarter = 36,

    [Description("This Year")]
    [DashboardDateRangeDependenceValue(DashboardDateType.Year, DashboardDateType.Year, true)]
    ThisYear = 37,

    [Description("Year To Date")]
    [DashboardDateRangeDependenceValue(DashboardDateType.Year, DashboardDateType.Year, true)]
    YearToDate = 38,

    /// <summary>
    /// Fiscal boundaries are not part of the triple, which is the same as for the calendar
    /// YearToDate.
    /// </summary>
    [Description("Current Fiscal Year To Date")]
    [DashboardDateRangeDependenceValue(DashboardDateType.Year, DashboardDateType.Year, true)]
    CurrentFiscalYearToDate = 39,

    /// <summary>
    /// This has the same Year, Year triple as ThisYearLastYear;
    /// DashboardDateType.PreviousFiscalYear exists but is not used here.
    /// </summary>
    [Description("Previous Fiscal Year")]
    [DashboardDateRangeDependenceValue(DashboardDateType.Year, DashboardDateType.Year)]
    PreviousFiscalYear = 40,

    /// <summary>
    /// CustomDates and Range carry the plain Day, Day triple, which holds no start or end date of
    /// its own.
    /// </summary>
    [Description("Custom Dates")]
    [DashboardDateRangeDependenceValue(DashboardDateType.Day, DashboardDateType.Day)]
    CustomDates = 41,

    [Description("Range")]
    [DashboardDateRangeDependenceValue(DashboardDateType.Day, DashboardDateType.Day)]
    Range = 42,
}
