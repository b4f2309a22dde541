/*
 * Drives a bulk payment screen for unpaid vendor bills. It lists bills through the inherited
 * search, lets the user select rows, and spreads the payment panel's amounts and credits across
 * them, then saves a new payment or updates or deletes a saved one. InitViewParamsInternal reads
 * the input parameter, LoadInternal loads the vendor and the side panels, ApplySearchParams fills
 * Filter, and MapSearchResultToItems wraps and preselects rows. Panel total changes call
 * RecalculatePayments, which fills each row's Payment and CreditAmount, while UpdateTotal pushes
 * sums back into the panel. PaymentId, PaymentType and IsEdit pick the mode, and CanSavePayment
 * reads missing amounts that other methods store.
 */
using OMS.Core.Managers;
using OMS.Domain.Base.Interfaces;
using OMS.Domain.Enums;
using OMS.Domain.Models.ActionLog;
using OMS.Domain.Models.Bill;
using OMS.Domain.Models.Filter;
using OMS.Domain.Models.Payment;
using OMS.Domain.Models.Payment.EventArgs;
using OMS.Helpers.Report;
using OMS.Models.Shared.Base;
using OMS.Models.Shared.Filter.Bill;
using OMS.Models.Shared.Filter.Vendor;
using OMS.Models.Shared.Payment;
using OMS.Models.Shared.Vendor;
using OMS.Navigation;
using OMS.Remote.Services;
using OMS.Remote.Services.Orders.Bill;
using OMS.Remote.Services.Payment;
using OMS.Resources;
using OMS.Server.ApiResponse.Shared.Models;
using OMS.Shared.Common.DateRange;
using OMS.Shared.Common.Enums;
using OMS.Shared.Common.Enums.Bill;
using OMS.Shared.Common.Enums.Storage;
using OMS.Shared.Common.Extensions;
using OMS.Shared.Common.Models;
using OMS.Utils;
using OMS.Utils.Helpers.Messenger;
using OMS.View.Core;
using OMS.View.Core.UserControls.Base;
using OMS.ViewModels.Base;
using OMS.ViewModels.Bill.List;
using OMS.ViewModels.Bill.QuickView;
using OMS.ViewModels.ContainerLoadTracking.QuickView;
using OMS.ViewModels.Core.AttachFiles;
using OMS.ViewModels.Core.Base;
using OMS.ViewModels.Core.Base.Interfaces.Order;
using OMS.ViewModels.Core.Helpers;
using OMS.ViewModels.Core.Helpers.Interfaces;
using OMS.ViewModels.Core.Locators;
using OMS.ViewModels.Core.Navigation;
using OMS.ViewModels.Core.Payments.Interfaces;
using OMS.ViewModels.Core.Payments.Interfaces.PaymentParts;
using OMS.ViewModels.Core.Validation;
using OMS.ViewModels.PurchaseOrder.QuickView;
using OMS.ViewModels.TransactionPanel;
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using System.Linq.Expressions;
using System.Threading.Tasks;
using System.Windows;
using MireDex.Client.Commands;
using MireDex.Client.Utils;
using Microsoft.VisualStudio.Threading;
using MoreLinq;

namespace OMS.ViewModels.Bill.BulkPayments
{
    using Dictionary = OMS.Resources.Dictionary;
    public partial class BillBulkPaymentsViewModel : SelectableListViewModel<UnpaidBillListItemModel, UnpaidBillFilter, OpenBillListItemViewModel>, IOpenBillListViewModel, ISelectableParentViewModel, IPaymentBasedViewModel, ISyncEntityViewModel, IIdModel, IHandleEscOrder, IBulkPaymentBasedViewModel
    {
        #region Service
        /// <summary>
        /// Services used by the save, update, delete, load and log calls, by vendor lookup,
        /// dialogs, sync status, navigation, report output, role checks and notifications.
        /// </summary>
        private readonly BillPaymentService _billPaymentService;
        private readonly VendorService _vendorService;
        private readonly MessageDialog _messageDialog;
        private readonly BillService _billService;
        private readonly SyncEntityManager _syncEntityManager;
        private readonly ITransactionNavigationHelper _transactionNavigationHelper;
        private readonly PaymentsPrintService _paymentsPrintService;
        private readonly NavigationExplorer _navigationExplorer;
        private readonly OMS.Core.Base.Security.SecurityManager _securityManager;
        private readonly ISendNotificationManager _sendNotificationManager;
        #endregion

        #region Private
        /// <summary>
        /// Quick view panels handed in by the constructor. They stay private until LoadInternal has
        /// initialized them and copied them into the public panel properties.
        /// </summary>
        private BillQuickViewDetailedPanelViewModel _billQuickViewDetailedPanel;
        private PurchaseOrderQuickViewPanelViewModel _purchaseOrderQuickViewDetailedPanel;
        private ContainerLoadTrackingQuickViewPanelViewModel _containerLoadTrackingQuickViewPanel;
        private VendorListDto _selectedVendor;
        private ObservableRangeCollection<VendorListDto> _vendors;
        /// <summary>
        /// Ids from the input parameter whose rows must start selected. MapSearchResultToItems
        /// removes each id once its row has arrived, so a row is preselected only once. While any
        /// id remains, LoadInternal skips the base load.
        /// </summary>
        private List<long> _firstlySelectedItemIds;
        private bool _loadAll;
        /// <summary>
        /// Vendor id from the input parameter. LoadInternal loads the vendor by this id when no
        /// saved bulk payment supplies one.
        /// </summary>
        private long? _initVendorId;
        /// <summary>
        /// When true, MapSearchResultToItems selects every row it maps, unless first-selected ids
        /// are pending.
        /// </summary>
        private bool? _selectAllOnInit;
        private bool _canAddPayment;
        private bool _showPaymentsPanel;
        private decimal _total;
        private TransactionPanelViewModel _transactionPanel;
        private string _purchaseOrderNumber;
        private string _billNumber;
        private DateRange _billDateRange;
        private DateRange _dueDateRange;
        private DateRange _purchaseOrderDateRange;
        private DateRange _discountDateRange;
        private bool _viewWithDiscount;
        /// <summary>
        /// True only between EditPayment and the next Reset or delete. It switches the formulas in
        /// UpdateTotal, the save checks and the column visibility.
        /// </summary>
        private bool _isEdit;
        private bool _canWriteOffPayment;
        private bool _movingToEdit;
        private EntitySyncStatus _syncStatus;
        private DateTime? _lastSyncDate;
        /// <summary>
        /// Id of the saved payment being viewed or edited, or null for a new one. Through Id it
        /// also serves as the hash id and the attachment source.
        /// </summary>
        private long? _paymentId;
        /// <summary>
        /// Defaults to BillPaymentBulk. With any other type, rows' Payment values are sent as
        /// credit, credit becomes the sole tender, and InitPayment shows the payment's credit as
        /// one cash part.
        /// </summary>
        private BusinessObjectType? _paymentType;
        private string _referenceNumber;
        private bool _openBillsFilter;
        private bool _proformaBillsFilter;
        private bool _billsInReviewFilter;
        private bool _onlyWithSuggested;
        /// <summary>
        /// Set by SaveInternal; CloseOrder returns it after a save-and-close so a failed save keeps
        /// the view open.
        /// </summary>
        private bool _lastSaveSucceeded;
        #endregion

        #region Constructor
        /// <summary>
        /// Stores the dependencies and sets up the payment panel for a vendor bulk payment. The
        /// TotalChanged subscription makes every panel total change redistribute amounts over the
        /// rows through OnPaymentTotalChanged.
        /// </summary>
        [SuppressMessage("ReSharper", "UnusedParameter.Local")]
        public BillBulkPaymentsViewModel(
            NavigationManager navigationManager,
            BillService service,
            VendorService vendorService,
            MessageDialog messageDialog,
            PaymentPanelWithOverpaidViewModel paymentPanel,
            ViewParams viewParams,
            Messenger messenger,
            BillPaymentService billPaymentService,
            AttachFilesListViewModel attachFilesPanelViewModel,
            ITransactionNavigationHelper transactionNavigationHelper,
            SyncEntityManager syncEntityManager,
            PaymentsPrintService paymentsPrintService,
            NavigationExplorer navigationExplorer,
            TransactionPanelViewModel transactionPanelViewModel,
            BillQuickViewDetailedPanelViewModel billQuickViewDetailedPanelViewModel,
            PurchaseOrderQuickViewPanelViewModel purchaseOrderQuickViewPanelViewModel,
            ContainerLoadTrackingQuickViewPanelViewModel containerLoadTrackingQuickViewPanelViewModel,
            OMS.Core.Base.Security.SecurityManager securityManager,
            ISendNotificationManager sendNotificationManager)
            : base(viewParams, service, navigationManager, messenger)
        {
            _messageDialog = messageDialog;
            _vendorService = vendorService;
            _billPaymentService = billPaymentService;
            _billService = service;
            _transactionNavigationHelper = transactionNavigationHelper;
            _navigationExplorer = navigationExplorer;
            _securityManager = securityManager;
            _sendNotificationManager = sendNotificationManager;
            TransactionPanel = transactionPanelViewModel;
            _billQuickViewDetailedPanel = billQuickViewDetailedPanelViewModel;
            _purchaseOrderQuickViewDetailedPanel = purchaseOrderQuickViewPanelViewModel;
            _containerLoadTrackingQuickViewPanel = containerLoadTrackingQuickViewPanelViewModel;

            // The panel is assigned before it is configured; ParentViewModel lets it reach this
            // view model.
            PaymentPanel = paymentPanel;
            PaymentPanel.UserType = UserType.Vendor;
            PaymentPanel.ParentViewModel = this;
            PaymentPanel.PaymentViewModel.PaymentType = BusinessObjectType.BillPaymentBulk;
            // InitPayment removes and re-adds this handler around SetModel, so loading a saved
            // payment does not redistribute amounts.
            PaymentPanel.PaymentViewModel.TotalChanged.Add(OnPaymentTotalChanged);

            AttachFilesPanelViewModel = attachFilesPanelViewModel;
            _syncEntityManager = syncEntityManager;
            _paymentsPrintService = paymentsPrintService;
        }

