/*
 * Names a set of purchase order request ids, a target purchase order id, and the method for
 * linking them.
 */
using System.Collections.Generic;
using OMS.Shared.Common.Enums.PurchaseOrder;

namespace OMS.Models.Shared.PurchaseOrder.PurchaseOrderRequest
{
    public class LinkPORequestToPOContract
    {
        public IList<long> RequestIds { get; set; }
        public long POId { get; set; }
        public LinkPORequestToPOMethod Method { get; set; }
    }
}
