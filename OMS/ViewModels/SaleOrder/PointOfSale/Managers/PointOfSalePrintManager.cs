/*
 * Drives printing and emailing of documents once a point-of-sale transaction finishes. It builds
 * the input model for the transaction-completed dialog from the payment panel and hands it to the
 * dialog through the shared view parameters. It then prints the reports the user picked and
 * renders the ones chosen for email to PDF files before sending them. When offline, receipts are
 * built from the sale order held in the local repository rather than by id. It also prints tiny
 * and generic labels. Between Initialize and Dispose it listens for a messenger event that either
 * prints a queued delayed job for a sale order or records that order id with a timestamp.
 */
using MireDex.Client.Utils;
using System.Collections.Concurrent;
using SimpleInjector;
using Microsoft.VisualStudio.Threading;
using OMS.CashRegister;
using OMS.Client.Data.Entities;
using OMS.Client.Data.Repositories;
using OMS.Client.Data.Repositories.Interfaces;
using OMS.Core;
using OMS.Core.Base;
using OMS.Core.Base.Offline;
using OMS.Core.Providers;
using OMS.Domain;
using OMS.Domain.Enums.Orders;
using OMS.Domain.Enums.SaleOrder;
using OMS.Domain.Models.CustomerCredit;
using OMS.Domain.Models.Payment;
using OMS.Domain.Models.SaleOrders;
using OMS.Domain.Models.SaleOrders.PointOfSale;
using OMS.Helpers.Report;
using OMS.Models.Shared;
using OMS.Models.Shared.Customer;
using OMS.Models.Shared.Enums;
using OMS.Models.Shared.Payment;
using OMS.Models.Shared.Reports.ShipOrder;
using OMS.Models.Shared.SaleOrder;
using OMS.Models.Shared.Settings;
using OMS.Navigation;
using OMS.Remote.Services.Orders.CustomerCredit;
using OMS.Remote.Services.Orders.SaleOrder;
using OMS.Reports.Client;
using OMS.Reports.DataSources.Label.TinyLabel;
using OMS.Reports.Label;
using OMS.Shared.Common.Enums;
using OMS.Shared.Common.Enums.SaleOrder;
using OMS.Shared.Common.Extensions.SaleOrder;
using OMS.Shared.Common.Helpers;
using OMS.UserControls.Orders.SaleOrder.PointOfSale.Dialogs;
using OMS.Utils;
using OMS.Utils.Helpers.Messenger;
using OMS.Utils.Settings;
using OMS.View;
using OMS.View.Core.UserControls.Base;
using OMS.ViewModels.Core.Base;
using OMS.ViewModels.Core.Payments.Interfaces;
using OMS.ViewModels.SaleOrder.PointOfSale.Dialogs.Models;
using SimpleInjector;
using OMS.Client.Data.Repositories;
using OMS.Client.Data.Repositories.Interfaces;
using OMS.UserControls.Orders.SaleOrder.PointOfSale;
using Scope = SimpleInjector.Scope;

namespace OMS.ViewModels.SaleOrder.PointOfSale.Managers;

public class PointOfSalePrintManager{
    private readonly ViewParams _viewParams;
    private readonly SaleOrderPrintService _saleOrderPrintService;
    private readonly InvoicePrintService _invoicePrintService;
    private readonly PrinterSettingManager _printerSettingManager;
    private readonly NavigationExplorer _navigationExplorer;
    private readonly CompanySettingsProvider _companySettingsProvider;
    private readonly ShipOrderPrintService _shipOrderPrintService;
    private readonly PickOrderPrintService _pickOrderPrintService;
    private readonly CustomerCreditService _customerCreditService;
    private readonly CustomerCreditPrintService _customerCreditPrintService;
    private readonly PaymentsPrintService _paymentsPrintService;
    private readonly Messenger _messenger;
    private readonly SaleOrderService _saleOrderService;
    private readonly LabelPrintProvider _labelPrintProvider;
    private readonly IOfflineManager _offlineManager;
    private readonly IRepositoryFactory _repositoryFactory;
    /// <summary>
    /// Static, so all instances share it, yet each constructor call replaces it with a new empty
    /// dictionary; SaveSaleOrder removes a queued job for an order id from it before printing that
    /// job.
    /// </summary>
    private static ConcurrentDictionary<long,PrintPosDelayedJob> _delayedPrints;
    /// <summary>
    /// Order ids whose event arrived with no queued job, mapped to the local time of that event;
    /// SaveSaleOrder drops entries older than five minutes. Like _delayedPrints, it is shared by
    /// all instances and reset by each constructor.
    /// </summary>
    private static ConcurrentDictionary<long, DateTime> _firedButNotPrintedSaleOrders;



