/*
 * Drives a commission report grid: it turns many filter properties into a shared report filter,
 * loads commission rows through its base class, wraps each row in an item view model and keeps
 * per-sales-rep footer totals in step with edits. ApplySearchParams copies the on-screen choices
 * into that Filter, and the export and bill-creation actions call it themselves before passing the
 * Filter to the commission service. The loaded Items list is the state that selection, footer
 * sums, bulk edits, drafts, bill creation and approval status changes all read. InitializeInternal
 * must finish, loading sales reps and company settings, before the base initialization runs, and
 * the approval workflow flags then decide which sub-tabs, buttons and filters apply. Several
 * quick-view side panels share one area, so opening one hides the others.
 */
#region Usings

using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using MireDex.Client.Commands;
using MireDex.Client.Utils;
using MoreLinq;
using OMS.Core.Base.Security;
using OMS.Core.Providers;
using OMS.Domain.Enums;
using OMS.Domain.Models;
using OMS.Domain.Models.Bill;
using OMS.Domain.Models.Filter;
using OMS.Models.Shared.Base;
using OMS.Models.Shared.CommissionSettingsRules;
using OMS.Models.Shared.Customer;
using OMS.Models.Shared.Filter.CommissionSettings;
using OMS.Navigation;
using OMS.Remote.Services.CommissionSettings;
using OMS.Remote.Services.Customer;
using OMS.Remote.Services.Dictionaries;
using OMS.Remote.Services.ECommerce;
using OMS.Remote.Services.Invoice;
using OMS.Remote.Services.User;
using OMS.Resources;
using OMS.Shared.Common.DateRange;
using OMS.Shared.Common.Enums;
using OMS.Shared.Common.Enums.CommissionRules;
using OMS.Shared.Common.Enums.SaleOrder;
using OMS.Shared.Common.Extensions;
using OMS.UserControls;
using OMS.Utils;
using OMS.Utils.Helpers;
using OMS.Utils.Helpers.Messenger;
using OMS.View.Core.Controls.Dialog;
using OMS.View.Core.Models;
using OMS.View.Core.UserControls.Base;
using OMS.ViewModels.AdminVerification;
using OMS.ViewModels.Bill.QuickView;
using OMS.ViewModels.Commission.DetailedPanels;
using OMS.ViewModels.Commission.DetailedPanels.Models;
using OMS.ViewModels.Commission.Helpers;
using OMS.ViewModels.Core.Base;
using OMS.ViewModels.Core.Base.Interfaces;
using OMS.ViewModels.Core.ColumnPicker;
using OMS.ViewModels.Core.Helpers;
using OMS.ViewModels.Core.Locators;
using OMS.ViewModels.Core.Navigation;
using OMS.ViewModels.CustomerCredit.QuickView;
using OMS.ViewModels.Dialogs.Models;
using OMS.ViewModels.Invoice.QuickView;
using OMS.ViewModels.LandedCost.LandedCostItemInfo;
using OMS.ViewModels.Reports;
using OMS.ViewModels.SaleOrder.QuickView;

#endregion

namespace OMS.ViewModels.Commission
{
    using Dictionary = OMS.Resources.Dictionary;
    public partial class CommissionReportListViewModel : BaseSalesRepReportViewModel<CommissionReportItemDto, CommissionReportFilter, CommissionReportItemViewModel>, ISelectableBaseViewModel
    {
        #region private fields

        /// <summary>
        /// The commission service passed in as commissionService; the constructor hands its other
        /// CommissionService argument to the base class.
        /// </summary>
        private readonly CommissionService _commissionService;
        private readonly InvoiceService _invoiceService;
        private readonly AttentionNeededReasonService _attentionNeededReasonService;
        private readonly MessageDialog _messageDialog;
        private readonly NavigationExplorer _navigationExplorer;
        private readonly CompanySettingsProvider _companySettingsProvider;
        private readonly CustomerService _customerService;
        private readonly CategoryService _categoryService;
        private readonly DynamicDictionaryService _dynamicDictionaryService;
        private readonly DialogHelper _dialogHelper;
        private readonly ICheckAdminVerificationManager _checkAdminVerificationManager;
        /// <summary>
        /// Customer lookup results. A search with Skip 0 replaces this list and later pages are
        /// appended to it.
        /// </summary>
        private ObservableRangeCollection<CustomerShortDto> _customers;
        private CustomerShortDto _selectedCustomer;
        private DateRange _dateRange;
        private DateRange _paymentDateRange;
        private DateRange _billDateRange;
        private bool _showBilledCommission;
        private bool _showPaidOnly;
        private bool _showUnpaidOnly;
        private bool _attentionOnly;
        private bool _noAttentionOnly;
        private bool _groupByBill;
        private string _billNumber;
        private bool _showLandedCostPanel;
        /// <summary>
        /// Footer totals. RefreshCounters reloads them from the server, and
        /// ChangeFooterByCommissionChanged adjusts the commission total locally after an edit.
        /// </summary>
        private decimal _commissionTotals;
        private decimal _orderTotalAmount;
        private decimal _commissionSaleTotal;
        private PaymentType? _paymentType;

        // Approval workflow fields
        private CommissionSubTab _selectedSubTab = CommissionSubTab.InReview;
        /// <summary>
        /// Per-sub-tab row counts. RefreshSubTabCounters fills them from a copy of the filter that
        /// has no status restriction.
        /// </summary>
        private int _allCount;
        private int _inReviewCount;
        private int _attentionNeededCount;
        private int _approvedCount;
        private DateRange _approvedDateRange;
        private ObservableRangeCollection<NameDto> _approvedByUsers;
        private ObservableRangeCollection<NameDto> _selectedApprovedByUsers;
        private bool _requireApprovalBeforeBillingCommissions;
        private bool _enableCommissionApprovalWorkflow;
        private bool _selectAll;
        /// <summary>
        /// Inputs for the bulk commission edit. BulkApplyCommission resets all three to null after
        /// it applies them.
        /// </summary>
        private CommissionType? _bulkCommissionType;
        private decimal? _bulkValue;
        private CommissionBase? _bulkCommissionBase;
        /// <summary>
        /// Days-to-pay and aging buckets. Each starts selected, and the selected ones become filter
        /// entries while unbilled commissions are shown.
        /// </summary>
        private ObservableCollection<SelectableViewModel<CommissionDaysToPay>> _daysToPayRanges;
        private ObservableCollection<SelectableViewModel<AgeDaysToPay>> _agingRages;
        private ObservableRangeCollection<NameDto> _categories;
        private ObservableRangeCollection<NameDto> _selectedCategories;
        private ObservableRangeCollection<SaleOrderStatus> _orderStatuses;
        /// <summary>
        /// The order statuses included in the search. Initialization selects every offered status,
        /// but ClearFilter leaves this as an empty list.
        /// </summary>
        private List<SaleOrderStatus> _selectedOrderStatuses;
        private bool _showComplexCommissionPanel;

        #endregion

        #region commands

