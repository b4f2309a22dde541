/*
 * Exposes the commands and bindable state that a bill editing view works with. Each command
 * property is obtained from GetCommand or GetAsyncCommand, which takes an expression for that same
 * property, the handler to run and, for some commands, a can-execute check. Typed variants pass a
 * command parameter to the handler, such as a search filter, a new entry's text, a row item or a
 * related order. Most state properties either wrap a backing field through SetProperty, so bound
 * controls receive change notifications, or read and write the underlying Model directly. The
 * search-by-name commands follow a paging pattern in which a filter with Skip of zero starts a new
 * result list and later pages are appended to it.
 */
using OMS.Domain.Base.Interfaces;
using OMS.Domain.Models.Bill;
using OMS.Domain.Models.Filter;
using OMS.Models.Shared.Base;
using OMS.Models.Shared.Bill;
using OMS.Models.Shared.ChartOfAccount;
using OMS.Models.Shared.Dictionaries.AttentionNeededReason;
using OMS.Models.Shared.Dictionaries.DocumentTag;
using OMS.Models.Shared.Dictionaries.DynamicDictionary;
using OMS.Models.Shared.Dictionaries.Label;
using OMS.Models.Shared.Invoice;
using OMS.Models.Shared.Item;
using OMS.Models.Shared.LandedCost;
using OMS.Models.Shared.Notes;
using OMS.Models.Shared.PaymentTerm;
using OMS.Models.Shared.PurchaseOrder;
using OMS.Models.Shared.Security;
using OMS.Models.Shared.Vendor;
using OMS.Models.Shared.Warehouse;
using OMS.Shared.Common.Enums;
using OMS.Shared.Common.Enums.Bill;
using OMS.Shared.Common.Helpers;
using OMS.Shared.Common.Models;
using OMS.Utils;
using OMS.ViewModels.Core;
using OMS.ViewModels.Core.Attributes;
using OMS.ViewModels.Core.Base.Interfaces.Order;
using OMS.ViewModels.Core.LandedCost;
using OMS.ViewModels.Core.LandedCost.DetailedPanels;
using OMS.ViewModels.Core.OrderAllocation;
using OMS.ViewModels.Item.DetailedPanels;
using OMS.ViewModels.LandedCost.DetailedPanels;
using Flurl.Http;
using NLog;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using DevExpress.Xpf.Core;
using OMS.Shared.Common.Constants;
using OMS.Shared.Common;
using OMS.ViewModels.Item;
using OMS.ViewModels.Core.Base;
using Task = System.Threading.Tasks.Task;
using OMS.ViewModels.Core.Base.Order;
using OMS.ViewModels.Bill.Edit.ActionsManager;
using OMS.ViewModels.Bill.Edit.CustomerSales;
using OMS.ViewModels.Bill.Edit.ProfitAndLoss;
using OMS.ViewModels.Orders.Currency;
using OMS.Shared.Common.Enums.Files;
using OMS.Shared.Common.Enums.PurchaseOrder;
using OMS.Shared.Common.Extensions;
using Attribute = System.Attribute;
using DevExpress.Xpf.Docking;
using OMS.ViewModels.Core.Payments.Interfaces;
using OMS.ViewModels.TransactionPanel;
using OMS.View.Core.UserControls.Base;
using MireDex.Client.Commands;

namespace OMS.ViewModels.Bill.Edit
{
    public partial class BillViewModel : BaseOrderWithCustomDataViewModel<BillModel, BillItemModel, BillItemViewModel>, ISyncEntityViewModel, IHandleEscOrder, IAskAndQuickSaveViewModel<BillModel>, IPaymentBasedViewModel
    {
        /// <summary>
        /// Guarded by CanOpenVendorList, so the bound control is enabled only when that check
        /// passes.
        /// </summary>
        public DelegateCommand OpenVendorListCommand => GetCommand(() => OpenVendorListCommand, OpenVendorList, CanOpenVendorList);

        public SimpleAsyncDelegateCommand LinkItemExpensesCommand => GetAsyncCommand(() => LinkItemExpensesCommand, LinkExpenses, CanItemLinkExpenses);