    public PointOfSalePrintManager(
        ViewParams viewParams,
        SaleOrderPrintService saleOrderPrintService,
        InvoicePrintService invoicePrintService,
        PrinterSettingManager printerSettingManager,
        NavigationExplorer navigationExplorer,
        CompanySettingsProvider companySettingsProvider,
        ShipOrderPrintService shipOrderPrintService,
        PickOrderPrintService pickOrderPrintService,
        CustomerCreditService customerCreditService,
        CustomerCreditPrintService customerCreditPrintService,
        PaymentsPrintService paymentsPrintService,
        Messenger messenger,
        SaleOrderService saleOrderService,
        LabelPrintProvider labelPrintProvider,
        IOfflineManager offlineManager, 
        IRepositoryFactory repositoryFactory
        ){

        _viewParams = viewParams;
        _saleOrderPrintService = saleOrderPrintService;
        _invoicePrintService = invoicePrintService;
        _printerSettingManager = printerSettingManager;
        _navigationExplorer = navigationExplorer;
        _companySettingsProvider = companySettingsProvider;
        _shipOrderPrintService = shipOrderPrintService;
        _pickOrderPrintService = pickOrderPrintService;
        _customerCreditService = customerCreditService;
        _customerCreditPrintService = customerCreditPrintService;
        _paymentsPrintService = paymentsPrintService;
        _messenger = messenger;
        _saleOrderService = saleOrderService;
        _labelPrintProvider = labelPrintProvider;
        _offlineManager = offlineManager;
        _delayedPrints = new ConcurrentDictionary<long, PrintPosDelayedJob>();
        _firedButNotPrintedSaleOrders = new ConcurrentDictionary<long, DateTime>();
        _repositoryFactory = repositoryFactory;
    }

    public void Initialize(){
        // Passing this as the token lets Dispose unregister exactly this handler; until Initialize
        // runs, delayed-print events are not handled.
        _messenger.Register<long>(EventMessageTypes.CatchDelayedPrintsPosTransactionCompleted, SaveSaleOrder, this);
    }

    public PosTransactionCompletedDialogInputModel GetPosTransactionCompletedDialogInputModel(PointOfSaleViewModel viewModel){
        // A null number becomes empty so EndsWith cannot throw; a trailing "-D" is stripped, so
        // "SO1001-D" becomes "SO1001" and "SO1001" is kept as is.
        viewModel.Number??=string.Empty;
        var saleOrderNumber =
            viewModel.Number.EndsWith("-D")
                ? viewModel.Number.Remove(viewModel.Number.Length - 2)
                : viewModel.Number;
        
        var paymentPanel = viewModel.PaymentPanel;

        // Returns are lines with negative totals; with an empty item list containsReturn is false
        // but fullReturn is true, because All holds on an empty set.
        var containsReturn = viewModel.OrderItems.Any(x => x.TotalAmount < 0);
        var fullReturn = viewModel.OrderItems.All(x => x.TotalAmount < 0);
        var isWalkIn = viewModel.Model.OrderItems.Any(x => x.PointOfSaleProcessingActionType == PointOfSaleProcessingActionType.WalkIn); 

        return GetPosTransactionCompletedDialogInputModel(viewModel.Model.Id.GetValueOrDefault(), saleOrderNumber, viewModel.Total, containsReturn, fullReturn, isWalkIn, paymentPanel);
    }

