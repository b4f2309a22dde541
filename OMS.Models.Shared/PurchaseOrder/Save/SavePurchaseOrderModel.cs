/*
 * Bundles a purchase order header, its lines, expenses, merged draft ids and follow-up action
 * models into one save request.
 */
using System.Collections.Generic;
using OMS.Models.Shared.Base;

namespace OMS.Models.Shared.PurchaseOrder.Save;

public class SavePurchaseOrderModel
{
    /// <summary>
    /// Only ActionModels starts as an empty list; Items, Expenses and MergedDraftIds stay null
    /// unless set.
    /// </summary>
    public SavePurchaseOrderModel()
    {
        ActionModels = new List<ActionModel>();
    }

    public PurchaseOrderContract PurchaseOrder { get; set; }
    public IList<PurchaseOrderItemShortContract> Items { get; set; }
    public IList<PurchaseOrderExpenseContract> Expenses { get; set; }
    public IEnumerable<long> MergedDraftIds { get; set; }
    public bool CreateProductionRequest { get; set; }
    public bool SaveItemDescriptionsToVendor { get; set; }
    public IList<ActionModel> ActionModels { get; set; }
    public bool? HasValidationErrors { get; set; }
}