        public DelegateCommand PrintCommand => GetCommand<DelegateCommand, BaseChildControl>(() => PrintCommand, Print);
        /// <summary>
        /// The export runs as a discarded task, so the command returns before the file is written.
        /// </summary>
        public DelegateCommand ExportExcelCommand => GetCommand(() => ExportExcelCommand, () => _ = ExportExcelAsync());
        /// <summary>
        /// Bill creation and draft saving are gated by CanCreateBills and CanSaveDraft, which look
        /// at the current selection and row errors.
        /// </summary>
        public SimpleAsyncDelegateCommand CreateBillsCommand => GetAsyncCommand(() => CreateBillsCommand, CreateBillsAsync, CanCreateBills);
        public SimpleAsyncDelegateCommand SaveDraftCommand => GetAsyncCommand(() => SaveDraftCommand, SaveDraftAsync, CanSaveDraft);
        public SimpleAsyncDelegateCommand ChangeAttentionReasonCommand => GetAsyncCommand(() => ChangeAttentionReasonCommand, ChangeAttentionReason);
        public SimpleAsyncDelegateCommand ToggleBookmarkCommand => GetAsyncCommand(() => ToggleBookmarkCommand, ToggleBookmark);
        public DelegateCommand OpenOrderCommand => GetCommand<DelegateCommand, NameDto>(() => OpenOrderCommand, OpenOrder);
        public DelegateCommand OpenCommissionPanelCommand => GetCommand<DelegateCommand, CommissionReportItemViewModel>(() => OpenCommissionPanelCommand, OpenCommissionPanel);
        public DelegateCommand OpenCommissionNotesCommand => GetCommand<DelegateCommand, CommissionReportItemViewModel>(() => OpenCommissionNotesCommand, OpenCommissionNotes);
        public DelegateCommand ShowSalesByItemDetailCommand => GetCommand(() => ShowSalesByItemDetailCommand, ShowSalesByItemDetail);
        public AsyncDelegateCommand<SearchFilterModel> SearchCustomersByNameCommand => GetAsyncCommand<AsyncDelegateCommand<SearchFilterModel>, SearchFilterModel>(() => SearchCustomersByNameCommand, SearchCustomersByName);
        public AsyncDelegateCommand<CommissionReportItemViewModel> ShowLandedCostInfoCommand => GetAsyncCommand<AsyncDelegateCommand<CommissionReportItemViewModel>, CommissionReportItemViewModel>(() => ShowLandedCostInfoCommand, ShowLandedCostInfoAsync);
        public DelegateCommand ShowComplexCommissionCommand => GetCommand<DelegateCommand, CommissionReportItemViewModel>(() => ShowComplexCommissionCommand, ShowComplexCommission);
        public DelegateCommand BulkApplyCommissionCommand => GetCommand(() => BulkApplyCommissionCommand, BulkApplyCommission, CanBulkApplyCommission);
        /// <summary>
        /// Both bulk status commands need at least one selected row that is not a footer
        /// (CanBulkChangeStatus).
        /// </summary>
        public SimpleAsyncDelegateCommand BulkApproveCommand => GetAsyncCommand(() => BulkApproveCommand, BulkApproveAsync, CanBulkChangeStatus);
        public SimpleAsyncDelegateCommand BulkMarkAttentionNeededCommand => GetAsyncCommand(() => BulkMarkAttentionNeededCommand, BulkMarkAttentionNeededAsync, CanBulkChangeStatus);
        public AsyncDelegateCommand<CommissionStatus> ChangeCommissionStatusCommand => GetAsyncCommand<AsyncDelegateCommand<CommissionStatus>, CommissionStatus>(() => ChangeCommissionStatusCommand, ChangeCommissionStatusAsync);

        #endregion

        #region not bind properties

        public LandedCostItemInfoPanelViewModel LandedCostItemInfoPanel { get; set; }
        public ComplexCommissionPanelViewModel ComplexCommissionPanel { get; set; }
        public InvoiceQuickViewPanelViewModel InvoiceQuickViewDetailedPanel { get; set; }
        public CustomerCreditQuickViewPanelViewModel CustomerCreditQuickViewDetailedPanel { get; set; }
        public BillQuickViewDetailedPanelViewModel BillQuickViewDetailedPanel { get; set; }
        public SaleOrderQuickViewPanelViewModel SaleOrderQuickViewPanel { get; set; }
        public SaleOrderCommissionsDetailedPanelViewModel OrderCommissionsDetailedPanel { get; set; }
        public CommissionNotesDetailedPanelViewModel CommissionNotesDetailedPanel { get; set; }

        protected override long Take => 100;

        public override bool AutoLoadOnInit => false;

        public bool ShowLandedCostPanel
        {
            get => _showLandedCostPanel;
            set { _showLandedCostPanel = value; RaisePropertyChanged(() => ShowLandedCostPanel); }
        }

        public bool ShowComplexCommissionPanel
        {
            get => _showComplexCommissionPanel;
            set { _showComplexCommissionPanel = value; RaisePropertyChanged(() => ShowComplexCommissionPanel); }
        }

        /// <summary>
        /// Setting this pushes the value to every loaded row through SelectInternal.
        /// ChildSelectionChanged writes the field directly so that it does not go through here and
        /// overwrite the rows' own choices.
        /// </summary>
        public bool SelectAll
        {
            get => _selectAll;
            set
            {
                _selectAll = value;
                Items.ForEach(x => x.SelectInternal(value));
                RaisePropertyChanged(() => SelectAll);
            }
        }

        public CommissionType? BulkCommissionType
        {
            get => _bulkCommissionType;
            set => SetProperty(() => BulkCommissionType, ref _bulkCommissionType, value);
        }

        public decimal? BulkValue
        {
            get => _bulkValue;
            set => SetProperty(() => BulkValue, ref _bulkValue, value);
        }

        public CommissionBase? BulkCommissionBase
        {
            get => _bulkCommissionBase;
            set => SetProperty(() => BulkCommissionBase, ref _bulkCommissionBase, value);
        }

        public string BillNumber
        {
            get => _billNumber;
            set { _billNumber = value; RaisePropertyChanged(() => BillNumber); }
        }

        public ObservableRangeCollection<CustomerShortDto> Customers
        {
            get => _customers;
            set { _customers = value; RaisePropertyChanged(() => Customers); }
        }

        public CustomerShortDto SelectedCustomer
        {
            get => _selectedCustomer;
            set { _selectedCustomer = value; RaisePropertyChanged(() => SelectedCustomer); }
        }

        public DateRange DateRange
        {
            get => _dateRange;
            set { _dateRange = value; RaisePropertyChanged(() => DateRange); }
        }

        public DateRange PaymentDateRange
        {
            get => _paymentDateRange;
            set { _paymentDateRange = value; RaisePropertyChanged(() => PaymentDateRange); }
        }

        public DateRange BillDateRange
        {
            get => _billDateRange;
            set { _billDateRange = value; RaisePropertyChanged(() => BillDateRange); }
        }

        public bool ShowBilledCommission
        {
            get => _showBilledCommission;
            set { _showBilledCommission = value; RaisePropertyChanged(() => ShowBilledCommission); }
        }

        public bool ShowPaidOnly
        {
            get => _showPaidOnly;
            set { _showPaidOnly = value; RaisePropertyChanged(() => ShowPaidOnly); }
        }

        public bool ShowUnpaidOnly
        {
            get => _showUnpaidOnly;
            set { _showUnpaidOnly = value; RaisePropertyChanged(() => ShowUnpaidOnly); }
        }

        public bool AttentionOnly
        {
            get => _attentionOnly;
            set { _attentionOnly = value; RaisePropertyChanged(() => AttentionOnly); }
        }

        public bool NoAttentionOnly
        {
            get => _noAttentionOnly;
            set { _noAttentionOnly = value; RaisePropertyChanged(() => NoAttentionOnly); }
        }

        public bool GroupByBill
        {
            get => _groupByBill;
            set { _groupByBill = value; RaisePropertyChanged(() => GroupByBill); }
        }

        public decimal CommissionTotals
        {
            get => _commissionTotals;
            set { _commissionTotals = value; RaisePropertyChanged(() => CommissionTotals); }
        }

        public decimal OrderTotalAmount
        {
            get => _orderTotalAmount;
            set { _orderTotalAmount = value; RaisePropertyChanged(() => OrderTotalAmount); }
        }

        public decimal CommissionSaleTotal
        {
            get => _commissionSaleTotal;
            set { _commissionSaleTotal = value; RaisePropertyChanged(() => CommissionSaleTotal); }
        }

        public PaymentType? PaymentType
        {
            get => _paymentType;
            set { _paymentType = value; RaisePropertyChanged(() => PaymentType); }
        }

        public ObservableCollection<SelectableViewModel<CommissionDaysToPay>> DaysToPayRanges
        {
            get => _daysToPayRanges;
            set { _daysToPayRanges = value; RaisePropertyChanged(() => DaysToPayRanges); }
        }

        public ObservableCollection<SelectableViewModel<AgeDaysToPay>> AgingRages
        {
            get => _agingRages;
            set { _agingRages = value; RaisePropertyChanged(() => AgingRages); }
        }

