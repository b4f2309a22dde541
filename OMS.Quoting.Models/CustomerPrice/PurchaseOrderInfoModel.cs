/*
 * Like the purchase order info DTO, but with its own nullable Id and without item and unit of
 * measure ids.
 */
using OMS.Shared.Common.Enums.PurchaseOrder;

namespace OMS.Quoting.Models.CustomerPrice
{
    public class PurchaseOrderInfoModel
    {
        public long? Id { get; set; }

        public PurchaseOrderStatus Status { get; set; }

        public PurchaseOrderSubStatus SubStatus { get; set; }

        public PurchaseOrderBucket Bucket { get; set; }

        public long? VendorId { get; set; }

        public long? SaleOrderItemId { get; set; }
    }
}
