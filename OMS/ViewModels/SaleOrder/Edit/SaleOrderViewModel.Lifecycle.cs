/*
 * Manages the sale-order editor's lifecycle: it reads navigation parameters into init fields,
 * starts side-panel loading, decides whether saving and printing are allowed, reloads the order on
 * reinit and tears down panels and event subscriptions on destroy. Save, print and cancel reach
 * the window through BaseChildControl, and save goes to the overload that takes a follow-up
 * action. Subscriptions made elsewhere to payment, summary, actions, landed-cost, archive and
 * validation events are removed in DestroyInternal before the matching panels are destroyed and
 * their references set to null.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using MoreLinq;
using System.Threading.Tasks;
using DevExpress.Mvvm;
using OMS.Domain.Enums.SaleOrder;
using OMS.Domain.Models.MerchantPayments;
using OMS.Utils.Extensions;
using OMS.Domain.Models.Payment;
using OMS.Domain.Models.Payment.EventArgs;
using OMS.Domain.Models.SaleOrders;
using OMS.Core.Base;
using OMS.Utils.Helpers;
using OMS.Navigation;
using OMS.Utils;
using OMS.View.Core;
using OMS.View.Core.Models;
using OMS.View.Core.UserControls.Base;
using OMS.ViewModels.ArchiveItem;
using OMS.ViewModels.ArchiveItem.Models;
using OMS.ViewModels.Commission.DetailedPanels;
using OMS.ViewModels.Core;
using OMS.ViewModels.Core.AttachFiles;
using OMS.ViewModels.Core.Base.Interfaces;
using OMS.ViewModels.Core.Base.Interfaces.Order;
using OMS.ViewModels.Core.Payments;
using OMS.ViewModels.Core.Payments.Interfaces;
using OMS.ViewModels.Customer.DetailedPanels;
using OMS.ViewModels.Item.DetailedPanels;
using OMS.ViewModels.Item.Warehouses.DetailedPanel;
using OMS.ViewModels.Orders.Currency;
using OMS.ViewModels.SaleOrder.Base;
using OMS.ViewModels.SaleOrder.DetailedPanels.PrintConfiguration;
using OMS.ViewModels.SaleOrder.Edit.ActionsManager;
using OMS.ViewModels.SaleOrder.Edit.MarkerWizard;
using OMS.ViewModels.SaleOrder.Managers;
using OMS.ViewModels.SaleOrder.Managers.Core;
using OMS.ViewModels.SaleOrder.SaleOrderAdditionalItemInfo;
using OMS.ViewModels.SaleOrder.SaleOrderAdditionalItemInfo.Expenses;
using OMS.ViewModels.SaleOrder.SaleOrderAdditionalItemInfo.Model;
using OMS.ViewModels.Schedule;
using OMS.ViewModels.ShipOrders.ScheduleList.DetailedPanels.PickItems;
using OMS.ViewModels.ShipOrders.ScheduleList.DetailedPanels.Schedule;
using OMS.ViewModels.SaleOrder.ItemSummary;
using System.Windows;
using OMS.Core.Base.Events;
using OMS.Domain.Models.Item;
using OMS.Models.Shared.Customer;
using OMS.Models.Shared.Item;
using OMS.Models.Shared.SaleOrder;
using OMS.Models.Shared.Warehouse;
using OMS.View.Core.UserControls;
using OMS.ViewModels.Core.Base.Order;
using OMS.ViewModels.Core.ColumnPicker;
using OMS.ViewModels.Core.CustomDictionary;
using OMS.ViewModels.Core.Managers;
using OMS.ViewModels.Core.Report;
using OMS.ViewModels.Item;
using OMS.ViewModels.Reports;
using OMS.ViewModels.SaleOrder.Edit.Converters;
using OMS.ViewModels.TransactionPanel;
using OMS.ViewModels.EcommerceShippingSchedule.DetailedPanels;
using OMS.ViewModels.LandedCost.DetailedPanels;
using OMS.Models.Shared.Warehouse;
using OMS.Shared.Common.Enums.SaleOrder;
using OMS.Models.Shared.SaleOrder;
using OMS.ViewModels.Core.Managers;
using OMS.Domain.Enums.SaleOrder;
using OMS.ViewModels.SaleOrder.SaleOrderAdditionalItemInfo;
using OMS.ViewModels.SaleOrder.Edit.Converters;
using OMS.ViewModels.SaleOrder.Base;
using OMS.ViewModels.SaleOrder.DetailedPanels.PrintConfiguration;

using OMS.ViewModels.SaleOrder.Edit.MarkerWizard;
using OMS.Domain.Models.Schedule;
using OMS.ViewModels.Core.Base;
using OMS.Domain.Models.Schedule.Common.Interfaces;


using OMS.Utils;
using OMS.View.Core.Models;
using OMS.ViewModels.SaleOrder.SaleOrderAdditionalItemInfo.Expenses;
using OMS.Domain.Enums.SaleOrder;
using OMS.ViewModels.Core.Base;
using OMS.ViewModels.Core.Base.Order;
using OMS.ViewModels.Core.Base.Order.OrderItem;
using OMS.ViewModels.Core.ColumnPicker;
using OMS.ViewModels.Core.CustomDictionary;
using OMS.ViewModels.Core.Managers;
using OMS.ViewModels.Core.Payments.Interfaces;
using OMS.ViewModels.SaleOrder.SaleOrderAdditionalItemInfo;
using OMS.ViewModels.TransactionPanel;
using OMS.ViewModels.Orders.Currency;
using OMS.ViewModels.SaleOrder.Managers.Core;
using OMS.Shared.Common.Enums.SaleOrder;
using OMS.ViewModels.Core.Managers;
using OMS.Domain.Models.Schedule;
using OMS.Shared.Common.Enums.SaleOrder;
using OMS.Shared.Common.Helpers;
using OMS.ViewModels.Core.Base.Order;
using OMS.ViewModels.Core.Base.Order.OrderItem;

using Microsoft.VisualStudio.Threading;
using OMS.ViewModels.Orders.Currency;
using OMS.ViewModels.SaleOrder.SaleOrderAdditionalItemInfo.Expenses;
using OMS.ViewModels.SaleOrder.SaleOrderAdditionalItemInfo.Model;
using OMS.ViewModels.TransactionPanel;
using Action = System.Action;
using System.Linq;
using System.Windows;
using OMS.Domain.Helpers;
using OMS.Models.Shared.Item;
using OMS.Navigation;
using OMS.Core.Managers.Interfaces;
using OMS.Shared.Common.Models.Order;
using OMS.ViewModels.Core;
using OMS.ViewModels.Core.Base.Order;
using OMS.ViewModels.Core.Managers;
using OMS.ViewModels.Core.Payments;
using OMS.ViewModels.Core.Payments.Interfaces;
using OMS.ViewModels.Item;
using OMS.ViewModels.Reports;
using OMS.ViewModels.SaleOrder.Edit.Converters;
using OMS.ViewModels.SaleOrder.Managers;
using OMS.ViewModels.SaleOrder.Managers.Core;
using OMS.ViewModels.Settings;
using OMS.ViewModels.Core.Base;
using OMS.ViewModels.LandedCost.DetailedPanels;
using NLog;
using OMS.Models.Shared.Warehouse;
using OMS.Models.Shared.Item;

using OMS.ViewModels.SaleOrder.Managers;
using OMS.Domain.Models.UnitOfMeasure;
using OMS.ViewModels.Core.Payments.Interfaces;
using OMS.Extensions;
using OMS.Models.Shared.Item;
using OMS.ViewModels.Commission.DetailedPanels;
using OMS.ViewModels.SaleOrder.ItemSummary;
using OMS.Domain.Models.Schedule;
using OMS.Domain.Models.UnitOfMeasure;

namespace OMS.ViewModels.SaleOrder.Edit
{
    public partial class SaleOrderViewModel : BaseOrderWithCustomDataViewModel<SaleOrderModel, SaleOrderItemModel, SaleOrderItemViewModel>,
        ICustomerPaymentBasedViewModel,
        ICanAttachFileViewModel,
        ISaleOrderViewModel,
        ICustomerHoldOrder, 
        IContainsMarkerDetailedPanel,
        ICalculateOrderTotal,
        IInvoiceDetailedPanelParent,
        IAddFreightParentViewModel,
        IHandleEscOrder,
        IAskAndQuickSaveViewModel<SaleOrderModel>
    {
        #region PUBLIC METHODS ---------------------------
        /// <summary>
        /// Starts each side panel's initialisation fire-and-forget through Forget and returns an
        /// already completed task, so a caller awaiting this method does not wait for any panel to
        /// finish loading. Panels are started in the order listed, but their loading may overlap
        /// and finish in any order.
        /// </summary>
        private Task InitDeferredPanels()
        {
            ItemSummaryPanel?.Initialize().Forget();
            ShipOrdersDetailedPanelViewModel?.Initialize().Forget();
            SaleOrderCommissionsDetailedPanel?.Initialize().Forget();
            ScheduleOrderDetailedPanel?.Initialize().Forget();
            ItemQuickViewDetailedPanel?.Initialize().Forget();
            OrderPrintConfigurationPanelViewModel?.Initialize().Forget();
            ItemWarehouseInfoDetailedViewModel?.Initialize().Forget();
            CustomerQuickViewDetailedPanel?.Initialize().Forget();
            OrderLandedCostLinkedDetailedPanelViewModel?.Initialize().Forget();
            PriceHistoryDetailedPanelViewModel.Initialize().Forget();
            return Task.CompletedTask;
        }
        
        /// <inheritdoc />
        protected override void OnInitialized()
        {
            // The base initialisation runs first, so the discount rework below sees an initialised
            // view model.
            base.OnInitialized();

            if (NeedReorganizeDiscount)
            {
                // The discount reorganisation is scheduled through DelayedCall with a delay of 500
                // and not awaited, so OnInitialized returns before it runs.
                DelayedCall(ReOrganizeDiscount, 500).Forget();
            }
        }
        #endregion PUBLIC METHODS  --------------

        #region PROTECTED METHODS -------------------------------------

        /// <summary>
        /// Reports whether any non-empty order line or non-empty expense line has a selected item
        /// flagged as freight. A null collection, a null selected item or missing additional info
        /// counts as no freight. For example, no freight among order lines but one freight expense
        /// still gives true.
        /// </summary>
        protected bool HasFreightItem()
        {
            bool fromOrderItems = OrderItems?.Where(x => !x.IsEmptyItem)
                .Any(x => x.SelectedItemShortModel?.AdditionalInfo?.IsFreightItem ?? false) ?? false;
            bool fromOrderItemsExpense = Expenses?.Where(x => !x.IsEmptyItem)
                .Any(x => x.SelectedItem?.AdditionalInfo?.IsFreightItem ?? false) ?? false;
            return fromOrderItems || fromOrderItemsExpense;
        }

        /// <summary>
        /// Проверяет, можно ли сделать SaveCommand.
        /// </summary>
        protected override bool CanSave(BaseChildControl window)
        {
            // The checks run cheapest first and return false at the first blocking condition, so
            // base.CanSave and per-line validation run only when none of them applies.
            if (!IsInitialized) return false;
            // A contract-locked order cannot be saved while it is out of balance or has
            // contract-lock changes that have not been viewed.
            if (IsContractLocked && (IsContractLockOutOfBalance || HasContractLockChangesWithoutView))
                return false;
            if (OrderItems == null) return false;
            if (CustomDictionaries != null)
            {
                if (CustomDictionaries.Any(x => x.HasErrors)) return false;
            }

            if (CustomFields != null)
            {
                if (CustomFields.Any(x => x.HasErrors)) return false;
            }

            // The base result is combined with the line checks below rather than returned early,
            // so line validation still runs when the base check fails.
            bool canSaveBase = base.CanSave(window);

            // Empty placeholder lines are excluded, so a blank trailing row never blocks saving.
            var orderItems = OrderItems.Where(x => !x.IsEmptyItem).ToList();
            var expenses = Expenses.Where(x => !x.IsEmptyItem).ToList();

            // Because of the && in the fold, once one line is invalid IsValid is not called on the
            // lines after it. With no lines, the result stays true.
            bool ordItemsValid = orderItems.Aggregate(true, (current, orderItem) => current && orderItem.IsValid());
            bool expensesValid = expenses.Aggregate(true, (current, expense) => current && expense.IsValid());

            bool hasFreightIfRequired = false;
            // Freight is only demanded when the order info says FreightIsRequired is true. A false
            // or null flag, or a missing panel or order info, passes this check. For example,
            // FreightIsRequired true with no freight line or expense leaves the flag false and
            // saving is refused.
            if (TransactionPanel?.OrderInfo?.FreightIsRequired != true || HasFreightItem())
            {
                hasFreightIfRequired = true;
            }

            bool result = canSaveBase && ordItemsValid && expensesValid && hasFreightIfRequired;

            return result;
        }

        /// <summary>
        /// Проверяет, можно ли сделать Печать
        /// </summary>
        protected bool CanPrint(BaseChildControl window)
        {
            // Orders in the Sold, NotStarted, InformalQuote or ExpiredQuote buckets may be printed
            // whenever the save manager allows saving them as a quote without validation. Every
            // other bucket needs the full CanSave checks.
            if(Bucket is SaleOrderBucket.Sold or
                                 SaleOrderBucket.NotStarted or 
                                 SaleOrderBucket.InformalQuote or 
                                 SaleOrderBucket.ExpiredQuote)
            {
                return _saleOrderSaveManager.CanSaveQuoteWithoutValidation(window);
            }

            return CanSave(window);
        }

        #region ReInit ----------------------------------

        protected override async Task ReInitInternal()
        {
            // The order is validated in full before the panels are reinitialised.
            Validate();

            // The transaction panel is awaited before the currency and schedule data are cleared
            // and the order is refreshed.
            await TransactionPanel.ReInit();
            OrderCurrencyViewModel.ClearData();
            ScheduleOrderDetailedPanel?.ClearData();

            // The order and its lines are then loaded again, so no old line instances remain
            // alongside the reloaded data.
            await RefreshAsync();
        }

        #endregion

        /// <summary>
        /// Handler for the payment view model's TotalChanged event, removed again in
        /// DestroyInternal. Any change in payment totals recomputes the order total.
        /// </summary>
        protected void PaymentTotalChanged(object sender, PaymentTotalChangedEventArgs model)
        {
            CalculateTotalAmount();
        }

        protected override void Cancel(BaseChildControl window)
        {
            // Closing with IsCancel set tells the navigation layer the window was left without
            // saving.
            var param = new CloseParameter { IsCancel = true };
            _navigationExplorer.CloseWindow(window, param);
        }

        protected override void InitViewParamsInternal()
        {
            // Id is read on every call without a presence check. The other keys are only copied
            // when present, leaving the init fields untouched otherwise.
            Id = ViewParams.Get<long?>("Id");

            if (ViewParams.HasValue<CustomerShortDto>("InputParameter"))
            {
                InitCustomerModel = ViewParams.Get<CustomerShortDto>("InputParameter");
            }

            if (ViewParams.HasValue<SaleOrderModel>("InputModel"))
            {
                InitOrderModel = ViewParams.Get<SaleOrderModel>("InputModel");
                // The initial model is removed once read, so a later call does not apply it a
                // second time.
                ViewParams.RemoveParams("InputModel");
            }

            if (ViewParams.HasValue<List<ShortAddSaleOrderItemModel>>("PopularItems"))
            {
                InitPopularItems = ViewParams.Get<List<ShortAddSaleOrderItemModel>>("PopularItems");
                // Popular items and the customer input parameter are removed together.
                // InputParameter therefore stays in the parameters when neither PopularItems nor
                // OrderItemIds is passed.
                ViewParams.RemoveParams("PopularItems", "InputParameter");
            }

            if (ViewParams.HasValue<SaleOrderType>("OrderType"))
            {
                InitOrderTypeParam = ViewParams.Get<SaleOrderType>("OrderType");
            }

            if (ViewParams.HasValue<IList<InitSaleOrderItemParamModel>>("OrderItemIds"))
            {
                RequestedItems = ViewParams.Get<IList<InitSaleOrderItemParamModel>>("OrderItemIds");
                // Requested lines also remove InputParameter, so this key is consumed by whichever
                // of the two branches runs. OrderType and Ids are left in place.
                ViewParams.RemoveParams("OrderItemIds", "InputParameter");
            }

            if (ViewParams.HasValue<long?[]>("Ids"))
            {
                RequestedItemIds = ViewParams.Get<long?[]>("Ids");
            }
        }
        #endregion PROTECTED METHODS ----------------------------------

        #region Destroy --------

        /// <inheritdoc />
        protected override void DestroyInternal()
        {
            // The base teardown runs before this class releases its own panels.
            base.DestroyInternal();

            // Validation notifications are detached first, so no group-state change is handled
            // while panels are being destroyed.
            ValidationManager?.GroupHasErrorsStateChanged.Remove(GroupValidationStateChanged);

            CancelDepositTermRecalculation();

            if (ItemAdditionInfo != null)
            {
                // Popup handlers are removed before the panel is destroyed, and the reference is
                // cleared so the destroyed panel is not reused.
                ItemAdditionInfo.SavePopup.Remove(OnSubstitutedItemsPanelSave);
                ItemAdditionInfo.ClosePopup.Remove(OnSubstitutedItemsPanelClose);
                ItemAdditionInfo.Destroy();
                ItemAdditionInfo = null;
            }

            // PaymentPanel is used through IEditViewModelWithPayment. Its payment view model's
            // total and charge-approval handlers are detached before the panel itself is destroyed
            // below.
            if (((IEditViewModelWithPayment)PaymentPanel)?.PaymentViewModel != null)
            {
                ((IEditViewModelWithPayment)PaymentPanel).PaymentViewModel.TotalChanged.Remove(PaymentTotalChanged);
                ((IEditViewModelWithPayment)PaymentPanel).PaymentViewModel.ChargePaymentApproved.Remove(OnChargePaymentApproved);
            }

            if (PaymentPanel != null)
            {
                ((IEditViewModelWithPayment)PaymentPanel).Destroy();
                PaymentPanel = null;
            }

            // Lines are destroyed and the list is emptied before the transaction panel is
            // released.
            DestroyOrderItems();

            TransactionPanel?.Destroy();
            TransactionPanel = null;

            OrderItems?.ForEach(orderItem => orderItem?.Destroy());

            if (AttachFilesList != null)
            {
                AttachFilesList?.Destroy();
                AttachFilesList = null;
            }

            if (ScheduleOrderDetailedPanel != null)
            {
                ScheduleOrderDetailedPanel.Destroy();
                ScheduleOrderDetailedPanel = null;
            }

            if (ShipOrdersDetailedPanelViewModel != null)
            {
                ShipOrdersDetailedPanelViewModel.Destroy();
                ShipOrdersDetailedPanelViewModel = null;
            }

            if (OrderCurrencyViewModel != null)
            {
                OrderCurrencyViewModel.Destroy();
                OrderCurrencyViewModel = null;
            }

            if (ItemSummaryPanel != null)
            {
                // The Saved handler is detached before Destroy, so the summary panel holds no
                // reference back to this view model afterwards.
                ItemSummaryPanel.Saved.Remove(ItemSummaryPanelOnSaved);
                ItemSummaryPanel.Destroy();
                ItemSummaryPanel = null;
            }

            if (SaleOrderActionsManagerPanelViewModel != null)
            {
                // The same unsubscribe-then-destroy order applies to the actions manager panel's
                // Saved event.
                SaleOrderActionsManagerPanelViewModel.Saved.Remove(SaleOrderActionsManagerPanelViewModel_Saved);
                SaleOrderActionsManagerPanelViewModel.Destroy();
                SaleOrderActionsManagerPanelViewModel = null;
            }

            if (ItemChannelInfoDetailedPanel != null)
            {
                ItemChannelInfoDetailedPanel?.Destroy();
                ItemChannelInfoDetailedPanel = null;
            }

            if (SaleOrderMarkerWizardPanelViewModel != null)
            {
                SaleOrderMarkerWizardPanelViewModel.Destroy();
                // The backing field is cleared here rather than the property, so any logic in the
                // property setter is not run during teardown.
                _saleOrderMarkerWizardPanelViewModel = null;
            }

            if (CustomerQuickViewDetailedPanel != null)
            {
                CustomerQuickViewDetailedPanel.Destroy();
                CustomerQuickViewDetailedPanel = null;
            }

            if (TrackingInfoPanel != null)
            {
                TrackingInfoPanel.Destroy();
                TrackingInfoPanel = null;
            }

            if (ItemQuickViewDetailedPanel != null)
            {
                ItemQuickViewDetailedPanel.Destroy();
                ItemQuickViewDetailedPanel = null;
            }

            if (SaleOrderSplitShippingBalancePanel != null)
            {
                SaleOrderSplitShippingBalancePanel.Destroy();
                SaleOrderSplitShippingBalancePanel = null;
            }

            if (ColumnSelector != null)
            {
                // The column selector's display-name handler is attached to the form builder
                // settings view model, which this view model does not destroy, so only the handler
                // is removed.
                _formBuilderSettingsManager.FormBuilderSettingsViewModel.RaiseDisplayNameEvent.Remove(ColumnSelector.RaiseDisplayNameEventHandler);
            }

            if (OrderLandedCostLinkedDetailedPanelViewModel != null)
            {
                // The landed-cost panel's Saved handler is removed before Destroy, and its backing
                // field is cleared directly, as with the marker wizard.
                OrderLandedCostLinkedDetailedPanelViewModel.Saved.Remove(OrderLandedCostLinkedDetailedPanelViewModel_Saved);
                OrderLandedCostLinkedDetailedPanelViewModel.Destroy();
                _orderLandedCostLinkedDetailedPanelViewModel = null;
            }

            // The archive search-result handler is detached so archive results are no longer added
            // to this order after teardown.
            _archiveItemManager?.AddSearchResultFromArchive.Remove(AddSearchResultFromArchiveEventHandler);

            ColumnSelector?.Destroy();
            // The expenses column selector is destroyed and cleared, while the main column
            // selector is destroyed but keeps its reference.
            ExpensesColumnSelector.Destroy();
            ExpensesColumnSelector = null;
            ValidationManager?.GroupHasErrorsStateChanged.Remove(GroupValidationStateChanged);
        }
        #endregion Destroy

        #region Save & Close ---
        protected override async Task<bool> Save(BaseChildControl window)
        {
            // Delegates to the overload that takes a follow-up action, asking for none.
            return await Save(window, SaveSaleOrderNextAction.None);
        }

        #endregion

        /// <summary>
        /// A saved landed-cost link changes the order's costs, so the order is loaded again.
        /// </summary>
        private void OrderLandedCostLinkedDetailedPanelViewModel_Saved(object sender, EventArgs e)
        {
            // The refresh is started and not awaited, so the event handler returns at once.
            RefreshAsync().Forget();
        }

        /// <summary>
        /// Destroys the order's line view models and empties the list.
        /// </summary>
        private void DestroyOrderItems()
        {
            // A null list means there is nothing to destroy, and nothing is cleared.
            if (OrderItems == null)
            {
                return;
            }

            // The loop runs over a snapshot copy, so it does not iterate the live collection while
            // each line is destroyed. Null entries are skipped.
            foreach (var orderItem in OrderItems.ToList())
            {
                orderItem?.Destroy();
            }

            // The list is emptied after every line is destroyed, so later code finds no destroyed
            // line instances in OrderItems.
            OrderItems.Clear();
        }
    }
}