        public ObservableRangeCollection<NameDto> Categories
        {
            get => _categories;
            set { _categories = value; RaisePropertyChanged(() => Categories); }
        }

        public ObservableRangeCollection<NameDto> SelectedCategories
        {
            get => _selectedCategories;
            set { _selectedCategories = value; RaisePropertyChanged(() => SelectedCategories); }
        }

        public ObservableRangeCollection<SaleOrderStatus> OrderStatuses
        {
            get => _orderStatuses;
            set { _orderStatuses = value; RaisePropertyChanged(() => OrderStatuses); }
        }

        public List<SaleOrderStatus> SelectedOrderStatuses
        {
            get => _selectedOrderStatuses;
            set { _selectedOrderStatuses = value; RaisePropertyChanged(() => SelectedOrderStatuses); }
        }

        public bool ShowCustomerDisplayName { get; set; }

        public bool UseMarkupForCommissions { get; set; }

        /// <summary>
        /// Caption of the "Margin/Markup" column, chosen by the company setting that
        /// InitializeInternal copies into UseMarkupForCommissions.
        /// </summary>
        public string MarginMarkupColumnName => UseMarkupForCommissions ? "Markup %" : "Margin %";

        // Approval workflow properties

        public CommissionSubTab SelectedSubTab
        {
            get => _selectedSubTab;
            set { _selectedSubTab = value; RaisePropertyChanged(() => SelectedSubTab); }
        }

        /// <summary>
        /// Approval columns appear only while the workflow is enabled and the All or Approved
        /// sub-tab is chosen.
        /// </summary>
        public bool ShowApprovalColumns =>
            EnableCommissionApprovalWorkflow
            && (SelectedSubTab == CommissionSubTab.All || SelectedSubTab == CommissionSubTab.Approved);

        /// <summary>
        /// The approve button is hidden in the billed view and on the Approved tab, where every row
        /// is already approved. The attention-needed button below follows the same rule for its own
        /// tab.
        /// </summary>
        public bool IsApproveButtonVisible =>
            EnableCommissionApprovalWorkflow
            && !ShowBilledCommission
            && SelectedSubTab != CommissionSubTab.Approved;

        public bool IsAttentionNeededButtonVisible =>
            EnableCommissionApprovalWorkflow
            && !ShowBilledCommission
            && SelectedSubTab != CommissionSubTab.AttentionNeeded;

        /// <summary>
        /// Sub-tabs only apply to unbilled commissions, so the billed view hides them even when the
        /// workflow is on.
        /// </summary>
        public bool AreApprovalSubTabsVisible =>
            EnableCommissionApprovalWorkflow
            && !ShowBilledCommission;

        public int AllCount
        {
            get => _allCount;
            set { _allCount = value; RaisePropertyChanged(() => AllCount); }
        }

        public int InReviewCount
        {
            get => _inReviewCount;
            set { _inReviewCount = value; RaisePropertyChanged(() => InReviewCount); }
        }

        public int AttentionNeededCount
        {
            get => _attentionNeededCount;
            set { _attentionNeededCount = value; RaisePropertyChanged(() => AttentionNeededCount); }
        }

        public int ApprovedCount
        {
            get => _approvedCount;
            set { _approvedCount = value; RaisePropertyChanged(() => ApprovedCount); }
        }

        public DateRange ApprovedDateRange
        {
            get => _approvedDateRange;
            set { _approvedDateRange = value; RaisePropertyChanged(() => ApprovedDateRange); }
        }

        public ObservableRangeCollection<NameDto> ApprovedByUsers
        {
            get => _approvedByUsers;
            set { _approvedByUsers = value; RaisePropertyChanged(() => ApprovedByUsers); }
        }

        public ObservableRangeCollection<NameDto> SelectedApprovedByUsers
        {
            get => _selectedApprovedByUsers;
            set { _selectedApprovedByUsers = value; RaisePropertyChanged(() => SelectedApprovedByUsers); }
        }

        public bool EnableCommissionApprovalWorkflow
        {
            get => _enableCommissionApprovalWorkflow;
            set { _enableCommissionApprovalWorkflow = value; RaisePropertyChanged(() => EnableCommissionApprovalWorkflow); }
        }

        public bool RequireApprovalBeforeBillingCommissions
        {
            get => _requireApprovalBeforeBillingCommissions;
            set { _requireApprovalBeforeBillingCommissions = value; RaisePropertyChanged(() => RequireApprovalBeforeBillingCommissions); }
        }

        /// <summary>
        /// Decided in order. The billed view never shows the button. With the workflow off, or with
        /// approval not required before billing, it is always shown. Otherwise only the All and
        /// Approved tabs show it. For example, workflow on, approval required and the InReview tab
        /// gives false.
        /// </summary>
        public bool IsCreateBillsVisible
        {
            get
            {
                if (ShowBilledCommission)
                    return false;

                if (!EnableCommissionApprovalWorkflow)
                    return true;

                if (!RequireApprovalBeforeBillingCommissions)
                    return true;

                return SelectedSubTab is CommissionSubTab.All or CommissionSubTab.Approved;
            }
        }

        #endregion

        #region Constructor

        /// <summary>
        /// Most arguments are stored for later actions or exposed as the side panels. The base
        /// class receives the shared services: the report service, navigation, messenger, sales
        /// reps, security, channels, dictionaries, the required-date-range filter, users and the
        /// navigation explorer.
        /// </summary>
        public CommissionReportListViewModel(
            ViewParams viewParams,
            CommissionService service,
            NavigationManager navigationManager,
            Messenger messenger,
            SalesRepresentativeService salesRepService,
            SecurityManager securityManager,
            CommissionService commissionService,
            InvoiceService invoiceService,
            MessageDialog messageDialog,
            ColumnSelectorViewModel columnSelector,
            NavigationExplorer navigationExplorer,
            CompanySettingsProvider companySettingsProvider,
            CustomerService customerService,
            InvoiceQuickViewPanelViewModel invoiceQuickViewPanelViewModel,
            CustomerCreditQuickViewPanelViewModel customerCreditQuickViewPanelViewModel,
            BillQuickViewDetailedPanelViewModel billQuickViewDetailedPanel, LandedCostItemInfoPanelViewModel landedCostItemInfoPanel,
            ComplexCommissionPanelViewModel complexCommissionPanel,
            DialogHelper dialogHelper,
            ECommerceChannelService eCommerceChannelService,
            ICheckAdminVerificationManager checkAdminVerificationManager,
            DynamicDictionaryService dynamicDictionaryService,
            ListFilterDateRangeRequiredViewModel listFilterDateRangeRequiredViewModel,
            CategoryService categoryService,
            SaleOrderQuickViewPanelViewModel saleOrderQuickViewDetailedPanel,
            SaleOrderCommissionsDetailedPanelViewModel orderCommissionsDetailedPanel,
            CommissionNotesDetailedPanelViewModel commissionNotesDetailedPanel,
            UserService userService,
            AttentionNeededReasonService attentionNeededReasonService
        ) : base(viewParams, service, navigationManager, messenger, salesRepService, securityManager,
            eCommerceChannelService, dynamicDictionaryService, listFilterDateRangeRequiredViewModel, userService, navigationExplorer)
        {
            // Inactive sales reps are left out of the sales rep choices for this report.
            ShowInactiveSalesReps = false;

            _commissionService = commissionService;
            _invoiceService = invoiceService;
            _messageDialog = messageDialog;
            _navigationExplorer = navigationExplorer;
            _companySettingsProvider = companySettingsProvider;
            _customerService = customerService;
            _checkAdminVerificationManager = checkAdminVerificationManager;
            _dynamicDictionaryService = dynamicDictionaryService;
            _categoryService = categoryService;
            ColumnSelector = columnSelector;
            InvoiceQuickViewDetailedPanel = invoiceQuickViewPanelViewModel;
            CustomerCreditQuickViewDetailedPanel = customerCreditQuickViewPanelViewModel;
            BillQuickViewDetailedPanel = billQuickViewDetailedPanel;
            LandedCostItemInfoPanel = landedCostItemInfoPanel;
            ComplexCommissionPanel = complexCommissionPanel;
            SaleOrderQuickViewPanel = saleOrderQuickViewDetailedPanel;
            OrderCommissionsDetailedPanel = orderCommissionsDetailedPanel;
            _attentionNeededReasonService = attentionNeededReasonService;

            // The order-commissions and notes panels are switched to quick-view mode here, before
            // InitializeInternal initializes them.
            OrderCommissionsDetailedPanel.ViewMode = Core.Base.Enums.ViewMode.QuickView;
            CommissionNotesDetailedPanel = commissionNotesDetailedPanel;
            CommissionNotesDetailedPanel.ViewMode = Core.Base.Enums.ViewMode.QuickView;

            _dialogHelper = dialogHelper;
        }