    public PosTransactionCompletedDialogInputModel GetPosTransactionCompletedDialogInputModel(long saleOrderId, string saleOrderNumber, decimal total, bool containsReturn, bool fullReturn, bool isWalkIn,IPaymentPanelViewModel paymentPanel){
        // Cash amounts are multiplied by -1; cash entries summing to -20 give cashTotal 20, and a
        // null Cash list leaves cashTotal null.
        int moneyOutMultiplicatorDecimal = -1;
        // Without a payment panel or its payment view model no input model can be built, so
        // callers get null.
        if (paymentPanel?.PaymentViewModel == null){
            return null;
        }

        var onAccountTotal = paymentPanel.PaymentViewModel.OnAccounts.Sum(x => x.Amount);
        var cashTotal = paymentPanel.PaymentViewModel.Cash?.Sum(x => x.Amount) * moneyOutMultiplicatorDecimal;

        var credit = paymentPanel.PaymentViewModel.OverPayment;
        
        // A negative order total marks the transaction as a refund; it then decides whether
        // OverPayment shows the cash total or the credit.
        var hasRefund = total < 0;

        // Check and card amounts are sign-flipped like cash. CreditCardFeeAmount adds only
        // positive card charges and is null when Cards is null, because the null-conditional cuts
        // the whole chain short. ApplyOverpaymentToAccount needs a positive total, a positive
        // overpayment and an Account choice in the overpayment dialog.
        return new PosTransactionCompletedDialogInputModel{
            SaleOrderNumber = saleOrderNumber,
            Total = total,
            OverPayment = hasRefund ? cashTotal : credit,
            AmountDue = paymentPanel.PaymentViewModel.AmountDue,
            Accepted = paymentPanel.PaymentViewModel.Total,
            IsRefund = hasRefund,
            CashRefund = cashTotal,
            HasCashRefund = paymentPanel.OverpaymentDialogResult != null  && paymentPanel.OverpaymentDialogResult.Equals(OverpaymentDialogResult.Cash),
            Checks = paymentPanel.PaymentViewModel?.Checks?.Select(x => new PaymentCheckModel{
                Amount = x.Amount * -1, 
                CheckNumber = x.CheckNumber
            }).ToList(),
            HasCheckRefund =  paymentPanel.PaymentViewModel?.Checks?.Count > 0,
            CreditCards = paymentPanel.PaymentViewModel?.Cards?.Select(x => new PaymentCreditCardModel{
                CreditCardId = x.CreditCardId,
                Amount = x.Amount * -1,
                DisplayName = x.DisplayName
            }).ToList(),
            HasCreditCardRefund = paymentPanel.PaymentViewModel?.Cards?.Count > 0,
            AccountRefund = onAccountTotal,
            AccountName = paymentPanel.OwnerName,
            HasAccountRefund = hasRefund && onAccountTotal != 0,
            ContainsReturn = containsReturn,
            FullReturn = fullReturn,
            ApplyOverpaymentToAccount = total > 0 && paymentPanel.PaymentViewModel.OverPayment > 0 && (paymentPanel.OverpaymentDialogResult != null && paymentPanel.OverpaymentDialogResult.Equals(OverpaymentDialogResult.Account)),
            PaymentModel = paymentPanel.PaymentViewModel.GetModel(),
            OwnerId = paymentPanel.OwnerId,
            HasUsedCredit = paymentPanel.PaymentViewModel.CreditPaymentsViewModel.AmountApplied > 0,
            CreditCardFeeAmount = paymentPanel.PaymentViewModel.Cards?.Where(x=> x.CreditCardChargeAmount is > 0)
                .Sum(x=> (decimal)x.CreditCardChargeAmount),
        };
    }

    /// <summary>
    /// Adapter for a saved SaleOrderModel: Id must have a value, and returns are judged by line
    /// Amount rather than TotalAmount. No payment panel is passed, so a null inputModel cannot be
    /// rebuilt from payment data here.
    /// </summary>
    public async Task<PointOfSaleTransactionCompletedDialogResultModel> ShowPrintDialog(SaleOrderModel saleOrderModel, PosTransactionCompletedDialogInputModel inputModel){
        saleOrderModel.Number??=string.Empty;
        var saleOrderNumber =
            saleOrderModel.Number.EndsWith("-D")
                ? saleOrderModel.Number.Remove(saleOrderModel.Number.Length - 2)
                : saleOrderModel.Number;
        var isWalkIn = saleOrderModel.OrderItems.Any(x => x.PointOfSaleProcessingActionType == PointOfSaleProcessingActionType.WalkIn);

     

        return await ShowPrintDialog(saleOrderModel.Id.Value, saleOrderNumber, saleOrderModel.Total,
            saleOrderModel.OrderItems.Any(x => x.Amount < 0), saleOrderModel.OrderItems.All(x => x.Amount < 0),
            isWalkIn, inputModel, paymentViewModel:null);
    }

