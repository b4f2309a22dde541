/*
 * Prepares the sale order model for saving and updates the view model after a save.
 * InitOrderForSave gets settings-based differences and item models from helper managers. It then
 * copies payment parts, the write-off total, the refund and the amount due from the payment panel
 * into Model. AfterSave gives a new order the id returned by the save and then reloads the view.
 */
using OMS.Domain.Models.SaleOrders;
using OMS.Domain.Models.Schedule.Common.Interfaces;
using OMS.Models.Shared.Payment;
using OMS.Shared.Common.Discount.Interfaces.Models.Order;
using OMS.ViewModels.Core.Base.Interfaces;
using OMS.ViewModels.Core.Base.Interfaces.Order;
using OMS.ViewModels.Core.Base.Order;
using OMS.ViewModels.Core.Payments.Interfaces;
using OMS.ViewModels.SaleOrder.Base;

using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace OMS.ViewModels.SaleOrder.Edit;

public partial class SaleOrderViewModel
    : BaseOrderWithCustomDataViewModel<SaleOrderModel, SaleOrderItemModel, SaleOrderItemViewModel>,
        ICustomerPaymentBasedViewModel,
        IDiscountableOrderModel,
        ISaleOrderViewModel,
        ICustomerHoldOrder,
        IContainsMarkerDetailedPanel,
        ICalculateOrderTotal,
        IInvoiceDetailedPanelParent,
        IAddFreightParentViewModel,
        IHandleEscOrder,
        IAskAndQuickSaveViewModel<SaleOrderModel>
{
    private async Task<(string diff, List<SaleOrderItemModel> newModels)>
        InitOrderForSave(bool paymentSaving = false, bool isFromLowerPriceMessage = false)
    {
        var companySettings = await _companySettingsProvider.Get();
        var differences = _saleOrderInitManager.GetDifferences(companySettings);

        var newModels = _saleOrderUtilsManager.GetItemModels(false, false);

        Model.PaymentParts = PaymentPanel.PaymentViewModel.GetPaymentParts();

        // A null write-off list counts as 0, so no part is added. For example, write-offs of 5 and
        // 7.5 add one "Write Off" part of 12.5.
        var writeOffSum = PaymentPanel.PaymentViewModel.AppliedWriteOffs?.Sum(x => x.Amount) ?? 0;
        if (writeOffSum > 0)
        {
            Model.PaymentParts.Add(new CommonPaymentPartDto {Name = "Write Off", Amount = writeOffSum});
        }

        Model.Refund = PaymentPanel.PaymentViewModel.Refund;
        Model.AmountDue = PaymentPanel.PaymentViewModel.AmountDue;
        // For example, 1234.5 is stored as "$1,234.50".
        Model.AmountDueString = PaymentPanel.PaymentViewModel.AmountDue.ToString("$#,##0.00");

        return (differences, newModels);
    }

    private async Task AfterSave(SaveSaleOrderResultModel saveResult)
    {
        // Only an unsaved order with a positive returned id adopts it, so an existing order keeps
        // its id.
        if (Model.Id == null && saveResult.SaleOrderId > 0)
        {
            Model.Id = saveResult.SaleOrderId;
            Id = saveResult.SaleOrderId;
        }

        // The refresh runs after every save, not only the first.
        await RefreshAsync();
    }
}
