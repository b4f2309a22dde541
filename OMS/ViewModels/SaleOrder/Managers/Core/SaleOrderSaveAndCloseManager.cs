/*
 * Saves and processes a sale order from its edit view model, and gates that save behind customer
 * hold checks, a forced price comparison and allocation adjustments. Initialize binds the view
 * model to this manager and to five helper managers; every later method reads the order back
 * through GetViewModel. SaveInternal runs the gates in a fixed order, sends the order, its lines
 * and its payment to SaleOrderService, and then runs the follow-up steps: purchase processing, the
 * receipt e-mail, the print dialog and the chosen next action. CanSaveAndClose and
 * CanSaveAndCloseWithoutValidate refuse while the save command tag is marked running, which
 * ProcessCustomerAccountVerification sets around its own save.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using MireDex.Client.Utils;
using OMS.Core.Base.Security;
using OMS.Core.Providers;
using OMS.Domain.Enums.Orders;
using OMS.Domain.Models.Orders;
using OMS.Domain.Models.Payment;
using OMS.Helpers.Report;
using OMS.Measurements.Services;
using OMS.Models.Shared;
using OMS.Models.Shared.Base;
using OMS.Models.Shared.Settings;
using OMS.Navigation;
using OMS.Remote.Services.Dictionaries.Taxes;
using OMS.Remote.Services.Orders.SaleOrder;
using OMS.Remote.Services.Payment;
using OMS.Schedule.Navigation;
using OMS.Shared.Common.Enums;
using OMS.Shared.Common.Enums.ActionsManager;
using OMS.Shared.Common.Enums.Customer;
using OMS.Shared.Common.Enums.Item;
using OMS.Shared.Common.Enums.SaleOrder;
using OMS.Shared.Common.Extensions;
using OMS.UserControls.Orders;
using OMS.Utils.Helpers.Messenger;
using OMS.View.Core.Controls.Dialog;
using OMS.View.Core.UserControls.Base;
using OMS.ViewModels.Core.Helpers;
using OMS.ViewModels.Core.Helpers.Interfaces;
using OMS.ViewModels.Core.Managers;
using OMS.ViewModels.Core.Navigation;
using OMS.ViewModels.Core.Payments.Interfaces;
using OMS.ViewModels.Managers.CashRegister;
using OMS.ViewModels.SaleOrder.Edit;
using OMS.ViewModels.SaleOrder.Managers.PurchaseOrder;
using OMS.Domain.Enums.SaleOrder;

namespace OMS.ViewModels.SaleOrder.Managers.Core
{
    public partial class SaleOrderSaveAndCloseManager : BaseViewModelManager<SaleOrderViewModel>
    {
        /// <summary>
        /// Collaborators come from the constructor; the helper managers among them are bound to the
        /// same view model in Initialize.
        /// </summary>
        private readonly SaleOrderSaveDraftManager _saleOrderSaveDraftManager;
        private readonly SaleOrderAcknowledgeManager _saleOrderAcknowledgeManager;
        private readonly SaleOrderUtilsManager _saleOrderUtilsManager;
        private readonly MessageDialog _messageDialog;
        private readonly SaleOrderInitManager _saleOrderInitManager;
        private readonly SaleOrderHoldOnManager _saleOrderHoldOnManager;
        private readonly NavigationExplorer _navigationExplorer;
        private readonly ScheduleNavigationExplorer _scheduleNavigationExplorer;
        private readonly Messenger _messenger;
        private readonly ViewParams _viewParams;
        private readonly SaleOrderService _saleOrderService;
        private readonly CashRegisterManager _cashRegisterManager;
        private readonly CompanySettingsProvider _companySettingsProvider;
        private readonly PaymentService _paymentService;
        private readonly SaleOrderQuotingManager _saleOrderQuotingManager;
        private readonly SaleOrderToPurchaseProcessManager _saleOrderToPurchaseProcessManager;
        private readonly MeasurementService _measurementService;
        private readonly SaleOrderSplitManager _saleOrderSplitManager;
        private readonly ITransactionNavigationHelper _transactionNavigationHelper;
        private readonly SecurityManager _securityManager;
        private readonly PaymentsPrintService _paymentsPrintService;
        private readonly CommandExecutionManager _commandExecutionManager;
        private readonly SaleOrderPrintService _saleOrderPrintService;
        private readonly TaxCodeSettingService _taxCodeSettingService;
        private readonly SaleOrderItemService _saleOrderItemService;
        private readonly IErrorsResultProvider _errorsResultProvider;

        /// <summary>
        /// Key under which CommandExecutionManager tracks a running save. Only
        /// ProcessCustomerAccountVerification marks it running and finished; SaveInternal does not
        /// set it itself.
        /// </summary>
        private string _saveCommandTag = "SaveCommandTag";

        /// <summary>
        /// Only stores the injected dependencies; nothing is called until Initialize.
        /// </summary>
        public SaleOrderSaveAndCloseManager(SaleOrderSaveDraftManager saleOrderSaveDraftManager,
            SaleOrderAcknowledgeManager saleOrderAcknowledgeManager,
            SaleOrderUtilsManager saleOrderUtilsManager,
            SaleOrderInitManager saleOrderInitManager,
            MessageDialog messageDialog,
            NavigationExplorer navigationExplorer,
            ScheduleNavigationExplorer scheduleNavigationExplorer,
            Messenger messenger,
            ViewParams viewParams,
            SaleOrderService saleOrderService,
            CashRegisterManager cashRegisterManager,
            CompanySettingsProvider companySettingsProvider,
            SaleOrderHoldOnManager saleOrderHoldOnManager,
            PaymentService paymentService,
            SaleOrderQuotingManager saleOrderQuotingManager,
            SaleOrderToPurchaseProcessManager saleOrderToPurchaseProcessManager,
            MeasurementService measurementService,
            SaleOrderSplitManager saleOrderSplitManager,
            ITransactionNavigationHelper transactionNavigationHelper,
            SecurityManager securityManager,
            PaymentsPrintService paymentsPrintService,
            CommandExecutionManager commandExecutionManager,
            SaleOrderPrintService saleOrderPrintService,
            TaxCodeSettingService taxCodeSettingService,
            SaleOrderItemService saleOrderItemService,
            IErrorsResultProvider errorsResultProvider)
        {
            _saleOrderSaveDraftManager = saleOrderSaveDraftManager;
            _saleOrderAcknowledgeManager = saleOrderAcknowledgeManager;
            _saleOrderUtilsManager = saleOrderUtilsManager;
            _saleOrderInitManager = saleOrderInitManager;
            _navigationExplorer = navigationExplorer;
            _scheduleNavigationExplorer = scheduleNavigationExplorer;
            _messageDialog = messageDialog;
            _messenger = messenger;
            _viewParams = viewParams;
            _saleOrderService = saleOrderService;
            this._cashRegisterManager = cashRegisterManager;
            _companySettingsProvider = companySettingsProvider;
            _saleOrderHoldOnManager = saleOrderHoldOnManager;
            _paymentService = paymentService;
            _saleOrderQuotingManager = saleOrderQuotingManager;
            _saleOrderToPurchaseProcessManager = saleOrderToPurchaseProcessManager;
            _measurementService = measurementService;
            _saleOrderSplitManager = saleOrderSplitManager;
            _securityManager = securityManager;
            _paymentsPrintService = paymentsPrintService;
            _transactionNavigationHelper = transactionNavigationHelper;
            _commandExecutionManager = commandExecutionManager;
            _saleOrderPrintService = saleOrderPrintService;
            _taxCodeSettingService = taxCodeSettingService;
            _saleOrderItemService = saleOrderItemService;
            _errorsResultProvider = errorsResultProvider;
        }
        
        /// <summary>
        /// Must run before the other methods, because they all read the order through GetViewModel
        /// and rely on the helper managers sharing the same view model.
        /// </summary>
        public void Initialize(SaleOrderViewModel viewModel)
        {
            SetViewModel(viewModel);
            _saleOrderSaveDraftManager.Initialize(viewModel);
            _saleOrderAcknowledgeManager.Initialize(viewModel);
            _saleOrderUtilsManager.Initialize(viewModel);
            _saleOrderHoldOnManager.Initialize(viewModel);
            _saleOrderQuotingManager.Initialize(viewModel);
        }

        /// <summary>
        /// Returns false while the save command is running, so a second save cannot start;
        /// otherwise it applies the full validation of IsOrderValid.
        /// </summary>
        public bool CanSaveAndClose(BaseChildControl window)
        {
            if (!string.IsNullOrEmpty(_saveCommandTag) && !_commandExecutionManager.CheckCommandCanExecute(_saveCommandTag))
            {
                return false;
            }

            return IsOrderValid(window);
        }

        /// <summary>
        /// Valid needs three things: the view model's own IsCanSave check, a selected customer
        /// whose AdditionalInfo is loaded, and at least one non-empty line.
        /// </summary>
        public bool IsOrderValid(BaseChildControl window)
        {
            var viewModel = GetViewModel();

            var isOrderValid = viewModel.IsCanSave(window) && viewModel.SelectedCustomer?.AdditionalInfo != null;
            // Despite its name, this is true when at least one line is not empty. With no lines at
            // all, All returns true and the order is invalid; the same happens when every line is
            // empty.
            var isAllLinesEmpty = !viewModel.OrderItems.All(x => x.IsEmptyItem);

            return isOrderValid && isAllLinesEmpty;
        }

        /// <summary>
        /// A lighter gate than CanSaveAndClose: it skips IsCanSave and the customer check, and
        /// requires only an idle save command, an initialized view model and no errors in custom
        /// dictionaries or fields.
        /// </summary>
        public bool CanSaveAndCloseWithoutValidate()
        {
            if (!string.IsNullOrEmpty(_saveCommandTag) && !_commandExecutionManager.CheckCommandCanExecute(_saveCommandTag))
            {
                return false;
            }

            var viewModel = GetViewModel();

            if (!viewModel.IsInitialized)
            {
                return false;
            }

            // A null collection counts as having no errors.
            if (viewModel.CustomDictionaries != null)
            {
                if (viewModel.CustomDictionaries.Any(x => x.HasErrors)) return false;
            }

            if (viewModel.CustomFields != null)
            {
                if (viewModel.CustomFields.Any(x => x.HasErrors)) return false;
            }

            return true;
        }

        /// <summary>
        /// This marks the save command as running so that CanSaveAndClose rejects re-entry. It is
        /// marked finished when the method ends, whatever the answer or outcome, and the method
        /// returns true for any answer.
        /// </summary>
        public async Task<bool> ProcessCustomerAccountVerification(BaseChildControl window)
        {
            _commandExecutionManager.SetCommandRunning(_saveCommandTag);

            try
            {
                var viewModel = GetViewModel();

                // Indexes are refreshed before the item models are gathered for the verification
                // prompt.
                viewModel.UpdateItemIndexes();

                // Asks the user about the customer's account status for the current lines; the
                // answer decides whether the order is saved.
                var customerAccountVerificationResult = await _saleOrderHoldOnManager.CustomerAccountVerification(
                    _saleOrderUtilsManager.GetItemModels(false, false), window, OrderHoldOnReason.None);

                if (customerAccountVerificationResult == MessageBoxResult.Yes)
                {
                    // A Yes saves with no pick order, normal allocation and no back-order, and
                    // closes the window. This runs while the command is still marked running.
                    await SaveAndClose(window, false, false, false);
                    return true;
                }

                return true;
            }
            finally
            {
                _commandExecutionManager.SetCommandFinished(_saveCommandTag);
            }
        }

        /// <summary>
        /// Returns true when the save may go on and false when the user declined a hold prompt. It
        /// is called with a null override from SaveInternal, so every check below applies there.
        /// </summary>
        public async Task<bool> CheckCustomerOnHold(BaseChildControl window, HoldedOrderAdminOverrideInfoDto adminOverrideInfoModel)
        {
            // The hold info is refreshed before the estimate exit, so estimates also get it
            // refreshed.
            await _saleOrderHoldOnManager.GetCustomerHoldOn(false);

            var viewModel = GetViewModel();
            if (viewModel.IsEstimate)
            {
                return true;
            }

            // The lock check needs a saved order and no admin override. A locked order entry
            // prompts the user; No stops, and any other answer falls through to the checks below.
            if (adminOverrideInfoModel == null && viewModel.Model?.Id != null)
            {
                var lastHoldDetails = await _saleOrderService.LoadHoldDetail(viewModel.Model!.Id!.Value);
                var isOrderLocked = lastHoldDetails?.OrderLock?.OrderEntry?.IsLocked;
        
                if (isOrderLocked == true)
                {
                    var customerAccountVerificationResults = await _saleOrderHoldOnManager.CustomerAccountVerification(_saleOrderUtilsManager.GetItemModels(false, false), window, OrderHoldOnReason.None);
        
                    if (customerAccountVerificationResults == MessageBoxResult.No)
                    {
                        return false;
                    }
                }
            }
            
            // A blocking deposit forces the prompt by itself; because of the ||,
            // IsHoldVerificationNeeded is then not called.
            var customerAccountVerificationResult = await viewModel.IsDepositBlockingAsync();
            var isHoldVerificationNeeded = customerAccountVerificationResult || await IsHoldVerificationNeeded(viewModel, adminOverrideInfoModel);
            if (!isHoldVerificationNeeded)
            {
                return true;
            }

            // Only an explicit No stops the save; Yes or any other result returns true.
            var yesNoAnswer = await _saleOrderHoldOnManager.CustomerAccountVerification(_saleOrderUtilsManager.GetItemModels(false, false), window, OrderHoldOnReason.None);

            if (yesNoAnswer == MessageBoxResult.No)
            {
                return false;
            }
            
            return true;
        }

        /// <summary>
        /// Decides whether the hold prompt is needed by trying a series of exits in order; the
        /// first one that matches returns false. It also stores the server's hold reason on the
        /// view model.
        /// </summary>
        private async Task<bool> IsHoldVerificationNeeded(SaleOrderViewModel viewModel, HoldedOrderAdminOverrideInfoDto adminOverrideInfoModel)
        {
            if (viewModel.HoldOnStatus == HoldOnStatus.Approved)
            {
                return false;
            }

            var totalApplied = ((IEditViewModelWithPayment)viewModel.PaymentPanel).PaymentViewModel.TotalApplied;
            var customerHoldOnReasons = viewModel.CustomerHoldOnInfo?.HoldOnReasons ?? new List<CustomerHoldOnReason>();

            // A zero-total order skips the prompt unless the customer is on hold for an overdue
            // account. With Total 0 and AccountOverdue present, the check below does not apply
            // either, because it requires Total > 0.
            if (viewModel.Total == 0 && !customerHoldOnReasons.Contains(CustomerHoldOnReason.AccountOverdue))
            {
                return false;
            }

            // A fully paid order needs no prompt: Total 100 with 100 applied exits here, while
            // 99.99 applied goes on.
            if (totalApplied >= viewModel.Total && viewModel.Total > 0)
            {
                return false;
            }

            if (adminOverrideInfoModel != null)
            {
                return false;
            }

            if (AreHoldReasonsCoveredByApprovals(viewModel))
            {
                return false;
            }

            // Needs a selected customer with an Id. Model.Id may be null for a new order. The
            // result overwrites viewModel.HoldOnReason, which the last two checks read.
            viewModel.HoldOnReason = await _saleOrderService.GetDraftSaleOrderHoldOnReason(viewModel.SelectedCustomer.Id.Value, viewModel.Total, totalApplied, viewModel.PaymentTermInfo?.DepositPercent, viewModel.Model.Id);

            if (viewModel.HoldOnReason == OrderHoldOnReason.None && viewModel.HoldOnStatus != HoldOnStatus.Requested)
            {
                return false;
            }

            // An active hold request skips the prompt when the customer has no hold reason.
            if(viewModel.ProcessingRestrictionsState?.RequestHoldActive == true && (viewModel.CustomerHoldOnInfo == null || viewModel.CustomerHoldOnInfo.HoldOnReason == CustomerHoldOnReason.None))
            {
                return false;
            }

            // Needs customer hold info whose account is not past due, and either the stored order
            // reason is None while the customer has a reason, or the fetched reason is not Other.
            // Example: fetched Other, stored None, customer CreditLimitExceeded, not past due →
            // true.
            return ((viewModel.Model.HoldOnReason == OrderHoldOnReason.None && viewModel.CustomerHoldOnInfo != null && viewModel.CustomerHoldOnInfo.HoldOnReason != CustomerHoldOnReason.None) || viewModel.HoldOnReason != OrderHoldOnReason.Other)
                && viewModel.CustomerHoldOnInfo != null && viewModel.CustomerHoldOnInfo.AccountPastDue == false;
        }

        /// <summary>
        /// True only when the customer has real hold flags and every flag checked here has its
        /// matching approved restriction. A false result lets IsHoldVerificationNeeded continue.
        /// </summary>
        private bool AreHoldReasonsCoveredByApprovals(SaleOrderViewModel viewModel)
        {
            var holdOnReasons = viewModel.CustomerHoldOnInfo?.HoldOnReason ?? CustomerHoldOnReason.None;
            
            // No reason, or the DoNotHold flag, counts as not covered.
            if (holdOnReasons == CustomerHoldOnReason.None || holdOnReasons.HasFlag(CustomerHoldOnReason.DoNotHold))
            {
                return false;
            }
            
            // Example: CreditLimitExceeded | AccountOverdue with only CreditHold approved fails at
            // the next check and returns false. A reason that carries neither of these two flags
            // reaches true.
            if (holdOnReasons.HasFlag(CustomerHoldOnReason.CreditLimitExceeded) && !viewModel.IsRestrictionApproved(SaleOrderProcessingRestrictionType.CreditHold))
            {
                return false;
            }

            if (holdOnReasons.HasFlag(CustomerHoldOnReason.AccountOverdue) && !viewModel.IsRestrictionApproved(SaleOrderProcessingRestrictionType.AccountDue))
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Returns true when the save must stop so that prices get compared first. The comparison
        /// view is opened only when its command can execute, but true is returned either way.
        /// </summary>
        private bool ForceOpenComparison(BaseChildControl window, SaleOrderViewModel viewModel, CompanySettingsDto settings)
        {
            if (viewModel.Model.IgnoreCheckPriceCost)
            {
                return false;
            }

            if (!settings.RestrictProcessSaleOrderWithoutComparePricing)
            {
                return false;
            }

            if (viewModel.IsSaleOrderComparePricesShowing)
            {
                return false;
            }

            // Only real, comparable lines count: no empty lines, group footers, void or partially
            // processed lines, document items, lines without an item, or items hidden from
            // comparison.
            var itemsToCompare = viewModel.OrderItems.Where(x => !x.IsEmptyItem
                && x is not SaleOrderGroupItemFooterViewModel
                && x.Status != SaleOrderItemStatus.Void
                && x.Status != SaleOrderItemStatus.PartiallyProcessed
                && x.SelectedItemShortModel != null
                && x.SelectedItemShortModel.Type != ItemType.Document
                && x.SelectedItemShortModel.AdditionalInfo?.DoNotShowOnComparisonScreen != true).ToList();

            if (itemsToCompare.Count == 0)
            {
                return false;
            }

            // One line that is not reserved to a purchase order, or that has an empty reservation
            // list, is enough. A ReservePO line whose reservation info is null does not match,
            // because ?.Count == 0 is then false. If every line is ReservePO with at least one
            // reservation, the save goes on.
            if (itemsToCompare.Any(x => x.AllocationType != AllocationType.ReservePO || x.Model.PurchaseOrderReservationInfo?.Count == 0))
            {
                if (viewModel.ComparePricesCommand.CanExecute(window))
                {
                    viewModel.ComparePricesCommand.Execute(window);
                }

                return true;
            }

            return false;
        }

        /// <summary>
        /// Sends the receipt only when at least one card, cash or check payment asks for an e-mail.
        /// The order report is saved to a file first and attached, along with a name entry that
        /// links the mail to this sale order.
        /// </summary>
        private async Task EmailPaymentReceiptAsync(SaleOrderViewModel viewModel, ReceivePaymentModel paymentModel)
        {
            if (paymentModel == null || (!paymentModel.ByCards.Any(x => x.SendEmail) && !paymentModel.InCash.Any(x => x.SendEmail) && !paymentModel.WithChecks.Any(x => x.SendEmail)))
            {
                return;
            }

            var receiptFilePath = await _saleOrderPrintService.SaveReportById(viewModel.Model);
            await _paymentsPrintService.EmailReport(paymentModel, ((IEditViewModelWithPayment)viewModel.PaymentPanel).OwnerId, new List<string>() { receiptFilePath }, new List<NameDto>() { new NameDto() { Id = viewModel.Model.Id, BusinessObjectType = OMS.Shared.Common.Enums.BusinessObjectType.SaleOrder, Name = viewModel.Number}});
        }

        /// <summary>
        /// Opens the print dialog only when the company setting asks for it. It returns true in
        /// every path, and SaveInternal ignores the result.
        /// </summary>
        private async Task<bool> PrintReportsAfterSave(SaleOrderViewModel viewModel, BaseChildControl window)
        {
            var companySettings = await _companySettingsProvider.Get();
            if (!companySettings.ShowPrintDialogSOSaveAndProccess)
            {
                return true;
            }

            var printTypes = new List<OrderPrintDialogTypes>
                {OrderPrintDialogTypes.TinyLabel, OrderPrintDialogTypes.SaleReceipt, OrderPrintDialogTypes.ShippingOrders, OrderPrintDialogTypes.AdvancedPrinting};
            // The cheque report is offered only for orders with a currency.
            if (viewModel.Currency != null)
            {
                printTypes.Add(OrderPrintDialogTypes.Cheque);
            }

            var printOptions = new OrderPrintDialogModel
            {
                Mode = OMS.Domain.Enums.ControlMode.View,
                PrintTypes = printTypes.ToList()
            };

            var printDialog = new DialogControl<IEnumerable<OrderPrintDialogTypes>>(typeof(OrderPrintDialog));

            var printResult = await printDialog.ShowDialog<object>(printOptions);
            // A null result, meaning nothing was chosen, skips printing.
            if (printResult == null)
            {
                return true;
            }

            // The answer is turned into an array once, so the five Contains checks below do not
            // enumerate it again.
            var printResult1 = printResult as OrderPrintDialogTypes[] ?? printResult.ToArray();

            // The chosen reports are printed in this fixed order, whatever order they were picked
            // in.
            if (printResult1.Contains(OrderPrintDialogTypes.TinyLabel))
            {
                viewModel.PrintTinyLabel();
            }

            if (printResult1.Contains(OrderPrintDialogTypes.SaleReceipt))
            {
                await viewModel.PrintSalesReceiptInternal(window);
            }

            if (printResult1.Contains(OrderPrintDialogTypes.ShippingOrders))
            {
                await viewModel.ShowShipOrdersInternal(true);
            }

            if (printResult1.Contains(OrderPrintDialogTypes.AdvancedPrinting))
            {
                await viewModel.PrintReportAsync(window);
            }

            if (printResult1.Contains(OrderPrintDialogTypes.Cheque))
            {
                await viewModel.PrintCurrencyReportInternal(window);
            }

            return true;
        }

        /// <summary>
        /// Sets the allocation of the unprocessed, non-empty lines before the save. With
        /// skipAllocation, every such line becomes DoNotReserve with a subtype. Without it, lines
        /// marked DoNotReserve or None are reassigned by item type.
        /// </summary>
        private void RaiseBySkipAllocation(SaleOrderViewModel viewModel, bool skipAllocation, bool isBackOrder)
        {
            var notReserveAllocationSubType = NotReserveAllocationSubType.None;

            // The subtype is BackOrder for a back-order. Otherwise it is Auto when the default
            // allocation is AllocateAll or AllocatePickShip, and None in any other case.
            if (skipAllocation)
            {
                if (isBackOrder)
                {
                    notReserveAllocationSubType = NotReserveAllocationSubType.BackOrder;
                }
                else if (viewModel.DefaultAllocationType == CompanySettingsAllocationType.AllocateAll || viewModel.DefaultAllocationType == CompanySettingsAllocationType.AllocatePickShip)
                {
                    notReserveAllocationSubType = NotReserveAllocationSubType.Auto;
                }
            }

            var orderItems = viewModel.OrderItems.Where(x => !x.IsProcessed && !x.IsEmptyItem).ToList();

            if (skipAllocation)
            {
                foreach (var item in orderItems)
                {
                    item.AllocationType = AllocationType.DoNotReserve;
                    item.NotReserveAllocationSubType = notReserveAllocationSubType;
                }
            }
            else
            {
                foreach (var orderItem in orderItems.Where(x => x.AllocationType == AllocationType.DoNotReserve || x.AllocationType == AllocationType.None))
                {
                    // A DoNotReserve line that already has a subtype keeps its choice.
                    if (orderItem.AllocationType == AllocationType.DoNotReserve && orderItem.NotReserveAllocationSubType != NotReserveAllocationSubType.None)
                        continue;

                    if (orderItem.SelectedItemShortModel != null)
                    {
                        // A line with a pending SaveLines action is reset to unallocated and
                        // unprocessed, and its status is recomputed.
                        if (viewModel.Actions != null && viewModel.Actions.Count > 0 && viewModel.Actions.FirstOrDefault(x => x.Action == ActionType.SaveLines && x.ObjectId == orderItem.Model.Id) != null)
                        {
                            orderItem.AllocationType = AllocationType.None;
                            orderItem.NotReserveAllocationSubType = NotReserveAllocationSubType.None;
                            orderItem.Model.IsProcessed = false;//If the processing message exists override it
                            orderItem.UpdateStatus(false);
                        }
                        else if (orderItem.SelectedItemShortModel.Type == ItemType.Default || orderItem.SelectedItemShortModel.Type.IsServiceType())
                        {
                            // Example: a service item on a line that can raise a PO request
                            // becomes CreateNewPO; the same item without that ability becomes
                            // ToReceive. Inventory and assembly items are left as None.
                            orderItem.AllocationType = orderItem.CanCreatePoRequest ? AllocationType.CreateNewPO : AllocationType.ToReceive;
                        }
                        else if(orderItem.SelectedItemShortModel.Type.IsInventoryOrAssembly())
                        {
                            orderItem.AllocationType = AllocationType.None;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Returns true, after an info message, when the caller must stop because the server has
        /// queued the order for deletion. An unsaved order (null id) is never queued.
        /// </summary>
        public async Task<bool> OrderIsQueuedForDeletion(long? saleOrderId)
        {
            if (!saleOrderId.HasValue)
            {
                return false;
            }

            var isDeleting = await _saleOrderService.IsQueuedForDeletion(saleOrderId.Value);
            if (isDeleting)
            {
                _messageDialog.Show("Unable to proceed, order is queued for deletion.", MessageType.Info);
                return true;
            }

            return false;
        }

        /// <summary>
        /// Saves and processes the order, then closes its window (or, without
        /// shouldCloseWindow, reloads it). isNotReserved skips the allocation of the lines,
        /// isBackOrder marks them back-ordered, and createPickOrderAfterSave asks the server for a
        /// pick order.
        /// </summary>
        public Task<bool> SaveAndClose(BaseChildControl window, bool createPickOrderAfterSave = false, bool isNotReserved = false,
            bool isBackOrder = false, bool shouldCloseWindow = true)
        {
            // shouldCloseWindow picks both the next action and the close flag: true gives Close,
            // and false gives Refresh, which reloads the order.
            return SaveInternal(window, isNotReserved, isBackOrder,
                shouldCloseWindow ? SaveSaleOrderNextAction.Close : SaveSaleOrderNextAction.Refresh,
                shouldCloseWindow, createPickOrderAfterSave);
        }

        /// <summary>
        /// Saves and processes the order and then does nextAction; closeWindow lets a Close or
        /// PrintAndClose close the window.
        /// </summary>
        public Task<bool> Save(BaseChildControl window, bool isNotReserved = false, bool isBackOrder = false,
            SaveSaleOrderNextAction nextAction = SaveSaleOrderNextAction.None, bool closeWindow = true, bool createPickOrderAfterSave = false)
        {
            // Passes through unchanged; the default None next action reloads the order after a
            // successful save.
            return SaveInternal(window, isNotReserved, isBackOrder, nextAction, closeWindow, createPickOrderAfterSave);
        }

        /// <summary>
        /// The hold checks, the forced price comparison, the allocation choices and the overpayment
        /// question come first; any of them can stop the save. The order, its lines and its payment
        /// then go to the server: a new or unprocessed order is saved and processed, a processed one
        /// is updated with its pending actions. After a save that went through, the purchase orders
        /// drafted by compare prices are processed, the payment receipt is e-mailed when a payment
        /// asks for it, the print dialog may open, and the next action runs.
        /// </summary>
        private async Task<bool> SaveInternal(BaseChildControl window, bool isNotReserved, bool isBackOrder,
            SaveSaleOrderNextAction nextAction, bool closeWindow, bool createPickOrderAfterSave)
        {
            var viewModel = GetViewModel();
            // The settings are read once and used only by the forced price comparison.
            var settings = await _companySettingsProvider.Get();

            // The null override means the locked-order check and the full hold check both run.
            if (!await CheckCustomerOnHold(window, null))
            {
                return false;
            }

            // The comparison is forced only where the save processes the order.
            if ((viewModel.IsNotProcessed || viewModel.Model.Id == null) && ForceOpenComparison(window, viewModel, settings))
            {
                return false;
            }

            // Allocations are adjusted before CheckAllocationInfo validates them; a false result
            // from that check stops the save.
            RaiseBySkipAllocation(viewModel, isNotReserved, isBackOrder);

            if (!_saleOrderUtilsManager.CheckAllocationInfo(false, isNotReserved))
            {
                return false;
            }

            // The contract lock check runs before anything is sent, so a blocked order keeps its
            // edits on screen.
            var lockMessage = viewModel.GetContractLockValidationMessage();
            if (!string.IsNullOrEmpty(lockMessage))
            {
                _messageDialog.Show(lockMessage, MessageType.Error);
                return false;
            }

            // Indexes are refreshed before the line models are built for sending.
            viewModel.UpdateItemIndexes();
            var saleOrderItems = _saleOrderUtilsManager.GetItemModels();
            // The payment is captured onto the order here; the same object is sent to the server
            // and later read for the receipt e-mail.
            viewModel.Model.ReceivePayment = viewModel.PaymentPanel?.PaymentViewModel?.GetModel();
            // An overpaid order asks whether to give change or refund; declining stops the save.
            if (!await _saleOrderUtilsManager.CheckOverpayment())
            {
                return false;
            }

            // Expenses are written into the order before the request is built.
            _saleOrderSaveDraftManager.SaveExpenses(viewModel);
            // The quick save's CreatePickOrder next action asks the save for the pick order.
            createPickOrderAfterSave |= nextAction == SaveSaleOrderNextAction.CreatePickOrder;

            // A new order (no Id) or an unprocessed one is saved and processed. A processed order
            // is updated together with its pending actions.
            var result = viewModel.IsNotProcessed || viewModel.Model.Id == null
                ? await _saleOrderService.SaveAndClose(viewModel.Model, saleOrderItems, viewModel.Model.ReceivePayment, createPickOrderAfterSave)
                : await _saleOrderService.UpdateProcessedSaleOrder(viewModel.Model, saleOrderItems, viewModel.Actions,
                    viewModel.Model.ReceivePayment, createPickOrderAfterSave);

            // A null result stops the save without showing a message here.
            if (result == null)
            {
                return false;
            }

            // Any failure flag or error shows the first server error, or the contract-locked text
            // when the server gave none.
            if (result.ContractLockBlocked || result.OrderNotSaved || result.Errors?.Count > 0)
            {
                _messageDialog.Show(result.Errors?.FirstOrDefault() ?? Resources.Dictionary.t_contractLockedOrder, MessageType.Error);
                return false;
            }

            // The server's id goes to both the model and the view model, so a new order has its id
            // before the follow-up steps. The pending actions have been sent, so they are cleared.
            viewModel.Model.Id = viewModel.Id = result.SaleOrderId;
            viewModel.Actions?.Clear();

            // The purchase orders that compare prices drafted for the order are approved (or loaded) and e-mailed.
            await _saleOrderToPurchaseProcessManager.ProcessPurchases(result, viewModel.Number, viewModel.SaveModel);

            // The e-mail and the print dialog both run before the next action, so they happen
            // before the window closes.
            await EmailPaymentReceiptAsync(viewModel, viewModel.Model.ReceivePayment);
            await PrintReportsAfterSave(viewModel, window);

            // Other views are told that this order's status changed.
            _messenger.Send(EventMessageTypes.UpdateSaleOrderStatus, viewModel.Model.Id);

            // Close with closeWindow false matches no case and falls to default, which reloads the
            // order; SaveAndClose with shouldCloseWindow false reaches default through Refresh.
            // Any other value, such as None or CreatePickOrder, also reloads.
            switch (nextAction)
            {
                case SaveSaleOrderNextAction.Close when closeWindow:
                    _navigationExplorer.CloseWindow(window, _saleOrderUtilsManager.GetSuccessCloseParam());
                    break;
                case SaveSaleOrderNextAction.PrintAndClose:
                    await viewModel.PrintReportAsync(window);
                    if (closeWindow)
                    {
                        _navigationExplorer.CloseWindow(window, _saleOrderUtilsManager.GetSuccessCloseParam());
                    }
                    break;
                // The order is shipped by its server id, then reloaded to show the new state.
                case SaveSaleOrderNextAction.Ship:
                    await _saleOrderService.ShipBySaleOrderId(viewModel.Model.Id);
                    await viewModel.RefreshAsync();
                    break;
                case SaveSaleOrderNextAction.RefreshAndOpenComparison:
                    await viewModel.RefreshAsync();
                    if (viewModel.ComparePricesCommand.CanExecute(window))
                    {
                        viewModel.ComparePricesCommand.Execute(window);
                    }
                    break;
                default:
                    await viewModel.RefreshAsync();
                    break;
            }

            // True means the server accepted the save, even if a follow-up step did nothing.
            return true;
        }
    }
}
