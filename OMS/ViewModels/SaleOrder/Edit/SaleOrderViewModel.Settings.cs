/*
 * Holds the sale order editor's setting flags plus helpers for closing, saving, payment terms,
 * expense lines, tab validation and item status summaries. Closing runs through CloseOrder, which
 * calls CheckChangedAndQuickSave to ask the user and save through the save manager before the
 * window is closed. Item changes feed ChangePaymentTermAmounts, which sends new or changed items
 * to the related payment term orders and then refreshes the transaction info. Empty expense lines
 * come from AddNewEmptyItem and are kept out of UpdateCounts. The two printed-document checks
 * weigh the two AllowEdit flags against the model's printed state.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Linq.Expressions;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Input;
using DevExpress.Xpf.Core;
using OMS.Core.Base;
using OMS.Domain.Base.Interfaces;
using OMS.Domain.Enums.SaleOrder;
using OMS.Domain.Models.Customer;
using OMS.Domain.Models.SaleOrders;
using OMS.Domain.Models.Schedule.Common.Interfaces;
using OMS.Measurements;
using OMS.Models.Shared.Base;
using OMS.Models.Shared.Customer;
using OMS.Models.Shared.Dictionaries.Brand;
using OMS.Models.Shared.Dictionaries.Carrier;
using OMS.Models.Shared.Dictionaries.Label;
using OMS.Models.Shared.Dictionaries.OrderChecklist;
using OMS.Models.Shared.Dictionaries.SaleRep;
using OMS.Models.Shared.SaleOrder.Expense;
using OMS.Models.Shared.Taxes;
using OMS.Quoting.Models;
using OMS.Quoting.Models.CustomerPrice;
using OMS.Resources;
using OMS.Shared.Common.Discount.Interfaces.Models.Order;
using OMS.Shared.Common.Enums;
using OMS.Shared.Common.Enums.ShipOrders;
using OMS.Shared.Common.Enums.WorkOrder;
using OMS.Shared.Common.Extensions;
using OMS.Shared.Common.Extensions.SaleOrder;
using OMS.Shared.Common.Helpers;
using OMS.Shared.Common.Models;
using OMS.UnitOfMeasure.Models;
using OMS.Utils;
using OMS.ViewModels.Commission.DetailedPanels;
using OMS.ViewModels.Core.Base;
using OMS.ViewModels.Core.Base.Enums;
using OMS.ViewModels.Core.Base.Interfaces.Order;
using OMS.ViewModels.Core.Base.Order;
using OMS.ViewModels.Core.Base.Order.OrderItem;
using OMS.ViewModels.Core.Locators;
using OMS.ViewModels.Core.Navigation;
using OMS.ViewModels.Core.Payments;
using OMS.ViewModels.Customer;
using OMS.ViewModels.Customer.DetailedPanels;
using OMS.ViewModels.SaleOrder.Base;
using OMS.ViewModels.SaleOrder.Edit.CustomerLastSold;
using OMS.ViewModels.SaleOrder.Edit.MarkerWizard;
using OMS.ViewModels.SaleOrder.Edit.PaymentTerms;
using OMS.ViewModels.SaleOrder.ItemSummary;
using OMS.ViewModels.SaleOrder.SaleOrderAdditionalItemInfo;
using OMS.ViewModels.SaleOrder.SaleOrderAdditionalItemInfo.Expenses;
using OMS.ViewModels.Warehouse;
using DevExpress.Xpf.Editors;
using Microsoft.VisualStudio.Threading;
using OMS.CashRegister;
using OMS.Client.Data;
using OMS.Shared.Common.Discount.Interfaces.Models;
using OMS.Shared.Common.Discount.Interfaces.Models.Item;
using OMS.Shared.Common.Discount.Interfaces.Models.Order;
using OMS.Shared.Common.Enums.SaleOrder;
using OMS.View.Core;
using OMS.View.Core.Models;
using OMS.ViewModels.Core.Base.Interfaces;
using OMS.ViewModels.Core.Payments.Interfaces;
using OMS.ViewModels.Customer.Models;

namespace OMS.ViewModels.SaleOrder.Edit
{
    public partial class SaleOrderViewModel : BaseOrderWithCustomDataViewModel<SaleOrderModel, SaleOrderItemModel, SaleOrderItemViewModel>, 
        ICustomerPaymentBasedViewModel, IPaymentBasedViewModel, IDiscountableOrderModel, ICanAttachFileViewModel, ISaleOrderViewModel, ICustomerHoldOrder, 
        IContainsMarkerDetailedPanel, ISyncEntityViewModel, ICalculateOrderTotal, IInvoiceDetailedPanelParent, IAddFreightParentViewModel, IHandleEscOrder, IAskAndQuickSaveViewModel<SaleOrderModel>
    {
        #region Expense

        /// <summary>
        /// Setter goes through SetProperty, so bound views are notified, unlike the plain
        /// auto-property flags below.
        /// </summary>
        public ObservableRangeCollection<SaleOrderExpensesModel> ExpensesTotals { get => _expensesTotals; set => SetProperty(() => ExpensesTotals, ref _expensesTotals, value); }

        public ICollectionView ExpensesView { get => _expensesView; set => SetProperty(() => ExpensesView, ref _expensesView, value); }

        #endregion

        /// <summary>
        /// These flags are plain auto-properties with no change notification, so a binding only
        /// sees the value present when it reads it.
        /// </summary>
        public bool SupportUnitOfMeasure { get; set; }

        public bool AllowAddDiscountWithAdminOverride { get; set; }

        public bool ShowItemsDiscount { get; set; }

        #region Settings

        public bool UseBrands { get; set; }

        public bool UseCategories { get; set; }

        public bool UseLabels { get; set; }

        public bool ShowLabelNextToSoStatus { get; set; }

        public bool ShowUpdateItemValuesMessage { get; set; }

        public bool ShowRequestOrders { get; set; }

        public bool CanCombineAllInvoicesIntoOneReport { get; set; }

        public bool CanSkipAllocation { get; set; }

        public bool AssemblyItemsToBeCheckStockIfNoStock { get; set; }

        public bool CanEditAssignedUser { get; set; }

        public bool SupportBackOrder { get; set; }

        public bool AllowSaveAndSentToPickOnTheSalesOrder { get; set; }

        public bool SupportPickUpFlow { get; set; }

        public bool ShowCustomerDisplayName { get; set; }

        public bool SalesRepMandatory { get; set; }

        public bool AutoSelectLtlCarrier { get; set; }

        public int? NumCasesToSelectLtlCarrier { get; set; }

        protected CarrierDto LTLCarrier { get; set; }
        public string HoldName { get; set; }

        #endregion

        /// <summary>
        /// Reports errors unless the save manager says the order is valid; when no save manager
        /// exists the null falls back to false, so this returns true.
        /// </summary>
        public bool HasProcessValidationErrors => !(_saleOrderSaveManager?.IsOrderValid() ?? false);

        /// <summary>
        /// Does this SO have cases?
        /// </summary>
        public bool UseCases { get => _useCases; set => SetProperty(() => UseCases, ref _useCases, value); }

        public bool AutomaticallyRoundUpQty { get; set; }

        public bool RestrictEnterNotRoundUpSplitShippingQty { get; set; }

        public bool IsOpenOrder => SalesOrderStatus.IsOpen();

        public bool ScheduleShoAfterFillingEstimateShippingDateAndTimeOnSo { get; set; }

        #region Form Builder Settings

        /// <summary>
        /// Settings container. Hidden for estimated quotes, and on split shipping when form builder settings hide it
        /// </summary>
        public bool ShowSettings => SaleOrderType != SaleOrderType.EstimatedQuote &&
                                    (SplitShipping
                                        ? _formBuilderSettingsManager.FormBuilderSettingsViewModel.SaleOrder
                                            .Settings.HideOnSpecificCase != true
                                        : true);

        #endregion
        #region Dropship/Van Delivery/Bulk Loading

        public bool AllowDropshipForHeaderItem { get; set; }
        public bool AllowDropshipForFreightItem { get; set; }
        public bool SOAllowBulkAllocationForHeaderItem { get; set; }
        public bool AllowBulkAllocationForFreightItem { get; set; }
        #endregion

        public bool AllowEditSoIfDocumentsPrintOnTheShippingSchedule { get; set; }
        public bool AllowEditSoIfDocumentsPrintOnRoutes { get; set; }

        /// <summary>
        /// As in the quick view: each printed condition is checked on its own; the result tells
        /// whether any condition blocks editing, even when the messages are skipped.
        /// </summary>
        public bool CheckOnAllShipOrderPrinted(bool skipMessageBox = false, bool showPopup = true)
        {
            // Both conditions are checked, so when both hold the user can see two messages in a
            // row while the result stays true.
            bool wasShowed = false;
            if (!AllowEditSoIfDocumentsPrintOnTheShippingSchedule && Model.AllShipOrdersPrinted == true)
            {
                // Either skipMessageBox being true or showPopup being false suppresses the
                // message, but the blocking result is still recorded.
                if (!skipMessageBox && showPopup)
                {
                    _messageDialog.Show(OMS.Resources.Dictionary.AllShoPrinted);
                }

                wasShowed = true;
            }

            if (!AllowEditSoIfDocumentsPrintOnRoutes && Model.PrintedRoute == true)
            {
                if (!skipMessageBox && showPopup)
                {
                    _messageDialog.Show(OMS.Resources.Dictionary.RoutePrinted);
                }

                wasShowed = true;
            }

            return wasShowed;
        }

        /// <summary>
        /// Only the first matching condition asks the question; a "Yes" means printing may go
        /// ahead without the unsaved changes.
        /// </summary>
        private bool CheckOnAllShipOrderPrintedOnPrinting()
        {
            // Stays false when neither condition applies, so the caller gets false both when
            // nothing is printed and when the user answers No.
            var result = false;
            if (!AllowEditSoIfDocumentsPrintOnTheShippingSchedule && Model.AllShipOrdersPrinted)
            {
                result = _messageDialog.Show(OMS.Resources.Dictionary.m_AllShoPrintedWwantPrintWithoutChanges, MessageType.Question, MessageBoxButton.YesNo) == MessageBoxResult.Yes;
            }
            else if (!AllowEditSoIfDocumentsPrintOnRoutes && Model.PrintedRoute)
            {
                result = _messageDialog.Show(OMS.Resources.Dictionary.m_AllRoutesPrintedWwantPrintWithoutChanges, MessageType.Question, MessageBoxButton.YesNo) == MessageBoxResult.Yes;
            }

            return result;
        }

        public void ResetInitModel()
        {
            InitOrderModel = null;
            // Clears the stored initial model snapshot and notifies bindings that depend on it.
            RaisePropertyChanged(() => InitOrderModel, false);
        }

        public void ChangePaymentTermAmounts(bool isNewItem, params SaleOrderItemViewModel[] saleOrderItems)
        {
            // Null or empty related payment term order lists end the call before any amounts are
            // touched or transaction info is refreshed.
            if ((RelatedPaymentTermOrders?.Count ?? 0) <= 0)
            {
                return;
            }

            if (isNewItem)
            {
                // Orders that are not processed yet add the new items only to the related entry of
                // sale order type; if none exists, nothing is added but transaction info is still
                // refreshed.
                if (IsNotProcessed)
                {
                    RelatedPaymentTermOrders.FirstOrDefault(x => x.OrderType == BusinessObjectType.SaleOrder)?.AddItem(saleOrderItems);
                    UpdatePaymentTermTransactionInfo();
                    return;
                }

                var originalShipOrderVm = RelatedPaymentTermOrders.FirstOrDefault(x => x.OrderType == BusinessObjectType.Ship && x.Model.IsOriginalShipOrder);
                // Processed orders prefer the original ship order unless its status is Cf or
                // RTruck; otherwise the first related entry of any type takes the items.
                var shipOrderVm = originalShipOrderVm != null && originalShipOrderVm.ShipOrderStatus != ShipOrderStatus.Cf && originalShipOrderVm.ShipOrderStatus != ShipOrderStatus.RTruck
                    ? originalShipOrderVm
                    : RelatedPaymentTermOrders.FirstOrDefault();

                shipOrderVm?.AddItem(saleOrderItems);
                UpdatePaymentTermTransactionInfo();
                return;
            }

            // Existing items are not added anywhere; every related payment term order recalculates
            // its amounts from them.
            foreach (var relatedPaymentTermOrderViewModel in RelatedPaymentTermOrders)
            {
                relatedPaymentTermOrderViewModel.UpdateAmounts(saleOrderItems);
            }

            UpdatePaymentTermTransactionInfo();
        }

        public async Task<bool> CloseOrder(IBaseChildControl window, bool handleEscape)
        {
            // Fast close when nothing was entered: all items are empty, no customer is chosen and
            // the payment view model reports no new payments. If the payment panel lacks a payment
            // view model the comparison is false and the normal path runs.
            if (OrderItems.All(x => x.IsEmptyItem) && SelectedCustomer == null && (PaymentPanel as IEditViewModelWithPayment)?.PaymentViewModel?.HasNewPayments == false)
            {
                NavigationManager.CloseWindow(window, new CloseParameter{IsCancel = true});
                return true;
            }

            // When the escape key is handled elsewhere, the window stays open and false is
            // returned.
            if (handleEscape && EscapeHandle())
            {
                return false;
            }

            // A false result means the user cancelled or saving did not go ahead, so the window
            // stays open.
            var res = await CheckChangedAndQuickSave();
            if (!res)
            {
                return false;
            }

            NavigationManager.CloseWindow(window, new CloseParameter{IsCancel = true});
            return true;
        }

        public async Task<bool> CheckChangedAndQuickSave(string message = null, bool isPrintingOrEmailing = false)
        {
            // New payments always count as a change, so the prompt appears even if nothing else
            // was edited.
            var hasNewPayment = (PaymentPanel as IEditViewModelWithPayment)?.PaymentViewModel?.HasNewPayments ?? false;
            if (hasNewPayment)
            {
                // The payment-specific text is used only when the caller passed null; for example
                // an empty string is not null, so it skips this and is replaced by the general
                // message below.
                message ??= isPrintingOrEmailing ? Resources.Dictionary.m_DoYouWantToSaveSaleOrderBeforePrintingEmailingPayments : Resources.Dictionary.m_DoYouWantToSaveSaleOrderBeforeClosingPaymentsLoose;
                IsChanged = true;
            }

            if (string.IsNullOrWhiteSpace(message))
            {
                message = isPrintingOrEmailing ? Resources.Dictionary.m_DoYouWantToSaveOrderBeforePrintingEmailing : Resources.Dictionary.m_DoYouWantToSaveSaleOrderBeforeClosing;
            }

            // Unchanged orders need no prompt and the caller may proceed.
            if (!IsChanged)
            {
                return true;
            }

            // Return contract: true lets the caller go on (No, or a completed save), false stops
            // it (Cancel, an empty order, or a failed quick save).
            var answer = _messageDialog.Show(message, MessageType.Question, MessageBoxButton.YesNoCancel);
            if (answer == MessageBoxResult.Cancel)
            {
                return false;
            }

            if (answer == MessageBoxResult.No)
            {
                return true;
            }

            // Saving an order with only empty lines is refused with an error instead of saving.
            if (OrderItems.All(x => x.IsEmptyItem))
            {
                _messageDialog.Show(Resources.Dictionary.m_atleastOneItemMustBeAddedErrorMessage, MessageType.Error);
                return false;
            }

            // Orders not yet processed go through the quote quick save, whose false result aborts;
            // processed orders use the full save with Close as the next action.
            if (IsNotProcessed)
            {
                var isPrinting = await _saleOrderSaveManager.QuickSaveQuote(null);
                if (!isPrinting)
                {
                    return false;
                }
            }
            else
            {
                await _saleOrderSaveManager.Save(null, SaveSaleOrderNextAction.Close);
            }

            // Cleared only after a save path completes, so a cancel or error leaves the order
            // marked as changed.
            IsChanged = false;
            return true;
        }

        public override void OnCustomOrderDataValueChanged(object sender, PropertyChangedEventArgs e)
        {
            // Any change to custom order data marks the order dirty so that closing prompts to
            // save.
            IsChanged = true;
        }

        /// <summary>
        /// Adds 10 new empty expense lines unless the last expense line is already empty
        /// </summary>
        public void CheckAddNewEmptyOrderExpense()
        {
            // When Expenses is empty, LastOrDefault yields null and the check is not true, so a
            // batch of empty lines is added.
            if (Expenses?.LastOrDefault()?.IsEmptyItem!=true)
            {
                // Lines are collected first and added with one AddRange call rather than one Add
                // per line.
                List<SaleOrderItemExpenseItemViewModel> tempExpenseList = new List<SaleOrderItemExpenseItemViewModel>();
                for (var i = 0; i < 10; i++)
                {
                    tempExpenseList.Add(AddNewEmptyExpense(false));
                }

                Expenses.AddRange(tempExpenseList);
            }
        }

        public void SelectedTabChanged()
        {
            if (SplitShipping)
            {
                // Selecting the Split tab shows the balance panel when it is hidden.
                if (ParentViewModel.SelectedTabMenu == OrderEditTabMenu.Split && !SaleOrderSplitShippingBalancePanel.IsVisiblePanel)
                {
                    SaleOrderSplitShippingBalancePanel.Show();
                }
                else if (ParentViewModel.SelectedTabMenu != OrderEditTabMenu.Info && SaleOrderSplitShippingBalancePanel.IsVisiblePanel)
                {
                    SaleOrderSplitShippingBalancePanel.IsVisiblePanel = false;
                }
            }
        }
        public void GroupValidationStateChanged(object sender, OMS.Core.Base.Events.GenericEventArgs<KeyValuePair<string, bool>> e)
        {
            // The Info tab flag follows the reported value directly.
            if ("Info Tab" == e.EventData.Key)
            {
                InfoTabHasErrors = e.EventData.Value;
            }

            if ("Items Tab" == e.EventData.Key)
            {
                // A true report sets the Items flag at once; a false report only clears it after
                // rechecking every source of item errors.
                if (e.EventData.Value)
                {
                    ItemsTabHasErrors = e.EventData.Value;
                }
                else
                {
                    // The rechecks run in order: validation group errors, then non-empty order
                    // items, then non-empty expenses. The flag clears only when all three are
                    // clean; a null Expenses collection counts as no errors.
                    if (ValidationManager.HasGroupErrors("Items Tab"))
                    {
                        ItemsTabHasErrors = true;
                    }
                    else
                    {
                        var orderItem = OrderItems?.Where(x => !x.IsEmptyItem).Any(x => x.HasErrors);
                        if (orderItem == true)
                        {
                            ItemsTabHasErrors = true;
                        }
                        else
                        {
                            var orderExpense = Expenses?.Where(x => !x.IsEmptyItem).Any(x => x.HasErrors);
                            ItemsTabHasErrors = orderExpense == true;
                        }
                    }
                }
            }
        }

        public void UpdateSaleOrderItemStatuses()
        {
            // Empty placeholder lines are skipped, so Statuses lists only the distinct statuses of
            // real items.
            var allItemStatuses = OrderItems.Where(x => !x.IsEmptyItem).Select(x => x.Status).ToList();

            Statuses = new ObservableRangeCollection<SaleOrderItemStatus>(allItemStatuses.Distinct());

            // Only Ordered, PartiallyAllocated and Allocated items count toward the stock check.
            var allItems = OrderItems.Where(x => !x.IsEmptyItem).Where(x => x.Status is SaleOrderItemStatus.Ordered or SaleOrderItemStatus.PartiallyAllocated or SaleOrderItemStatus.Allocated).ToList();

            // False when no item counts; for example one counted item with Ordered 5 and
            // AvailableQty 3 makes this false even if every other item is covered.
            IsAvailableInStock = allItems.Count > 0 && allItems.All(x => x.Ordered <= x.AvailableQty);
        }

        /// <summary>
        /// Creates a new empty expense item and adds it into Expenses when requested.
        /// </summary>
        public SaleOrderItemExpenseItemViewModel AddNewEmptyItem(bool needAdd)
        {
            // Each call resolves a new expense line from the container, and its parent is set
            // before initialization.
            var vm = DependencyLocatorBase.DependencyContainer.Resolve<SaleOrderItemExpenseItemViewModel>();
            vm.ParentViewModel = this;
            vm.IsEmptyItem = true;

            // Initialization is started without being awaited, so the returned line may still be
            // initializing when the caller uses it.
            vm.Initialize().Forget();

            if (needAdd)
            {
                Expenses.Add(vm);
            }
            // Counts are refreshed even when the line is not added; empty lines are excluded from
            // the counts either way.
            UpdateCounts();
            return vm;
        }

        public void LinkToSelectedOrderItems(SaleOrderItemExpenseItemViewModel vm)
        {
            // Only creates an empty allocation list on the model when the line reports none;
            // existing allocations are left as they are.
            if (vm.ExpenseAllocations == null)
            {
                vm.Model.ExpenseAllocations = new List<SaleOrderExpenseAllocationQtyModel>();
            }
        }

        public void UpdateCounts()
        {
            // Counts skip empty placeholder lines, and the item count also skips group footer
            // rows, so only real items and expenses are counted.
            ItemsCount = OrderItems.Count(x => !x.IsEmptyItem && x is not SaleOrderGroupItemFooterViewModel);
            ExpensesCount = Expenses.Count(x => !x.IsEmptyItem);
        }
    }
}