        #endregion

        #region Commands

        /// <summary>
        /// Save creates a new payment and Update rewrites the one in PaymentId; both are gated by
        /// CanSavePayment.
        /// </summary>
        public SimpleAsyncDelegateCommand SavePaymentCommand => GetAsyncCommand(() => SavePaymentCommand, SavePayment, CanSavePayment);
        public SimpleAsyncDelegateCommand UpdatePaymentCommand => GetAsyncCommand(() => UpdatePaymentCommand, UpdatePayment, CanSavePayment);

        public SimpleAsyncDelegateCommand CancelPaymentCommand => GetAsyncCommand(() => CancelPaymentCommand, CancelPayment);

        public SimpleAsyncDelegateCommand EditPaymentCommand => GetAsyncCommand(() => EditPaymentCommand, EditPayment);

        public AsyncDelegateCommand<IBaseChildControl> DeletePaymentCommand => GetAsyncCommand(() => DeletePaymentCommand, DeletePayment);

        /// <summary>
        /// The print, save and email report commands are enabled by CanPrint only for a saved
        /// payment shown outside edit mode.
        /// </summary>
        public DelegateCommand PrintReportCommand => GetCommand(() => PrintReportCommand, PrintReport, CanPrint);
        public DelegateCommand QuickPrintReportCommand => GetCommand(() => QuickPrintReportCommand, QuickPrintReport, CanPrint);
        public DelegateCommand SaveReportCommand => GetCommand(() => SaveReportCommand, SaveReport, CanPrint);
        public DelegateCommand QuickSaveReportCommand => GetCommand(() => QuickSaveReportCommand, QuickSaveReport, CanPrint);
        /// <summary>
        /// Picks update or save by IsEdit, under the same CanSavePayment gate.
        /// </summary>
        public SimpleAsyncDelegateCommand QuickSaveOrderCommand => GetAsyncCommand(() => QuickSaveOrderCommand, QuickSave, CanSavePayment);
        public AsyncDelegateCommand<BaseChildControl> EmailReportCommand => GetAsyncCommand(() => EmailReportCommand, EmailReport, CanPrint);

        public DelegateCommand OpenVendorEditCommand => GetCommand(() => OpenVendorEditCommand, OpenVendorEdit);
        public DelegateCommand OpenVendorListCommand => GetCommand(() => OpenVendorListCommand, OpenVendorList, CanOpenVendorList);

        public DelegateCommand ShowQuickViewCommand => GetCommand(() => ShowQuickViewCommand, ShowQuickView);

        /// <summary>
        /// Takes the clicked purchase order as an INameModel; opening it needs the SuperAdmin role.
        /// </summary>
        public DelegateCommand ShowPurchaseOrderQuickViewCommand => GetCommand<DelegateCommand, INameModel>(() => ShowPurchaseOrderQuickViewCommand, ShowPurchaseOrderQuickView);

        public DelegateCommand ShowSltQuickViewCommand => GetCommand(() => ShowSltQuickViewCommand, ShowSltQuickView);

        /// <summary>
        /// Toggles selection: it clears all rows when every row is already selected, otherwise it
        /// selects all.
        /// </summary>
        public SimpleAsyncDelegateCommand SelectAllBillsCommand => GetAsyncCommand(() => SelectAllBillsCommand, SelectAllBills);


        /// <summary>
        /// These stay null until LoadInternal assigns the initialized private panel instances.
        /// </summary>
        public BillQuickViewDetailedPanelViewModel BillQuickViewDetailedPanel { get; set; }
        public PurchaseOrderQuickViewPanelViewModel PurchaseOrderQuickViewDetailedPanel { get; set; }
        public ContainerLoadTrackingQuickViewPanelViewModel ContainerLoadTrackingQuickViewPanel { get; set; }
        /// <summary>
        /// True for a new payment, or for a saved one once EditPayment has switched to edit mode.
        /// </summary>
        public bool CanEditPayment => !PaymentId.HasValue || IsEdit;
        public AsyncDelegateCommand<SearchFilterModel> SearchVendorsByNameCommand => GetAsyncCommand(() => SearchVendorsByNameCommand, SearchVendorsByName);
        public DelegateCommand OpenCommand => GetCommand(() => OpenCommand, OpenSelectedItem);
        public DelegateCommand AttachFilesCommand => GetCommand(() => AttachFilesCommand, AttachFiles);
        #endregion

        #region Properties

        /// <inheritdoc />
        public long? Id { get => PaymentId; set => PaymentId = value; }

        /// <inheritdoc />
        public BusinessObjectType BusinessObjectType => BusinessObjectType.BillPaymentBulk;

        /// <inheritdoc />
        public EntitySyncStatus SyncStatus => _syncStatus;
        /// <summary>
        /// Writing through the interface raises change notifications for the public read-only
        /// property, so bindings follow the sync status.
        /// </summary>
        EntitySyncStatus ISyncEntityViewModel.SyncStatus { get => _syncStatus; set { _syncStatus = value; RaisePropertyChanged(() => SyncStatus); } }

        /// <inheritdoc />
        public DateTime? LastSyncDate => _lastSyncDate;
        DateTime? ISyncEntityViewModel.LastSyncDate { get => _lastSyncDate; set { _lastSyncDate = value; RaisePropertyChanged(() => LastSyncDate); } }

        /// <inheritdoc />
        public override bool SelectAll => _selectAll;

        /// <inheritdoc />
        protected override long Take => 100;

        /// <inheritdoc />
        public IPaymentPanelViewModel PaymentPanel { get; set; }

        /// <summary>
        /// Gets whether or not View Amount Due can be shown
        /// </summary>
        public bool CanViewAmountDue => !PaymentId.HasValue || IsEdit;

        public long? PaymentId
        {
            get => _paymentId;
            set => SetProperty(() => PaymentId, ref _paymentId, value);
        }

        public BusinessObjectType? PaymentType
        {
            get => _paymentType;
            private set => SetProperty(() => PaymentType, ref _paymentType, value);
        }

        /// <summary>
        /// The credit column appears only for bulk payments; other payment types send row amounts
        /// as credit anyway.
        /// </summary>
        public bool ShowCreditColumn => PaymentType == BusinessObjectType.BillPaymentBulk;

        /// <summary>
        /// For a saved payment the column shows when viewing, or when editing with write-off
        /// checked. For a new payment it shows only with write-off checked. Example: a saved
        /// payment in edit mode with write-off unchecked hides it.
        /// </summary>
        public bool ShowWriteOffColumn => (PaymentId.HasValue && (!IsEdit || PaymentPanel?.PaymentViewModel?.WriteOffPayment == true))
                                          || !PaymentId.HasValue &&
                                          PaymentPanel?.PaymentViewModel?.WriteOffPayment == true;

        /// <summary>
        /// Gets PurchaseOrder Number Filter 
        /// </summary>
        public string PurchaseOrderNumber
        {
            get => _purchaseOrderNumber;
            set => SetProperty(() => PurchaseOrderNumber, ref _purchaseOrderNumber, value);
        }

        /// <summary>
        /// Gets Bill Number Filter 
        /// </summary>
        public string BillNumber
        {
            get => _billNumber;
            set => SetProperty(() => BillNumber, ref _billNumber, value);
        }

        /// <summary>
        /// Gets Bill Date Range Filter 
        /// </summary>
        public DateRange BillDateRange
        {
            get => _billDateRange;
            set => SetProperty(() => BillDateRange, ref _billDateRange, value);
        }

        /// <summary>
        /// Gets Due Date Range Filter 
        /// </summary>
        public DateRange DueDateRange
        {
            get => _dueDateRange;
            set => SetProperty(() => DueDateRange, ref _dueDateRange, value);
        }

        /// <summary>
        /// Gets PurchaseOrder Date Range Filter 
        /// </summary>
        public DateRange PurchaseOrderDateRange
        {
            get => _purchaseOrderDateRange;
            set => SetProperty(() => PurchaseOrderDateRange, ref _purchaseOrderDateRange, value);
        }


        /// <summary>
        /// Gets Discount Date Range
        /// </summary>
        public DateRange DiscountDateRange
        {
            get => _discountDateRange;
            set => SetProperty(() => DiscountDateRange, ref _discountDateRange, value);
        }

        /// <summary>
        /// Gets View Bills with Discount
        /// </summary>
        public bool ViewWithDiscount
        {
            get => _viewWithDiscount;
            set => SetProperty(() => ViewWithDiscount, ref _viewWithDiscount, value);
        }

        /// <summary>
        /// Gets whether or not the Editing of Check/Credit Card Payment ID is set
        /// </summary>
        public bool IsEdit
        {
            get => _isEdit;
            private set => SetProperty(() => IsEdit, ref _isEdit, value);
        }

        /// <summary>
        /// Gets whether or not Bills Can Be added to the Payment
        /// </summary>
        public bool CanAddPayment
        {
            get => _canAddPayment;
            set => SetProperty(() => CanAddPayment, ref _canAddPayment, value);
        }

        /// <summary>
        /// Gets whether or not the Write Off Payment can be checked
        /// </summary>
        public bool CanWriteOffPayment
        {
            get => _canWriteOffPayment;
            set => SetProperty(() => CanWriteOffPayment, ref _canWriteOffPayment, value);
        }

        /// <summary>
        /// Gets whether or not Payment Panels will show 
        /// </summary>
        public bool ShowPaymentsPanel
        {
            get => _showPaymentsPanel;
            set => SetProperty(() => ShowPaymentsPanel, ref _showPaymentsPanel, value);
        }

