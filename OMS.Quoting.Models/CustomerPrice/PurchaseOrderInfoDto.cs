/*
 * Summary of a purchase order for customer pricing: status, sub-status and bucket, with optional
 * vendor, item, unit of measure and sale order item ids.
 */
using OMS.Models.Shared.Base;
using OMS.Shared.Common.Enums.PurchaseOrder;

namespace OMS.Quoting.Models.CustomerPrice
{
    public class PurchaseOrderInfoDto : BaseDto
    {
        public PurchaseOrderStatus Status { get; set; }

        public PurchaseOrderSubStatus SubStatus { get; set; }

        public PurchaseOrderBucket Bucket { get; set; }

        public long? VendorId { get; set; }

        public long? ItemId { get; set; }

        public long? UnitOfMeasureId { get; set; }

        public long? SaleOrderItemId { get; set; }
    }
}
