/*
 * Holds one row of a consignment report: date, reference and linked orders, customer, item
 * description and memo, several quantities, rate and total, plus a unit-of-measure id for the
 * quantity-rate interface.
 */
using OMS.Models.Shared.Base;
using OMS.UnitOfMeasure.Models;

namespace OMS.Models.Shared.Item.Item.ConsignmentReport
{
    public class ConsignmentReportDto : NameDto, IUomConsignmentQtyRate
    {
        public DateTime Date { get; set; }
        public long ReferenceId { get; set; }
        public string? ReferenceName { get; set; }
        public IList<NameDto>? LinkedOrders { get; set; }
        public NameDto? Reference { get; set; }
        public string? CustomerName { get; set; }
        public string? ItemDescription { get; set; }
        public string? Memo { get; set; }
        public decimal? Qty { get; set; }
        public decimal? RemainingQty { get; set; }
        public decimal? AvailableQty { get; set; }
        public decimal? CustomerConsignmentQty { get; set; }
        public decimal? InReviewInvoiceQty { get; set; }
        public decimal? Rate { get; set; }
        /// <summary>
        /// Total is non-nullable and reads 0 when unset, even though Qty and Rate can be null.
        /// </summary>
        public decimal Total { get; set; }

        public long? UnitOfMeasureId { get; set; }
    }
}
