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
using OMS.Shared.Common.Extensions;
using System.Windows;
using OMS.View.Core.Controls.Dialog;
using OMS.ViewModels.Base;
using OMS.UserControls.Orders.SaleOrder.PointOfSale.Dialogs;
using OMS.Models.Shared.Dictionaries.CashRegister;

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
        var settings = await _companySettingsProvider.Get();

        // A true result from Send cancels payment here, before any numbering or item checks.
        if (Messenger.Send(new PosOrderBeforePaymentMessage(number)))
        {
            return;
        }

        // The numbering error is reported with the number and prefix that ran out.
        if (MessageDetail is PosOrderNumberingExceededException exception)
        {
            IsBusy = true;
            await _messageDialog.ShowAsync(MessagesManager.Dialogs.ExceededInvoiceNumberingMessage(exception.Number, exception.Prefix), MessageType.Warning);
            IsBusy = false;
            return;
        }

        // Counts only items without a ProductVariantId whose ActualQuantity is null or above zero.
        // For example, 3 such items with one at quantity 0 gives 2.
        int itemsToPayQty = OrderItems.Where(x => !x.ProductVariantId.HasValue).Count(x => !x.Ordered.HasValue || x.Ordered > 0);

        if (settings.Pos.Payment.VerifyVariantProductsSelection && OrderItems.Any(item => ((!string.IsNullOrEmpty(item.BundleSlot.InternalCode) && !string.IsNullOrEmpty(BundleSlotTables.TableBundleKey(item.BundleSlot.InternalCode, true))) || (!string.IsNullOrEmpty(item.BundleSlot.InternalCode) && !string.IsNullOrEmpty(BundleSlotTables.TableBundleKey(item.BundleSlot.InternalCode, true)))) && (item.ProductVariantId == null || item.VariantsUnits == null || item.VariantsUnits.Count == 0)))
        {
            IsBusy = true;
            await _messageDialog.ShowAsync(PosMessages.VariantProduct_NotChosenBody, MessageType.Warning);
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
        if (SubTotal == default)
        {
            IsBusy = true;
            await _messageDialog.ShowAsync(MessagesManager.Dialogs.ItemWithoutSubtotalMessage, MessageType.Warning);
            IsBusy = false;
            return;
        }

        // Any item whose expiration date is exactly the default date blocks payment, but only when
        // lots are required and the configuration is app-generated.
        if (OrderItems.Any(item => item.ExpirationDate.IsExactlyDefaultDate() == true) == true && settings.Pos.Payment.RequireUseOfLotsIfAvailable == true && CompanyConfiguration.IsAppGenerated == true)
        {
            IsBusy = true;
            await _messageDialog.ShowAsync(MessagesManager.Dialogs.ValidLotsMessage, MessageType.Warning);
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
                await _messageDialog.ShowAsync(MessagesManager.Dialogs.ElectronicInvoiceRNCOrCedulaRequired, MessageType.Warning);
                IsBusy = false;
                return;
            }

            // Runs only after the ID check above has passed.
            await EInvoice.CreateNewCustomerIfWIPExistsAsync(this);
        }

        // forceOpenPaymentPanel opens the panel even when the setting is off.
        if (settings.Pos.Payment.ShowPaymentPanel == true || forceOpenPaymentPanel)
        {
            if (PaymentPanelViewModelFactory is not OMS.ViewModels.SaleOrder.PointOfSale.PaymentPanelViewModelFactory)
            {
                _messageDialog.ShowWarning(MessagesManager.Warnings.PaymentPanelRequired);
                return;
            }

            // An existing panel is reused. A new one is built from Model.Clone() rather than Model
            // itself.
            if (PaymentPanel == null)
            {
                PaymentPanel = PaymentPanelViewModelFactory.Create(new SaleOrderPaymentPanelData<SaleOrderModel>(Model.DeepClone(), forceOpenPaymentPanel));
            }

            PaymentPanel.SelectedPaymentType = type;

            bool? paymentRes = await ShowAsync<PaymentPanelViewModel>(PaymentPanel, true);
            
            // When the panel returns false in unpaid-order mode, it is reopened once with the
            // OrderUnpaid payment type, unless that type was already used.
            if (paymentRes == false && UseOrderUnpaid == true && type != PaymentType.OrderUnpaid)
            {
                PaymentPanel.SelectedPaymentType = PaymentType.OrderUnpaid;
                
                await ShowAsync<PaymentPanelViewModel>(PaymentPanel, true);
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
        await Reset(false);
        _scanCache.Value.Clear();
    }

    private PaymentPanelViewModelFactory _paymentPanelViewModelFactory;

    private PosEInvoiceManager _eInvoice;

    /// <summary>
    /// Electronic invoicing of the order.
    /// </summary>
    private PosEInvoiceManager EInvoice => _eInvoice ??= new PosEInvoiceManager(_customerService);

    /// <summary>
    /// Builds payment panels for this order.
    /// </summary>
    private PaymentPanelViewModelFactory PaymentPanelViewModelFactory => _paymentPanelViewModelFactory ??= new PaymentPanelViewModelFactory(this);

    private bool _useOrderUnpaid;

    /// <summary>
    /// Whether an order may be left unpaid (payment type OrderUnpaid): a payment panel closed without
    /// payment is then offered once more.
    /// </summary>
    public bool UseOrderUnpaid { get => _useOrderUnpaid; set => SetProperty(() => UseOrderUnpaid, ref _useOrderUnpaid, value); }

    private object _messageDetail;

    /// <summary>
    /// What the last failed step of the order reported (an exception such as
    /// PosOrderNumberingExceededException); null when nothing failed.
    /// </summary>
    public object MessageDetail { get => _messageDetail; set => SetProperty(() => MessageDetail, ref _messageDetail, value); }

    /// <summary>
    /// The company's configuration (the company settings).
    /// </summary>
    private CompanySettingsDto CompanyConfiguration => _companySettingsProvider.Get().Result;

    /// <summary>
    /// True when this payment run must not start: a payment run of the command is still going on,
    /// or the order's discount campaign leaves out the chosen payment type (no list allows every type).
    /// </summary>
    private Task<bool> ShouldAbortPaymentProcess(PaymentType? type, bool forceOpenPaymentPanel)
    {
        if (!_commandExecutionManager.CheckCommandCanExecute(PaymentCommandConst))
        {
            return Task.FromResult(true);
        }

        var excludedByCampaign = type != null
                                 && DiscountCampaign?.AvailablePaymentTypes?.Count > 0
                                 && !DiscountCampaign.AvailablePaymentTypes.Contains(type.Value);
        return Task.FromResult(excludedByCampaign);
    }

    /// <summary>
    /// False when the cashier has to close the cash register first: it has been open since an
    /// earlier day. The cashier is told so.
    /// </summary>
    private async Task<bool> VerifyIfCashierNeedsToCloseCashAsync()
    {
        if (CashRegister is { IsOpen: true, OpenDate: { } openDate } && openDate.Date < DateTime.Today)
        {
            await _messageDialog.ShowAsync($"The cash register {CashRegister.Name} has been open since {openDate:d}. Close it before taking payments.", MessageType.Warning);
            return false;
        }

        return true;
    }

    /// <summary>
    /// Lines sold from stock whose whole quantity is not available need the cashier's Yes to go on.
    /// </summary>
    private async Task<bool> VerifyOutOfStock()
    {
        var outOfStock = OrderItems.Where(x => !x.IsEmptyItem && !x.IsItemReturn && !x.AllQtyIsAvaliable).ToList();
        if (outOfStock.Count == 0)
        {
            return true;
        }

        var answer = await _messageDialog.ShowAsync(
            $"Not enough stock for {string.Join(", ", outOfStock.Select(x => x.ShortModel?.DisplayName))}. Continue with the payment?",
            MessageType.Question, MessageBoxButton.YesNo);
        return answer == MessageBoxResult.Yes;
    }

    /// <summary>
    /// Anonymous customers cannot buy items that require a known customer; all such items are
    /// named in one warning.
    /// </summary>
    private async Task<bool> CanItemsBeSoldAsync()
    {
        if (SelectedCustomer?.IsAnonymous != true)
        {
            return true;
        }

        var itemsWithCustomerRequirement = OrderItems.Where(x => x.ShortModel?.AdditionalInfo?.RequireNotAnonymousCustomer == true).ToList();
        if (itemsWithCustomerRequirement.Count == 0)
        {
            return true;
        }

        await _messageDialog.ShowAsync($"Can not process items {string.Join(", ", itemsWithCustomerRequirement.Select(x => x.ShortModel.DisplayName))} for {SelectedCustomer.Name} customer", MessageType.Warning);
        return false;
    }

    /// <summary>
    /// The order's number; empty for an order not numbered yet.
    /// </summary>
    private Task<string> GetOrderNumber() => Task.FromResult(Model?.Number ?? string.Empty);

    private Task WarnAboutItemCountLimitExceeded(int limit, int count) =>
        _messageDialog.ShowAsync(PosMessages.ItemCountLimitExceeded(limit, count), MessageType.Warning);

    /// <summary>
    /// Prints the order as it stands (its non-empty lines).
    /// </summary>
    private Task PrintAsync() =>
        _pointOfSalePrintManager.PrintSaleOrder(Model, OrderItems.Where(x => !x.IsEmptyItem).Select(x => x.Model).ToList());

    /// <summary>
    /// Shows the payment panel as the point of sale's accept-payment dialog; the result is the
    /// dialog's answer (null when it was closed without one).
    /// </summary>
    private async Task<bool?> ShowAsync<TPanel>(IPaymentPanelViewModel panel, bool usePosStyle) where TPanel : IPaymentPanelViewModel
    {
        var result = await new DialogControl<object>(typeof(PosAcceptPaymentDialog)).ShowDialog(panel, Resources.Dictionary.t_AcceptPayment, usePosStyle: usePosStyle);
        return result as bool?;
    }
}
