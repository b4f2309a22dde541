/*
 * Wraps a SaveSaleOrderDto header with its order lines, an optional payment, hold reason and
 * requested sub-status. It also carries boolean switches, a point-of-sale date mode and a simple
 * work order for whatever code performs the save. It is a plain container, and the code that reads
 * each flag decides what it changes.
 */
using OMS.Models.Shared.Base;
using OMS.Models.Shared.Payment.Save;
using OMS.Models.Shared.WorkOrder.Simple;
using OMS.Shared.Common.Enums;
using OMS.Shared.Common.Enums.SaleOrder;

namespace OMS.Models.Shared.SaleOrder.Save;

public class SaveSaleOrderModel : BaseDto
{
    public SaveSaleOrderDto SaleOrder { get; set; }
    public IList<SaleOrderItemDto> OrderItems { get; set; }
    public PaymentForOrderContract Payment { get; set; }
    public OrderHoldOnReason OrderHoldOnReason { get; set; }
    public SaleOrderRequestedSubStatus SaleOrderRequestedSubStatus { get; set; }
    public bool IsHold { get; set; }
    public bool OnAccountMode { get; set; }
    public bool IsQuickSave { get; set; }
    public bool ForceCreatePickOrder { get; set; }
    public PointOfSaleUpdateDatesMode PointOfSaleUpdateDatesMode { get; set; }
    public SimpleWorkOrderDto SimpleWorkOrder { get; set; }
    public bool HasValidationErrors { get; set; }
}