        public DelegateCommand LinkExpenceExpensesCommand => GetCommand(() => LinkExpenceExpensesCommand, LinkExpenceExpenses, CanLinkExpenceExpenses);

        public DelegateCommand LostFocusVendorEmailCommand => GetCommand(() => LostFocusVendorEmailCommand, LostFocusVendorEmail);

        public DelegateCommand OpenTasksListCommand => GetCommand(() => OpenTasksListCommand, LoadOpenTasksForBill);

        public DelegateCommand OpenCustomerSalesCommand => GetCommand(() => OpenCustomerSalesCommand, OpenCustomerSales);

        public DelegateCommand AddNewUserTaskCommand => GetCommand(() => AddNewUserTaskCommand, AddNewUserTask);

        public DelegateCommand CompletedTasksListCommand => GetCommand(() => CompletedTasksListCommand, CompletedTasksList, CanOpenCompletedTask);

        public DelegateCommand DeleteOrderCommand => GetCommand(() => DeleteOrderCommand, DeleteOrder);

        public DelegateCommand ConvertInReviewCommand => GetCommand(() => ConvertInReviewCommand, ConvertInReview);

        /// <summary>
        /// The handler receives the SearchFilterModel supplied by the bound lookup control, with
        /// its skip offset and search text, and runs asynchronously.
        /// </summary>
        public AsyncDelegateCommand<SearchFilterModel> SearchWarehouseByNameCommand => GetAsyncCommand<AsyncDelegateCommand<SearchFilterModel>, SearchFilterModel>(() => SearchWarehouseByNameCommand, SearchWarehouses);

        /// <summary>
        /// The text typed into the lookup is passed to AddNewWarehouse as a string parameter, so
        /// the new warehouse can be named from what the user entered.
        /// </summary>
        public DelegateCommand AddNewWarehouseCommand => GetCommand<DelegateCommand, string>(() => AddNewWarehouseCommand, AddNewWarehouse);

        public AsyncDelegateCommand<SearchFilterModel> SearchPaymentTermsByNameCommand => GetAsyncCommand<AsyncDelegateCommand<SearchFilterModel>, SearchFilterModel>(() => SearchPaymentTermsByNameCommand, SearchPaymentTermsByName);

        public AsyncDelegateCommand<SearchFilterModel> SearchTagsByNameCommand => GetAsyncCommand<AsyncDelegateCommand<SearchFilterModel>, SearchFilterModel>(() => SearchTagsByNameCommand, SearchTagsByName);

        public DelegateCommand AddNewTagCommand => GetCommand<DelegateCommand, string>(() => AddNewTagCommand, AddNewTag);

        public AsyncDelegateCommand<SearchFilterModel> SearchAttentionNeededReasonsByNameCommand => GetAsyncCommand<AsyncDelegateCommand<SearchFilterModel>, SearchFilterModel>(() => SearchAttentionNeededReasonsByNameCommand, SearchAttentionNeededReasonsByName);

        public DelegateCommand AddNewAttentionNeededReasonCommand => GetCommand<DelegateCommand, string>(() => AddNewAttentionNeededReasonCommand, AddNewAttentionNeededReason);

        public DelegateCommand ShowCurrencyCommand => GetCommand(() => ShowCurrencyCommand, ShowCurrency);

        /// <summary>
        /// Clears the filter only by nulling SearchQuery; the refresh of the items view happens
        /// because that property's setter always calls RefreshView.
        /// </summary>
        public DelegateCommand ClearFilterCommand => GetCommand(() => ClearFilterCommand, () => SearchQuery = null);

        public DelegateCommand ShowLandedCostInfoDetailedPanelCommand => GetCommand<DelegateCommand, BillItemViewModel>(() => ShowLandedCostInfoDetailedPanelCommand, ShowLandedCostInfoDetailedPanel);

        public DelegateCommand ShowLinkedLandedCostCommand => GetCommand(() => ShowLinkedLandedCostCommand, ShowLinkedLandedCost);

