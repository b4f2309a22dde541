/*
 * Backs the order information section of a transaction panel. RefreshData picks a service by page
 * type, loads a RelatedTransactionInfoModel into Model, merges its related documents and
 * transactions into RelatedDocuments, and returns the model's action logs to the caller.
 * Contract-lock values arrive through setters and delegate properties that outside code sets, and
 * the display flags, texts and change lists are computed from them on each read. The parent panel
 * is held weakly and is used for the customer id, the busy state and the reload after quoting is
 * cancelled. InitializeInternal loads the package weight unit from company settings.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using MireDex.Client.Commands;
using MireDex.Client.Utils;
using Microsoft.VisualStudio.Threading;
using OMS.Domain.Enums;
using OMS.Domain.Models.ActionLog;
using OMS.Domain.Models.RecentTransaction;
using OMS.Models.Shared.Settings;
using OMS.Remote.Services.Invoice;
using OMS.Remote.Services.Orders.CustomerCredit;
using OMS.Remote.Services.Orders;
using OMS.Remote.Services.Orders.SaleOrder;
using OMS.Remote.Services.Orders.ShipOrder;
using OMS.Remote.Services.Orders.TransferOrder;
using OMS.Remote.Services.Orders.WorkOrder;
using OMS.Quoting.Services;
using OMS.Shared.Common;
using OMS.Shared.Common.Enums;
using OMS.Shared.Common.Enums.SaleOrder;
using OMS.UnitOfMeasure.Models;
using OMS.Utils;
using OMS.Utils.Helpers.Messenger;
using OMS.ViewModels.Core.Base;
using OMS.ViewModels.Core.Locators;
using OMS.ViewModels.Core.Navigation;
using OMS.ViewModels.Core.Validation;
using OMS.ViewModels.SaleOrder.ContractLock.Helpers;
using OMS.Models.Shared.OrderPaymentTerm;
using OMS.ViewModels.SaleOrder.ContractLock.Models;
using OMS.Core.Providers;
using OMS.Resources;
using System.Linq.Expressions;

namespace OMS.ViewModels.TransactionPanel
{
    using Dictionary = OMS.Resources.Dictionary;
    /// <summary>
    /// Edit view model over RelatedTransactionInfoModel. Most setters here store the value and
    /// raise a change for that property's own name only, so members computed from it are not
    /// notified by the setter.
    /// </summary>
    public class TransactionOrderInfoViewModel : EditViewModel<RelatedTransactionInfoModel>
    {
        private readonly SaleOrderService _saleOrderService;
        private readonly ShipOrderService _shipOrderService;
        private readonly InvoiceService _invoiceService;
        private readonly CustomerCreditService _customerCreditService;
        private readonly ItemShippingOrderService _itemShippingOrderService;
        private readonly AssemblyOrderService _assemblyOrderService;
        private readonly ITransactionNavigationHelper _transactionPanelNavigationHelper;
        private readonly QuotingService _quotingService;
        private readonly TransferOrderService _transferRequestService;
        private readonly WorkOrderService _workOrderService;
        private readonly CompanySettingsProvider _companySettingsProvider;

        private bool _expandByDefault;

        private SaleOrderQuotingStatus _saleOrderQuotingStatus;
        private decimal _total;
        private bool _isContractLocked;
        private bool _isContractLockFrozen;
        private string _contractLockSourceOrders;
        private decimal _contractLockedTotal;
        private bool _canViewContractLockDetails;
        private string _contractLockedByUserName;
        private DateTime? _contractLockedOn;
        private decimal? _due;

        private string _itemName;
        private decimal? _plannedQTY;
        private decimal? _buildQTY;
        private TransactionOrderPaymentTermSettingsViewModel _orderPaymentTermSettings;

        private ObservableRangeCollection<RecentTransactionGroupModel> _relatedDocumentsGroups;
        private ObservableRangeCollection<RecentTransactionItemModel> _relatedDocuments;

        private AcknowledgementInfoViewModel _acknowledgementInfoViewModel;
        private DateTime? _datePrinted;
        private readonly IContractLockBalanceHelper _contractLockBalanceHelper;
        
        /// <summary>
        /// Held through a weak reference so that this view model does not keep the panel alive.
        /// ParentViewModel reads it through Target and yields null when no reference was ever
        /// assigned.
        /// </summary>
        private WeakReferenceEx<TransactionPanelViewModel> _parentViewModel;
        private string _contractLockReason;
        
        public TransactionOrderInfoViewModel(
            IValidationManager validationManager, ViewParams viewParams,
            NavigationManager navigationManager, Messenger messenger,
            IContractLockBalanceHelper contractLockBalanceHelper,
            SaleOrderService saleOrderService, ShipOrderService shipOrderService,
            InvoiceService invoiceService, CustomerCreditService customerCreditService,
            ItemShippingOrderService itemShippingOrderService, AssemblyOrderService assemblyOrderService,
            ITransactionNavigationHelper transactionPanelNavigationHelper,
            AcknowledgementInfoViewModel acknowledgementInfoViewModel,
            QuotingService quotingService, TransferOrderService transferRequestService,
            CompanySettingsProvider companySettingsProvider, WorkOrderService workOrderService)
            : base(validationManager, viewParams, navigationManager, messenger)
        {
            // Every dependency is kept as given. The acknowledgement view model is exposed
            // unchanged through AcknowledgementInfo.
            _contractLockBalanceHelper = contractLockBalanceHelper;

            _saleOrderService = saleOrderService;
            _shipOrderService = shipOrderService;
            _invoiceService = invoiceService;
            _customerCreditService = customerCreditService;
            _itemShippingOrderService = itemShippingOrderService;
            _assemblyOrderService = assemblyOrderService;
            _transactionPanelNavigationHelper = transactionPanelNavigationHelper;
            _acknowledgementInfoViewModel = acknowledgementInfoViewModel;
            _quotingService = quotingService;
            _transferRequestService = transferRequestService;
            _companySettingsProvider = companySettingsProvider;
            _workOrderService = workOrderService;
        }

        /// <summary>
        /// Opens the chosen related transaction and passes along its CanView flag and the panel
        /// customer's id. The id is null when the panel has no customer, but ParentViewModel itself
        /// must be set for the lambda to run.
        /// </summary>
        public DelegateCommand OpenTransactionCommand => GetCommand<DelegateCommand, RecentTransactionItemModel>(() => OpenTransactionCommand, x => { _transactionPanelNavigationHelper.OpenTransaction(x, x.CanView, ParentViewModel.Customer?.Id); });
        /// <summary>
        /// The vendor quote id is passed to navigation as it is, including null.
        /// </summary>
        public DelegateCommand OpenVendorQuoteCommand => GetCommand<DelegateCommand, long?>(() => OpenVendorQuoteCommand, OpenVendorQuote);
        /// <summary>
        /// Rejects the quote request tied to the parent sale order and then reloads that order. See
        /// CancelQuoting.
        /// </summary>
        public SimpleAsyncDelegateCommand CancelQuotingCommand => GetAsyncCommand<SimpleAsyncDelegateCommand>(() => CancelQuotingCommand, CancelQuoting);


        public TransactionPanelViewModel ParentViewModel
        {
            get => _parentViewModel?.Target;
            // Each assignment wraps the value in a new weak reference, null included.
            // DestroyInternal relies on this to drop the panel.
            set => _parentViewModel = new WeakReferenceEx<TransactionPanelViewModel>(value);
        }

        public bool ExpandByDefault => _expandByDefault;

        /// <summary>
        /// Contract-lock difference, balance and status depend on Total, but this setter raises
        /// only "Total".
        /// </summary>
        public decimal Total
        {
            get => _total;
            set
            {
                _total = value;
                RaisePropertyChanged("Total");
            }
        }

        public bool IsContractLocked
        {
            get => _isContractLocked;
            set
            {
                _isContractLocked = value;
                RaisePropertyChanged("IsContractLocked");
            }
        }

        public bool CanViewContractLockDetails
        {
            get => _canViewContractLockDetails;
            set
            {
                _canViewContractLockDetails = value;
                RaisePropertyChanged("CanViewContractLockDetails");
            }
        }

        /// <summary>
        /// Shown when an order is locked and the user may not see details. This flag and
        /// ShowContractLockDetails never hold together, and both are false when the order is not
        /// locked.
        /// </summary>
        public bool ShowContractLockGenericOnly => IsContractLocked && !CanViewContractLockDetails;

        public bool ShowContractLockDetails => IsContractLocked && CanViewContractLockDetails;

        /// <summary>
        /// Source orders are listed only alongside details, and only when the text is not blank or
        /// whitespace.
        /// </summary>
        public bool ShowContractLockSourceOrders => ShowContractLockDetails && !string.IsNullOrWhiteSpace(ContractLockSourceOrders);

        /// <summary>
        /// Becomes true only when details are visible and the helper reports a nonzero difference
        /// between Total and ContractLockedTotal.
        /// </summary>
        public bool IsContractLockOutOfBalance => ShowContractLockDetails && ContractLockDifference != 0;

        public decimal ContractLockedTotal
        {
            get => _contractLockedTotal;
            set
            {
                _contractLockedTotal = value;
                RaisePropertyChanged("ContractLockedTotal");
            }
        }

        /// <summary>
        /// Reports 0 whenever details are hidden, so an unlocked order or a user without detail
        /// rights never sees a computed gap. Otherwise the helper derives the value from Total and
        /// ContractLockedTotal.
        /// </summary>
        public decimal ContractLockDifference
        {
            get
            {
                if (!ShowContractLockDetails)
                {
                    return 0;
                }

                return _contractLockBalanceHelper.CalculateDifference(Total, ContractLockedTotal);
            }
        }

        /// <summary>
        /// Uses the needs-adjustment label only when the order is out of balance. Unlocked orders
        /// and hidden details fall through to the balanced label, because
        /// IsContractLockOutOfBalance is false in those cases.
        /// </summary>
        public string ContractLockStatusText => IsContractLockOutOfBalance
            ? Dictionary.l_contractLockStatusNeedsAdjustment
            : Dictionary.l_contractLockStatusBalanced;

        /// <summary>
        /// Notifies bindings of every computed contract-lock member. None of these has a backing
        /// field, and the setters of Total, IsContractLocked, CanViewContractLockDetails and
        /// ContractLockedTotal raise only their own names.
        /// </summary>
        private void RaiseContractLockDerivedChanged()
        {
            RaisePropertyChanged(() => ContractLockDifference);
            RaisePropertyChanged(() => ContractLockDifferenceText);
            RaisePropertyChanged(() => IsContractLockOutOfBalance);
            RaisePropertyChanged(() => ContractLockStatusText);
            RaisePropertyChanged(() => ShowContractLockDetails);
            RaisePropertyChanged(() => ShowContractLockGenericOnly);
            RaisePropertyChanged(() => ShowContractLockSourceOrders);
            RaisePropertyChanged(() => ContractLockChanges);
            RaisePropertyChanged(() => HasContractLockChanges);
        }

        /// <summary>
        /// When details are hidden, the text is the helper's formatting of 0, because
        /// ContractLockDifference returns 0 in that case.
        /// </summary>
        public string ContractLockDifferenceText => _contractLockBalanceHelper.FormatDifference(ContractLockDifference);

        /// <summary>
        /// Returns a new empty list when details are hidden, when no provider is set, or when the
        /// provider returns null. Each read calls the provider again, and this includes every read
        /// of HasContractLockChanges.
        /// </summary>
        public IList<ContractLockLineChange> ContractLockChanges => ShowContractLockDetails ? ContractLockChangesProvider?.Invoke() ?? new List<ContractLockLineChange>() : new List<ContractLockLineChange>();

        /// <summary>
        /// Supplied by outside code so that the per-line lock changes can be computed when they are
        /// read.
        /// </summary>
        public Func<IList<ContractLockLineChange>> ContractLockChangesProvider { get; set; }

        public bool HasContractLockChanges => ContractLockChanges.Count > 0;

        public AsyncDelegateCommand<ContractLockLineChange> GoToContractLockLineCommand => GetAsyncCommand<AsyncDelegateCommand<ContractLockLineChange>, ContractLockLineChange>(() => GoToContractLockLineCommand, GoToContractLockLine);

        /// <summary>
        /// Passes the change to GoToContractLockLineAction, or does nothing if no action is set,
        /// and always completes with true.
        /// </summary>
        private Task<bool> GoToContractLockLine(ContractLockLineChange change)
        {
            GoToContractLockLineAction?.Invoke(change);
            return Task.FromResult(true);
        }

        public Action<ContractLockLineChange> GoToContractLockLineAction { get; set; }

        public Action RemoveContractLockAction { get; set; }

        public Action OpenContractLockPermissionsAction { get; set; }

        /// <summary>
        /// The order's total as calculated from its lines, before rounding for display.
        /// </summary>
        public decimal CalculatedTotal { get; set; }

        public string ContractLockedByUserName
        {
            get => _contractLockedByUserName;
            set
            {
                _contractLockedByUserName = value;
                RaisePropertyChanged("ContractLockedByUserName");
            }
        }

        public bool IsContractLockFrozen
        {
            get => _isContractLockFrozen;
            set
            {
                _isContractLockFrozen = value;
                RaisePropertyChanged("IsContractLockFrozen");
            }
        }

        public string ContractLockSourceOrders
        {
            get => _contractLockSourceOrders;
            set
            {
                _contractLockSourceOrders = value;
                RaisePropertyChanged("ContractLockSourceOrders");
                // ShowContractLockSourceOrders depends on this text, so its change is raised here
                // as well.
                RaisePropertyChanged(() => ShowContractLockSourceOrders);
            }
        }

        public DateTime? ContractLockedOn
        {
            get => _contractLockedOn;
            set
            {
                _contractLockedOn = value;
                RaisePropertyChanged("ContractLockedOn");
            }
        }

        public string ContractLockReason
        {
            get => _contractLockReason;
            set
            {
                _contractLockReason = value;
                RaisePropertyChanged("ContractLockReason");
            }
        }

        /// <summary>
        /// A reason that is blank or only whitespace counts as no reason.
        /// </summary>
        public bool HasContractLockReason => !string.IsNullOrWhiteSpace(ContractLockReason);

        public decimal? Due
        {
            get => _due;
            set
            {
                _due = value;
                RaisePropertyChanged("Due");
            }
        }
        
        private bool _freightIsRequired;
        public bool FreightIsRequired
        {
            get => _freightIsRequired;
            set
            {
                _freightIsRequired = value;
                RaisePropertyChanged("FreightIsRequired");
            }
        }

        private decimal? _freightAmount;
        public decimal? FreightAmount
        {
            get => _freightAmount;
            set
            {
                _freightAmount = value;
                RaisePropertyChanged("FreightAmount");
            }
        }

        private bool _hasFreightItem;
        public bool HasFreightItem
        {
            get => _hasFreightItem;
            set
            {
                _hasFreightItem = value;
                RaisePropertyChanged("HasFreightItem");
            }
        }

        private decimal? _expenseAmount;
        public decimal? ExpenseAmount
        {
            get => _expenseAmount;
            set
            {
                _expenseAmount = value;
                RaisePropertyChanged("ExpenseAmount");
            }
        }

        private decimal? _totalQty;
        public decimal? TotalQty => _totalQty;

        private decimal? _totalWeight;
        public decimal? TotalWeight => _totalWeight;

        private decimal? _totalPallets;
        public decimal? TotalPallets => _totalPallets;

        private UnitOfMeasureDto _weightUnitOfMeasure;
        public UnitOfMeasureDto WeightUnitOfMeasure
        {
            get => _weightUnitOfMeasure;
            set
            {
                _weightUnitOfMeasure = value;
                RaisePropertyChanged(() => WeightUnitOfMeasure);
            }
        }

        public string ItemName
        {
            get => _itemName;
            set
            {
                _itemName = value;
                RaisePropertyChanged("ItemName");
            }
        }

        public decimal? PlannedQTY => _plannedQTY;

        public decimal? BuildQTY => _buildQTY;

        public SaleOrderQuotingStatus SaleOrderQuotingStatus
        {
            get => _saleOrderQuotingStatus;
            set
            {
                _saleOrderQuotingStatus = value;
                RaisePropertyChanged("SaleOrderQuotingStatus");
            }
        }

        public TransactionOrderPaymentTermSettingsViewModel OrderPaymentTermSettings
        {
            get => _orderPaymentTermSettings;
            set
            {
                _orderPaymentTermSettings = value;
                RaisePropertyChanged(() => OrderPaymentTermSettings);
            }
        }

        /// <summary>
        /// The audit fields are read straight from Model and are null until a model has been
        /// loaded.
        /// </summary>
        public string CreatedBy => Model?.CreatedBy;

        public long? CreatedById => Model?.CreatedById;

        public DateTime? CreatedDate => Model?.CreatedDate;

        public string LastModifiedBy => Model?.LastModifiedBy;

        public long? LastModifiedById => Model?.LastModifiedById;

        public DateTime? UpdateDate => Model?.UpdateDate;

        public DateTime? AdditionalOrderDate => Model?.AdditionalOrderDate;

        public DateTime? DatePrinted
        {
            get => _datePrinted;
            set
            {
                _datePrinted = value;
                RaisePropertyChanged("DatePrinted");
            }
        }
        
        public ObservableRangeCollection<RecentTransactionItemModel> RelatedDocuments
        {
            get => _relatedDocuments;
            set
            {
                _relatedDocuments = value;
                RaisePropertyChanged(() => RelatedDocuments);
            }
        }

        public ObservableRangeCollection<RecentTransactionGroupModel> RelatedDocumentsGroups => _relatedDocumentsGroups;

        public AcknowledgementInfoViewModel AcknowledgementInfo => _acknowledgementInfoViewModel;

        /// <summary>
        /// Stores the DTO on Model first, even when it is null, so Model must already exist. A null
        /// DTO or null Items clears the child view model. Otherwise the method resolves a new
        /// settings view model, assigns it and its empty Items collection, and then resolves and
        /// adds one item view model for each DTO item. Because the child is published before it is
        /// filled, the view sees the items being added.
        /// </summary>
        public void InitOrderPaymentTermSettings(OrderPaymentTermSettingsDto model)
        {
            Model.OrderPaymentTermSettings = model;
            if (model?.Items == null)
            {
                OrderPaymentTermSettings = null;
                return;
            }

            TransactionOrderPaymentTermSettingsViewModel transactionOrderPaymentTermSettingsViewModel = DependencyLocatorBase.DependencyContainer.Resolve<TransactionOrderPaymentTermSettingsViewModel>();
            // Initialize is started without being awaited, so it may still be running when Model
            // and Items are assigned on the next lines.
            transactionOrderPaymentTermSettingsViewModel.Initialize().Forget();
            transactionOrderPaymentTermSettingsViewModel.Model = model;
            transactionOrderPaymentTermSettingsViewModel.Items = new ObservableRangeCollection<TransactionOrderPaymentTermSettingsViewModelItem>();
            OrderPaymentTermSettings = transactionOrderPaymentTermSettingsViewModel;
            foreach (OrderPaymentTermSettingItemDto modelItem in model.Items)
            {
                TransactionOrderPaymentTermSettingsViewModelItem transactionOrderPaymentTermSettingsViewModelItem = DependencyLocatorBase.DependencyContainer.Resolve<TransactionOrderPaymentTermSettingsViewModelItem>();
                // Each item's Initialize is also started without being awaited, before its Model
                // is set.
                transactionOrderPaymentTermSettingsViewModelItem.Initialize().Forget();
                transactionOrderPaymentTermSettingsViewModelItem.Model = modelItem;
                OrderPaymentTermSettings.Items.Add(transactionOrderPaymentTermSettingsViewModelItem);
            }
        }

        /// <summary>
        /// Only the invoice page loads several orders at once. Every other page type throws
        /// NotImplementedException that points to the single-id overload. The old RelatedDocuments
        /// collection is not cleared here; it is replaced once the load finishes.
        /// </summary>
        public async Task<IList<ActionLogModel>> RefreshData(IList<long> orderIds, PageType pageType)
        {
            if (pageType != PageType.Invoices)
            {
                throw new NotImplementedException("Use RefreshData(long? orderId, PageType pageType)");
            }
            Model = await _invoiceService.LoadInvoiceRecentTransactionsGroupByOwner(orderIds);

            // Documents come first and transactions follow, with a null list skipped. For example,
            // 2 documents and 3 transactions give 5 entries, and the documents are entries 1 and
            // 2.
            var relatedDocuments = new List<RecentTransactionItemModel>();
            if (Model.RelatedDocuments != null)
            {
                relatedDocuments.AddRange(Model.RelatedDocuments);
            }

            if (Model.RelatedTransactions != null)
            {
                relatedDocuments.AddRange(Model.RelatedTransactions);
            }

            // A new collection is assigned instead of refilling the old one, so the setter raises
            // RelatedDocuments for bindings.
            RelatedDocuments = new ObservableRangeCollection<RecentTransactionItemModel>(relatedDocuments);

            // Returns the loaded model's logs so the caller can show them. They are not stored in
            // any property here.
            return Model.Logs;
        }

        /// <summary>
        /// Loads the related-transaction model for one order of the given page type and rebuilds
        /// RelatedDocuments from it.
        /// </summary>
        public async Task<IList<ActionLogModel>> RefreshData(long? orderId, PageType pageType)
        {
            // The existing list is cleared when there is one. The first call after construction
            // has none yet, so nothing is cleared.
            _relatedDocuments?.Clear();
            // When the order id is null, when the page type is Invoices, or when the page type is
            // not listed, Model keeps its previous value and the list below is rebuilt from it. In
            // those cases Model must already have been loaded.
            switch (pageType)
            {
                case PageType.SalesOrders:
                    if (orderId != null) { Model = await _saleOrderService.LoadSaleOrderRecentTransactionsGroupByOwner(orderId.Value); }
                    break;
                case PageType.ShippingOrder:
                    if (orderId != null) { Model = await _shipOrderService.LoadShipOrderRecentTransactionsGroupByOwner(orderId.Value); }
                    break;
                case PageType.Invoices:
                    break;
                case PageType.CustomerCreditInfo:
                    if (orderId != null) { Model = await _customerCreditService.LoadCustomerCreditRecentTransactionsGroupByOwner(orderId.Value); }
                    break;
                case PageType.ItemShippingOrder:
                    if (orderId != null) { Model = await _itemShippingOrderService.LoadShippingOrderRecentTransactionsGroupByOwner(orderId.Value); }
                    break;
                case PageType.WorkOrder:
                    if (orderId != null) { Model = await _workOrderService.LoadWorkOrderRecentTransactionsGroupByOwner(orderId.Value); }
                    break;
                case PageType.AssemblyOrderInfo:
                    if (orderId != null) { Model = await _assemblyOrderService.LoadAssemblyOrderRecentTransactionsGroupByOwner(orderId.Value); }
                    break;
                case PageType.TransferRequestItemInfo:
                    if (orderId != null) { Model = await _transferRequestService.LoadTransferRequestRecentTransactionsGroupByOwner(orderId.Value); }
                    break;
            }

            // Merged the same way as in the multi-order overload, with documents first, then
            // transactions, and null lists skipped.
            var relatedDocuments = new List<RecentTransactionItemModel>();
            if (Model.RelatedDocuments != null)
            {
                relatedDocuments.AddRange(Model.RelatedDocuments);
            }

            if (Model.RelatedTransactions != null)
            {
                relatedDocuments.AddRange(Model.RelatedTransactions);
            }

            RelatedDocuments = new ObservableRangeCollection<RecentTransactionItemModel>(relatedDocuments);

            // Returns the logs of whichever model is current, which may be the earlier one when no
            // load happened.
            return Model.Logs;
        }

        /// <summary>
        /// Drops the parent panel reference before the base teardown runs.
        /// </summary>
        protected override void DestroyInternal()
        {
            ParentViewModel = null;
            base.DestroyInternal();
        }

        /// <summary>
        /// Base initialization finishes before the settings are read. Any failure from the settings
        /// provider propagates; otherwise the result is always true.
        /// </summary>
        protected override async Task<bool> InitializeInternal()
        {
            await base.InitializeInternal();
            CompanySettingsDto settings = await _companySettingsProvider.Get();
            // The WeightUnitOfMeasure setter raises a change, so the bound weight unit updates
            // once the settings arrive.
            WeightUnitOfMeasure = settings.PackageWeightUnitOfMeasure;
            return true;
        }

        private void OpenVendorQuote(long? vendorQuoteId)
        {
            _transactionPanelNavigationHelper.OpenTransaction(BusinessObjectType.VendorQuote, vendorQuoteId);
        }
        
        /// <summary>
        /// The sale order id comes from the panel's own parent. The quote request is rejected with
        /// an empty reason, and when no request exists nothing is rejected, but the order is still
        /// reloaded. Wait(true) runs before the try, so a failure there skips the cleanup.
        /// </summary>
        private async Task CancelQuoting()
        {
            // The busy state is turned off and the view reloaded even if a service call throws.
            ParentViewModel.Wait(true);
            try
            {
                long? quoteId = await _quotingService.GetQuoteRequestIdBySoId(ParentViewModel.ParentViewModel.Id);
                if (quoteId != null)
                {
                    await _quotingService.RejectQuoteRequestById(quoteId.Value, string.Empty);
                }
            }
            finally
            {
                // The busy state is cleared before the reload is awaited, so it does not stay on
                // while the reload runs.
                ParentViewModel.Wait(false);
                await ParentViewModel.ParentViewModel.ReInit();
            }
        }
    }
}