        #endregion

        #region ISelectableViewModel

        public void SelectionChanged()
        {
        }

        public Task ItemChanged()
        {
            return Task.CompletedTask;
        }

        /// <summary>
        /// Adjusts the commission total by the difference between the new and old values, with null
        /// counted as 0. Going from 10 to 15 adds 5. Clearing a commission of 8 (8 to null)
        /// subtracts 8.
        /// </summary>
        public void ChangeFooterByCommissionChanged(decimal? previousValue, decimal? currentValue)
        {
            CommissionTotals += currentValue.GetValueOrDefault() - previousValue.GetValueOrDefault();
        }

        /// <summary>
        /// After the base load, which may append a page to Items when concat is true, every row
        /// gets this view model as its parent. While select-all is on, the newly loaded rows are
        /// marked selected as well.
        /// </summary>
        protected override async Task LoadInternal(bool concat = false, bool isSearch = false, bool forceLoader = false)
        {
            await base.LoadInternal(concat, isSearch, forceLoader);

            Items.ForEach(x => { x.ParentViewModel = this; });
            if (SelectAll)
                Items.ForEach(x => { x.SelectInternal(true); });
        }

        /// <summary>
        /// Called by a row whose check box changed. Select-all becomes true only when every loaded
        /// row is selected, and command availability is re-evaluated because several CanExecute
        /// checks depend on the selection.
        /// </summary>
        public void ChildSelectionChanged()
        {
            _selectAll = Items.All(x => x.Selected);
            RaisePropertyChanged(() => SelectAll);
            RaiseCanExecuteChanged();
        }

        /// <summary>
        /// Recomputes one sales rep's footer commission as the sum of that rep's non-footer rows,
        /// with null commissions counted as 0. With rows of 100, null and 25 the footer becomes
        /// 125. Nothing happens when grouping by bill or when the rep has no footer row.
        /// </summary>
        public void RecalculateFooter(long? salesRepId)
        {
            if (GroupByBill)
                return;

            var footerItem = Items.FirstOrDefault(x => x.SalesRep.Id == salesRepId && x.IsTotalFooter);
            if (footerItem is null)
                return;

            footerItem.Commission = Items.Where(x => x.SalesRep.Id == salesRepId && !x.IsTotalFooter).Sum(x => x.Commission.GetValueOrDefault());
        }
        #endregion

        #region Private methods

        /// <summary>
        /// Side panels are initialized first and sales reps loaded before the ApprovedByUsers list
        /// is built from SalesReps. The base initialization runs last, once filters and settings
        /// are in place.
        /// </summary>
        protected override async Task<bool> InitializeInternal()
        {
            await InvoiceQuickViewDetailedPanel.Initialize();
            await CustomerCreditQuickViewDetailedPanel.Initialize();
            await BillQuickViewDetailedPanel.Initialize();
            await LandedCostItemInfoPanel.Initialize();
            await ComplexCommissionPanel.Initialize();
            await SaleOrderQuickViewPanel.Initialize();
            await OrderCommissionsDetailedPanel.Initialize();
            await CommissionNotesDetailedPanel.Initialize();
            await InitializeSalesRepsInternal();

            // The eight order statuses offered in the status filter. The next line selects all of
            // them by default.
            OrderStatuses =
            [
                SaleOrderStatus.Open,
                SaleOrderStatus.OnHold,
                SaleOrderStatus.WaitingForPickup,
                SaleOrderStatus.Interrupted,
                SaleOrderStatus.PartialShipped,
                SaleOrderStatus.PartialReturned,
                SaleOrderStatus.ReturnedForExchange,
                SaleOrderStatus.RefundedSale
            ];
            SelectedOrderStatuses = OrderStatuses.ToList();

            var days = new List<SelectableViewModel<CommissionDaysToPay>>();
            // Every CommissionDaysToPay value except None becomes a check box row that starts
            // selected. The aging loop below does the same for AgeDaysToPay.
            foreach (var val in Enum.GetValues(typeof(CommissionDaysToPay)).Cast<CommissionDaysToPay>())
            {
                if (val == CommissionDaysToPay.None)
                    continue;
                // The rows are resolved from the dependency container and given this view model as
                // parent.
                var vm = DependencyLocatorBase.Resolve<SelectableViewModel<CommissionDaysToPay>>();
                vm.ParentViewModel = this;
                vm.Value = val;
                vm.SetSelectionInternal(true);
                days.Add(vm);
            }
            DaysToPayRanges = new ObservableCollection<SelectableViewModel<CommissionDaysToPay>>(days);

            var ages = new List<SelectableViewModel<AgeDaysToPay>>();
            foreach (var val in Enum.GetValues(typeof(AgeDaysToPay)).Cast<AgeDaysToPay>())
            {
                if (val == AgeDaysToPay.None)
                    continue;

                var vm = DependencyLocatorBase.Resolve<SelectableViewModel<AgeDaysToPay>>();
                vm.ParentViewModel = this;
                vm.Value = val;
                vm.SetSelectionInternal(true);
                ages.Add(vm);
            }
            AgingRages = new ObservableCollection<SelectableViewModel<AgeDaysToPay>>(ages);

            // Company settings control customer display names, the default start date, margin
            // versus markup and the approval workflow flags.
            var settings = await _companySettingsProvider.Get();
            ShowCustomerDisplayName = settings.ShowCustomerDisplayNameOnOrders;
            RaisePropertyChanged(() => ShowCustomerDisplayName);

            // A configured report start date gives a default date range with no end date. Without
            // one, DateRange keeps its current value.
            if (settings.CommissionReportStartDate.HasValue)
                DateRange = new DateRange(settings.CommissionReportStartDate, null);
            UseMarkupForCommissions = settings.UseMarkupForCommissions;

            // Approval workflow settings
            EnableCommissionApprovalWorkflow = settings.EnableCommissionApprovalWorkflow;
            RequireApprovalBeforeBillingCommissions = settings.RequireApprovalBeforeBillingCommissions;

            // Reset tab state when workflow is disabled
            if (!EnableCommissionApprovalWorkflow)
                SelectedSubTab = CommissionSubTab.All;

            // The categories offered in the category filter.
            var categories = await _categoryService.GetAll(false, true);
            Categories = new ObservableRangeCollection<NameDto>(categories);

            // Users who can appear as approvers are taken from the sales rep list loaded above, so
            // this line must follow InitializeSalesRepsInternal.
            ApprovedByUsers = new ObservableRangeCollection<NameDto>(SalesReps);

            return await base.InitializeInternal();
        }

        /// <summary>
        /// Destroys the invoice, credit memo and notes panels and drops the references. The null
        /// checks let a repeated call pass without error.
        /// </summary>
        protected override void DestroyInternal()
        {
            InvoiceQuickViewDetailedPanel?.Destroy();
            InvoiceQuickViewDetailedPanel = null;
            CustomerCreditQuickViewDetailedPanel?.Destroy();
            CustomerCreditQuickViewDetailedPanel = null;
            CommissionNotesDetailedPanel?.Destroy();
            CommissionNotesDetailedPanel = null;
        }

        /// <summary>
        /// When an OrderApplied message arrives, the list is searched again. The bill carried by
        /// the message is not used.
        /// </summary>
        protected override void AttachEvents()
        {
            base.AttachEvents();
            Messenger.Register(EventMessageTypes.OrderApplied,
                (BillModel bill) => Search(true),
                this);
        }

