/*
 * Bundles a SaveSaleOrderDto header with its lines, actions and payment for updating an order. It
 * adds a ReapplyLandedCost flag with a list of expense ids, a ForceCreatePickOrder switch and an
 * IsWeb flag.
 */
using OMS.Models.Shared.Payment.Save;

namespace OMS.Models.Shared.SaleOrder.Save;

public class UpdateProcessedSaleOrderModel
{
    public SaveSaleOrderDto SaleOrder { get; set; }
    public IList<SaleOrderItemDto> OrderItems { get; set; }
    public IList<ActionModel> Actions { get; set; }
    public PaymentForOrderContract Payment { get; set; }
    public bool ReapplyLandedCost { get; set; }
    public IList<long> ReapplyLandedCostExpenseIds { get; set; }
    public bool ForceCreatePickOrder { get; set; }
    public bool IsWeb { get; set; }
}
