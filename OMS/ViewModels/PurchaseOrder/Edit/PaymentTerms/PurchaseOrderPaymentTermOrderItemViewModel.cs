/*
 * Exposes one order line of a purchase order's payment-term order as read-only values for display.
 * Each property reads straight from the bound model, so Model must be set before any property is
 * read, and no property raises a change notification.
 */
using MireDex.Client.Utils;
using OMS.Models.Shared.PurchaseOrder;
using OMS.ViewModels.Core.Base;
using OMS.ViewModels.Core.Navigation;
using OMS.ViewModels.Core.Validation;
using OMS.Shared.Common.Enums.Item;
using OMS.UnitOfMeasure.Models;
using OMS.Utils.Helpers.Messenger;

namespace OMS.ViewModels.PurchaseOrder.Edit.PaymentTerms;

public class PurchaseOrderPaymentTermOrderItemViewModel : EditViewModel<OrderPaymentTermOrderItemDto>
{
    public PurchaseOrderPaymentTermOrderItemViewModel(IValidationManager validationManager, ViewParams viewParams, NavigationManager navigationManager, Messenger messenger) : base(validationManager, viewParams, navigationManager, messenger)
    {
    }

    public string ItemName => Model.ItemName;
    public ItemType ItemType => Model.ItemType;
    public string Description => Model.Description;
    public decimal Qty => Model.Qty;
    public UnitOfMeasureDto UnitOfMeasure => Model.UnitOfMeasure;
    public decimal Rate => Model.Rate;
    public decimal Amount => Model.Amount;
}
