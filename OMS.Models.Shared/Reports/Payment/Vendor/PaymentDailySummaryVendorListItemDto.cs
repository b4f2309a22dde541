/*
 * One row of daily vendor payments. Unlike PaymentDailySummaryListItemDto, its Date carries no
 * SkipUtcConversion attribute.
 */
using System;
using OMS.Shared.Common.Models;

namespace OMS.Models.Shared.Reports.Payment.Vendor
{
    public class PaymentDailySummaryVendorListItemDto : IIdModel
    {
        public long? Id { get; set; }

        public DateTime Date { get; set; }

        public decimal Amount { get; set; }
    }
}