        public DelegateCommand OpenLandedCostWindowCommand => GetCommand<DelegateCommand, BaseChildControl>(() => OpenLandedCostWindowCommand, OpenLandedCostWindow);

        public SimpleAsyncDelegateCommand RecalculateCBMCommand => GetAsyncCommand(() => RecalculateCBMCommand, RecalculateCBM, CanRecalculateCBM);

        /// <summary>
        /// This command and SetItemLastCostCommand share the CanSetItemListCost check, so both are
        /// enabled or disabled together.
        /// </summary>
        public DelegateCommand SetItemListCostCommand => GetCommand(() => SetItemListCostCommand, SetItemListCost, CanSetItemListCost);

        public DelegateCommand SetItemLastCostCommand => GetCommand(() => SetItemLastCostCommand, SetItemLastCost, CanSetItemListCost);

        public SimpleAsyncDelegateCommand CreatePurchaseOrderByBillCommand => GetAsyncCommand(() => CreatePurchaseOrderByBillCommand, CreatePurchaseOrderByBill, CanCreatePurchaseOrderByBill);

        public SimpleAsyncDelegateCommand CreateVendorCreditByBillCommand => GetAsyncCommand(() => CreateVendorCreditByBillCommand, CreateVendorCreditByBill, CanCreateVendorCreditByBill);

        public DelegateCommand OpenNotesDialogCommand => GetCommand(() => OpenNotesDialogCommand, OpenNotesDialog);

        /// <summary>
        /// NotesCount is computed from Notes and has no setter, so it must be announced by hand
        /// after notes change outside this view model.
        /// </summary>
        public DelegateCommand UpdateNotesCountCommand => GetCommand(() => UpdateNotesCountCommand, () => RaisePropertyChanged(nameof(NotesCount)));

        public SimpleAsyncDelegateCommand OpenAttentionNeededDialogCommand => GetAsyncCommand(() => OpenAttentionNeededDialogCommand, OpenAttentionNeededDialog);

        public DelegateCommand OpenRelatedOrderCommand => GetCommand<DelegateCommand, INameModel>(() => OpenRelatedOrderCommand, OpenRelatedOrder);

        public DelegateCommand BulkRoundUpCommand => GetCommand(() => BulkRoundUpCommand, BulkRoundUp, CanBulkRoundUp);

        /// <summary>
        /// Runs when an item's quantity field loses focus, passing that row to TryRoundUpQty.
        /// </summary>
        public AsyncDelegateCommand<BillItemViewModel> LostFocusItemQtyCommand => GetAsyncCommand<AsyncDelegateCommand<BillItemViewModel>, BillItemViewModel>(() => LostFocusItemQtyCommand, TryRoundUpQty);

        public DelegateCommand OpenItemQuickViewCommand => GetCommand<DelegateCommand, long?>(() => OpenItemQuickViewCommand, OpenItemQuickView);

        public AsyncDelegateCommand<SearchFilterModel> SearchChartOfAccountsCommand => GetAsyncCommand<AsyncDelegateCommand<SearchFilterModel>, SearchFilterModel>(() => SearchChartOfAccountsCommand, SearchChartOfAccounts);

        #region ChartOfAccount

        /// <summary>
        /// Loads one page of chart of accounts matching the filter and returns whether the page had
        /// any rows. For example, a filter with Skip 0 returning 20 rows creates a new 20-row
        /// collection and returns true. Skip 20 returning 5 rows appends them for 25 in total. A
        /// further page with no rows leaves the list unchanged and returns false.
        /// </summary>
        private async Task<bool> SearchChartOfAccounts(SearchFilterModel filter)
        {
            var chartOfAccounts = await _chartOfAccountService.SearchByName(filter);

            // A zero offset means a fresh search, so the earlier results are replaced rather than
            // extended; otherwise stale rows from a previous query would remain.
            if (filter.Skip == 0)
            {
                // Assigning a new collection, rather than clearing the old one, lets the property
                // setter notify bindings of the replaced list.
                ChartOfAccounts = new ObservableRangeCollection<ChartOfAccountShortInfoDto>(chartOfAccounts);
            }
            else
            {
                ChartOfAccounts.AddRange(chartOfAccounts);
            }

            return chartOfAccounts.Any();
        }