        /// <summary>
        /// A lazy iterator, so each DTO is wrapped only as the sequence is enumerated. The override
        /// commission and percent start equal to the loaded values, so a row begins as not
        /// overridden. The item's Initialize is started without being awaited.
        /// </summary>
        protected override IEnumerable<CommissionReportItemViewModel> MapSearchResultToItems(IEnumerable<CommissionReportItemDto> items)
        {
            foreach (var item in items)
            {
                item.OverrideCommission = item.Commission;
                item.OverrideCommissionPercent = item.CommissionPercent;

                var vm = DependencyLocatorBase.Resolve<CommissionReportItemViewModel>();
                vm.Model = item;
                vm.GrossMargin = item.GrossMargin;
                vm.MarginPercent = item.GrossMarginPercent;
                vm.Cogs = item.COGS;
                vm.ParentViewModel = this;
                _ = vm.Initialize();
                yield return vm;
            }
        }

        /// <summary>
        /// Copies every on-screen filter into the shared Filter. Unbilled-only filters are set in
        /// one branch and mostly cleared in the other, so a switch between billed and unbilled
        /// views does not carry stale values.
        /// </summary>
        protected override void ApplySearchParams()
        {
            Filter.BillDateFrom = BillDateRange?.StartDate;
            Filter.BillDateTo = BillDateRange?.EndDate;
            Filter.ShowBilledCommission = ShowBilledCommission;
            Filter.ShowPaidOnly = ShowPaidOnly;
            Filter.ShowUnpaidOnly = ShowUnpaidOnly;
            Filter.AttentionOnly = AttentionOnly;
            Filter.NoAttentionOnly = NoAttentionOnly;
            Filter.SalesRepIds = SelectedSalesReps?.NotEmptyList(x => x.Id);
            Filter.BillNumber = BillNumber;
            Filter.GroupByBill = GroupByBill;
            Filter.CustomerId = SelectedCustomer?.Id;
            Filter.PaymentType = PaymentType;
            Filter.CategoryIds = SelectedCategories?.NotEmptyList(x => x.Id);
            // ToList gives the filter its own copy, so later changes to the selection list don't
            // change a filter that was already built.
            Filter.OrderStatuses = SelectedOrderStatuses?.ToList();

            if (!ShowBilledCommission)
            {
                // Each selected bucket is turned into a filter entry by CommissionReportHelper. An
                // empty selection gives an empty list, not null.
                Filter.DaysToPay = DaysToPayRanges?.Where(x => x.Selected)
                    .Select(x => CommissionReportHelper.GetDaysToPayFilter(x.Value)).ToList();
                Filter.Age = AgingRages?.Where(x => x.Selected).Select(x => CommissionReportHelper.GetAgeFilter(x.Value))
                    .ToList();
                Filter.DateFrom = DateRange?.StartDate;
                Filter.DateTo = DateRange?.EndDate;
                Filter.PaymentDateFrom = PaymentDateRange?.StartDate;
                Filter.PaymentDateTo = PaymentDateRange?.EndDate;

                // Approval workflow filters
                Filter.SubTab = SelectedSubTab;
                // A sub-tab other than All maps to one commission status whose numeric value is
                // the sub-tab's value minus one. A sub-tab stored as 2 filters on status 1. All
                // sends no status restriction.
                if (SelectedSubTab != CommissionSubTab.All)
                    Filter.CommissionStatuses = new List<CommissionStatus> { (CommissionStatus)((int)SelectedSubTab - 1) };
                else
                    Filter.CommissionStatuses = null;
                Filter.ApprovedDateFrom = ApprovedDateRange?.StartDate;
                Filter.ApprovedDateTo = ApprovedDateRange?.EndDate;
                // Approver entries without an Id are skipped.
                Filter.ApprovedByIds = SelectedApprovedByUsers?.Where(x => x.Id.HasValue).Select(x => x.Id.Value).ToList();
            }
            else
            {
                // In the billed view this branch clears the days-to-pay, date, payment date,
                // sub-tab, status and approval filters.
                Filter.DaysToPay = null;
                Filter.DateFrom = null;
                Filter.DateTo = null;
                Filter.PaymentDateFrom = null;
                Filter.PaymentDateTo = null;
                Filter.SubTab = null;
                Filter.CommissionStatuses = null;
                Filter.ApprovedDateFrom = null;
                Filter.ApprovedDateTo = null;
                Filter.ApprovedByIds = null;
            }
        }

        /// <summary>
        /// Fills in footer rows that arrive without a commission, setting each to the sum of its
        /// sales rep's non-footer rows. Footers that already carry a value are left alone, and
        /// grouping by bill skips the whole step.
        /// </summary>
        protected override Task ActionAfterLoad(bool concat)
        {
            if (GroupByBill)
                return Task.CompletedTask;

            var footerItems = Items.Where(x => x.IsTotalFooter && !x.Commission.HasValue).ToList();
            if (footerItems.Count > 0)
            {
                foreach (var footerItem in footerItems)
                {
                    var salesRepId = footerItem.SalesRep.Id;
                    footerItem.Commission = Items.Where(x => x.SalesRep.Id == salesRepId && !x.IsTotalFooter).Sum(x => x.Commission.GetValueOrDefault());
                }
            }

            return Task.CompletedTask;
        }

        /// <summary>
        /// Refreshes the column picker and then searches again, keeping the current filter.
        /// </summary>
        protected override Task RefreshDataInternal(bool externalRefresh = false)
        {
            ColumnSelector.Refresh();

            return Search(true);
        }

        /// <summary>
        /// Runs the base reset first, then clears this report's own filters and selection.
        /// ShowBilledCommission and GroupByBill are not touched, so the view mode survives a clear.
        /// The data is refreshed at the end.
        /// </summary>
        protected override async Task ClearFilter()
        {
            await base.ClearFilter();
            BillNumber = null;
            BillDateRange = new DateRange();
            ShowPaidOnly = false;
            ShowUnpaidOnly = false;
            // Attention flags are reset through their fields, and a change notification is raised
            // for each.
            _attentionOnly = false;
            RaisePropertyChanged(() => AttentionOnly);
            _noAttentionOnly = false;
            RaisePropertyChanged(() => NoAttentionOnly);
            SelectedCustomer = null;
            PaymentType = null;
            SelectedCategories = new ObservableRangeCollection<NameDto>();
            // After a clear the status filter is an empty list, not the full list selected at
            // initialization.
            SelectedOrderStatuses = new List<SaleOrderStatus>();
            _selectAll = false;
            RaisePropertyChanged(() => SelectAll);

            // The unbilled view also puts the days-to-pay and aging buckets back to all selected
            // and empties the date and approval filters.
            if (!ShowBilledCommission)
            {
                DaysToPayRanges?.ForEach(x => x.SetSelectionInternal(true));
                AgingRages?.ForEach(x => x.SetSelectionInternal(true));

                DateRange = new DateRange();
                PaymentDateRange = new DateRange();

                // Approval workflow filters
                ApprovedDateRange = new DateRange();
                SelectedApprovedByUsers = [];
                // The sub-tab goes back to To Approve only in the unbilled view, because the
                // billed view has no sub-tabs; without the approval workflow it stays on All.
                _selectedSubTab = EnableCommissionApprovalWorkflow ? CommissionSubTab.InReview : CommissionSubTab.All;
                RaisePropertyChanged(() => SelectedSubTab);
            }

            _selectAll = false;
            RaisePropertyChanged(() => SelectAll);

            // Reloads with the reset filter.
            await RefreshData();
        }

        /// <summary>
        /// Loads the footer totals using the current Filter. When the service returns null, the old
        /// totals and sub-tab counts stay. The sub-tab counters are refreshed only in the unbilled
        /// view.
        /// </summary>
        protected override async Task RefreshCounters()
        {
            var totals = await _commissionService.LoadCommissionReportTotals(Filter);
            if (totals is null)
                return;

            CommissionTotals = totals.CommissionTotal;
            OrderTotalAmount = totals.OrderTotalAmount;
            CommissionSaleTotal = totals.CommissionSaleTotal;

            // Refresh CommissionStatus counters only when not viewing billed commissions
            if (!ShowBilledCommission)
                await RefreshSubTabCounters();
        }