        /// <summary>
        /// Gets Reference Number Filter
        /// </summary>
        public string ReferenceNumber
        {
            get => _referenceNumber;
            set => SetProperty(() => ReferenceNumber, ref _referenceNumber, value);
        }

        /// <summary>
        /// Gets Open Bills Filter 
        /// </summary>
        public bool OpenBillsFilter
        {
            get => _openBillsFilter;
            set => SetProperty(() => OpenBillsFilter, ref _openBillsFilter, value);
        }

        /// <summary>
        /// Gets Proforma Bills Filter 
        /// </summary>
        public bool ProformaBillsFilter
        {
            get => _proformaBillsFilter;
            set => SetProperty(() => ProformaBillsFilter, ref _proformaBillsFilter, value);
        }

        /// <summary>
        /// Gets Bills In Review Filter 
        /// </summary>
        public bool BillsInReviewFilter
        {
            get => _billsInReviewFilter;
            set => SetProperty(() => BillsInReviewFilter, ref _billsInReviewFilter, value);
        }

        /// <summary>
        /// Gets Only With Suggested Filter
        /// </summary>
        public bool OnlyWithSuggested
        {
            get => _onlyWithSuggested;
            set => SetProperty(() => OnlyWithSuggested, ref _onlyWithSuggested, value);
        }

        /// <summary>
        /// SubTotal of selected Items
        /// </summary>
        public decimal SubTotal { get; set; }

        /// <summary>
        /// Tax Amount of Selected Items
        /// </summary>
        public decimal TaxAmount { get; set; }

        /// <summary>
        /// Total of Selected Items
        /// </summary>
        public decimal Total
        {
            get => _total;
            set => SetProperty(() => Total, ref _total, value);
        }

        /// <summary>
        /// Sets whether or not the payment should be checked for over payment
        /// </summary>
        public bool SimulatePaymentEdit { get; set; }

        /// <summary>
        /// Gets whether or not over payment Validation should be skipped for the payment
        /// </summary>
        public bool SkipCreditCardOverpaymentValidation => false;

        /// <summary>
        /// Gets What amount needs to be added for the payment to be Fully Payed
        /// </summary>
        public decimal PayMethodMissing { get; set; }

        /// <summary>
        /// Gets what needs to be added to Application of Credit for the payment to be paid
        /// </summary>
        public decimal CreditMethodMissing { get; set; }

        /// <summary>
        /// Gets A Boolean value for whether or not the payment can be Saved with an overpayment
        /// </summary>
        public bool CanSaveWithOverpayment => SelectedVendor != null || PaymentPanel?.PaymentViewModel?.OverPayment == 0;

        /// <summary>
        /// Gets amount of Discount
        /// </summary>
        public decimal DiscountAmount { get; set; }

        /// <summary>
        /// Gets a tool tip to determine whether or not the payment can be saved
        /// </summary>

        public string SavePaymentToolTip
        {
            // The getter has side effects: it computes the shortfall of tender against the
            // selected rows' payments and stores it in PayMethodMissing and the panel's
            // PaymentsMissings. Callers raise a change for this property after amounts move so
            // that both values are recomputed.
            get
            {
                string message = null;

                // Without a panel model it returns an empty string and leaves PayMethodMissing
                // unchanged.
                if (PaymentPanel?.PaymentViewModel == null)
                    return string.Empty;

                // When credit is the sole tender and the payment is being edited, the tender is
                // the available credit. Otherwise it is the panel total, plus the full credit
                // total when editing a payment of another type.
                decimal available = PaymentPanel.PaymentViewModel.CreditIsSoleTender && IsEdit
                    ? PaymentPanel.PaymentViewModel.AvailableCreditTotal
                    : PaymentPanel.PaymentViewModel.Total + (PaymentType != BusinessObjectType.BillPaymentBulk && IsEdit
                        ? PaymentPanel.PaymentViewModel.FullCreditTotal
                        : decimal.Zero);
                // Example: selected payments 500 and 300 against a tender of 600 give 200 missing,
                // and the validation message is returned. At 600 or more the result is null and
                // nothing is missing.
                decimal totalPayments = Items.Where(x => x.Selected).Sum(x => x.Payment ?? 0) - available;

                if (totalPayments > 0)
                {
                    PayMethodMissing = PaymentPanel.PaymentViewModel.PaymentsMissings = totalPayments;
                    message = Dictionary.m_BulkPaymentSaveValidation;
                }
                else
                    PayMethodMissing = PaymentPanel.PaymentViewModel.PaymentsMissings = decimal.Zero;

                RaisePropertyChanged(() => PayMethodMissing);

                return message;
            }
        }

        /// <inheritdoc />
        public override string NoItemsMessage => Dictionary.l_billsNotFound;

        /// <summary>
        /// Gets Selected Vendor
        /// </summary>
        public VendorListDto SelectedVendor
        {
            get => _selectedVendor;
            set
            {
                SetVendor(value);
            }
        }
        /// <summary>
        /// Gets List of Vendors to Select from
        /// </summary>
        public ObservableRangeCollection<VendorListDto> Vendors
        {
            get => _vendors;
            private set => SetProperty(() => Vendors, ref _vendors, value);
        }

        public TransactionPanelViewModel TransactionPanel
        {
            get => _transactionPanel;
            private set => SetProperty(() => TransactionPanel, ref _transactionPanel, value);
        }
        public AttachFilesListViewModel AttachFilesPanelViewModel { get; set; }
        #endregion

        #region Methods

        /// <inheritdoc />
        public override object GetHashId(ViewParams viewParams) => viewParams.Get<long?>("InputParameter");

        /// <inheritdoc />
        public override object GetHashId() => PaymentId;

        private void AttachFiles() => AttachFilesPanelViewModel.Show(null);

        /// <summary>
        /// Does nothing for a null id; SaveInternal passes the last id returned by a new save.
        /// </summary>
        public async Task UploadAttachedQueue(long? id)
        {
            if (!id.HasValue)
                return;

            await AttachFilesPanelViewModel.UploadAttachedQueue((long)id);
        }

        /// <summary>
        /// Tries to apply payment on selected item
        /// </summary>
        /// <param name="item">Selected Item</param>
        public void TrySetPayment(IOpenBillListItemViewModel item)
        {
            // The unapplied amount is the tender source minus the Payment of every row, selected
            // or not. For a saved payment of another type the source is the applied credit;
            // otherwise it is the panel's TotalPayments. Example: 1000 tendered with 700 already
            // on rows leaves 300.
            decimal unAppliedTotal =
                (PaymentId.HasValue && PaymentType != BusinessObjectType.BillPaymentBulk
                    ? PaymentPanel.PaymentViewModel.CreditPaymentsViewModel.AmountApplied ?? 0
                    : PaymentPanel.PaymentViewModel.TotalPayments) -
                Items.Where(x => x.Payment.HasValue).Sum(x => x.Payment.Value);

            // Only a selected row takes anything, and only while some tender is still unapplied.
            if (!(item is { Selected: true, } && unAppliedTotal > 0))
                return;

            if (unAppliedTotal != 0 && item != null)
            {
                // The row takes at most its open balance less what it already holds. Example: open
                // 500, payment 0, credit 100 gives a cap of 400, so a 300 remainder is applied in
                // full and the payment becomes 300.
                decimal max = item.OpenBalance - (item.Payment ?? 0) - (item.CreditAmount ?? 0);
                decimal toApply = 0;

                // A row with no room gets 0 added, and SetPayment is still called with its current
                // amounts.
                if (max > 0)
                    toApply = unAppliedTotal > max ? max : unAppliedTotal;

                item.SetPayment(item.Payment.GetValueOrDefault() + toApply, item.CreditAmount);

            }

            // The credit shortfall is updated before the tooltip is raised, and then the totals
            // are recomputed.
            UpdateCreditsMissing();
            RaisePropertyChanged(() => SavePaymentToolTip);
            UpdateTotal();

        }
        /// <summary>
        /// MapSearchResultToItems passes the freshly mapped rows before they are in Items;
        /// otherwise Items is used. Total sums the open balance of every listed row, while the
        /// other sums cover only the selected rows.
        /// </summary>
        public void UpdateTotal(IList<IOpenBillListItemViewModel> items = null)
        {
            var listedItems = (items?.ToList() ?? Items.Cast<IOpenBillListItemViewModel>().ToList());
            var selectedListedItems = listedItems.Where(x => x.Selected).ToList();

            // With nothing selected, the sums cover every listed row. Example: three unselected
            // rows with payments 100, 0 and 50 give a SubTotal of 150.
            if (selectedListedItems.Count == 0)
                selectedListedItems = listedItems;

            Total = listedItems.Sum(x => x.OpenBalance);
            SubTotal = selectedListedItems.Sum(x => x.Payment.GetValueOrDefault());
            DiscountAmount = selectedListedItems.Sum(x => x.WriteOffAmount.GetValueOrDefault());
            RaisePropertyChanged(() => SubTotal);
            RaisePropertyChanged(() => DiscountAmount);

            if (TransactionPanel.BillInfo != null)
            {
                TransactionPanel.BillInfo.Total = Total;
            }

            // A saved payment in view mode counts each row's PaidAmount instead of its current
            // Payment, and the panel is made read-only.
            if (PaymentId.HasValue)
            {
                PaymentPanel.PaymentViewModel.IsView = !IsEdit;
                PaymentPanel.PaymentViewModel.InvoiceAmount =
                    selectedListedItems.Sum(x => (IsEdit ? x.Payment.GetValueOrDefault() : x.PaidAmount) + x.CreditAmount.GetValueOrDefault());

                // In edit mode only truly selected rows add write-off, so the all-rows fallback
                // yields zero. View mode adds every listed row's write-off.
                if (IsEdit)
                    PaymentPanel.PaymentViewModel.WriteOffAmount = selectedListedItems.Where(x => x.Selected && x.WriteOffAmount.HasValue)
                        .Sum(x => x.WriteOffAmount.Value);
                else

                    PaymentPanel.PaymentViewModel.WriteOffAmount =
                        selectedListedItems.Where(x => x.WriteOffAmount.HasValue).Sum(x => x.WriteOffAmount.Value);

            }
            else
            {
                // A new payment counts payment plus credit of the selected, or fallback, rows.
                // Write-off is counted only for rows that are really selected.
                PaymentPanel.PaymentViewModel.InvoiceAmount =
                    selectedListedItems.Sum(x => x.Payment.GetValueOrDefault() + x.CreditAmount.GetValueOrDefault());

                PaymentPanel.PaymentViewModel.WriteOffAmount =
                    selectedListedItems.Where(x => x.Selected).Sum(x => x.WriteOffAmount.GetValueOrDefault());
            }

            // The panel is shown whenever rows exist or a payment is loaded. Adding payments in
            // edit mode is allowed only for bulk payments.
            ShowPaymentsPanel = listedItems.Count > 0 || PaymentId.HasValue;
            CanWriteOffPayment = listedItems.Count > 0 && (!PaymentId.HasValue || IsEdit);
            CanAddPayment = listedItems.Count > 0 && (!PaymentId.HasValue || IsEdit && PaymentType == BusinessObjectType.BillPaymentBulk);

            // Only rows without validation errors count. When their sum is zero, the whole open
            // Total is offered instead.
            var availablePayment = selectedListedItems.Where(x => x.Payment.HasValue && !x.HasErrors).Sum(x => x.Payment.Value);
            PaymentPanel.PaymentViewModel.AvailableInvoicePayment = availablePayment != 0 ? availablePayment : Total;

            // UnpaidAmount covers only selected rows. New payments, simulated edits and edit mode
            // use open balance minus payment and credit; for example, open 500, payment 300 and
            // credit 50 leave 150. View mode uses the total amount less payment, credit and
            // write-off.
            if (PaymentId.HasValue && !SimulatePaymentEdit)
            {
                if (IsEdit)
                    PaymentPanel.PaymentViewModel.UnpaidAmount = selectedListedItems.Where(x => x.Selected).Sum(
                        x => x.OpenBalance - x.Payment.GetValueOrDefault() -
                             x.CreditAmount.GetValueOrDefault());
                else
                    PaymentPanel.PaymentViewModel.UnpaidAmount = selectedListedItems.Where(x => x.Selected).Sum(
                        x => (x.TotalAmount - x.Payment.GetValueOrDefault() -
                              x.CreditAmount.GetValueOrDefault()) - x.WriteOffAmount.GetValueOrDefault());
            }
            else
                PaymentPanel.PaymentViewModel.UnpaidAmount = selectedListedItems.Where(x => x.Selected).Sum(
                    x => x.OpenBalance - x.Payment.GetValueOrDefault() -
                        x.CreditAmount.GetValueOrDefault());

            // The order matters: credits missing, then the tooltip getter, which sets
            // PayMethodMissing, then the command re-check that reads both through CanSavePayment.
            UpdateCreditsMissing();
            RaisePropertyChanged(() => SavePaymentToolTip);
            RaisePropertyChanged(() => CanSaveWithOverpayment);
            this.RaiseCanExecuteChanged();
        }