        #endregion

        public AsyncDelegateCommand<SearchFilterModel> SearchAreasByNameCommand => GetAsyncCommand<AsyncDelegateCommand<SearchFilterModel>, SearchFilterModel>(() => SearchAreasByNameCommand, SearchAreasByName);

        public AsyncDelegateCommand<SearchFilterModel> SearchClassesByNameCommand => GetAsyncCommand<AsyncDelegateCommand<SearchFilterModel>, SearchFilterModel>(() => SearchClassesByNameCommand, SearchClassesByName);

        /// <summary>
        /// Opens the dynamic dictionary editor for the class dictionary.
        /// </summary>
        public DelegateCommand AddNewClassCommand => GetCommand(() => AddNewClassCommand, () =>
        {
            // The id must be placed in ViewParams before the dialog is shown so that the dialog
            // can read which dictionary to edit.
            ViewParams["Id"] = ClassDictionaryId;
            _navigationExplorer.ShowDynamicDictionaryEditDialog();
        });

        public BillActionsManagerPanelViewModel BillActionsManagerPanel { get; set; }

        public DelegateCommand OpenTaskInWebCommand => GetCommand<DelegateCommand, INameModel>(() => OpenTaskInWebCommand, OpenTaskInWeb);

        public bool InfoTabHasErrors { get => _infoTabHasErrors; set => SetProperty(ref _infoTabHasErrors, value); }

        public bool ItemsTabHasErrors
        {
            get => _itemsTabHasErrors;
            set => SetProperty(ref _itemsTabHasErrors, value);
        }

        public bool IsSorted { get => _isSorted; set => SetProperty(ref _isSorted, value); }

        public bool DoNotRecalculateQtyAfterUnitPerCaseUpdated { get; set; }

        /// <summary>
        /// Check if we can update this order,
        /// It will be deactivated if you try to open proforma from other part of the system,
        /// Donn't disable this,
        /// </summary>
        public bool CanUpdate => Type != BillType.Proforma && Type != BillType.ReadOnly;

        /// <summary>
        /// Uses the expression-based SetProperty overload, so the change notification is raised for
        /// SyncStatus by name.
        /// </summary>
        public EntitySyncStatus SyncStatus { get => _syncStatus; set => SetProperty(() => SyncStatus, ref _syncStatus, value); }

        public DateTime? LastSyncDate { get => _lastSyncDate; set => SetProperty(() => LastSyncDate, ref _lastSyncDate, value); }

        public VendorListDto InitVendor { get; set; }

        public OrderAllocationOrderPanelViewModel OrderAllocationPanelViewModel { get; private set; }

        public LandedCostInfoDetailedPanelViewModel LandedCostInfoDetailedPanelViewModel { get; private set; }

        public SourceOrderLandedCostLinkedDetailedPanelViewModel BillLandedCostLinkedDetailedPanelViewModel { get; private set; }

        public OrderCurrencyViewModel<BillModel> OrderCurrencyViewModel { get; private set; }

        public ItemQuickViewDetailedPanelViewModel ItemQuickViewDetailedPanel { get; set; }

        public IPaymentPanelViewModel PaymentPanel { get; set; }

        /// <summary>
        /// Helps determine in unit tests if we use Combo- UnitTypes or Pallets
        /// </summary>
        public bool UsePallets { get; set; }

        /// <summary>
        /// RefreshView runs on every assignment, even when the new text equals the old one, so the
        /// filtered view is re-evaluated each time.
        /// </summary>
        public string SearchQuery { get => _searchQuery; set { SetProperty(ref _searchQuery, value); RefreshView(); } }

        public bool SelectAll => _selectAll;

        public bool LinkItemDescriptionToVendor { get; set; }

        public bool AutomateLinkingItemDescriptionToVendor { get; set; }

        public bool SupportNegativeInventory { get; set; }

        public ICollectionView OrderItemsView { get => _orderItemsView; set => SetProperty(ref _orderItemsView, value); }

        public ICollectionView ExpensesView { get => _expensesView; set => SetProperty(ref _expensesView, value); }

