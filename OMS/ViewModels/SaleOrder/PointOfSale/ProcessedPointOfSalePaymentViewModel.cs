/*
 * Takes a payment against a point-of-sale order through the payment panel and posts it to the sale
 * order service. AcceptPayment seeds the panel with the parent POS view model's amount due and
 * shows an accept-payment dialog. It settles any overpayment, then posts the payment, may open the
 * cash drawer, and on success reopens the order and shows print options. The parent is held
 * through a weak reference and must be set before AcceptPayment or InitMerchantPaymentModel runs,
 * because both read ParentViewModel.Model without a null check.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using DevExpress.Xpf.Core;
using MireDex.Client.Utils;
using OMS.Core.Providers;
using OMS.Domain.Enums.SaleOrder;
using OMS.Domain.Models.MerchantPayments;
using OMS.Domain.Models.Payment;
using OMS.Helpers.Report;
using OMS.Models.Shared;
using OMS.Models.Shared.SaleOrder;
using OMS.Navigation;
using OMS.Remote.Services;
using OMS.Remote.Services.Orders.SaleOrder;
using OMS.Resources;
using OMS.Shared;
using OMS.Shared.Common;
using OMS.Shared.Common.Enums;
using OMS.Shared.Common.Enums.SaleOrder;
using OMS.Utils.Helpers;
using OMS.Utils.Settings;
using OMS.View.Core.Controls.Dialog;
using OMS.View.Core.UserControls;
using OMS.View.Core.UserControls.Base;
using OMS.ViewModels.Core.Base;
using OMS.ViewModels.Core.Base.Interfaces;
using OMS.ViewModels.Core.Payments.Interfaces;
using OMS.ViewModels.Core.Payments.Interfaces.PaymentParts;
using OMS.ViewModels.SaleOrder.PointOfSale.Managers;

namespace OMS.ViewModels.SaleOrder.PointOfSale;

public class ProcessedPointOfSalePaymentViewModel : ICustomerPaymentBasedViewModel
{
    private readonly ViewParams _viewParams;
    private readonly NavigationExplorer _navigationExplorer;
    private readonly OMS.Remote.Services.Orders.ShipOrder.ShipOrderService _shipOrderService;
    private readonly SaleOrderService _saleOrderService;
    private readonly CompanySettingsProvider _companySettingsProvider;
    private readonly PrinterSettingManager _printerSettingManager;
    private readonly SaleOrderPrintService _saleOrderPrintService;
    private readonly PointOfSalePrintManager _pointOfSalePrintManager;


    /// <summary>
    /// Weak reference, so this view model does not keep the POS screen alive; Target can become
    /// null once the parent is collected.
    /// </summary>
    private WeakReferenceEx<PointOfSaleViewModel> _parentViewModel;

    public bool CanAddPayment { get; set; } = true;

    public ProcessedPointOfSalePaymentViewModel(IPaymentPanelViewModel paymentPanelViewModel, ViewParams viewParams,
        NavigationExplorer navigationExplorer,
        OMS.Remote.Services.Orders.ShipOrder.ShipOrderService shipOrderService,
        SaleOrderService saleOrderService, CompanySettingsProvider companySettingsProvider, PrinterSettingManager printerSettingManager,
        SaleOrderPrintService saleOrderPrintService, PointOfSalePrintManager pointOfSalePrintManager)
    {
        _viewParams = viewParams;
        _navigationExplorer = navigationExplorer;
        _shipOrderService = shipOrderService;
        _saleOrderService = saleOrderService;

        _companySettingsProvider = companySettingsProvider;
        _printerSettingManager = printerSettingManager;
        _saleOrderPrintService = saleOrderPrintService;
        _pointOfSalePrintManager = pointOfSalePrintManager;

        // Binds the injected panel back to this object and switches it to POS mode with a close
        // button, so the panel's callbacks reach this class.
        PaymentPanel = paymentPanelViewModel;
        PaymentPanel.ParentViewModel = this;
        PaymentPanel.IsPos = true;
        PaymentPanel.ShowClose = true;
    }

    public PointOfSaleViewModel ParentViewModel
    {
        get { return _parentViewModel?.Target; }
        set { _parentViewModel = new WeakReferenceEx<PointOfSaleViewModel>(value); }
    }

    public long? PaymentId { get; set; }
    public bool CanWriteOffPayment { get; set; }
    public bool ShowPaymentsPanel { get; set; }
    public IPaymentPanelViewModel PaymentPanel { get; set; }
    public decimal SubTotal { get; set; }
    public decimal TaxAmount { get; set; }
    public decimal Total { get; set; }
    public bool SimulatePaymentEdit { get; set; }
    /// <summary>
    /// This view model never asks for credit card overpayment validation to be skipped.
    /// </summary>
    public bool SkipCreditCardOverpaymentValidation => false;
    /// <summary>
    /// This and the next three interface members have empty bodies and have no effect here.
    /// </summary>
    public void RecalculateWriteOffForItems()
    {

    }

    public void RaiseCanExecuteChanged()
    {

    }

    public void RaisePropertiesChanged()
    {

    }

    public void WriteOffPaymentChanged()
    {
    }

    /// <summary>
    /// Fills the merchant payment request with the sale order context and finishes synchronously;
    /// CustomerId is null when no customer is selected.
    /// </summary>
    public Task InitMerchantPaymentModel(MerchantPaymentInitModel model)
    {
        model.BusinessObjectType = BusinessObjectType.SaleOrder;
        model.OrderId = ParentViewModel.Model.Id;
        model.OrderNumber = ParentViewModel.Model.Number;
        model.CustomerId = ParentViewModel.SelectedCustomer?.Id;
        return Task.CompletedTask;
    }

    /// <summary>
    /// Returns null instead of throwing when the parent has been released.
    /// </summary>
    public long? GetWarehouseId()
    {
        return ParentViewModel?.GetWarehouseId();
    }

    /// <summary>
    /// Returns true whenever the dialog returns a result, even if no payment model is built or
    /// PaySaleOrder fails. Returns false when the dialog is dismissed or the overpayment choice is
    /// declined.
    /// </summary>
    public async Task<bool> AcceptPayment()
    {
        // Company settings are loaded first because the cash overpayment choice below depends on
        // them.
        var settings = await _companySettingsProvider.Get();

        await PaymentPanel.Initialize();
        PaymentPanel.UserType = UserType.Customer;
        PaymentPanel.OwnerId = ParentViewModel.Model.Customer?.Id;
        // The panel's invoice amount and the shared "Total" view parameter both take the parent's
        // current amount due.
        PaymentPanel.PaymentViewModel.InvoiceAmount = ParentViewModel.PaymentPanel.PaymentViewModel.AmountDue;
        _viewParams["Total"] = ParentViewModel.PaymentPanel.PaymentViewModel.AmountDue;

        var dlg = new DialogControl<object>(typeof(UserControls.Orders.SaleOrder.PointOfSale.Dialogs.PosAcceptPaymentDialog));
        // A null result counts as cancellation: nothing is posted and the method returns false.
        var result = await dlg.ShowDialog<IPaymentPanelViewModel>(PaymentPanel, Resources.Dictionary.t_AcceptPayment);

        if (result != null)
        {
            var paymentModel = PaymentPanel.PaymentViewModel.GetModel();

            if (paymentModel != null)
            {
                // The overpayment branch needs all three conditions: tendered amount above the
                // parent's amount due, a negative PaymentDue, and no check refunds yet. Example:
                // due 50 and tendered 60 passes the first test.
                if (paymentModel.Amount > ParentViewModel.PaymentPanel.PaymentViewModel.AmountDue)
                {
                    var processCashBack = false;
                    if (PaymentPanel.PaymentViewModel.PaymentDue < 0)
                    {
                        if (paymentModel?.CheckRefunds == null || paymentModel?.CheckRefunds.Count == 0)
                        {
                            // A negative order total re-enables check refunds so they can be
                            // offered; they are disabled again after the choice is made.
                            if (Total < 0)
                            {
                                PaymentPanel.DisableCheckRefunds = false;
                            }

                            processCashBack = true;

                            // Only asks when no overpayment choice exists yet. With cash tendered
                            // and ShowOverpaymentOptionsForCashOnPOS off, the change becomes a
                            // cash refund with no dialog. Otherwise the dialog's return decides
                            // whether to continue.
                            if (PaymentPanel.OverpaymentDialogResult == null || (OverpaymentDialogResult)PaymentPanel.OverpaymentDialogResult ==
                                OverpaymentDialogResult.Nothing)
                            {
                                if (paymentModel?.InCash?.Count > 0 && !settings.ShowOverpaymentOptionsForCashOnPOS)
                                {
                                    PaymentPanel.OverpaymentDialogResult = OverpaymentDialogResult.CashRefund;
                                }
                                else
                                {
                                    processCashBack = await PaymentPanel.ShowOverpaymentDialogAsync(0.1m);
                                }
                            }

                            var cashBackResult = (OverpaymentDialogResult)PaymentPanel.OverpaymentDialogResult;
                            // The payment carries cash back only when the chosen result is
                            // CashRefund.
                            paymentModel.WithCashBack = cashBackResult == OverpaymentDialogResult.CashRefund;
                            PaymentPanel.DisableCheckRefunds = true;

                            // Declining the overpayment choice stops here, before anything is sent
                            // to the server.
                            if (!processCashBack)
                            {
                                return false;
                            }
                        }
                    }
                }

                var paySaleOrder = await _saleOrderService.PaySaleOrder(ParentViewModel.Model.Id!.Value, paymentModel);

                // The drawer opens when any tender type is present whose warehouse auto-open flag
                // is set. This runs whether or not PaySaleOrder succeeded. The last clause has no
                // parentheses, but && binds tighter than ||, so it groups like the others.
                if ((PaymentPanel.PaymentViewModel.Cards?.Count > 0 && ParentViewModel.Model.Warehouse.AutoOpenCashDrawerForCreditCards) ||
                    (PaymentPanel.PaymentViewModel.Cash?.Count > 0 && ParentViewModel.Model.Warehouse.AutoOpenCashDrawerForCashs) ||
                    (PaymentPanel.PaymentViewModel.Checks?.Count > 0 && ParentViewModel.Model.Warehouse.AutoOpenCashDrawerForChecks) ||
                    (PaymentPanel.PaymentViewModel.GiftCards?.Count > 0 && ParentViewModel.Model.Warehouse.AutoOpenCashDrawerForGiftCards) ||
                    PaymentPanel.PaymentViewModel.Vouchers?.Count > 0 && ParentViewModel.Model.Warehouse.AutoOpenCashDrawerForVouchers)
                {
                    ParentViewModel.PosParentViewModel?.OpenDrawer(false, true);
                }

                if (paySaleOrder)
                {
                    // The order is reopened after a successful payment so the POS screen shows its
                    // new state.
                    await ParentViewModel.PosParentViewModel.OpenOrder(ParentViewModel.Model.Id!.Value, true);

                    // Print options are shown for anonymous customers or when every item is
                    // shipped; All returns true for an empty item list.
                    var showPrintOptions = ParentViewModel.SelectedCustomer?.IsAnonymous == true
                                           || ParentViewModel.OrderItems.All(x => x.Model.PointOfSaleProcessingActionType == PointOfSaleProcessingActionType.Ship);

                    // Passes whether any and whether all item amounts are negative; for an empty
                    // list these are false and true.
                    await _pointOfSalePrintManager.ShowPrintDialog(ParentViewModel.Model.Id!.Value, ParentViewModel.Number,
                        ParentViewModel.Total, ParentViewModel.OrderItems.Any(x => x.Amount < 0),
                        ParentViewModel.OrderItems.All(x => x.Amount < 0), showPrintOptions, null, PaymentPanel);
                }

                // The panel's payment state is cleared after any attempt that built a payment
                // model, successful or not.
                PaymentPanel.PaymentViewModel.Reset();
            }
        }

        return result != null;
    }

    /// <summary>
    /// Prints a receipt automatically only when the company setting is on and a receipt printer is
    /// configured, then always shows the print dialog with the parent's amount due.
    /// </summary>
    private async Task AfterShipAction(bool isWalkIn)
    {
        var companySettings = await _companySettingsProvider.Get();
        var printerSettings = _printerSettingManager.Settings;

        if (companySettings.AutoPrintReceiptOnPos && !string.IsNullOrEmpty(printerSettings.PaymentReceiptPrinter))
        {
            await _saleOrderPrintService.PrintSaleOrderReceiptReport(null,
                new List<long> { ParentViewModel.Model.Id!.Value },
                PaymentPanel.PaymentViewModel.GetModel(), false, 1, false);
        }

        await _pointOfSalePrintManager.ShowPrintDialog(ParentViewModel.Model.Id!.Value, ParentViewModel.Number,
            ParentViewModel.PaymentPanel.PaymentViewModel.AmountDue, false, false, isWalkIn, null, PaymentPanel);
    }
}