        /// <summary>
        /// Works on a deep copy of the filter with the status and sub-tab restrictions removed, so
        /// every tab's count comes from the same other filters without changing the live Filter. If
        /// the service returns null, the counts keep their old values.
        /// </summary>
        private async Task RefreshSubTabCounters()
        {
            var counterFilter = Filter.DeepClone();
            counterFilter.CommissionStatuses = null;
            counterFilter.SubTab = null;

            var counters = await _commissionService.LoadCommissionReportCounters(counterFilter);
            if (counters is null)
                return;

            AllCount = counters.AllCount;
            InReviewCount = counters.InReviewCount;
            AttentionNeededCount = counters.AttentionNeededCount;
            ApprovedCount = counters.ApprovedCount;
        }

        /// <summary>
        /// Defines the report columns. Visibility and caption callbacks let columns follow the
        /// GroupByBill, ShowBilledCommission and margin/markup state.
        /// </summary>
        protected override async Task<bool> InitColumnPicker()
        {
            // Resolves a picker item and maps it with the given name, the value true, and the
            // optional visibility and caption callbacks.
            ColumnSelectorItemViewModel Column(string name, Func<bool> isVisible = null, Func<string> caption = null)
            {
                var column = DependencyLocatorBase.DependencyContainer.Resolve<ColumnSelectorItemViewModel>();
                column.Map(name, true, isVisible, caption);
                return column;
            }

            var columns = new List<ColumnSelectorItemViewModel>
            {
                Column("Sales Rep"),
                Column("Order #"),
                Column("SO #"),
                Column("Category"),
                Column("Order Date", () => !GroupByBill),
                Column("Customer"),
                Column("Order Total"),
                Column("Commission Sale Total"),
                Column("Commission %", () => !GroupByBill),
                Column("Commission"),
                Column("Open Balance"),
                Column("Payment Date", () => !ShowBilledCommission),
                Column("Payment Type", () => !ShowBilledCommission),
                Column("Days To Pay", () => !GroupByBill),
                Column("Age", () => !GroupByBill),
                Column("Total Cost", () => !GroupByBill),
                Column("Gross Margin", () => !GroupByBill),
                Column("Margin/Markup", () => !GroupByBill, () => MarginMarkupColumnName),
                Column("Bill Date", () => ShowBilledCommission),
                Column("Bill #", () => ShowBilledCommission)
            };

            return await ColumnSelector.Init(columns, "Commission Report", true);
        }

        /// <summary>
        /// Shows the quick view that matches the order's business object type and hides the
        /// invoice, credit memo, bill, sale order and order-commissions panels it does not use. A
        /// null order or any other type changes nothing.
        /// </summary>
        private void OpenOrder(NameDto order)
        {
            if (order?.BusinessObjectType == BusinessObjectType.Invoice)
            {
                InvoiceQuickViewDetailedPanel.Show(order.Id);
                CustomerCreditQuickViewDetailedPanel.IsVisiblePanel = false;
                BillQuickViewDetailedPanel.IsVisiblePanel = false;
                SaleOrderQuickViewPanel.IsVisiblePanel = false;
                OrderCommissionsDetailedPanel.IsVisiblePanel = false;
            }

            if (order?.BusinessObjectType == BusinessObjectType.CreditMemo)
            {
                CustomerCreditQuickViewDetailedPanel.Show(order.Id);
                InvoiceQuickViewDetailedPanel.IsVisiblePanel = false;
                BillQuickViewDetailedPanel.IsVisiblePanel = false;
                SaleOrderQuickViewPanel.IsVisiblePanel = false;
                OrderCommissionsDetailedPanel.IsVisiblePanel = false;
            }

            if (order?.BusinessObjectType == BusinessObjectType.Bill)
            {
                BillQuickViewDetailedPanel.Show(order.Id);
                InvoiceQuickViewDetailedPanel.IsVisiblePanel = false;
                CustomerCreditQuickViewDetailedPanel.IsVisiblePanel = false;
                SaleOrderQuickViewPanel.IsVisiblePanel = false;
                OrderCommissionsDetailedPanel.IsVisiblePanel = false;
            }

            if (order?.BusinessObjectType == BusinessObjectType.SaleOrder)
            {
                SaleOrderQuickViewPanel.Show(order.Id);
                BillQuickViewDetailedPanel.IsVisiblePanel = false;
                InvoiceQuickViewDetailedPanel.IsVisiblePanel = false;
                CustomerCreditQuickViewDetailedPanel.IsVisiblePanel = false;
                OrderCommissionsDetailedPanel.IsVisiblePanel = false;
            }
        }

        /// <summary>
        /// Rows without an Id are ignored. Otherwise the quick-view panels are hidden and the
        /// order-commissions panel opens for the row's id and type.
        /// </summary>
        private void OpenCommissionPanel(CommissionReportItemViewModel item)
        {
            if (item.Id is not { } orderId)
                return;

            SaleOrderQuickViewPanel.IsVisiblePanel = false;
            BillQuickViewDetailedPanel.IsVisiblePanel = false;
            InvoiceQuickViewDetailedPanel.IsVisiblePanel = false;
            CustomerCreditQuickViewDetailedPanel.IsVisiblePanel = false;

            OrderCommissionsDetailedPanel.Show(new OrderCommissionsPanelModel { OrderId = orderId, OrderType = item.Type });
        }

        private void Print(BaseChildControl window)
        {
        }

        /// <summary>
        /// Saves the report under the current filter to an Excel file the user picks.
        /// </summary>
        private async Task ExportExcelAsync()
        {
            // The file dialog comes first, so cancelling it leaves the filter and the service
            // untouched.
            var saveFileDialog = new Microsoft.Win32.SaveFileDialog { Filter = @"Excel File|*.xlsx", FileName = "CommissionReport" };
            if (saveFileDialog.ShowDialog() != true)
                return;

            // The filter is rebuilt here, so the export follows the current on-screen filters even
            // when they were changed after the last search.
            ApplySearchParams();
            await using var spreadsheet = await _commissionService.BuildCommissionExcelReport(Filter);
            // File.Create replaces an existing file of the same name. Both streams are disposed
            // when the method ends.
            await using var stream = System.IO.File.Create(saveFileDialog.FileName);
            await spreadsheet.CopyToAsync(stream);
        }

        /// <summary>
        /// Creates the commission bills: for the selected rows, or, with nothing selected, for the
        /// whole search. Rows whose commission was overridden are sent with their values. The
        /// summary is shown, the created bills are opened and the list is searched again.
        /// </summary>
        private async Task CreateBillsAsync()
        {
            // Footer rows and rows without an Id are never candidates. With three selected rows,
            // one of them a footer, two rows are sent.
            var isAllSearchQuery = Items.Count(x => x.Selected) == 0;
            var candidates = isAllSearchQuery
                ? Items.Where(x => !x.IsTotalFooter && x.Id.HasValue).ToList()
                : Items.Where(x => x.Selected && !x.IsTotalFooter && x.Id.HasValue).ToList();

            ApplySearchParams();
            // For a whole-search request SelectedItems is empty and the Filter is sent instead.
            // Override values go in both modes, but only from loaded rows. A row with no sales rep
            // is keyed with id 0.
            var result = await _commissionService.CreateBills(new CreateCommissionBillModel
            {
                Filter = Filter,
                IsAllSearchQuery = isAllSearchQuery,
                SelectedItems = isAllSearchQuery
                    ? new List<CommissionOrderKey>()
                    : candidates.Select(x => new CommissionOrderKey(x.Id!.Value, x.Type, x.SalesRep?.Id ?? 0)).ToList(),
                OverrideItems = candidates.Where(x => x.OverrideByCustomer).Select(x => x.Model).ToList()
            });

            // The processed, created and skipped counts come from the server. The per-status
            // counts come from the loaded candidate rows only.
            var summary = new BillCreationSummaryModel
            {
                TotalCount = result.OrdersProcessedCount,
                BillsCreated = result.Bills.Count,
                ApprovedCount = candidates.Count(x => x.Status == CommissionStatus.Approved),
                InReviewCount = candidates.Count(x => x.Status == CommissionStatus.InReview),
                AttentionNeededCount = candidates.Count(x => x.Status == CommissionStatus.AttentionNeeded),
                SkippedNotConfiguredCount = result.SkippedNotConfiguredCount,
                RequireApproval = EnableCommissionApprovalWorkflow && RequireApprovalBeforeBillingCommissions
            };
            _messageDialog.Show(CommissionReportHelper.BuildBillCreationSummaryMessage(summary), MessageType.Info);

            // The new bills are opened before the list is searched again.
            await OpenBillsAsync(result.Bills);
            await Search(true);
        }