    /// <summary>
    /// Shows the dialog, prints what was picked, then builds and emails what was picked. When the
    /// dialog returns no result model, nothing is printed or rendered, yet an email may still be
    /// sent if the payment check asks for one, and null is returned.
    /// </summary>
    public async Task<PointOfSaleTransactionCompletedDialogResultModel> ShowPrintDialog(long saleOrderId, string saleOrderNumber, decimal total, bool containsReturn,
        bool fullReturn, bool isWalkIn, PosTransactionCompletedDialogInputModel inputModel,
        IPaymentPanelViewModel paymentViewModel = null){
        PointOfSaleTransactionCompletedDialogResultModel printType = null;
        var copiesCount = 1;

        inputModel ??= GetPosTransactionCompletedDialogInputModel(saleOrderId, saleOrderNumber, total, containsReturn,
            fullReturn, isWalkIn, paymentViewModel);

        // The dialog reads its input model from the shared view parameters, so this key must be
        // set before the dialog is created.
        _viewParams["InputModel"] = inputModel;

        var dialog = new OMS.View.Core.Controls.Dialog.DialogControl<object>(typeof(PosTransactionCompletedDialog));
        var result = await dialog.ShowDialog<object>();
        if (result is PointOfSaleTransactionCompletedDialogResultModel){
            printType = result as PointOfSaleTransactionCompletedDialogResultModel;
            copiesCount = printType.CopiesCount;
        }

        var payment = inputModel.PaymentModel;

        var isOffline = _offlineManager.IsOffline;
        SaleOrderModel model = null;
        // Offline, the order is read from the local repository and rebuilt from its stored JSON;
        // model stays null when no entity is found, and the offline receipt branches then skip
        // printing.
        if(isOffline ){
            using var repositoryContext = _repositoryFactory.CreateInstance<ISaleOrderRepository>();
            var entity = await repositoryContext.Instance.GetEntityById(saleOrderId);
            model = entity?.ModelJsonObject();
        }

        var orderStatus = await _saleOrderService.GetStatus(saleOrderId);
        // The order status is fetched in both modes; isDraft is passed to the order PDF, invoice
        // and packing slip reports.
        var isDraft = orderStatus.IsNotProcessed();
        
        if (printType != null && printType.ToPrint.Any()){

            // The gift receipt is printed only here, with the gift flag set; PrintDialogReports
            // has no gift-receipt branch.
            if (printType.ToPrint.Contains(OrderPrintDialogTypes.GiftReceipt)){
                if (!isOffline)
                {
                    await _saleOrderPrintService.PrintSaleOrderReceiptReport(null, new List<long> { saleOrderId }, payment, true, copiesCount, true);
                }
                else if (model != null)
                {
                    await _saleOrderPrintService.PrintSaleOrderReceiptReport(null, model, model.OrderItems, null, true, copiesCount, true, true);
                }
            }
                

            // A plain sale can always print its receipt; when the input model marks a refund or
            // used credit, the receipt is allowed only online.
            var allowPrintReciept = !inputModel.HasRefund && !inputModel.HasUsedCredit;

            if (!allowPrintReciept)
            {
                allowPrintReciept = !isOffline;
            } 

            if (printType.ToPrint.Contains(OrderPrintDialogTypes.Receipt) && allowPrintReciept){
                if (!isOffline)
                {
                    await _saleOrderPrintService.PrintSaleOrderReceiptReport(null, new List<long> { saleOrderId }, payment, false, copiesCount, true);
                    // Receipt is removed after the online print so that PrintDialogReports does
                    // not print it a second time. The offline branch does the same.
                    printType.ToPrint.Remove(OrderPrintDialogTypes.Receipt);
                }
                else if (model != null)
                {
                    await _saleOrderPrintService.PrintSaleOrderReceiptReport(null, model, model.OrderItems, null, false, copiesCount, true, true);
                    printType.ToPrint.Remove(OrderPrintDialogTypes.Receipt);
                }
            }

            // Prints the remaining selected reports with the same copy count, payment and draft
            // flag.
            await PrintDialogReports(printType, saleOrderId, isWalkIn, copiesCount, payment, isDraft);
        }


        var reportPathes = new List<string>();
        var goingToEmail = false;

        // Each selected email type is rendered to a PDF named after the stripped order number, for
        // example "SO1001_Invoice.pdf", and its path is collected for one email.
        if (printType is { ToEmail.Count: > 0 }){
            if (printType.ToEmail.Contains(OrderPrintDialogTypes.Receipt)){
                var receiptPath = await _saleOrderPrintService.CreateSaleOrderReceiptReport(null, new List<long> { saleOrderId }, payment, $"{saleOrderNumber}_Receipt.pdf", false, false, true, true);
                reportPathes.Add(receiptPath);
                goingToEmail = true;
            }

            if (printType.ToEmail.Contains(OrderPrintDialogTypes.OrderPdf)){
                var pdfReceiptPath = await _saleOrderPrintService.CreateReport(new List<long> { saleOrderId }, false, $"{saleOrderNumber}_PDFReceipt.pdf", false, false, true, isDraft);
                reportPathes.Add(pdfReceiptPath);
                goingToEmail = true;
            }

            if (printType.ToEmail.Contains(OrderPrintDialogTypes.GiftReceipt)){
                var giftCardReceiptPath = await _saleOrderPrintService.CreateSaleOrderReceiptReport(null, new List<long> { saleOrderId }, payment, $"{saleOrderNumber}_GiftCardReceipt.pdf", true, false, true, true);
                reportPathes.Add(giftCardReceiptPath);
                goingToEmail = true;
            }

            // The pick list is emailed only for walk-in orders, matching the walk-in check in
            // PrintPickList.
            if (printType.ToEmail.Contains(OrderPrintDialogTypes.PickList) && isWalkIn){
                var pickListPath = await _pickOrderPrintService.CreateReportBySaleOrderId(saleOrderId, $"{saleOrderNumber}_PickList.pdf", false, true);
                reportPathes.Add(pickListPath);
                goingToEmail = true;
            }

            if (printType.ToEmail.Contains(OrderPrintDialogTypes.PackingSlip)){
                var packSlipPath = await _shipOrderPrintService.CreateReportBySaleOrderId(saleOrderId, $"{saleOrderNumber}_PackingSlip.pdf", false, true, false, true, isDraft);
                reportPathes.Add(packSlipPath);
                goingToEmail = true;
            }

            if (printType.ToEmail.Contains(OrderPrintDialogTypes.Invoice)){
                var invoicePath = await _invoicePrintService.CreateInvoiceBySaleOrderId(saleOrderId, $"{saleOrderNumber}_Invoice.pdf", false, false, true, isDraft);
                reportPathes.Add(invoicePath);
                goingToEmail = true;
            }

            if (printType.ToEmail.Contains(OrderPrintDialogTypes.CustomerCredit)){
                var customerCredit = await _customerCreditService.LoadBySaleOrderReturn(saleOrderId);
                // Nothing is attached when no customer credit exists for this order's return.
                if (customerCredit != null){
                    var customerCreditPath = await _customerCreditPrintService.CreateReport($"{saleOrderNumber}_CustomerCredit.pdf", null, new OMS.ViewModels.Core.Report.BaseOrderReportParam<CustomerCreditModel, CustomerCreditItemModel>{Model = customerCredit, Items = customerCredit.OrderItems});
                    reportPathes.Add(customerCreditPath);
                    goingToEmail = true;
                }
            }
        }

        // Email goes out when any report was added, or when the payment check asks for it even
        // with an empty path list; the owner from the input model is passed to the email call.
        if (goingToEmail || _paymentsPrintService.CheckForOpenSendEmail(payment)){
            await _saleOrderPrintService.SendEmailFromList(saleOrderId, inputModel.OwnerId, reportPathes);
        }

        return printType;
    }
    
