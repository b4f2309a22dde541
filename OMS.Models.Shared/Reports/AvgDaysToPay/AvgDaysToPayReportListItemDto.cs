/*
 * A line in the average-days-to-pay report: a typed document with its dates, amount and nullable
 * DaysToPay. The totals class holds only the summed amount.
 */
using System;
using OMS.Models.Shared.Base;
using OMS.Shared.Common.Enums;

namespace OMS.Models.Shared.Reports.AvgDaysToPay;

public class AvgDaysToPayReportListItemDto : NumberDto
{
    public BusinessObjectType Type { get; set; }
    public DateTime? DueDate { get; set; }
    public string Memo { get; set; }
    public string AccountName { get; set; }
    public decimal Amount { get; set; }
    public DateTime? Date { get; set; }
    public DateTime? PaidDate { get; set; }
    /// <summary>
    /// Nullable, like PaidDate, so a line can have no days-to-pay value.
    /// </summary>
    public int? DaysToPay { get; set; }
    public string CustomerName { get; set; }
}

public class AvgDaysToPayTotalsDto
{
    public decimal TotalAmount { get; set; }
}
