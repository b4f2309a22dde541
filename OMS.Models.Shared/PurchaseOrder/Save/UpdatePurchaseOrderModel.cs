/*
 * Bundles an UpdateNotClosedPurchaseOrderContract header with its lines, expenses, actions and
 * merged order ids; unlike the save model, ActionModels is not pre-filled.
 */
using System.Collections.Generic;
using OMS.Models.Shared.Base;

namespace OMS.Models.Shared.PurchaseOrder.Save;

public class UpdatePurchaseOrderModel
{
    public UpdateNotClosedPurchaseOrderContract PurchaseOrder { get; set; }
    public IList<PurchaseOrderItemShortContract> Items { get; set; }
    public IList<PurchaseOrderExpenseContract> Expenses { get; set; }
    public IList<ActionModel> ActionModels { get; set; }
    public IEnumerable<long> MergedOrderIds { get; set; }
}
