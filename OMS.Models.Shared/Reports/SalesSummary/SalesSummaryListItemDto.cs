/*
 * One dated row of the sales summary report, giving order total, costs and gross margin percent
 * for that date.
 */
using OMS.Shared.Common.Attributes;
using OMS.Shared.Common.Models;
using System;

namespace OMS.Models.Shared.Reports.SalesSummary
{
    public class SalesSummaryListItemDto : IBaseListItemModel
    {
        /// <summary>
        /// Carries SkipUtcConversion from the shared attributes; the date is non-nullable, so every
        /// row has one.
        /// </summary>
        [SkipUtcConversion]
        public DateTime Date { get; set; }
        public decimal OrderTotal { get; set; }
        public long? Id { get; set; }
        public decimal TotalCost { get; set; }
        public decimal Cogs { get; set; }
        public decimal LandedCost { get; set; }
        public decimal GrossMarginPercent { get; set; }
    }
}