    /// <summary>
    /// Prints one tiny label; the order date uses the current culture's short date pattern, and a
    /// missing customer leaves name and phone null.
    /// </summary>
    public async Task PrintTinyLabel(SaleOrderModel model)
    {
        var labelData = new List<TinyLabelDataSource>();
        var data = new TinyLabelDataSource
        {
            Barcode = model.Barcode,
            SaleOrderNumber = model.Number,
            OrderDate = model.SalesOrderDate?.ToString("d"),
            CustomerName = model.Customer?.CompanyName,
            CustomerPhone = model.Customer?.MainPhone,
            ShippingDate = DateFromToHelper.GetDateAndTime(model.ShipmentDate),
        };
        labelData.Add(data);
        await _labelPrintProvider.PrintTinyLabel(labelData);
    }
    
    public async Task PrintGenericLabel(BaseChildControl window, SaleOrderModel model)
    {
        // The dialog result gives the label count; a null count ends the method without printing.
        var result = _navigationExplorer.ShowShipOrderGenericLabel();
        var count = result.GetOutputResult<int?>();
        if (!count.HasValue)
        {
            return;
        }

        var companySettings = await _companySettingsProvider.Get();
        // Shipping-information notes take priority for the memo, and a general memo note is used
        // only when that text is missing or blank.
        var memo = model.Notes?.FirstOrDefault(x => x.NoteReferenceType == NoteReferenceType.ShippingInformation)?.Text;

        if (string.IsNullOrWhiteSpace(memo))
        {
            memo = model.Notes?.FirstOrDefault(x => x.NoteReferenceType == NoteReferenceType.Memo)?.Text;
        }

        // Ship order numbers are de-duplicated and joined with ", ", so "S1", "S1", "S2" yields
        // "S1, S2".
        var shipOrders = model.RelatedShipOrders?.Select(x => x.ShipOrderNumber).Distinct().ToList();
        // Only lines with a pallet count are summed, and the total is rounded up, so 1.5 and 2
        // give 3.5 and then 4 labels' worth of pallets.
        var palletCount = model.OrderItems.Where(x => x.NumberOfPallets.HasValue).Sum(x => x.NumberOfPallets);
        var data = new BuildGenericLabelsReportModel
        {
            CustomerName = model.Customer?.Name,
            CustomerDisplayName = model.Customer?.DisplayName,
            MainPhone = model.Customer?.MainPhone,
            SaleOrderNumber = model.Number,
            ShipOrderNumber = shipOrders != null ? string.Join(", ", shipOrders) : null,
            Barcode = model.Barcode,
            LabelPrintSettings = new CustomerLabelPrintSettingsDto{UseLabelPrintSettings = false},
            ShippingAddress = AddressHelper.FormatOrderAddressEx(model.OrderShippingAddress, companySettings.HideCustomerNameOnShipTo),
            Memo = memo,
            Count = count.Value,
            PalletCount = palletCount.HasValue ? (int)Math.Ceiling(palletCount.Value) : 0
        };
        await _labelPrintProvider.PrintGenericLabels(data);
    }
    
    
    