        /// <summary>
        /// The sender is not read; totals are recomputed over all rows, and the documents are
        /// reloaded without waiting.
        /// </summary>
        public void SelectionChanged(IOpenBillListItemViewModel sender)
        {
            UpdateTotal();
            /*In order to update files tab binded to selected rows*/
            ReloadTransactionDocuments().Forget();
        }

        public void CheckApplyedCredit()
        {
            // Sums the credit on every row, selected or not, and passes it to the credit panel's
            // DecreaseApplyedAmount.
            PaymentPanel.PaymentViewModel.CreditPaymentsViewModel.DecreaseApplyedAmount(
                Items.Where(x => x.CreditAmount.HasValue).Sum(x => x.CreditAmount.Value));
        }


        public void RecalculateWriteOffForItems()
        {
        }

        public void WriteOffPaymentChanged()
        {
        }


        /// <summary>
        /// Get Total of Credit Applyed For selected items
        /// </summary>
        /// <returns></returns>
        public decimal? GetUnAppliedCreditAmount()
        {
            // With no selection every row counts. Each row adds its credit, or, when it has none,
            // its open balance less its payment. Example: no credit, open 400 and payment 150 add
            // 250.
            bool anySelected = Items.Any(x => x.Selected);
            return Items.Where(c => !anySelected || c.Selected).Sum(x => x.CreditAmount ?? (x.OpenBalance - (x.Payment ?? 0)));
        }

        /// <inheritdoc />
        public void ShowPurchaseOrderQuickView(long purchaseOrderId)
        {
        }

        public async Task<bool> CloseOrder(IBaseChildControl window, bool handleEscape)
        {
            // Unsaved changes are changes in the payment parts or in the applied credits.
            bool hasChangesInEditedPayment = PaymentPanel.PaymentViewModel.HasChangesInPaymentParts || PaymentPanel.PaymentViewModel.CreditPaymentsViewModel.HasChanges;

            // Offers save-and-close only when the payment could be saved now and a vendor is
            // selected.
            if (hasChangesInEditedPayment && CanSavePayment() && SelectedVendor != null)
            {
                var confirmResult = _messageDialog.Show(Dictionary.m_DoYouWantToSaveAndClosePaymentFormUnapplied, MessageBoxButton.YesNoCancel);

                if (confirmResult == MessageBoxResult.Yes)
                {
                    // Saves with fromClose set, so the list is not reset. The close goes ahead
                    // only if the save succeeded.
                    await SaveInternal(PaymentId.HasValue, true);
                    return _lastSaveSucceeded;
                }

                if (confirmResult == MessageBoxResult.No)
                    return true;

                if (confirmResult == MessageBoxResult.Cancel)
                    return false;
            }

            // Any other pending change or any selected row asks for a plain close confirmation,
            // but only when a vendor is selected; otherwise the close is allowed.
            if (hasChangesInEditedPayment || Items.Any(x => x.Selected))
            {
                if (SelectedVendor != null)
                    return _messageDialog.Show(Dictionary.m_DoYouWantToClosePayments, MessageBoxButton.YesNo) == MessageBoxResult.Yes;
            }

            return true;
        }

        protected override IEnumerable<OpenBillListItemViewModel> MapSearchResultToItems(IEnumerable<UnpaidBillListItemModel> items)
        {
            // Each result gets its own row view model from the container, linked back here so the
            // row can call TrySetPayment, SelectionChanged and the other parent methods.
            var list = items.Select(item =>
            {
                OpenBillListItemViewModel viewModel = DependencyLocatorBase.DependencyContainer.Resolve<OpenBillListItemViewModel>();
                viewModel.Model = item;
                viewModel.ParentViewModel = this;
                viewModel.NotNeedPayment = false;
                viewModel.Initialize();

                return viewModel;
            })
                .ToList();

            // Rows named in the input parameter are selected and validated, and their ids are
            // dropped so later pages or reloads do not select them again.
            if (_firstlySelectedItemIds?.Count > 0)
            {
                var firstlySelectedItems = list.Where(x => _firstlySelectedItemIds.Contains(x.Id!.Value)).ToList();

                foreach (var firstlySelectedItem in firstlySelectedItems)
                {
                    firstlySelectedItem.SetSelection(true);
                    firstlySelectedItem.ValidateAmounts();
                }

                foreach (long id in firstlySelectedItems.Select(x => x.Id!.Value))
                    _firstlySelectedItemIds.Remove(id);
            }
            else if (_selectAllOnInit.HasValue && _selectAllOnInit.Value || PaymentId.HasValue && !IsEdit)
            {
                list.ForEach(x => x.SetSelection(true));
                ChildSelectionChanged();
            }

            // Totals are computed from the new list, because these rows are not in Items yet.
            UpdateTotal(list.Cast<IOpenBillListItemViewModel>().ToList());
            /*In order to update files tab binded to selected rows*/
            ReloadTransactionDocuments(list.Where(x => x.Id != null).Select(x => x.Id!.Value).ToList()).Forget();

            // OrderBy on a bool puts unselected rows first and selected rows last.
            return list.OrderBy(x => x.Selected);
        }

        protected override async Task ClearFilter()
        {
            // Backing fields are written directly, so no per-field change fires;
            // RaisePropertiesChanged then raises the notifications once. Clearing the vendor also
            // clears the panel owner.
            _selectedVendor = null;
            _purchaseOrderNumber = null;
            _billNumber = null;
            _billDateRange = null;
            _dueDateRange = null;
            _purchaseOrderDateRange = null;
            _billsInReviewFilter = false;
            _openBillsFilter = false;
            _proformaBillsFilter = false;
            _onlyWithSuggested = false;
            PaymentPanel.OwnerId = null;
            _referenceNumber = null;
            _discountDateRange = null;
            _viewWithDiscount = false;
            _selectAll = false;

            RaisePropertiesChanged();
            // Reset empties the rows and the panel before the fresh search; UpdateTotal then
            // recomputes from the reloaded rows.
            await Reset();
            await RefreshData();
            this.UpdateTotal();
        }

