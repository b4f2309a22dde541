/*
 * Describes one requested item of a tender order for approval: its item and unit of measure ids,
 * original quantity, optional sale order item link, and flags for purchase order, parent locking,
 * assembly child, header rows and vendor assignment.
 */
using OMS.Models.Shared.Base;

namespace OMS.Quoting.Models.ApproveQuote
{
    public class ApproveTenderOrderItemDto : BaseDto
    {
        public string ItemName { get; set; }

        public string SkuNumber { get; set; }

        public long ItemId { get; set; }

        public decimal OriginalQty { get; set; }

        public string Description { get; set; }

        public string UnitOfMeasureAbbreviation { get; set; }

        public long? UnitOfMeasureId { get; set; }

        public long? SaleOrderItemId { get; set; }

        public bool HasPurchaseOrder { get; set; }

        public bool IsParentLockedItem { get; set; }

        public bool IsAssemblyChild { get; set; }

        public bool IsHeader { get; set; }

        public bool DoNotAssignVendorWhenPurchasingOrComparison { get; set; }
    }
}
