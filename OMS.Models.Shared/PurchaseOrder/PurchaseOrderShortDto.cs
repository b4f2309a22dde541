/*
 * Minimal purchase order view carrying number, status and bucket on top of the BaseDto fields.
 */
using OMS.Models.Shared.Base;
using OMS.Shared.Common.Enums.PurchaseOrder;

namespace OMS.Models.Shared.PurchaseOrder
{
    public class PurchaseOrderShortDto : BaseDto
    {
        public string PONumber { get; set; }
        public PurchaseOrderStatus Status { get; set; }
        public PurchaseOrderBucket Bucket { get; set; }
    }
}