        protected override void ApplySearchParams()
        {
            Filter.PONumber = PurchaseOrderNumber;
            Filter.BillNumber = BillNumber;
            Filter.BillsInReview = BillsInReviewFilter;
            Filter.OpenBills = OpenBillsFilter;
            Filter.ProformaBills = ProformaBillsFilter;
            Filter.VendorId = SelectedVendor?.Id;
            // A date range is sent only when it exists and is not empty; otherwise both bounds are
            // cleared. The discount range below is sent as is, with null bounds when it is null.
            if (BillDateRange != null && !BillDateRange.IsEmpty)
            {
                Filter.BillDateFrom = BillDateRange.StartDate;
                Filter.BillDateTo = BillDateRange.EndDate;
            }
            else
            {
                Filter.BillDateFrom = null;
                Filter.BillDateTo = null;
            }

            if (DueDateRange != null && !DueDateRange.IsEmpty)
            {
                Filter.DueDateFrom = DueDateRange.StartDate;
                Filter.DueDateTo = DueDateRange.EndDate;
            }
            else
            {
                Filter.DueDateFrom = null;
                Filter.DueDateTo = null;
            }

            if (PurchaseOrderDateRange != null && !PurchaseOrderDateRange.IsEmpty)
            {
                Filter.PurchaseOrderDateFrom = PurchaseOrderDateRange.StartDate;
                Filter.PurchaseOrderDateTo = PurchaseOrderDateRange.EndDate;
            }
            else
            {
                Filter.PurchaseOrderDateFrom = null;
                Filter.PurchaseOrderDateTo = null;
            }
            Filter.OnlyWithSuggested = OnlyWithSuggested;
            Filter.ReferenceNumber = ReferenceNumber;
            // The loaded payment's id and type go into the filter with the other criteria.
            Filter.ReceivePaymentId = PaymentId;
            Filter.ReceivePaymentType = PaymentType;
            Filter.DiscountDateFrom = DiscountDateRange?.StartDate;
            Filter.DiscountDateTo = DiscountDateRange?.EndDate;
            Filter.ViewWithDiscount = ViewWithDiscount;

            // Outside edit mode, the selected rows are sent as SkippedItems, as id and type pairs.
            // In edit mode the list is empty.
            if (!IsEdit)
            {
                Filter.SkippedItems = Items.Where(x => x.Selected && x.Id.HasValue).Select(x => new IdTypeModel()
                {
                    Id = x.Id.Value,
                    BusinessObjectType = x.Model.Type
                }).ToList();
            }
            else
                Filter.SkippedItems = new List<IdTypeModel>();

            // Overrides the page size on the filter; the Take property returns 100.
            Filter.Take = 50;
        }

        protected override async Task RefreshDataInternal(bool externalRefresh = false)
        {
            // An external refresh keeps the current rows and panel state; any other refresh resets
            // first.
            if (!externalRefresh)
                Reset();

            await Search();

            // The vendor's credits are reloaded after the search, using the current vendor id,
            // which may be null.
            await PaymentPanel.PaymentViewModel.CreditPaymentsViewModel.ReloadData(SelectedVendor?.Id, UserType.Vendor, false);
            // An empty list, not null, is passed, so the documents panel gets no parent ids
            // instead of the selected rows' ids.
            ReloadTransactionDocuments(new List<long>());
        }

        protected override void InitFilterParams()
        {
            Filter.OrderDirection = OrderDirection.Descending;
        }

        protected override void InitViewParamsInternal()
        {
            // The input model can carry preselected rows, a vendor object, a vendor id, a payment
            // id and a payment type. The vendor goes into the backing field, so SetVendor's reload
            // does not run here.
            if (ViewParams.HasValue<BillBulkPaymentInputModel>("InputParameter"))
            {
                var inputParameters = ViewParams.Get<BillBulkPaymentInputModel>("InputParameter");

                if (inputParameters.TransactionIds?.Count > 0)
                    _firstlySelectedItemIds = inputParameters.TransactionIds.ToList();

                if (inputParameters.Vendor != null)
                {
                    _selectedVendor = inputParameters.Vendor;
                }

                if (inputParameters.VendorId != null)
                {
                    _initVendorId = inputParameters.VendorId;
                }

                if (inputParameters.PaymentId.HasValue)
                    PaymentId = inputParameters.PaymentId;

                // A missing type falls back to a bulk payment, as it does when there is no input
                // at all.
                PaymentType = inputParameters.PaymentType ?? BusinessObjectType.BillPaymentBulk;

                return;
            }

            PaymentType = BusinessObjectType.BillPaymentBulk;
        }
        private void OnPaymentTotalChanged(object sender, PaymentTotalChangedEventArgs model)
        {
            // Both branches call RecalculatePayments with skipItemCredits false.
            if (model.CreditWasApplied)
            {
                this.RecalculatePayments(!model.CreditWasApplied);
            }
            else
                this.RecalculatePayments();

            this.RaiseCanExecuteChanged();

            // Shows an info message after every total change while more than one payment part
            // exists without a vendor.
            if (!CanAddMultiplePaymentParts())
                this._messageDialog.Show(Dictionary.m_cantAddMultiplePaymentParts, MessageType.Info);
        }
        private bool CanAddMultiplePaymentParts()
        {
            // With a vendor, any number of parts is allowed. Without one, cards, checks and cash
            // together may number at most one; for example, one check plus one card is refused.
            return SelectedVendor != null ||
                   (PaymentPanel.PaymentViewModel.Cards.Count + PaymentPanel.PaymentViewModel.Checks.Count +
                    PaymentPanel.PaymentViewModel.Cash.Count) <= 1;
        }
        private async Task SavePayment()
        {
            await SaveInternal(false);
        }

        private async Task UpdatePayment()
        {
            await SaveInternal(true);
        }

        private async Task QuickSave()
        {
            if (IsEdit)
                await UpdatePayment();
            else
                await SavePayment();
        }

        private ReceivePaymentModel GetPaymentModel(bool isUpdate)
        {
            // The third argument is true only for a saved payment whose type is not bulk.
            var paymentModel = PaymentPanel.PaymentViewModel.GetModel(true, false, PaymentId.HasValue && PaymentType != BusinessObjectType.BillPaymentBulk, true);

            // An update carries PaymentId as both the model id and its only ReceivePaymentIds
            // entry.
            if (isUpdate)
            {
                paymentModel.Id = PaymentId;
                paymentModel.ReceivePaymentIds = new List<long>() { (long)PaymentId };
            }

            paymentModel.Documents = new List<NameDto>();
            // Documents here list every row with a bill number, selected or not, and are used for
            // printing and email. Purchase-order bills are named by their purchase order string.
            // SaveInternal later replaces the list with the selected rows only.
            foreach (var item in Items.Where(x => !string.IsNullOrWhiteSpace(x.BillNumber)).ToList())
            {
                if (item.Model.BillStatus == BillType.PurchaseOrder)
                    paymentModel.Documents.Add(new NameDto() { Id = item.Id, Name = item.StringifyPurchaseOrders(), ExtendedName = item.ReferenceNumber });
                else
                    paymentModel.Documents.Add(new NameDto() { Id = item.Id, Name = item.BillNumber, ExtendedName = item.ReferenceNumber });
            }

            paymentModel.CheckRefunds = PaymentPanel.PaymentViewModel.CheckRefunds;
            return paymentModel;
        }


        private async Task SaveInternal(bool isUpdate, bool fromClose = false)
        {
            var paymentModel = GetPaymentModel(isUpdate);
            // Cleared first, so every early return counts as a failed save.
            _lastSaveSucceeded = false;

            // When the overpayment dialog returns false, the save stops before any busy state is
            // set.
            if (!await PaymentPanel.ShowOverpaymentDialogAsync(0.1M))
                return;

            paymentModel.CheckRefunds = PaymentPanel.PaymentViewModel.CheckRefunds;
            try
            {
                Wait(true);
                // Only selected rows are included, when they carry a positive payment or credit.
                var selectedItems = Items.Where(x => x.Selected && (x.Payment.HasValue && x.Payment.Value > decimal.Zero || x.CreditAmount.HasValue && x.CreditAmount.Value > decimal.Zero)).ToList();

                // Example: a row with payment 300 and credit 50 sends an Amount of 350. For a bulk
                // payment that is PaymentAmount 300 and CreditAmount 50. For another type it is
                // PaymentAmount 0 and CreditAmount 300.
                var data = selectedItems.Select(model => new ReceivePaymentTransactionModel
                {
                    Id = model.Id!.Value,
                    Amount = (model.Payment ?? 0) + (model.CreditAmount ?? 0),
                    PaymentAmount = PaymentType == BusinessObjectType.BillPaymentBulk ? model.Payment ?? 0 : 0,
                    CreditAmount = PaymentType == BusinessObjectType.BillPaymentBulk ? model.CreditAmount ?? 0 : model.Payment ?? 0,
                    Type = model.Model.Type,
                    OwnerId = model.VendorId,
                    WriteOffAmount = model.WriteOffAmount
                }).ToList();


                // The memo joins the purchase order string, or else the bill number, of
                // purchase-order and form bills with commas. It is appended after a space unless
                // the panel memo already contains it.
                var memo = string.Join(", ", selectedItems.Where(x => x.Model.Type == BusinessObjectType.BillPurchaseOrder || x.Model.Type == BusinessObjectType.BillForm).Select(x => x.StringifyPurchaseOrders() ?? x.BillNumber));
                if (string.IsNullOrEmpty(paymentModel.Memo))
                    paymentModel.Memo = memo;
                else
                {
                    if (paymentModel.Memo?.Contains(memo) == false)
                        paymentModel.Memo = paymentModel.Memo + " " + memo;
                }


                // Cut to 4095 characters, the same limit CanSavePayment enforces on the panel
                // memo.
                if (paymentModel.Memo?.Length > 4095)
                    paymentModel.Memo = paymentModel.Memo?.Substring(0, 4095);

                // Rebuilt from the selected rows only, without the reference numbers that
                // GetPaymentModel added.
                paymentModel.Documents = new List<NameDto>();
                foreach (var item in selectedItems)
                {
                    if (item.Model.BillStatus == BillType.PurchaseOrder)
                        paymentModel.Documents.Add(new NameDto() { Id = item.Id, Name = item.StringifyPurchaseOrders() });
                    else
                        paymentModel.Documents.Add(new NameDto() { Id = item.Id, Name = item.BillNumber });
                }

                if (isUpdate)
                {
                    // An update counts as successful when the service returns true; the vendor
                    // email report then goes to the panel's owner.
                    if (await _billPaymentService.UpdatePayment(paymentModel, data, SelectedVendor?.Id, PaymentType))
                    {
                        _lastSaveSucceeded = true;
                        await _paymentsPrintService.VendorEmailReport(paymentModel, PaymentPanel.OwnerId, false, false);
                    }
                }
                else
                {
                    // A new save succeeds only when the service returns at least one id. The ids
                    // go onto the model for the email report.
                    ApiActionResponseModel<IList<long>, ShowMessageResponseActionModel> saveResult = await _billPaymentService.PayBills(paymentModel, data, SelectedVendor?.Id);

                    if (saveResult.Model?.Count > 0)
                    {
                        paymentModel.ReceivePaymentIds = saveResult.Model;
                    }

                    long? ownerId = PaymentPanel.OwnerId;

                    if (!ownerId.HasValue)
                    {
                        var vendorIds = selectedItems.Where(x => x.VendorId.HasValue).Select(x => x.VendorId.Value).Distinct().ToList();
                        ownerId = vendorIds.Count == 1 ? vendorIds[0] : null;
                    }

                    // The receipt email goes out only when the save returned ids. Owner is the
                    // panel's owner, or the single vendor of the paid rows, else null.
                    if (saveResult.Model?.Count > 0)
                        await _paymentsPrintService.VendorEmailReport(paymentModel, ownerId, false, false);

                    bool saveSuccess = saveResult.Model?.Count > 0;
                    _lastSaveSucceeded = saveSuccess;

                    // On failure with a response action, its message is shown and the method
                    // returns. The finally block clears the busy state again.
                    if (!saveSuccess && saveResult.ResponseAction != null)
                    {
                        _messageDialog.Show(saveResult.ResponseAction.Message, MessageType.Error);
                        Wait(false);
                        return;
                    }

                    if (saveSuccess)
                    {
                        // Queued attachments are uploaded against the last returned id.
                        await UploadAttachedQueue(saveResult.Model[^1]);
                    }

                }

                // On a save-and-close the rows and credits are kept; the finally block still runs.
                if (fromClose)
                {
                    return;
                }

                // After saving, the view resets to a fresh payment, or leaves edit mode, and
                // reloads the vendor's credits.
                await Reset();
                await PaymentPanel.PaymentViewModel.CreditPaymentsViewModel.ReloadData(SelectedVendor?.Id, UserType.Vendor, false);
            }
            finally
            {
                Wait(false);
            }
        }

