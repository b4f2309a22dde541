using OMS.Core.Helpers;
using OMS.Domain.Models.SaleOrders;
using OMS.Models.Shared.Settings;
using OMS.Shared.Common.Enums;
using OMS.ViewModels.Core.Base.Order;
using OMS.ViewModels.Core.Base.Interfaces;
using OMS.ViewModels.Core.Base.Interfaces.Order;
using OMS.ViewModels.Core.Payments;
using OMS.ViewModels.Core.Payments.Interfaces;
using OMS.ViewModels.SaleOrder.Base;
using OMS.ViewModels.SaleOrder.PointOfSale.Dialogs;
using OMS.Utils.Exceptions;
using OMS.Shared.Common.Discount.Interfaces.Models.Order;
using OMS.Models.Shared.SaleOrder.Lots;
using OMS.Shared.Common.Discount.Interfaces.Models;

namespace OMS.ViewModels.SaleOrder.PointOfSale;

public partial class PointOfSaleViewModel : BaseOrderViewModel<SaleOrderModel, SaleOrderItemModel, PointOfSaleItemViewModel>, ICustomerPaymentBasedViewModel, ISaleOrderViewModel, IQuickSaveOrderViewModel, ICalculateOrderTotal
{
    /// <summary>
    /// Runs the payment checks in a fixed order. The first check that fails shows its message and
    /// ends the call. The panel, print and reset steps run only once every check has passed.
    /// </summary>
    private async Task HandlePaymentAsync(PaymentType? type = null, bool forceOpenPaymentPanel = false)
    {
        // Because of short-circuiting, stock and sellability are checked only after the cashier's
        // cash state passes.
        if (await ShouldAbortPaymentProcess(type, forceOpenPaymentPanel) || !await VerifyIfCashierNeedsToCloseCashAsync() || !await VerifyOutOfStock() || !await CanItemsBeSoldAsync())
        {
            return;
        }

        string number = await GetOrderNumber();
        var settings = await SettingsService.GetCompanySettings();

        // A true result from Send cancels payment here, before any numbering or item checks.
        if (Messenger.Default.Send(new PosOrderBeforePaymentMessage(number)))
        {
            return;
        }

        // The numbering error is reported with the number and prefix that ran out.
        if (MessageDetail is PosOrderNumberingExceededException exception)
        {
            IsBusy = true;
            await Dialogs.Dialog(MessagesManager.Dialogs.ExceededInvoiceNumberingMessage(exception.Number, exception.Prefix), OMS.ViewModels.Core.Dialogs.MessageBoxImage.WarningOutline);
            IsBusy = false;
            return;
        }

        // Counts only items without a ProductVariantId whose ActualQuantity is null or above zero.
        // For example, 3 such items with one at quantity 0 gives 2.
        int itemsToPayQty = Items.Where(x => !x.ProductVariantId.HasValue).Count(x => !x.ActualQuantity.HasValue || x.ActualQuantity > 0);

        if (settings.Pos.Payment.VerifyVariantProductsSelection && Items.Any(item => ((!string.IsNullOrEmpty(item.BundleSlot.InternalCode) && !string.IsNullOrEmpty(BundleSlotTables.TableBundleKey(item.BundleSlot.InternalCode, true))) || (!string.IsNullOrEmpty(item.BundleSlot.InternalCode) && !string.IsNullOrEmpty(BundleSlotTables.TableBundleKey(item.BundleSlot.InternalCode, true)))) && (item.ProductVariantId == null || item.VariantsUnits == null || item.VariantsUnits.Count == 0)))
        {
            IsBusy = true;
            await Dialogs.Dialog(PosMessages.VariantProduct_NotChosenBody, OMS.ViewModels.Core.Dialogs.MessageBoxImage.WarningOutline);
            IsBusy = false;
            return;
        }

        // A limit of 0 or less turns this check off. With a limit of 10, 11 items are refused and
        // 10 pass.
        if (settings.Pos.TicketItemLimit > 0 && settings.Pos.TicketItemLimit < itemsToPayQty)
        {
            await WarnAboutItemCountLimitExceeded(settings.Pos.TicketItemLimit, itemsToPayQty);
            return;
        }

        // A subtotal equal to the default value, zero, blocks payment.
        if (Subtotal == default)
        {
            IsBusy = true;
            await Dialogs.Dialog(MessagesManager.Dialogs.ItemWithoutSubtotalMessage, OMS.ViewModels.Core.Dialogs.MessageBoxImage.WarningOutline);
            IsBusy = false;
            return;
        }

        // Any item whose expiration date is exactly the default date blocks payment, but only when
        // lots are required and the configuration is app-generated.
        if (Items.Any(item => item.ExpirationDate.IsExactlyDefaultDate() == true) == true && settings.Pos.Payment.RequireUseOfLotsIfAvailable == true && CompanyConfiguration.IsAppGenerated == true)
        {
            IsBusy = true;
            await Dialogs.Dialog(MessagesManager.Dialogs.ValidLotsMessage, OMS.ViewModels.Core.Dialogs.MessageBoxImage.WarningOutline);
            IsBusy = false;
            return;
        }
        
        // Printing comes before the e-invoice check, so the order may be printed even if that
        // check then stops payment.
        if (settings.Pos.Printing.PrintSaleOrderBeforePayment == true)
        {
            await PrintAsync();
        }

        if (CompanyConfiguration.Features.EInvoicingEnabled == true)
        {
            // Only a work-in-progress customer that is missing an ID number blocks payment. With
            // no such customer, the check is skipped.
            if (!ReferenceEquals(Model, null) && !ReferenceEquals(Model.WipCustomer, null) && Model.WipCustomer.IdNumber.IsNullOrMissing)
            {
                IsBusy = true;
                await Dialogs.Dialog(MessagesManager.Dialogs.ElectronicInvoiceRNCOrCedulaRequired, OMS.ViewModels.Core.Dialogs.MessageBoxImage.WarningOutline);
                IsBusy = false;
                return;
            }

            // Runs only after the ID check above has passed.
            await EInvoice.CreateNewCustomerIfWIPExistsAsync(this);
        }

        // forceOpenPaymentPanel opens the panel even when the setting is off.
        if (settings.Pos.Payment.ShowPaymentPanel == true || forceOpenPaymentPanel)
        {
            if (PaymentPanelViewModelFactory is not PaymentPanelViewModelFactory)
            {
                this.Warn(MessagesManager.Warnings.PaymentPanelRequired);
                return;
            }

            // An existing panel is reused. A new one is built from Model.Clone() rather than Model
            // itself.
            if (PaymentPanel == null)
            {
                PaymentPanel = PaymentPanelViewModelFactory.Create(new SaleOrderPaymentPanelData<SaleOrderModel>(Model.Clone(), forceOpenPaymentPanel));
            }

            PaymentPanel.SelectedPaymentType = type;

            bool? paymentRes = await ShowAsync<PaymentPanelViewModel?>(PaymentPanel, true);
            
            // When the panel returns false in unpaid-order mode, it is reopened once with the same
            // payment type, unless that type is OrderUnpaid.
            if (paymentRes == false && UseOrderUnpaid == true && type != PaymentType.OrderUnpaid)
            {
                PaymentPanel.SelectedPaymentType = type;
                
                await ShowAsync<PaymentPanelViewModel?>(PaymentPanel, true);
            }

            // Clearing the panel makes the next payment build a new one. This path returns without
            // resetting the sale.
            PaymentPanel = null;
            return;
        }

        // With printing disabled, the sale is left as it is and not reset.
        if (settings.Pos.Printing.Enable == false)
        {
            return;
        }

        // The sale is reset first and the barcode queue cleared after, so the next customer starts
        // from an empty order and an empty queue.
        Reset();
        BarcodeReaderService.ClearQueue();
    }
}
