/*
 * One day-of-week row of revenue: order count, amounts with and without tax, and gift card and
 * voucher amounts.
 */
using System;

namespace OMS.Models.Shared.Dashboard;

public class DayRevenueModel
{
    public DayOfWeek Day { get; set; }
    public int SaleOrdersCount { get; set; }
    public decimal SaleOrdersAmount { get; set; }
    public decimal TaxAmount { get; set; }
    public decimal SaleOrdersAmountWithoutTax { get; set; }
    public decimal GiftCardAmount { get; set; }
    public decimal VoucherAmount { get; set; }
}