        private bool CanSavePayment()
        {
            if (PaymentPanel?.PaymentViewModel == null)
                return false;

            // A memo longer than 4095 characters blocks saving.
            if (PaymentPanel.PaymentViewModel?.Memo?.Length > 4095)
                return false;

            // The tender here is the available credit when credit is the sole tender. Otherwise it
            // is the panel total plus the applied credit, which differs from the amount the
            // tooltip uses.
            decimal available = PaymentPanel.PaymentViewModel.CreditIsSoleTender
                ? PaymentPanel.PaymentViewModel.AvailableCreditTotal
                : PaymentPanel.PaymentViewModel.Total + (PaymentPanel.PaymentViewModel.CreditPaymentsViewModel.AmountApplied ?? 0);

            var selectedItems = Items.Where(x => x.Selected).ToList();

            // The selected payments may not exceed the tender; with no rows selected this check
            // passes.
            bool totalPaymentsValid = selectedItems.Count == 0 || selectedItems.Sum(x => x.Payment ?? 0) <= available;

            // Writing off needs a write-off account to be chosen.
            bool hasWriteOffAccount = !PaymentPanel.PaymentViewModel.WriteOffPayment ||
                                      PaymentPanel.PaymentViewModel.WriteOffChartOfAccount != null;

            // Every selected row must validate successfully.
            bool allSelectedOione = Items.Where(x => x.Selected).All(x => x.Validate() == ValidationResult.Successful);

            // Editing a payment that is not bulk needs a vendor credits account.
            bool hasChartOfAccount = (!IsEdit || PaymentType == BusinessObjectType.BillPaymentBulk) ||
                                     PaymentPanel.PaymentViewModel.SelectedVendorCreditsChartOfAccount != null;

            // The tender must be nonzero and both missing amounts zero. Those amounts come from
            // the last tooltip read and the last UpdateCreditsMissing call, so they must be
            // refreshed before this runs.
            return available != decimal.Zero && allSelectedOione &&
                   hasWriteOffAccount &&
                   hasChartOfAccount &&
                   totalPaymentsValid &&
                   PayMethodMissing == decimal.Zero &&
                   CanAddMultiplePaymentParts() &&
                   CreditMethodMissing == decimal.Zero
                   && PaymentPanel.PaymentViewModel.PaymentDate.HasValue && CanSaveWithOverpayment;
        }

        private async Task CancelPayment()
        {
            await this.Reset();
        }

        private async Task Reset()
        {
            // Rows are cleared first, so the later totals are computed over an empty list.
            Items.Clear();
            PaymentPanel.PaymentViewModel.CreditIsSoleTender = false;

            // Leaving edit mode locks the panel and reloads through the base LoadInternal,
            // skipping this class's vendor and panel setup.
            if (IsEdit)
            {
                IsEdit = false;
                CanAddPayment = false;
                CanWriteOffPayment = false;
                PaymentPanel.CanRemovePayments = false;
                PaymentPanel.PaymentViewModel.IsView = true;
                await base.LoadInternal();
            }
            else
            {
                PaymentPanel.PaymentViewModel.Reset();
                await ReloadTransactionDocuments();
                // Totals and the credit shortfall are zeroed before UpdateTotal recomputes them
                // from the now empty list.
                Total = decimal.Zero;
                PaymentPanel.PaymentViewModel.CreditsMissing = decimal.Zero;
                RaisePropertyChanged(() => SavePaymentToolTip);
                UpdateTotal();
                PaymentPanel.PaymentViewModel.Memo = null;
                // Attachments are detached from the previous payment and their counters refreshed.
                AttachFilesPanelViewModel.ResetForNewSource();
                AttachFilesPanelViewModel.LinkedSources = null;
                AttachFilesPanelViewModel.SourceId = null;
                await AttachFilesPanelViewModel.RefreshCounters();
            }

            RaisePropertyChanged(() => CanViewAmountDue);
        }

        private async void SetVendor(VendorListDto value)
        {
            var previousVendor = _selectedVendor;

            // SetProperty returns false for the same vendor, so nothing else happens. Note that
            // the new vendor is stored and announced before the confirmation below.
            if (!SetProperty(() => SelectedVendor, ref _selectedVendor, value))
                return;

            // While editing a saved payment, answering No puts the previous vendor back and
            // announces it again.
            if (IsEdit && PaymentId.HasValue &&
                _messageDialog.Show("If you change vendor, current payment will be deleted. Are you sure?", MessageType.Question, MessageBoxButton.YesNo) == MessageBoxResult.No)
            {
                _selectedVendor = previousVendor;
                RaisePropertyChanged(() => SelectedVendor);
                return;
            }

            if (!IsEdit)
            {
                // Outside edit mode the panel owner follows the new vendor, and the list and
                // credits are reloaded for it.
                PaymentPanel.UserType = UserType.Vendor;
                PaymentPanel.SetOwnerId(_selectedVendor?.Id);
                // Both loads are awaited in turn, so UpdateTotal below runs on the loaded rows.
                await RefreshData();
                await base.LoadInternal(false, false, true);
                UpdateTotal();
                return;
            }

            // After a Yes, only clearing the vendor goes on to delete the saved payment. Choosing
            // another vendor keeps it selected and does nothing more.
            if (value != null || !PaymentId.HasValue)
                return;

            // The payment is deleted, its ids are removed from the panel, and edit mode ends.
            // Selected rows are emptied, and the list reloads without waiting.
            await _billPaymentService.DeletePayment(PaymentId.Value);

            PaymentPanel.PaymentViewModel.RemoveIds();
            PaymentId = null;
            IsEdit = false;

            Items.Where(x => x.Selected).ForEach(x =>
            {
                x.Deselect();
                x.SetPayment(null, null, null);
            });

            _ = base.LoadInternal(false, false, true);
            RaisePropertiesChanged();
        }

        /// <summary>
        /// Switches a saved payment into edit mode. The list is searched again while moving to edit,
        /// then the payment is loaded into the panel for editing.
        /// </summary>
        private async Task EditPayment()
        {
            if (!PaymentId.HasValue)
                return;

            // The flag is cleared in finally even if loading fails.
            _movingToEdit = true;
            try
            {
                IsEdit = true;
                CanWriteOffPayment = true;
                PaymentPanel.CanRemovePayments = true;
                // Rows are cleared, then this class's LoadInternal runs, so the vendor, panels and
                // rows are in place before InitPayment fills the panel and clears row credits.
                Items.Clear();
                await LoadInternal(false, false, false);
                await InitPayment();
            }
            finally
            {
                _movingToEdit = false;
            }

            RaisePropertiesChanged();
        }

        /// <summary>
        /// Shows the selected bill in the bill quick view; the other quick views are hidden.
        /// </summary>
        private void ShowQuickView()
        {
            if (SelectedModel?.Id is null)
                return;

            PurchaseOrderQuickViewDetailedPanel.IsVisiblePanel = false;
            ContainerLoadTrackingQuickViewPanel.IsVisiblePanel = false;
            BillQuickViewDetailedPanel.Show(SelectedModel.Id.Value);
        }

