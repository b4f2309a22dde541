/*
 * A gift card history line with date, amount, open balance and warehouse, plus totals for amount
 * and open balance.
 */
using System;
using OMS.Models.Shared.Base;

namespace OMS.Models.Shared.Reports.GiftCardHistory;

public class GiftCardHistoryListItemDto : NumberDto
{
    public DateTime Date { get; set; }
    public decimal? Amount { get; set; }
    public decimal? OpenBalance { get; set; }
    public string WarehouseName { get; set; }
}

public class GiftCardHistoryReportTotalsDto
{
    public decimal TotalAmount { get; set; }
    public decimal TotalOpenBalance { get; set; }
}
