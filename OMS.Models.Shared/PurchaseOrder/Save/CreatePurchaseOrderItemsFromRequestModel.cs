/*
 * Request to add items to one purchase order from the inherited ids, carrying the item shape and
 * the link method.
 */
using OMS.Models.Shared.Base;
using OMS.Shared.Common.Enums.PurchaseOrder;

namespace OMS.Models.Shared.PurchaseOrder.Save
{
    public class CreatePurchaseOrderItemsFromRequestModel : IdsModel
    {
        public long PurchaseOrderId { get; set; }

        public PurchaseOrderItemShortContract PurchaseOrderItem { get; set; }
        
        public LinkPORequestToPOMethod Method { get; set; }
    }
}