        private void OpenSelectedItem()
        {
            if (SelectedModel == null) return;
            // Only purchase-order bills and bill forms open a transaction; other types do nothing.
            if (SelectedModel.Model.Type == BusinessObjectType.BillPurchaseOrder)
            {
                _transactionNavigationHelper.OpenTransaction(SelectedModel.Model.Type, SelectedModel.Id);
            }
            else if (SelectedModel.Model.Type == BusinessObjectType.BillForm)
            {
                _transactionNavigationHelper.OpenTransaction(SelectedModel.Model.Type, SelectedModel.Id);
            }
        }
        private async Task<bool> SearchVendorsByName(SearchFilterModel filter)
        {
            var vendors = await _vendorService.SearchVendors(
                              VendorBaseFilter.FromNameFilter(filter.GetNameFilter(), ActiveState.All));

            // A first page, with Skip of 0, replaces the vendor list and later pages append. The
            // result tells whether the page returned any vendors.
            if (filter.Skip == 0)
            {
                Vendors = new ObservableRangeCollection<VendorListDto>(vendors);
            }
            else
            {
                Vendors.AddRange(vendors);
            }

            return vendors.Any();
        }

        private void RecalculatePayments(bool skipItemCredits = false)
        {
            // With no rows, only the shortfalls are refreshed.
            if (Items == null)
            {
                UpdateCreditsMissing();
                RaisePropertyChanged(() => SavePaymentToolTip);
                return;
            }


            List<OpenBillListItemViewModel> selectedItems = Items?.Where(x => x.Selected).ToList();

            decimal? applyedCredit = PaymentPanel.PaymentViewModel.CreditPaymentsViewModel.AmountApplied;

            // The amount to spread is the panel total plus the refund.
            decimal total = PaymentPanel.PaymentViewModel.Total + PaymentPanel.PaymentViewModel.Refund;

            if (!skipItemCredits)
            {
                // First, credit on rows above the applied credit is trimmed, across every row with
                // credit in list order. Example: credits 100 and 80 against 120 applied leave 60
                // too much. The first row drops to 40, and the method returns without spreading
                // payments.
                decimal totalItemCredits = Items.Where(x => x.CreditAmount.HasValue)
                                                .Sum(x => x.CreditAmount.Value) - (applyedCredit ?? 0);

                if (totalItemCredits > decimal.Zero)
                {
                    foreach (var item in Items.Where(x => x.CreditAmount.HasValue).ToList())
                    {
                        if (totalItemCredits == decimal.Zero)
                            break;

                        if (!item.CreditAmount.HasValue)
                            break;

                        if (item.CreditAmount.Value > totalItemCredits)
                        {
                            decimal availableCredit = item.CreditAmount.Value;
                            item.SetPayment(item.Payment, availableCredit - totalItemCredits);
                            totalItemCredits = 0;
                        }
                        else
                        {
                            decimal availableCredit = item.CreditAmount.Value;
                            item.SetPayment(item.Payment, null);
                            totalItemCredits -= availableCredit;
                        }
                    }

                    UpdateCreditsMissing();
                    UpdateTotal();
                    this.RaisePropertiesChanged();
                    return;
                }
            }

            // Without an item-credit pass, the credit is nulled so SetPayments spreads no credit.
            if (skipItemCredits)
                applyedCredit = null;

            // Selected rows get the distribution; with none selected, it goes over every row.
            if (selectedItems.Count != 0)
            {
                SetPayments(selectedItems, ref total, ref applyedCredit);
                UpdateTotal();
                this.RaisePropertiesChanged();
                return;

            }

            SetPayments(Items, ref total, ref applyedCredit);


        }

        /// <summary>
        /// Spreads creditTotal over the rows in order. Each row's share is capped by open balance
        /// less payment and credit, and added to its existing credit. Example: 150 with a first row
        /// at open 500 and payment 400 gives that row 100, and the next row with room gets 50.
        /// </summary>
        private void ApplyCredit(IList<OpenBillListItemViewModel> items, ref decimal? creditTotal)
        {
            foreach (var item in items.ToList())
            {
                if (creditTotal.HasValue && creditTotal.Value > decimal.Zero)
                {
                    decimal max = item.OpenBalance - (item.Payment ?? 0) - (item.CreditAmount ?? 0);
                    if (max <= decimal.Zero)
                        continue;

                    decimal? toApply = creditTotal.Value > max ? max : creditTotal.Value;

                    // creditTotal is passed by reference, so the caller sees what is left.
                    creditTotal -= toApply;

                    if (item.CreditAmount.HasValue)
                    {
                        toApply += item.CreditAmount.Value;
                    }

                    item.SetPayment(item.Payment, toApply);
                }
            }
            UpdateCreditsMissing();
            UpdateTotal();
            RaisePropertyChanged(() => SavePaymentToolTip);
        }

        private void SetPayments(IList<OpenBillListItemViewModel> items, ref decimal total, ref decimal? creditTotal)
        {
            // Amounts already on the rows are taken off first, so only the unallocated remainder
            // is spread. Example: 1000 tendered with 600 on rows leaves 400.
            decimal totalPayment = items.Where(x => x.Payment.HasValue).Sum(x => x.Payment.Value);

            total = total > totalPayment ? total - totalPayment : decimal.Zero;

            if (creditTotal.HasValue)
            {
                decimal totalCredits = items.Where(x => x.CreditAmount.HasValue)
                    .Sum(x => x.CreditAmount.Value);

                // The credit remainder is reduced the same way, but not below zero.
                creditTotal = creditTotal > totalCredits ? creditTotal - totalCredits : 0;
            }

            foreach (var item in items.ToList())
            {
                // When the remainder is used up, only the current row recalculates its write-off,
                // and the loop stops, leaving the following rows as they are.
                if (total == decimal.Zero)
                {
                    item.CalculateWriteOff();
                    break;
                }

                // Example: open 300 and payment 100 give room for 200. With 400 left, the row's
                // payment becomes 300 and 200 remains.
                decimal max = item.OpenBalance - (item.Payment ?? 0) - (item.CreditAmount ?? 0);
                if (max <= decimal.Zero)
                    continue;
                decimal toApply = total > max ? max : total;

                total -= toApply;

                if (item.Payment != null)
                {
                    toApply += item.Payment.Value;
                }

                if (toApply == decimal.Zero && item.Payment != null)
                    toApply = item.Payment.Value;

                // A zero or negative result clears the row's payment.
                item.SetPayment(toApply > decimal.Zero ? toApply : null, item.CreditAmount);
            }


            // Credit is spread over the same rows after payments, so it fills only the room
            // payments left.
            ApplyCredit(items, ref creditTotal);
            UpdateCreditsMissing();
            UpdateTotal();
            RaisePropertyChanged(() => SavePaymentToolTip);
        }

        private async Task ReloadTransactionDocuments(IList<long> itemIds = null)
        {
            // A null list means the selected rows' ids; the vendor id goes along.
            this.TransactionPanel.ParentIds = itemIds ?? this.Items.Where(x => x.Selected && x.Id.HasValue).Select(x => x.Id.Value).ToList();
            this.TransactionPanel.VendorId = _selectedVendor?.Id;
            await TransactionPanel.RefreshData(true);
        }

        /// <inheritdoc />
        protected override async Task LoadInternal(bool concat = false, bool isSearch = false, bool forceLoader = false)
        {
            // While first-selected ids are pending, the base load is skipped and Total is kept.
            if (_firstlySelectedItemIds.IsNullOrEmpty())
            {
                this.Total = decimal.Zero;
                await base.LoadInternal(concat, isSearch);
            }

            await _billQuickViewDetailedPanel.Initialize();
            await _purchaseOrderQuickViewDetailedPanel.Initialize();
            await _containerLoadTrackingQuickViewPanel.Initialize();

            BillQuickViewDetailedPanel = _billQuickViewDetailedPanel;
            PurchaseOrderQuickViewDetailedPanel = _purchaseOrderQuickViewDetailedPanel;
            ContainerLoadTrackingQuickViewPanel = _containerLoadTrackingQuickViewPanel;

            // A saved bulk payment supplies its vendor and sync status. Otherwise the vendor comes
            // from the input vendor id, if any, and the payment date defaults to now.
            if (PaymentId.HasValue && PaymentType == BusinessObjectType.BillPaymentBulk)
            {
                _selectedVendor = await _vendorService.GetByPayment(PaymentId);
                await _syncEntityManager.LoadStatus(this);
            }
            else if (_initVendorId.HasValue)
            {
                _selectedVendor = await _vendorService.LoadById(_initVendorId.Value);
                PaymentPanel.PaymentViewModel.PaymentDate = DateTime.Now;
            }
            else
                PaymentPanel.PaymentViewModel.PaymentDate = DateTime.Now;

            // The vendor was written to the backing field, so SetVendor's reload did not run; this
            // only raises the change notification.
            RaisePropertyChanged(() => SelectedVendor);
            TransactionPanel.PageType = PageType.BillPayment;
            TransactionPanel.VendorId = _selectedVendor?.Id;
            await TransactionPanel.Initialize();
            TransactionPanel.IsInitialized = true;

            PaymentPanel.UserType = UserType.Vendor;
            PaymentPanel.OwnerId = _selectedVendor?.Id;
            PaymentPanel.OwnerName = _selectedVendor?.Name;

            // Check refunds are turned off before the panel is initialized.
            PaymentPanel.DisableCheckRefunds = true;
            await PaymentPanel.Initialize();

            RaisePropertyChanged(() => PaymentPanel);

            // Passes the first-selected ids; when they are null, the selected rows' ids are used.
            await ReloadTransactionDocuments(_firstlySelectedItemIds);

            #region Attachments

            // Attachments bind to PaymentId, which is null for a new payment until a save uploads
            // the queue.
            AttachFilesPanelViewModel.SourceId = PaymentId;
            AttachFilesPanelViewModel.StorageSourceType = StorageSourceType.BillPaymentBulk;
            await AttachFilesPanelViewModel.Initialize();

            #endregion
        }

        private void OpenVendorEdit()
        {
            _transactionNavigationHelper.OpenTransaction(BusinessObjectType.Vendor, SelectedVendor?.Id);
        }

        private bool CanOpenVendorList()
        {
            return SelectedVendor?.Id != null;
        }