    /// <summary>
    /// Prints the pick ticket (pick list) of the sale order.
    /// </summary>
    /// <summary>
    /// Prints the sale order with the given lines (it need not be saved).
    /// </summary>
    public Task<bool> PrintSaleOrder(SaleOrderModel model, IList<SaleOrderItemModel> items)
        => _saleOrderPrintService.PrintReport(null, model, items, false);

    /// <summary>
    /// Unlike PrintPickList, this prints the pick ticket whether or not the order is a walk-in.
    /// </summary>
    public Task<bool> PrintPickTicket(long saleOrderId, int copiesCount = 1)
        => _pickOrderPrintService.PrintReportBySaleOrderIds(null, new List<long> { saleOrderId }, copiesCount);

    private async Task PrintPickList(long saleOrderId, bool isWalkIn, int copiesCount = 1){
        if (isWalkIn){
            await _pickOrderPrintService.PrintReportBySaleOrderIds(null, new List<long> { saleOrderId }, copiesCount);
        }
    }

    /// <summary>
    /// Loads the customer credit created by this order's return and prints it with its own items;
    /// when none exists, nothing is printed.
    /// </summary>
    private async Task PrintCustomerCredit(long saleOrderId, int copiesCount = 1){
        var customerCredit = await _customerCreditService.LoadBySaleOrderReturn(saleOrderId);
        if (customerCredit != null){
            await _customerCreditPrintService.PrintReport(null, customerCredit, customerCredit.OrderItems,
                        false, copiesCount: copiesCount);
        }
    }