        public ObservableRangeCollection<VendorListDto> Vendors { get => _vendors; set => SetProperty(ref _vendors, value); }

        /// <summary>
        /// Required-value validation for this property is reported under the "Info Tab" rule group.
        /// </summary>
        [RequiredRule(RuleGroup = "Info Tab")]
        public VendorListDto SelectedVendor
        {
            // No separate field is kept; the selected vendor is whatever the Model currently
            // holds.
            get => Model.Vendor;
            // Assignment goes through SelectVendor instead of setting Model.Vendor directly, so
            // any related updates it performs happen whenever the binding changes the vendor.
            set => SelectVendor(value);
        }

        /// <summary>
        /// The value is stored in Model.Email through the SetProperty overload that targets a model
        /// property; the email-list rule validates it under the "Info Tab" group.
        /// </summary>
        [EmailListRule(RuleGroup = "Info Tab")]
        public string VendorEmail { get => Model.Email; set => SetProperty(() => VendorEmail, () => Model.Email, Model, value); }

        public bool ShowJournalEntryTab { get => _showJournalEntryTab; set => SetProperty(ref _showJournalEntryTab, value); }

        public bool ShowProfitAndLossTab { get => _showProfitAndLossTab; set => SetProperty(ref _showProfitAndLossTab, value); }

        /// <summary>
        /// Each step of the chain is null-conditional, so a missing security manager, current user
        /// or role list yields false rather than an exception.
        /// </summary>
        public bool CanViewBillProfitAndLoss => _securityManager?.CurrentUser?.Roles?.Contains(UserRoles.ViewingBillProfitLoss) ?? false;

        public BillProfitAndLossViewModel ProfitAndLoss { get => _profitAndLoss; set => SetProperty(ref _profitAndLoss, value); }

        public BillCustomerSalesDetailedPanelViewModel CustomerSalesPanel { get => _customerSalesPanel; set => SetProperty(ref _customerSalesPanel, value); }

        public IList<BillItemModel> DeletedItems { get; set; }

        /// <summary>
        /// True only when a discount date is set, today is strictly later than that date, and the
        /// paid amount is still below the bill total. For example, with a discount date of
        /// yesterday and a total of 100, a paid amount of 60 gives true, while 100 gives false. A
        /// discount date of today gives false because the comparison is strict.
        /// </summary>
        public bool ShowPaymentTermsDiscountDateWarning
        {
            get
            {
                if (PaymentTermsDiscountDate.HasValue)
                {
                    if (DateTime.Today > PaymentTermsDiscountDate.Value)
                    {
                        // Compares against base.Total, the total as computed by the base order
                        // view model.
                        return Model.PaidAmount < base.Total;
                    }
                }
                // Reached when there is no discount date or it has not yet passed.
                return false;
            }
        }

        public bool AutomaticallyRoundUpQty { get; set; }

        public bool HasUnlinkedLandedCost { get; set; }

        /// <summary>
        /// A null Notes collection counts as zero notes, so bindings never see a null count.
        /// </summary>
        public int NotesCount => Notes?.Count ?? 0;

        /// <summary>
        /// Mirrors the Proforma case of CanUpdate, so a proforma bill reports IsProforma as true
        /// and CanUpdate as false.
        /// </summary>
        public bool IsProforma => Type == BillType.Proforma;

        public long? PaymentId { get; set; }

        public bool CanWriteOffPayment { get; set; }

        public bool ShowPaymentsPanel { get; set; }

        public decimal TaxAmount { get; set; }

        /// <summary>
        /// When edit payment, we need to simulate the case if payment as moved from zero balance bill to other bill
        /// </summary>
        public bool SimulatePaymentEdit { get; set; }

        public bool SkipCreditCardOverpaymentValidation { get; }

        public void RecalculateWriteOffForItems()
        {
        }

        public void WriteOffPaymentChanged()
        {
        }

        public BillMergeModel BillMergeModel { get; private set; }

        public IList<long> LandedCostPurchaseOrderItemIds { get; set; }

        public BillModel BillModelParam { get; private set; }
    }
}
