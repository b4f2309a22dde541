/*
 * Carries the inputs for a bulk delete of purchase order requests: their ids, a Guid for the
 * action, the delete action type and a reason.
 */
using System;
using OMS.Shared.Common.Enums.ActionsManager.PurchaseOrder;
using System.Collections.Generic;

namespace OMS.Models.Shared.PurchaseOrder.PurchaseOrderRequest
{
    public class BulkDeletePurchaseOrderRequestsProgressBarModel
    {
        public List<long> Items { get; set; }

        public Guid ActionIdentifier { get; set; }

        public PurchaseOrderRequestDeleteActionType DeleteActionType { get; set; }

        public string Reason { get; set; }
    }
}