    /// <summary>
    /// Handler for the delayed-print event. It prunes stale markers, then prints a queued job if
    /// one exists for the id; otherwise it records the id with the current time.
    /// </summary>
    private void SaveSaleOrder(long saleOrderId){
       try
       {
           var now = DateTime.Now;
           // Entries older than five minutes are removed first; ToList copies the matches so
           // removal does not run during the enumeration.
           foreach (var demised in _firedButNotPrintedSaleOrders.Where(x => (now - x.Value).TotalMinutes > 5).ToList())
           {
               _firedButNotPrintedSaleOrders.TryRemove(demised.Key, out var _);
           }
           
           // TryRemove both fetches and takes the job, so a second event for the same id finds
           // nothing and only records a marker.
           if (!_delayedPrints.TryRemove(saleOrderId, out var oldProcess))
           {
              _firedButNotPrintedSaleOrders.TryAdd(saleOrderId, DateTime.Now);
              return;

           }
           // The print runs without awaiting, with the default single copy, no payment and no
           // draft flag. The catch below covers only work done before the first await inside
           // PrintDialogReports.
           PrintDialogReports(oldProcess.PrintType, oldProcess.SaleOrderId, oldProcess.IsWalkIn).Forget();
       }
       catch //when sevre throw error prevent unhandle exception 
       {
           return;
       }

    }

        /// <summary>
        /// Prints each selected type in a fixed order: receipt, pick list, order PDF, invoice,
        /// packing slip, customer credit. The pick list prints only for walk-in orders, and the
        /// gift receipt is not handled here.
        /// </summary>
        private async Task PrintDialogReports(PointOfSaleTransactionCompletedDialogResultModel printType, long saleOrderId,
        bool isWalkIn, int copiesCount = 1, ReceivePaymentModel payment = null, bool isDraft = false){
        if (printType.ToPrint.Contains(OrderPrintDialogTypes.Receipt)){
            await _saleOrderPrintService.PrintSaleOrderReceiptReport(null, new List<long> { saleOrderId }, payment, false, copiesCount, true);
        }

        if (printType.ToPrint.Contains(OrderPrintDialogTypes.PickList)){
            await PrintPickList(saleOrderId, isWalkIn, copiesCount);
        }

        if (printType.ToPrint.Contains(OrderPrintDialogTypes.OrderPdf)){
            await _saleOrderPrintService.PrintReport(null,
                new List<long> { saleOrderId }, false, false, copiesCount,isDraft);
        }

        if (printType.ToPrint.Contains(OrderPrintDialogTypes.Invoice)){
            await _invoicePrintService.PrintInvoicesBySaleOrderIds(null,
                new List<long> {saleOrderId}, false, copiesCount, isDraft);
        }

        if (printType.ToPrint.Contains(OrderPrintDialogTypes.PackingSlip)){
            await _shipOrderPrintService.PrintReportBySaleOrder(null,
                                saleOrderId, false, true, null, false, false, copiesCount, isDraft);
        }

        if (printType.ToPrint.Contains(OrderPrintDialogTypes.CustomerCredit)){
            await PrintCustomerCredit(saleOrderId, copiesCount);
        }
    }

    /// <summary>
    /// Removes the handler that Initialize registered with this instance as token; after this,
    /// delayed-print events are ignored by this manager.
    /// </summary>
    public  void Dispose(){
        _messenger.Unregister(EventMessageTypes.CatchDelayedPrintsPosTransactionCompleted, this);

    }
}
