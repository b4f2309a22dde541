/*
 * One dated amount in the daily sales summary.
 */
using OMS.Shared.Common.Attributes;
using OMS.Shared.Common.Models;
using System;

namespace OMS.Models.Shared.Reports.ShipOrder
{
    public class DailySalesSummaryListItemDto : IBaseListItemModel
    {
        public long? Id { get; set; }

        /// <summary>
        /// Carries SkipUtcConversion and is non-nullable, so each row has a date.
        /// </summary>
        [SkipUtcConversion]
        public DateTime Date { get; set; }
        public decimal Amount { get; set; }
    }
}