        /// <summary>
        /// Saves the edited commissions as a draft: the selected rows, or every row when nothing is
        /// selected.
        /// </summary>
        private async Task SaveDraftAsync()
        {
            // Rows are chosen as in CreateBillsAsync: the selected rows, or all loaded rows when
            // none are selected, never footers or rows without an Id. With no such rows nothing is
            // sent.
            var items = Items.Count(x => x.Selected) == 0
                ? Items.Where(x => !x.IsTotalFooter && x.Id.HasValue).ToList()
                : Items.Where(x => x.Selected && !x.IsTotalFooter && x.Id.HasValue).ToList();

            if (items.Count == 0)
                return;

            // The list is reloaded only when the service reports success.
            if (await _commissionService.SaveCommissionDraft(items.Select(x => x.Model).ToList()))
                await Search(true);
        }

        /// <summary>
        /// Sets the attention-needed reason of the current row through the attention dialog, with
        /// its present reason preselected.
        /// </summary>
        private async Task ChangeAttentionReason()
        {
            // Needs a current row with an Id that is not a footer.
            if (SelectedModel?.Id == null || SelectedModel.IsTotalFooter)
                return;

            // The dialog reads its input from the shared ViewParams, so the row key and its
            // current reason are placed there first.
            ViewParams["Id"] = new IdTypeModel(SelectedModel.Id.Value, SelectedModel.Type);
            if (SelectedModel.Model.AttentionNeededReasonId.HasValue)
            {
                ViewParams["InputModel"] = new Models.Shared.Dictionaries.AttentionNeededReason.AttentionNeededReasonListItemDto
                {
                    Id = SelectedModel.Model.AttentionNeededReasonId,
                    Name = SelectedModel.Model.AttentionNeededReasonName,
                    Description = SelectedModel.Model.AttentionNeededReasonDescription
                };
            }
            else
            {
                // A row with no reason opens the dialog with none chosen, not the previous row's.
                ViewParams.RemoveParams("InputModel");
            }

            // The chosen reason is not read here. A non-null result only triggers the reload that
            // shows the row's new state. Cancelling, which gives null, changes nothing.
            var reason = await new DialogControl<Models.Shared.Dictionaries.AttentionNeededReason.AttentionNeededReasonDto>(typeof(UserControls.Dialogs.MarkAttentionNeededDialog)).ShowDialog();
            if (reason == null)
                return;

            await Search(true);
        }

        /// <summary>
        /// Switches the bookmark of the current row in the commission report.
        /// </summary>
        private async Task ToggleBookmark()
        {
            // Needs a current row with an Id that is not a footer.
            if (SelectedModel?.Id == null || SelectedModel.IsTotalFooter)
                return;

            // The requested state is the opposite of the row's current one. The row flips its own
            // flag only after the service reports success, so a failed call leaves the display
            // unchanged.
            if (await _dynamicDictionaryService.SwitchBookmark(SelectedModel.Id.Value, SelectedModel.Type, Shared.Common.Enums.Dictionaries.BookmarkFormType.CommissionReport, !SelectedModel.MarkedAsBookmark))
                SelectedModel.ToggleBookmarkInternal();
        }

        /// <summary>
        /// Shows the notes of the row's commission in the notes panel, with the other panels hidden;
        /// an added note updates the row's comment count.
        /// </summary>
        private void OpenCommissionNotes(CommissionReportItemViewModel item)
        {
            // Rows without an Id are ignored. A null item gives no Id and is ignored too.
            if (item?.Id is not { } orderId)
                return;

            SaleOrderQuickViewPanel.IsVisiblePanel = false;
            BillQuickViewDetailedPanel.IsVisiblePanel = false;
            InvoiceQuickViewDetailedPanel.IsVisiblePanel = false;
            CustomerCreditQuickViewDetailedPanel.IsVisiblePanel = false;
            OrderCommissionsDetailedPanel.IsVisiblePanel = false;

            CommissionNotesDetailedPanel.Show(new CommissionNotesPanelModel
            {
                EntityId = orderId,
                EntityType = item.Type,
                OnNoteAdded = () =>
                {
                    // The count is updated locally and the row notified, so no reload is needed
                    // after a note is added.
                    item.Model.CommentsCount++;
                    item.NotifyCommentsCountChanged();
                }
            });
        }

        /// <summary>
        /// Opens the sales by item detail report with commissions.
        /// </summary>
        private void ShowSalesByItemDetail()
        {
            // The flag is set in the shared ViewParams before navigating.
            ViewParams["NeedCommissionInfo"] = true;
            _navigationExplorer.ShowSalesByItemDetail(true);
        }

        /// <summary>
        /// Moves the given rows, or the selected rows when none are given, to the new status; the
        /// list is searched again when the server updated any.
        /// </summary>
        private async Task ChangeCommissionStatusAsync(CommissionStatus status)
        {
            // Only the attention-needed status asks for a reason. Cancelling that dialog aborts
            // the change, while an empty reason still goes through.
            string comment = null;
            if (status == CommissionStatus.AttentionNeeded)
            {
                comment = await ShowAttentionReasonDialogAsync(string.Empty);
                if (comment is null)
                    return;
            }

            await ChangeCommissionStatusAsync(status, GetSelectedItemsForStatusChange(), comment);
        }

        /// <summary>
        /// An empty or null key list sends nothing. The list is reloaded only when the server
        /// reports at least one updated row, and a null result counts as none.
        /// </summary>
        private async Task ChangeCommissionStatusAsync(CommissionStatus status, IList<CommissionOrderKey> items, string comment = null)
        {
            if (items == null || items.Count == 0)
                return;

            var result = await _commissionService.UpdateCommissionStatus(new ChangeCommissionStatusModel
            {
                Items = items,
                NewStatus = status,
                Comment = comment
            });

            if (result?.UpdatedCount > 0)
                await Search(true);
        }

        /// <summary>
        /// Rows are chosen as in CreateBillsAsync. Billing needs every chosen row free of errors
        /// and at least one row whose sales rep is configured. For example, three rows with one
        /// unconfigured rep still pass, but any row with errors blocks.
        /// </summary>
        private bool CanCreateBills()
        {
            if (Items == null)
                return false;

            var itemsForBilling = Items.Count(x => x.Selected) == 0
                ? Items.Where(x => !x.IsTotalFooter && x.Id.HasValue).ToList()
                : Items.Where(x => x.Selected && !x.IsTotalFooter && x.Id.HasValue).ToList();

            if (itemsForBilling.Count == 0)
                return false;

            var allItemsValid = itemsForBilling.All(x => !x.HasErrors && !x.HasUnhandledErrors);
            var anyItemConfigured = itemsForBilling.Any(x => !x.SalesRepIsNotConfigured);

            return allItemsValid && anyItemConfigured;
        }

        /// <summary>
        /// With no selection every loaded row, footers included, must be free of errors. With a
        /// selection only the selected rows that have an Id are checked. When Items is null the
        /// count is null, not 0, so the method returns false.
        /// </summary>
        private bool CanSaveDraft()
        {
            if (Items?.Count(x => x.Selected) == 0)
                return Items.All(x => !x.HasErrors && !x.HasUnhandledErrors);

            var selectedItems = Items?.Where(x => x.Selected && x.Id.HasValue).ToList();

            return selectedItems is not null && selectedItems.All(x => !x.HasErrors && !x.HasUnhandledErrors);
        }

