/*
 * One row of the daily payment summary. It implements IBaseListItemModel with a nullable Id, and
 * its non-nullable Date is marked SkipUtcConversion.
 */
using System;
using OMS.Shared.Common.Attributes;
using OMS.Shared.Common.Models;

namespace OMS.Models.Shared.Reports.Payment
{
    public class PaymentDailySummaryListItemDto : IBaseListItemModel
    {
        [SkipUtcConversion]
        public DateTime Date { get; set; }

        public decimal Amount { get; set; }

        public long? Id { get; set; }
    }
}