        private void OpenVendorList()
        {

            // The vendor name travels through the shared ViewParams; CanOpenVendorList requires a
            // selected vendor with an id.
            ViewParams["OpenVendorListName"] = SelectedVendor.Name;
            _navigationExplorer.ShowVendorList();
        }

        private void ShowPurchaseOrderQuickView(INameModel model)
        {
            if (model?.Id is null)
            {
                return;
            }
            // Only users with the SuperAdmin role see the panel; others get an access-denied
            // notification. The other quick views are hidden either way.
            bool access = _securityManager?.CurrentUser?.Roles?.Contains(UserRoles.SuperAdmin) == true;
            if (access)
            {
                PurchaseOrderQuickViewDetailedPanel.Show(model.Id!.Value);
            }
            else
                _sendNotificationManager.Error(Dictionary.m_AccessDenied);

            BillQuickViewDetailedPanel.IsVisiblePanel = false;
            ContainerLoadTrackingQuickViewPanel.IsVisiblePanel = false;
        }

        private void ShowSltQuickView(NameDto dto)
        {
            if (!dto.Id.HasValue)
            {
                return;
            }
            // The bill and purchase order panels are hidden before the load tracking panel is
            // shown.
            BillQuickViewDetailedPanel.IsVisiblePanel = false;
            PurchaseOrderQuickViewDetailedPanel.IsVisiblePanel = false;
            ContainerLoadTrackingQuickViewPanel.Show(dto.Id.Value);
        }

        private async Task SelectAllBills()
        {
            IList<OpenBillListItemViewModel> list = Items?.Where(x => !x.Selected).ToList();

            // When no row is unselected, including an empty list, every row is deselected;
            // otherwise every row is selected.
            if ((list == null || list.Count() == 0) && Items != null)
            {
                list = Items.Where(x => x.Selected).ToList();
                await SetSelectAllAction(false);
            }
            else
            {
                await SetSelectAllAction(true);
            }
        }

        private async Task SetSelectAllAction(bool value)
        {
            foreach (var billItem in Items)
            {
                // Rows already in the target state are left alone.
                if (billItem.Selected != value)
                {
                    billItem.SetSelection(value);
                    if (billItem.Selected)
                    {
                        // A newly selected row is validated and then takes its share of the
                        // unapplied tender, so rows earlier in the list are filled first.
                        billItem.ValidateAmounts();
                        TrySetPayment(billItem);
                    }
                    else
                        billItem.SetPayment(null, null, null);
                }
            }
            UpdateTotal();
            await ReloadTransactionDocuments();
            ChildSelectionChanged();
            RaiseCanExecuteChanged();
            RaisePropertiesChanged();
        }

        /// <summary>
        /// Reports need a saved payment that is not being edited.
        /// </summary>
        private bool CanPrint(BaseChildControl window) => PaymentId.HasValue && IsEdit == false;

        private void PrintReport(BaseChildControl window) => PrintReportInternal(window).Forget();

        private void QuickPrintReport(BaseChildControl window) => PrintReportInternal(window, true).Forget();

        private async Task PrintReportInternal(BaseChildControl window, bool quickPrint = false)
        {
            // Under CanPrint the model always carries the payment id. The window closes only after
            // a successful normal print, never after a quick print.
            ReceivePaymentModel paymentModel = GetPaymentModel(PaymentId.HasValue);

            if (await _paymentsPrintService.VendorPrintReport(window, paymentModel, _selectedVendor.Id, quickPrint))
            {
                if (window != null && !quickPrint)
                    window.Close();
            }
        }

        private void SaveReport(BaseChildControl window) => SaveReportInternal(window).Forget();

        private void QuickSaveReport(BaseChildControl window) => SaveReportInternal(window, true).Forget();

        private async Task SaveReportInternal(BaseChildControl window, bool quickSave = false)
        {
            // Same flow as printing: the window closes only after a successful non-quick save.
            ReceivePaymentModel paymentModel = GetPaymentModel(PaymentId.HasValue);

            if (await _paymentsPrintService.VendorSaveReport(window, paymentModel, _selectedVendor.Id, quickSave))
            {
                if (window != null && !quickSave)
                    window.Close();
            }
        }

        private async Task<bool> EmailReport(BaseChildControl window)
        {
            ReceivePaymentModel paymentModel = GetPaymentModel(PaymentId.HasValue);

            // Uses the same email report as saving, with both flags true, and the panel's owner.
            await _paymentsPrintService.VendorEmailReport(paymentModel, PaymentPanel.OwnerId, true, true);

            return true;
        }

        async Task InitPayment()
        {
            ReceivePaymentModel paymentModel =
                await _billPaymentService.LoadPayments(null, PaymentId, PaymentType,
                                                       false, SelectedVendor?.Id);

            if (paymentModel is { })
            {
                // The title is the payment number, or the bulk payment type's name when the number
                // is blank.
                string title = String.IsNullOrWhiteSpace(paymentModel.Number)
                    ? EnumExtensions.GetEnumName(BusinessObjectType.BillPaymentBulk)
                    : paymentModel.Number;

                ChangeTitle(title);
                // For a type that is not bulk, the payment's credit is shown as a single cash
                // part, and row credits are cleared because credit is the sole tender.
                if (PaymentType != BusinessObjectType.BillPaymentBulk)
                {
                    paymentModel.InCash = new List<PaymentCashModel>()
                    {
                        new()
                        {
                            Amount = paymentModel.CreditAmount.Value
                        }
                    };

                    foreach (var credit in Items.Where(x => x.CreditAmount.HasValue).ToList())
                        credit.CreditAmount = null;
                }

                PaymentPanel.PaymentViewModel.CreditIsSoleTender = PaymentType != BusinessObjectType.BillPaymentBulk;

                // In edit mode PutOnBalance is zeroed. The total handler is detached while the
                // model loads, so the rows keep their amounts, and a saved write-off is restored
                // afterwards.
                if (IsEdit)
                {
                    paymentModel.PutOnBalance = decimal.Zero;
                    PaymentPanel.PaymentViewModel.TotalChanged.Remove(OnPaymentTotalChanged);
                    PaymentPanel.PaymentViewModel.Reset();
                    PaymentPanel.PaymentViewModel.SetModel(paymentModel, true);
                    PaymentPanel.PaymentViewModel.TotalChanged.Add(OnPaymentTotalChanged);
                    UpdateTotal();

                    if (paymentModel.WriteOffAmount > 0)
                    {
                        PaymentPanel.PaymentViewModel.WriteOffPayment = true;
                        PaymentPanel.PaymentViewModel.WriteOffChartOfAccount = paymentModel.WriteOffChartOfAccount;
                    }

                    RaisePropertyChanged(() => ShowWriteOffColumn);
                    RaisePropertiesChanged();
                }
                else
                {
                    // View mode replaces the transaction logs; they are loaded only for bulk
                    // payments.
                    TransactionPanel.TransactionLogs.Logs.Clear();

                    if (PaymentType == BusinessObjectType.BillPaymentBulk)
                    {
                        IList<ActionLogModel> logs = await _billPaymentService.LoadLogs(PaymentId.Value);
                        TransactionPanel.TransactionLogs.Logs.AddRange(logs);
                    }

                    PaymentPanel.PaymentViewModel.Reset();
                    PaymentPanel.PaymentViewModel.SetModel(paymentModel, true);
                }
            }
            else
            {
                // With no payment found, the panel only gets today as its payment date.
                PaymentPanel.PaymentViewModel.PaymentDate = DateTime.Now;
            }
        }
        private async Task<bool> DeletePayment(IBaseChildControl window)
        {
            // The service decides whether deletion is allowed; each blocking reason is shown to the
            // user and stops the delete.
            var canRemove = await _billPaymentService.CanRemovePayment(PaymentId.Value);

            if (canRemove.IsOpenBalancePayment)
            {
                _messageDialog.Show(Dictionary.m_CantDeleteOpenBalancePayment, MessageType.Error);
                return false;
            }

            if (canRemove.IsUsedByDeposit)
            {
                _messageDialog.Show(Dictionary.m_CantDeletePaymentWithRelatedDeposits, MessageType.Error);
                return false;
            }

            if (canRemove.HasMerchantPayment)
            {
                _messageDialog.Show(Dictionary.m_CantDeleteMerchantPayment, MessageType.Error);
                return false;
            }

            var result = _messageDialog.Show(Dictionary.m_AreYouSureYouWantDeletePayment, MessageType.Question, MessageBoxButton.YesNoCancel);

            // Anything but Yes, including Cancel, keeps the payment.
            if (result != MessageBoxResult.Yes)
                return false;

            await _billPaymentService.DeletePayment(PaymentId.Value);

            // The backing field is cleared directly; RaisePropertiesChanged below announces the
            // change. The rows are then emptied and reloaded without waiting.
            _paymentId = null;
            PaymentPanel.PaymentViewModel.RemoveIds();

            IsEdit = false;

            foreach (var item in this.Items.Where(x => x.Selected).ToList())
            {
                item.Deselect();
                item.SetPayment(null, null);
            }

            _ = base.LoadInternal(false, false, true);
            RaisePropertiesChanged();
            return true;
        }

        private void UpdateCreditsMissing()
        {
            // The selected rows' credit is compared with the credit actually applied in the panel.
            // Example: 250 on rows against 200 applied leaves 50 missing, which blocks
            // CanSavePayment. Any surplus counts as zero.
            decimal creditTotal = this.Items.Where(x => x.Selected).Sum(x => x.CreditAmount ?? 0);

            decimal difference = creditTotal - (PaymentPanel.PaymentViewModel.CreditPaymentsViewModel.AmountApplied ?? 0);

            if (difference > decimal.Zero)
                CreditMethodMissing = PaymentPanel.PaymentViewModel.CreditsMissing = difference;
            else
                CreditMethodMissing = PaymentPanel.PaymentViewModel.CreditsMissing = decimal.Zero;

            RaisePropertyChanged(() => CreditMethodMissing);
        }
        #endregion
    }
}