        /// <summary>
        /// Each bill is opened from its model, with Id cleared so the view uses that model. There
        /// is a 100 ms pause between bills.
        /// </summary>
        private async Task OpenBillsAsync(IList<BillModel> bills)
        {
            foreach (var bill in bills)
            {
                ViewParams["Id"] = null;
                ViewParams["BillModelParam"] = bill;
                _navigationExplorer.ShowBill();
                await Task.Delay(100);
            }
        }

        /// <summary>
        /// Paged customer lookup. Skip 0 starts a new list and later pages are appended. The result
        /// tells the caller whether this page returned anything.
        /// </summary>
        private async Task<bool> SearchCustomersByName(SearchFilterModel filter)
        {
            var result = await _customerService.SearchCustomersByName(filter, true, null, null, ShowCustomerDisplayName);

            if (filter.Skip == 0)
                Customers = new ObservableRangeCollection<CustomerShortDto>(result);
            else
                Customers.AddRange(result);

            return result.Any();
        }

        /// <summary>
        /// The panel opens for any row. Only an invoice row with an Id fills it with the row's
        /// complex commission data. Any other row, or null, clears it.
        /// </summary>
        private void ShowComplexCommission(CommissionReportItemViewModel item)
        {
            ShowComplexCommissionPanel = true;
            SelectedModel = item;
            if (SelectedModel is null || !SelectedModel.Id.HasValue || SelectedModel.Type != BusinessObjectType.Invoice)
            {
                ComplexCommissionPanel.ClearData();
                return;
            }

            ComplexCommissionPanel.Update(item.Model.ComplexCommission);
        }

        /// <summary>
        /// Like ShowComplexCommission, the panel always opens. For an invoice row the line items
        /// are loaded and their ids passed to the landed cost panel. The method returns true in
        /// every case.
        /// </summary>
        private async Task<bool> ShowLandedCostInfoAsync(CommissionReportItemViewModel item)
        {
            ShowLandedCostPanel = true;
            SelectedModel = item;
            if (SelectedModel is null || !SelectedModel.Id.HasValue || SelectedModel.Type != BusinessObjectType.Invoice)
            {
                LandedCostItemInfoPanel.ClearData();
                return true;
            }

            LandedCostItemInfoPanel.ClearData();
            var ids = (await _invoiceService.LoadItems([SelectedModel.Id!.Value], null)).Where(x => x.Id.HasValue)
                .Select(x => x.Id!.Value).ToList();
            await LandedCostItemInfoPanel.LoadData(ids, null);

            return true;
        }

        private bool CanBulkApplyCommission()
        {
            // A base is required for every type except Dollar. The apply method itself only checks
            // the base for Percent, so the two guards differ for any other type.
            if (BulkCommissionType is null || BulkCommissionBase is null && BulkCommissionType is not CommissionType.Dollar)
                return false;

            // A value is required, and at least one row must be selected.
            if (BulkValue is null)
                return false;

            return Items.Any(x => x.Selected);
        }

        /// <summary>
        /// Applies the bulk type and value to the selected rows, then clears the bulk inputs.
        /// </summary>
        private void BulkApplyCommission()
        {
            if (BulkCommissionType is null || BulkCommissionBase is null && BulkCommissionType is CommissionType.Percent)
                return;

            if (BulkValue is null)
                return;

            // Selected rows with a zero percent are skipped unless their type is Dollar. A Percent
            // row at 0% is left unchanged, while a Dollar row with a 0 percent field is updated.
            foreach (var item in Items.Where(x => x.Selected && (x.CommissionType == CommissionType.Dollar || x.CommissionPercent != 0)).ToList())
            {
                item.CommissionType = BulkCommissionType.Value;
                if (BulkCommissionType == CommissionType.Percent)
                {
                    // A percent commission needs a base, so Sales is used when none is chosen.
                    // The override percent is written to the model before recalculation so the new
                    // commission uses it.
                    item.CommissionBase = BulkCommissionBase.GetValueOrDefault(CommissionBase.Sales);
                    item.Model.OverrideCommissionPercent = BulkValue;
                    item.RaisePropertyChanged(() => item.CommissionPercent);
                    // Recalculation starts without being awaited, and the override check runs
                    // right after it starts.
                    _ = item.RecalculateCommission();
                    item.CheckOverride();
                }
                else
                {
                    // A non-percent type drops the override percent, sets the base to None and
                    // takes the bulk value as the commission.
                    item.Model.OverrideCommissionPercent = null;
                    item.RaisePropertyChanged(() => item.CommissionPercent);
                    item.CommissionBase = CommissionBase.None;
                    item.Commission = BulkValue;
                }
            }

            // The bulk inputs are reset so the next bulk edit starts from scratch.
            BulkCommissionBase = null;
            BulkCommissionType = null;
            BulkValue = null;
        }

        /// <summary>
        /// True when at least one non-footer row is selected. The bulk methods also skip rows
        /// without an Id.
        /// </summary>
        private bool CanBulkChangeStatus() => Items != null && Items.Any(x => x.Selected && !x.IsTotalFooter);

        /// <summary>
        /// Asks for confirmation with the number of rows, then approves them. Answering No sends
        /// nothing.
        /// </summary>
        private async Task BulkApproveAsync()
        {
            var selectedItems = GetSelectedItemsForStatusChange();
            if (selectedItems.Count == 0)
                return;

            var message = string.Format(Dictionary.m_BulkApproveCommissionsConfirm, selectedItems.Count);
            var dialogResult = _messageDialog.Show(message, MessageType.Question, MessageBoxButton.YesNo);
            if (dialogResult != MessageBoxResult.Yes)
                return;

            await ChangeCommissionStatusAsync(CommissionStatus.Approved, selectedItems);
        }

        /// <summary>
        /// Confirmation comes first and the reason dialog second. Declining either one sends
        /// nothing.
        /// </summary>
        private async Task BulkMarkAttentionNeededAsync()
        {
            var selectedItems = GetSelectedItemsForStatusChange();
            if (selectedItems.Count == 0)
                return;

            var message = string.Format(Dictionary.m_BulkMarkAttentionNeededConfirm, selectedItems.Count);
            var dialogResult = _messageDialog.Show(message, MessageType.Question, MessageBoxButton.YesNo);
            if (dialogResult != MessageBoxResult.Yes)
                return;
            var reason = await ShowAttentionReasonDialogAsync(string.Empty);
            if (reason is null)
                return;

            await ChangeCommissionStatusAsync(CommissionStatus.AttentionNeeded, selectedItems, reason);
        }

        /// <summary>
        /// The dialog accepts up to 200 characters, and a reason is optional. Null means the dialog
        /// was cancelled or gave no result, and callers treat it as "abort". An empty string is a
        /// valid reason.
        /// </summary>
        private async Task<string> ShowAttentionReasonDialogAsync(string currentReason)
        {
            ViewParams["InputParameter"] = new ActionReasonDialogInitModel
            {
                ReasonMaxLength = 200,
                IsReasonIsRequired = false,
                Reason = currentReason
            };
            var dialog = new DialogControl<CloseParameter<string>>(typeof(ActionReasonDialogControl));
            var result = await dialog.ShowDialog(new ActionReasonInitModel
            {
                Title = Dictionary.m_AttentionReasonCommissionPopup,
                ButtonName = "Apply"
            });

            return result is null || result.IsCancel ? null : result.Value;
        }

        /// <summary>
        /// Keys of the selected rows that have an Id and are not footers. A row without a sales rep
        /// gets sales rep id 0.
        /// </summary>
        private IList<CommissionOrderKey> GetSelectedItemsForStatusChange()
            => Items.Where(x => x.Selected && !x.IsTotalFooter && x.Id.HasValue)
                .Select(x => new CommissionOrderKey(x.Id!.Value, x.Type, x.SalesRep?.Id ?? 0))
                .ToList();
        #endregion
    }
}
