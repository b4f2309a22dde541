/*
 * One hour of revenue, with the same figures as the day rows.
 */
using Newtonsoft.Json;
using OMS.Shared.Common.Attributes;
using System;

namespace OMS.Models.Shared.Dashboard;

public class HourRevenueModel
{
    /// <summary>
    /// Newtonsoft leaves Hour out of JSON in both directions, so clients get ConvertedHour, which
    /// reads the hour from Date.
    /// </summary>
    [JsonIgnore]
    public int Hour { get; set; }
    [SkipUtcConversion]
    public DateTime Date { get; set; }
    public int ConvertedHour => Date.Hour;
    public int SaleOrdersCount { get; set; }
    public decimal SaleOrdersAmount { get; set; }
    public decimal TaxAmount { get; set; }
    public decimal SaleOrdersAmountWithoutTax { get; set; }
    public decimal GiftCardAmount { get; set; }
    public decimal VoucherAmount { get; set; }
}
