/*
 * Drives the sale order quick-view panel. InitDataAsync loads the order by id, wraps its lines,
 * expenses and related ship orders in child view models, computes weight, quantity and pallet
 * totals, then loads hold detail, location tags, payment term info and attachments in parallel.
 * Edits pass through the overridden SetProperty, which sets IsChanged only once IsDataInitialized
 * is true. Save runs PreSaveValidate and then SaveInternal, which sends the order with its items
 * and expenses through QuickSave and closes the panel. Report commands go through
 * PrintOrEmailAfterValidation, while tag and attention-needed picks are confirmed in dialogs, with
 * suppress flags keeping assignments made in code from opening them.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Linq.Expressions;
using System.Threading.Tasks;
using System.Windows;
using MireDex.Client.Commands;
using MireDex.Client.Utils;
using Microsoft.VisualStudio.Threading;
using OMS.Attributes;
using OMS.Core.Base.Security;
using OMS.Core.Managers;
using OMS.Core.Providers;
using OMS.Domain.Base.Interfaces;
using OMS.Domain.Models.DocumentTags;
using OMS.Domain.Models.Filter;
using OMS.Domain.Models.MerchantPayments;
using OMS.Domain.Models.Note;
using OMS.Domain.Models.Payment.EventArgs;
using OMS.Domain.Models.SaleOrders;
using OMS.Managers.Dictionaries;
using OMS.Models.Shared.Base;
using OMS.Models.Shared.Base.Filter;
using OMS.Models.Shared.Dictionaries.AttentionNeededReason;
using OMS.Models.Shared.Dictionaries.Carrier;
using OMS.Models.Shared.Dictionaries.Currency;
using OMS.Models.Shared.Dictionaries.DocumentTag;
using OMS.Models.Shared.Dictionaries.Label;
using OMS.Models.Shared.Dictionaries.SaleRep;
using OMS.Models.Shared.Dictionaries.Zones;
using OMS.Models.Shared.Filter;
using OMS.Models.Shared.Filter.Dictionary;
using OMS.Models.Shared.Label;
using OMS.Models.Shared.PaymentTerm;
using OMS.Models.Shared.PresetSettings;
using OMS.Models.Shared.Reports.SaleOrder;
using OMS.Models.Shared.Settings;
using OMS.Navigation;
using OMS.Remote.Services;
using OMS.Remote.Services.Dictionaries;
using OMS.Remote.Services.Orders.SaleOrder;
using OMS.Remote.Services.Orders.ShipOrder;
using OMS.Resources;
using OMS.Shared.Common;
using OMS.Shared.Common.Enums;
using OMS.Shared.Common.Enums.SaleOrder;
using OMS.Shared.Common.Enums.Storage;
using OMS.Shared.Common.Extensions.SaleOrder;
using OMS.Shared.Common.Managers.CartonsCase.Interfaces;
using OMS.Shared.Common.Models;
using OMS.Shared.Common.Models.Address;
using OMS.UserControls.EcommerceShippingSchedule.Dialogs;
using OMS.Utils;
using OMS.Utils.Helpers.Messenger;
using OMS.View.Core.Controls.Dialog;
using OMS.View.Core.Extensions;
using OMS.ViewModels.Base;
using OMS.ViewModels.Core.AttachFiles;
using OMS.ViewModels.Core.Attributes;
using OMS.ViewModels.Core.Base;
using OMS.ViewModels.Core.Base.Interfaces;
using OMS.ViewModels.Core.Helpers;
using OMS.ViewModels.Core.Helpers.Interfaces;
using OMS.ViewModels.Core.Locators;
using OMS.ViewModels.Core.Managers;
using OMS.ViewModels.Core.Navigation;
using OMS.ViewModels.Core.Payments.Interfaces;
using OMS.ViewModels.Core.Validation;
using OMS.ViewModels.Customer.AccountLock;
using OMS.ViewModels.Customer.HoldDetailPanel;
using OMS.ViewModels.DocumentTags;
using OMS.ViewModels.LocationTags;
using OMS.ViewModels.SaleOrder.Managers;
using OMS.ViewModels.SaleOrder.Managers.Core;
using OMS.ViewModels.SaleOrder.PointOfSale;
using OMS.ViewModels.SaleOrder.PointOfSale.Managers;
using OMS.ViewModels.TransactionPanel;

namespace OMS.ViewModels.SaleOrder.QuickView
{
    using Dictionary = OMS.Resources.Dictionary;
    public partial class SaleOrderQuickViewPanelViewModel : QuickViewAttachmentsPanelViewModel<SaleOrderModel>, ICustomerPaymentBasedViewModel, ISyncEntityViewModel
    {
        private bool _isRefreshedPastDue;
        /// <summary>
        /// The setter raises PropertyChanged on every assignment, even when the value is the same.
        /// </summary>
        public bool IsRefreshedPastDue { get => _isRefreshedPastDue; set { _isRefreshedPastDue = value; RaisePropertyChanged(() => IsRefreshedPastDue); } }

        private string? _refreshedPastDueTooltip;
        public string? RefreshedPastDueTooltip { get => _refreshedPastDueTooltip; set { _refreshedPastDueTooltip = value; RaisePropertyChanged(() => RefreshedPastDueTooltip); } }

        /// <summary>
        /// Created once with the panel and get-only, so bindings always point at the same banner
        /// instance for the panel's lifetime.
        /// </summary>
        public AccountLockBannerViewModel AccountLockBanner { get; } = new AccountLockBannerViewModel();

        public AccountLockBannerViewModel OrderLockBanner { get; } = new AccountLockBannerViewModel();

        /// <summary>
        /// Filled by ShowPastDueDetails, which switches it to loading and then hands it the hold
        /// detail loaded for the order.
        /// </summary>
        public HoldDetailCardViewModel PastDueDetailsCard { get; } = new HoldDetailCardViewModel();

        public DelegateCommand OpenSaleOrderEditorForOverrideCommand => GetCommand(() => OpenSaleOrderEditorForOverrideCommand, OpenSaleOrderEditorForOverride);

        public SimpleAsyncDelegateCommand ShowPastDueDetailsCommand => GetAsyncCommand(() => ShowPastDueDetailsCommand, ShowPastDueDetails);

        /// <summary>
        /// Runs the same LoadHoldDetail call that InitDataAsync starts alongside the other loads,
        /// so the banner can be refreshed without reloading the whole order.
        /// </summary>
        public Task RefreshAccountLockBanner() => LoadHoldDetail();

        /// <summary>
        /// Attachments are keyed by the sale order type and the loaded order's id; the id is null
        /// until InitDataAsync sets Model.
        /// </summary>
        protected override StorageSourceType AttachmentsSourceType => StorageSourceType.SaleOrder;
        protected override long? AttachmentsSourceId => Model?.Id;

        private readonly AddressManager _addressManager;
        private readonly LocationTagsController _locationTagsController;
        /// <summary>
        /// Created with the panel and filled by InitLocationTags through the location tags
        /// controller once an order is loaded.
        /// </summary>
        public LocationTagsPanelViewModel LocationTags { get; } = new();
        private readonly SaleOrderService _saleOrderService;
        private readonly ShipOrderService _shipOrderService;
        private readonly SalesRepresentativeService _salesRepresentativeService;
        private readonly PaymentTermService _paymentTermService;
        private readonly ITransactionNavigationHelper _transactionNavigationHelper;
        private readonly NavigationExplorer _navigationExplorer;
        private readonly ZoneService _zoneService;
        private readonly AddTruckTypeProvider _truckTypeProvider;
        private readonly TruckTypeService _truckTypeService;
        private readonly CompanySettingsProvider _companySettingsProvider;
        private readonly CommandExecutionManager _commandExecutionManager;
        private readonly CarrierService _carrierService;
        private readonly PointOfSalePrintManager _pointOfSalePrintManager;
        private readonly SyncEntityManager _syncEntityManager;
        private readonly ISendNotificationManager _sendNotificationManager;
        private readonly ICartonCaseManager _cartonCaseManager;
        private readonly SaleOrderCalculateManager _saleOrderCalculateManager;
        private readonly SaleOrderPrintManager _saleOrderPrintManager;
   
        /// <summary>
        /// The point-of-sale parent is held through WeakReferenceEx, so the panel's reference alone
        /// does not keep it alive; OpenItem treats its Target as possibly null.
        /// </summary>
        private WeakReferenceEx<PointOfSaleGeneralViewModel>? _posParentViewModel;
        private readonly MessageDialog _messageDialog;
        private readonly ColumnSelectorService _columnSelectorService;
        private readonly SecurityManager _securityManager;
        private readonly IFormBuilderSettingsManager _formBuilderSettingsManager;
        private readonly ICalculateSubtotalAmountHelper _calculateSubtotalAmountHelper;
        private readonly SaleOrderItemService _saleOrderItemService;
        /// <summary>
        /// Built in the constructor with SerialNumbersSource as its loader; InitSerialNumbers asks
        /// it for each row's serial numbers.
        /// </summary>
        private readonly Shared.Common.Primitives.Scalar.SerialNumbers.AsyncSerialNumbers _serialNumbers;
        private readonly DynamicDictionaryService _dynamicDictionaryService;
        private readonly SaleOrderEditAbilityManager _saleOrderEditAbilityManager;
        private readonly LabelService _labelService;
        private readonly DocumentTagService _documentTagService;
        private readonly AttentionNeededReasonService _attentionNeededReasonService;
        private readonly DocumentTagAttentionController _tagAttentionController;
        private TransactionOrderPaymentTermSettingsViewModel? _orderPaymentTermSettings;

        private ObservableRangeCollection<SalesRepresentativeDto>?_salesRepresentatives;
        private ObservableRangeCollection<PaymentTermDto>? _paymentTerms;
        private ObservableRangeCollection<NameDto>? _zones;
        private ObservableRangeCollection<SaleOrderQuickItemViewPanelViewModel>? _orderItems;
        private ObservableRangeCollection<SaleOrderQuickViewExpenseItemViewModel>? _expenses;
        private ObservableRangeCollection<NameDto>? _truckTypes;
        private bool _tmeSelectorIsOpen;
        private ObservableCollection<PresetTimeSettingDto>? _presetTimes;
        private ObservableCollection<PresetDaySettingDto>? _presetDays;
        /// <summary>
        /// Set by ValidateCustomerPOUnique after the server check and read by the ServerUniqueRule
        /// on CustomerPO.
        /// </summary>
        private bool _isCustomerPoNumberUnique;
        /// <summary>
        /// When true, CustomerPoRequiredByCustomerValidationEnabled is false and the
        /// customer-required PO rule is switched off.
        /// </summary>
        private bool _isCustomerPoRequirementValidationSuppressed;
        private bool _hasShipOrderDate;
        private bool _itemsRadioButtonIsChecked;
        private bool _expensesRadioButtonIsChecked;
        private long _itemsCount;
        private long _expensesCount;
        /// <summary>
        /// Taken from the customer's DisplayName in InitDataAsync; the field is written directly,
        /// so no change notification is raised for CustomerName at that point.
        /// </summary>
        private string _customerName;
        private bool _canAddPayment;
        
        /// <summary>
        /// Payment amounts shown by the panel; ChangeGiven is later written to the model as the
        /// refund for reports, with null read as 0.
        /// </summary>
        private decimal _paymentAmount;
        private decimal? _writeOffAmount;
        private decimal _amountDue;
        private decimal? _overPayment;
        private decimal? _changeGiven;
        private decimal? _putOnBalance;
        private bool _hasCases;
        private bool _hasPallets;
        private bool _showUnitPerCaseColumn;
        private bool _showNumOfCasesColumn;
        private bool _showCasePerPalletColumn;
        private bool _showNumOfPalletsColumn;
        private string? _weightUnitOfMeasureAbbreviation;
        private DateTime? _shipOrderDate;
        /// <summary>
        /// The three totals are computed once in InitDataAsync from the wrapped order rows and are
        /// not recomputed on later edits.
        /// </summary>
        private decimal _totalWeight;
        private decimal? _totalPallets;
        private decimal _totalQty;
        private ObservableCollection<LabelDto>? _labels;
        private ObservableCollection<SaleOrderQuickViewShipOrderViewModel>? _shipOrders;
        private bool _hideCustomerNameOnShipToAddress;
        private bool _showDiscountColumn;
        private ObservableRangeCollection<DocumentTagDto>? _tagSuggestions;
        private DocumentTagDto? _selectedTag;
        private bool _suppressTagAssign;
        private ObservableRangeCollection<AttentionNeededReasonListItemDto>? _attentionNeededReasonSuggestions;
        private AttentionNeededReasonListItemDto? _selectedAttentionNeededReason;
        private bool _suppressAttentionNeededReasonAssign;
        private EntitySyncStatus _syncStatus;
        private DateTime? _lastSyncDate;
        private bool _hasLtl;
        private ObservableRangeCollection<CarrierDto>? _carriers;
        /// <summary>
        /// Computed in InitDataAsync: true only for an Open order whose ship orders or route are
        /// printed while the settings forbid editing them.
        /// </summary>
        private bool _canNotEditOpenPrintedOrder;

        /// <summary>
        /// Set to true by SetProperty once data is initialized, and set back to false at the end of
        /// each InitDataAsync; CheckIsPrinted reads it before printing.
        /// </summary>
        public bool IsChanged { get; set; }

        /// <summary>
        /// False while InitDataAsync runs, so property writes made during loading do not mark the
        /// panel as changed.
        /// </summary>
        public bool IsDataInitialized { get; set; }

        public bool ShowArea { get; set; }

        public string? AreaDictionaryName { get; set; }

        public ObservableCollection<SaleOrderQuickViewShipOrderViewModel>? ShipOrders { get => _shipOrders; set { _shipOrders = value; RaisePropertyChanged(() => ShipOrders); } }

        public ObservableRangeCollection<SaleOrderQuickItemViewPanelViewModel>? OrderItems { get => _orderItems; set { _orderItems = value; RaisePropertyChanged(() => OrderItems); } }

        /// <summary>
        /// InitDataAsync writes the backing field directly, so no PropertyChanged for Expenses is
        /// raised at that point.
        /// </summary>
        public ObservableRangeCollection<SaleOrderQuickViewExpenseItemViewModel>? Expenses => _expenses;

        public TransactionOrderPaymentTermSettingsViewModel? OrderPaymentTermSettings { get => _orderPaymentTermSettings; set { _orderPaymentTermSettings = value; RaisePropertyChanged(() => OrderPaymentTermSettings); } }

        public bool UseExpenses { get; set; }

        public bool ItemsRadioButtonIsChecked => _itemsRadioButtonIsChecked;

        public bool ExpensesRadioButtonIsChecked => _expensesRadioButtonIsChecked;

        public long ItemsCount { get => _itemsCount; set { _itemsCount = value; RaisePropertyChanged(() => ItemsCount); } }

        public long ExpensesCount { get => _expensesCount; set { _expensesCount = value; RaisePropertyChanged(() => ExpensesCount); } }

        /// <summary>
        /// Each set wraps the new value in a fresh weak reference; the getter returns null once the
        /// target is gone or was never set.
        /// </summary>
        public PointOfSaleGeneralViewModel? PosParentViewModel { get => _posParentViewModel?.Target; set => _posParentViewModel = new(value); }

        public string? TitleNumber => Model?.Number;

        public long? TagId => Model?.TagId;

        public string? TagName => Model?.TagName;

        public string? TagColor => Model?.TagColor;

        public string? TagHighlightColor => Model?.TagHighlightColor;

        public long? AttentionNeededReasonId => Model?.AttentionNeededReasonId;

        public string? AttentionNeededReasonName => Model?.AttentionNeededReasonName;

        public string? AttentionNeededReasonDescription => Model?.AttentionNeededReasonDescription;

        /// <summary>
        /// Only the whole-order reason counts here; line-level attention is counted separately by
        /// LineAttentionCount.
        /// </summary>
        public bool HasAttentionNeededReason => AttentionNeededReasonId != null;

        /// <summary>
        /// Example: a whole-order reason plus two lines with HasAttention gives 1 + 2 = 3, so
        /// HasAnyAttention is true.
        /// </summary>
        public int AttentionEntriesCount => (HasAttentionNeededReason ? 1 : 0) + LineAttentionCount;

        /// <summary>
        /// Counted afresh on each read by walking OrderItems; 0 when no rows are loaded.
        /// </summary>
        public int LineAttentionCount => OrderItems?.Count(x => x.HasAttention) ?? 0;

        public bool HasLineAttention => LineAttentionCount > 0;

        public bool HasAnyAttention => AttentionEntriesCount > 0;

        public ObservableRangeCollection<DocumentTagDto>? TagSuggestions { get => _tagSuggestions; set { _tagSuggestions = value; RaisePropertyChanged(() => TagSuggestions); } }

        public DocumentTagDto? SelectedTag
        {
            get => _selectedTag;
            set
            {
                // The old tag is kept so the cancel callback can restore it if the user backs out
                // of the dialog.
                var oldTag = _selectedTag;
                _selectedTag = value;
                RaisePropertyChanged(() => SelectedTag);

                // As the editor does: a pick made by the user is confirmed through the tag dialog, which stores it; Cancel
                // puts the previous tag back.
                if (_suppressTagAssign || Model?.Id == null || value?.Id == oldTag?.Id)
                {
                    // No dialog opens when the change comes from code under the suppress flag,
                    // when the order has no id yet, or when the new tag has the same id as the old
                    // one (null to null included).
                    return;
                }

                // The dialog runs without being awaited, so the setter returns at once. The cancel
                // callback reassigns the old tag with the suppress flag set, so this setter
                // returns early and does not reopen the dialog. The confirm callback copies the
                // stored id, name and colour into the model and raises the matching properties.
                _tagAttentionController.ConfirmTagSelectionViaDialog(BusinessObjectType.SaleOrder, Model.Id.Value, Model.Number, value,
                    () =>
                    {
                        _suppressTagAssign = true;
                        try { SelectedTag = oldTag; } finally { _suppressTagAssign = false; }
                        return Task.CompletedTask;
                    },
                    (tagId, tagName, tagColor) =>
                    {
                        Model.TagId = tagId;
                        Model.TagName = tagName;
                        Model.TagColor = tagColor;
                        RaisePropertyChanged(() => TagId);
                        RaisePropertyChanged(() => TagName);
                        RaisePropertyChanged(() => TagColor);
                    },
                    NotifyAttentionNeededReasonChanged, Wait).Forget();
            }
        }

        public ObservableRangeCollection<AttentionNeededReasonListItemDto>? AttentionNeededReasonSuggestions { get => _attentionNeededReasonSuggestions; set { _attentionNeededReasonSuggestions = value; RaisePropertyChanged(() => AttentionNeededReasonSuggestions); } }

        public AttentionNeededReasonListItemDto? SelectedAttentionNeededReason
        {
            get => _selectedAttentionNeededReason;
            set
            {
                // Kept so the cancel callback can put the previous reason back.
                var old = _selectedAttentionNeededReason;
                _selectedAttentionNeededReason = value;
                RaisePropertyChanged(() => SelectedAttentionNeededReason);

                // As the editor does: the pick is confirmed through the attention needed dialog, which stores it.
                if (_suppressAttentionNeededReasonAssign || Model?.Id == null || value?.Id == old?.Id)
                {
                    // Skipped for assignments made in code under the suppress flag, for orders
                    // without an id and for picks with the same id as before.
                    return;
                }

                // Runs without being awaited; the cancel path restores the old reason with the
                // suppress flag set, and a confirmed pick is handed to
                // OnAttentionNeededReasonSelected.
                _tagAttentionController.ConfirmAttentionNeededSelectionViaDialog(BusinessObjectType.SaleOrder, Model.Id.Value, value,
                    () =>
                    {
                        _suppressAttentionNeededReasonAssign = true;
                        try { SelectedAttentionNeededReason = old; } finally { _suppressAttentionNeededReasonAssign = false; }
                        return Task.CompletedTask;
                    },
                    OnAttentionNeededReasonSelected, NotifyAttentionNeededReasonChanged, Wait).Forget();
            }
        }

        public string CustomerName => _customerName;

        public string? Store => Model?.Warehouse?.Name;

        /// <summary>
        /// Falls back to a regular sale order when no model is loaded, so IsPos is false for an
        /// empty panel.
        /// </summary>
        public SaleOrderType SaleOrderType => Model?.SaleOrderType ?? SaleOrderType.SaleOrder;

        public bool IsPos => SaleOrderType == SaleOrderType.PointOfSale;

        /// <summary>
        /// The setter goes through SetProperty, which writes Model.SalesOrderDate and, after
        /// loading, marks the panel as changed; it needs a loaded Model.
        /// </summary>
        [RequiredRule("“SO Date” field is required", Order = 0)]
        public DateTime? SaleOrderDate { get => Model?.SalesOrderDate; set => SetProperty(() => SaleOrderDate, () => Model.SalesOrderDate, Model, value); }
        
        /// <summary>
        /// Null when no order is loaded, which makes IsShipped false.
        /// </summary>
        public SaleOrderStatus? SalesOrderStatus => Model?.Status ?? default;

        /// <summary>
        /// Closed, Archived and BalanceOut orders count as shipped along with the statuses the
        /// IsShipped extension accepts; CanEdit and the date-save commands both depend on this.
        /// </summary>
        public bool IsShipped => SalesOrderStatus.IsShipped() || SalesOrderStatus == SaleOrderStatus.Closed || SalesOrderStatus == SaleOrderStatus.Archived || SalesOrderStatus == SaleOrderStatus.BalanceOut;

        public string? ShippingDateTimeInfo => Model?.ShippingDateTimeInfo;

        public string? ShippingInstructions => Model?.ShippingInstructions;

        public decimal TotalWeight => _totalWeight;

        public decimal? TotalPallets => _totalPallets;

        public decimal TotalQty => _totalQty;

        public bool IsAvailableInStock => Model?.IsAvailableInStock ?? false;

        public bool HoldOrder => Model?.HoldOrder ?? false;

        public long? PaymentId { get; set; }

        public bool CanAddPayment { get => _canAddPayment; set => SetProperty(() => CanAddPayment, ref _canAddPayment, value); }

        public bool CanWriteOffPayment { get; set; }

        public bool ShowPaymentsPanel { get; set; }

        public IPaymentPanelViewModel PaymentPanel { get; set; }

        /// <summary>
        /// SubTotal, TaxAmount and Total read 0 with no model loaded; their setters write to the
        /// model through SetProperty.
        /// </summary>
        public decimal SubTotal { get => Model?.SubTotal ?? 0; set => SetProperty(() => SubTotal, () => Model.SubTotal, Model, value); }

        public decimal? DiscountAmount => Model?.DiscountAmount;

        public decimal TaxAmount { get => Model?.TaxAmount ?? 0; set => SetProperty(() => TaxAmount, () => Model.TaxAmount, Model, value); }

        public decimal Total { get => Model?.Total ?? 0; set => SetProperty(() => Total, () => Model.Total, Model, value); }

        public bool SimulatePaymentEdit { get; set; }

        /// <summary>
        /// The setter writes Model.Id directly, bypassing SetProperty, so it never marks the panel
        /// as changed and needs a loaded Model.
        /// </summary>
        public long? Id { get => Model?.Id; set => Model.Id = value; }

        public BusinessObjectType BusinessObjectType => BusinessObjectType.SaleOrder;

        public EntitySyncStatus SyncStatus { get => _syncStatus; set => SetProperty(() => SyncStatus, ref _syncStatus, value); }

        public DateTime? LastSyncDate { get => _lastSyncDate; set => SetProperty(() => LastSyncDate, ref _lastSyncDate, value); }

        public bool HasLabel => Model?.HasLabel ?? false;

        public CurrencyDto? Currency => Model?.Currency;

        public OrderDateSettingsModel? OrderDateSettings => Model?.OrderDateSettings;

        public decimal PaymentAmount { get => _paymentAmount; set { _paymentAmount = value; RaisePropertyChanged(() => PaymentAmount); } }

        public decimal? WriteOffAmount => _writeOffAmount;

        public decimal AmountDue { get => _amountDue; set { _amountDue = value; RaisePropertyChanged(() => AmountDue); } }

        public decimal? OverPayment { get => _overPayment; set { _overPayment = value; RaisePropertyChanged(() => OverPayment); } }

        public decimal? ChangeGiven => _changeGiven;

        public decimal? PutOnBalance => _putOnBalance;

        /// <summary>
        /// Outstanding deposit, capped by the amount due, with null amounts treated as 0. Example:
        /// deposit 500, paid 200 and amount due 250 gives 300, capped to 250. A deposit that is
        /// already fully paid gives 0.
        /// </summary>
        public decimal DepositDue
        {
            get
            {
                var due = (DepositAmount ?? 0) - (DepositPaidAmount ?? 0);
                if (due <= 0)
                {
                    return 0;
                }

                return due > AmountDue ? AmountDue : due;
            }
        }

        public decimal? DepositAmount => Model?.DepositAmount;
        public decimal? DepositPaidAmount => Model?.DepositPaidAmount;
        public decimal? DepositPercent => Model?.DepositPercent;
        public DateTime? LastDepositDate => Model?.LastDepositDate;

        public bool HasCases => _hasCases;

        public bool ShowUnitPerCaseColumn => _showUnitPerCaseColumn;

        public bool ShowNumOfCasesColumn => _showNumOfCasesColumn;

        public bool ShowCasePerPalletColumn => _showCasePerPalletColumn;

        public bool ShowNumOfPalletsColumn => _showNumOfPalletsColumn;

        public bool DontChangeShippingZoneAfterShippingAddressChangingOnSoSho { get; set; }

        public bool AllowEditSoIfDocumentsPrintOnTheShippingSchedule { get; set; }

        public bool AllowEditSoIfDocumentsPrintOnRoutes { get; set; }

        public bool HasLtl => _hasLtl;

        public ObservableCollection<OrderNoteModel>? Notes => Model?.Notes;

        public bool HasPallets => _hasPallets;

        public OrderAddressDto? BillingAddress => Model?.OrderBillingAddress;

        /// <summary>
        /// ValidateNullValue lets the rule run on a null address, where ValidateShippingAddress
        /// returns false and the required message shows.
        /// </summary>
        [ActionRule(Order = 0, Action = nameof(ValidateShippingAddress), ErrorMessage = "“Shipping To” field is required", ValidateNullValue = true)]
        public OrderAddressDto? ShippingAddress => Model?.OrderShippingAddress;

        public ObservableRangeCollection<SalesRepresentativeDto>? SalesRepresentatives { get => _salesRepresentatives; set { _salesRepresentatives = value; RaisePropertyChanged(() => SalesRepresentatives); } }

        /// <summary>
        /// The rule applies only when SalesRepMandatory, filled from the company settings, is true.
        /// </summary>
        [RequiredRule("“Sales Rep” field is required", IsEnableValidationProperty = nameof(SalesRepMandatory))]
        public SalesRepresentativeDto? SalesRepresentative { get => Model?.SalesRepresentative; set => SetProperty(() => SalesRepresentative, () => Model.SalesRepresentative, Model, value); }
        /// <summary>
        /// When set, SearchRepByName puts it back at the top of the search results whenever a page
        /// lacks it.
        /// </summary>
        public SalesRepresentativeDto? SalesRepresentativeDefaultModel;

        public ObservableRangeCollection<PaymentTermDto>? PaymentTerms { get => _paymentTerms; set { _paymentTerms = value; RaisePropertyChanged(() => PaymentTerms); } }
        [RequiredRule("“Payment Terms” field is required", IsEnableValidationProperty = nameof(RequiredPaymentTerm))]
        public PaymentTermDto? PaymentTerm { get => Model?.PaymentTerm; set => SetProperty(() => PaymentTerm, () => Model.PaymentTerm, Model, value); }

        public ObservableRangeCollection<NameDto>? Zones { get => _zones; set { _zones = value; RaisePropertyChanged(() => Zones); } }

        [ActionRule(Action = nameof(ValidateShippingZone), ErrorMessage = "“Shipping Zone” field is required", ValidateNullValue = true)]
        public NameDto? ShippingZone { get => Model?.ShippingZone; set => SetProperty(() => ShippingZone, () => Model.ShippingZone, Model, value); }

        /// <summary>
        /// Required unless the order says no truck type is needed; with no model RequireTruckType
        /// is false, so the rule is off.
        /// </summary>
        [RequiredRule("“Truck Type” field is required", IsDisableValidationProperty = nameof(NotRequireTruckType))]
        public NameDto? TruckType { get => Model?.TruckType; set => SetProperty(() => TruckType, () => Model.TruckType, Model, value); }

        public ObservableRangeCollection<NameDto>? TruckTypes { get => _truckTypes; set { _truckTypes = value; RaisePropertyChanged(() => TruckTypes); } }

        public bool TimeSelectorIsOpen => _tmeSelectorIsOpen;

        public ObservableCollection<PresetTimeSettingDto>? PresetTimes => _presetTimes;

        public ObservableCollection<PresetDaySettingDto>? PresetDays => _presetDays;

        /// <summary>
        /// With no model NotRequireShippingDate is false, so the required rule stays on; the action
        /// rule compares the date part with the order date in ValidateShippingOrderDate.
        /// </summary>
        [RequiredRule("“Shipment Date” field is required", IsDisableValidationProperty = nameof(NotRequireShippingDate))]
        [ActionRule(Action = nameof(ValidateShippingOrderDate), ErrorMessage = "Shipping Date must be equal or greater than Sales Order Date")]
        public OrderDateModel? ShipmentDate { get => Model?.ShipmentDate; set => SetProperty(() => ShipmentDate, () => Model.ShipmentDate, Model, value); }

        /// <summary>
        /// The invoice date is mandatory only for point-of-sale orders.
        /// </summary>
        [RequiredRule("“Invoice Date” field is required", IsEnableValidationProperty = nameof(IsPos))]
        public DateTime? POSInvoiceDate { get => Model?.POSInvoiceDate; set => SetProperty(() => POSInvoiceDate, () => Model.POSInvoiceDate, Model, value); }

        /// <summary>
        /// Snapshot taken in InitDataAsync; SaveInternal compares it with the current date to
        /// decide whether to ask before changing ship orders.
        /// </summary>
        public OrderDateModel? OriginalShipmentDate { get; set; }

        public NameDto? ShippingMethod => Model?.ShippingMethod;

        public bool RequireTruckType => Model?.RequireTruckType ?? false;

        public ObservableRangeCollection<CarrierDto>? Carriers { get => _carriers; set { _carriers = value; RaisePropertyChanged(() => Carriers); } }

        public bool CarrierIsRequired { get; set; }

        public string CarrierName { get; set; }

        /// <summary>
        /// The required rule has no message of its own; PreSaveValidate replaces its generic text
        /// with one built from CarrierName. ValidateCarrier adds the quote-carrier check.
        /// </summary>
        [RequiredRule(Order = 0, IsEnableValidationProperty = nameof(CarrierIsRequired))]
        [ActionRule(Action = nameof(ValidateCarrier), ErrorMessageCode = nameof(Resources.Dictionary.v_canNotChangeCarrierWithClosedQuoteRequests))]
        public CarrierDto? SelectedCarrier { get => Model?.Carrier; set => SetProperty(() => SelectedCarrier, () => Model.Carrier, Model, value); }

        public bool CustomerPoRequired { get; set; }

        /// <summary>
        /// The quick view edits a loaded order that is neither deleted nor shipped; shipped orders
        /// only take the date-save commands.
        /// </summary>
        public bool CanEdit => Model is not null && !IsDeleted && !IsShipped;

        /// <summary>
        /// True only for an editable order whose customer requires a PO and which is not exempt
        /// from that requirement.
        /// </summary>
        public bool CustomerPoRequiredByCustomer => CanEdit && Model is not null
            && !Model.IsExemptFromCustomerPoRequirement() && Model.CustomerPoRequired;

        public bool CustomerPoRequiredByCustomerValidationEnabled
            => !_isCustomerPoRequirementValidationSuppressed && CustomerPoRequiredByCustomer;

        public bool IsCustomerPoNumberUnique { get => _isCustomerPoNumberUnique; set { _isCustomerPoNumberUnique = value; RaisePropertyChanged(() => IsCustomerPoNumberUnique); } }

        /// <summary>
        /// Four rules guard the PO: the customer-required check, switched by
        /// CustomerPoRequiredByCustomerValidationEnabled; the company required rule, switched by
        /// CustomerPoRequired; the server uniqueness rule that reads IsCustomerPoNumberUnique; and
        /// a 25-character limit.
        /// </summary>
        [ActionRule(Order = -1, Action = nameof(IsCustomerPoEntered), ValidateNullValue = true,
            ErrorMessage = "Customer PO is required for this customer. Please enter a PO number before saving.",
            IsEnableValidationProperty = nameof(CustomerPoRequiredByCustomerValidationEnabled))]
        [RequiredRule(Order = 0, ErrorMessage = "“Customer PO” field is required", IsEnableValidationProperty = nameof(CustomerPoRequired))]
        [ServerUniqueRule(Order = 1, IsUniqueProperty = nameof(IsCustomerPoNumberUnique), ErrorMessage = "Customer P.O.# is not unique.")]
        [StringLengthRule(25, Order = 2)]
        public string? CustomerPO
        {
            get => Model?.CustomerPO;
            set
            {
                // The value is stored first, then the uniqueness check runs without being awaited
                // and revalidates CustomerPO when the server answers, so the error can appear a
                // moment after typing.
                SetProperty(() => CustomerPO, () => Model.CustomerPO, Model, value);
                ValidateCustomerPOUnique().Forget();
            }
        }

        public string? WeightUnitOfMeasureAbbreviation => _weightUnitOfMeasureAbbreviation;

        /// <summary>
        /// Kept in a field rather than on the model; SaveInternal copies it to Model.DateOfShipping
        /// for point-of-sale orders, and SaveDateOfShipping sends it on its own.
        /// </summary>
        [RequiredRule("“Ship Date” field is required", IsEnableValidationProperty = nameof(HasShipOrderDate))]
        public DateTime? ShipOrderDate { get => _shipOrderDate; set => SetProperty(() => ShipOrderDate, ref _shipOrderDate, value); }

        public bool HasShipOrderDate => _hasShipOrderDate;

        public bool UseLabels { get; set; }

        public bool UseBrands { get; set; }

        public bool ShowEstTimeOfArrival { get; set; }

        public bool CanNotEditOpenPrintedOrder => _canNotEditOpenPrintedOrder;

        public ObservableCollection<LabelDto>? Labels { get => _labels; set { _labels = value; RaisePropertyChanged(() => Labels); } }

        public List<LabelDto>? SelectedLabels => Model?.Labels;

        public bool SalesRepMandatory { get; set; }

        public bool RequiredPaymentTerm { get; set; }

        /// <summary>
        /// True only when the loaded order explicitly says a shipping date is not needed; null or
        /// no model keeps the date required.
        /// </summary>
        public bool NotRequireShippingDate => Model?.RequireShippingDate == false;

        public bool NotRequireTruckType => !RequireTruckType;

        public bool IsDeleted { get; set; }

        public bool RecurringTemplate => Model?.RecurringTemplate ?? false;

        public bool ShowTax { get; set; }

        public bool FromPointOfSale { get; set; }

        public string? HoldName { get; set; }

        public string? UnHoldName { get; set; }

        public bool ShowDiscountColumn => _showDiscountColumn;

        public bool ShippingZoneRequired { get; set; }

        /// <summary>
        /// Credit card overpayment checks are never skipped for this panel.
        /// </summary>
        public bool SkipCreditCardOverpaymentValidation => false;

        public bool ScheduleShoAfterFillingEstimateShippingDateAndTimeOnSo { get; set; }
        public AddressValidationSettingsRuleDto? AddressValidationSettingsRule { get; set; }
        public bool HideCustomerNameOnShipToAddress => _hideCustomerNameOnShipToAddress;

        public bool ContactCardRequiredOnAddressPopup { get; set; }

        #region Commands

        public DelegateCommand OpenItemCommand => GetCommand(() => OpenItemCommand, OpenItem);

        /// <summary>
        /// The ship order id comes in as the command parameter from the ship-order row; a null id
        /// does nothing.
        /// </summary>
        public DelegateCommand OpenShipOrderCommand => GetCommand<DelegateCommand, long?>(() => OpenShipOrderCommand, OpenShipOrder);

        public AsyncDelegateCommand<long?> SaveShipOrderCommand => GetAsyncCommand<AsyncDelegateCommand<long?>, long?>(() => SaveShipOrderCommand, SaveShipOrder);

        public SimpleAsyncDelegateCommand SaveOrderNotesCommand => GetAsyncCommand(() => SaveOrderNotesCommand, SaveOrderNotes);

        /// <summary>
        /// Enabled only while CanSave holds, so hold changes are blocked for shipped or deleted
        /// orders and while a save runs under the command tag.
        /// </summary>
        public AsyncDelegateCommand<bool> PutOnHoldCommand => GetAsyncCommand(() => PutOnHoldCommand, PutOnHold, _ => CanSave());

        public AsyncDelegateCommand<SearchFilterModel> SearchRepByNameCommand => GetAsyncCommand(() => SearchRepByNameCommand, SearchRepByName);

        public AsyncDelegateCommand<SearchFilterModel> SearchPaymentTermsByNameCommand => GetAsyncCommand(() => SearchPaymentTermsByNameCommand, SearchPaymentTermsByName);

        public AsyncDelegateCommand<SearchFilterModel> SearchZonesCommand => GetAsyncCommand(() => SearchZonesCommand, SearchZones);

        public DelegateCommand AddNewZoneCommand => GetCommand(() => AddNewZoneCommand, AddZone);

        public AsyncDelegateCommand<SearchFilterModel> SearchTruckTypesByNameCommand => GetAsyncCommand(() => SearchTruckTypesByNameCommand, SearchTruckTypesByName);

        /// <summary>
        /// The typed name goes to the truck type provider; a created type is put at the top of
        /// TruckTypes and selected. The insert needs TruckTypes to exist, which happens once a
        /// truck type search has run.
        /// </summary>
        public DelegateCommand AddNewTruckTypeCommand => GetCommand<DelegateCommand, string>(() => AddNewTruckTypeCommand, name =>
        {
            _truckTypeProvider.Add(
                name,
                model =>
                {
                    TruckTypes.Insert(0, model);
                    
                    TruckType = model;
                });
        });
        
        /// <summary>
        /// Enabled through CanOpenAcceptPaymentDialog, which needs CanAddPayment and the command
        /// tag to be free.
        /// </summary>
        public SimpleAsyncDelegateCommand OpenAcceptPaymentDialogCommand => GetAsyncCommand(() => OpenAcceptPaymentDialogCommand, OpenAcceptPaymentDialog, CanOpenAcceptPaymentDialog);

        public AsyncDelegateCommand<SearchFilterModel> SearchCarriersByNameCommand => GetAsyncCommand(() => SearchCarriersByNameCommand, SearchCarriersByName);

        public SimpleAsyncDelegateCommand ShowTrackingInfoCommand => GetAsyncCommand(() => ShowTrackingInfoCommand, ShowTrackingInfo);

        /// <summary>
        /// The four date-save commands are enabled only for shipped orders and only when the date
        /// involved passes validation.
        /// </summary>
        public SimpleAsyncDelegateCommand SaveSalesOrderDateCommand => GetAsyncCommand(() => SaveSalesOrderDateCommand, SaveSalesOrderDate, CanSaveSalesOrderDate);

        public SimpleAsyncDelegateCommand SaveRequestedShipDateCommand => GetAsyncCommand(() => SaveRequestedShipDateCommand, SaveRequestedShipDate, CanSaveRequestedShipDate);

        public SimpleAsyncDelegateCommand SaveInvoiceDateCommand => GetAsyncCommand(() => SaveInvoiceDateCommand, SaveInvoiceDate, CanSaveInvoiceDate);

        public SimpleAsyncDelegateCommand SaveDateOfShippingCommand => GetAsyncCommand(() => SaveDateOfShippingCommand, SaveDateOfShipping, CanSaveDateOfShipping);

        public DelegateCommand AddNewLabelCommand => GetCommand(() => AddNewLabelCommand, AddNewLabel);

        public AsyncDelegateCommand<SearchFilterModel> SearchTagsByNameCommand => GetAsyncCommand(() => SearchTagsByNameCommand, SearchTagsByName);

        public DelegateCommand AddNewTagCommand => GetCommand(() => AddNewTagCommand, AddNewTag);

        public AsyncDelegateCommand<SearchFilterModel> SearchAttentionNeededReasonsByNameCommand => GetAsyncCommand(() => SearchAttentionNeededReasonsByNameCommand, SearchAttentionNeededReasonsByName);

        public DelegateCommand AddNewAttentionNeededReasonCommand => GetCommand(() => AddNewAttentionNeededReasonCommand, AddNewAttentionNeededReason);

        public SimpleAsyncDelegateCommand OpenAttentionNeededDialogCommand => GetAsyncCommand(() => OpenAttentionNeededDialogCommand, OpenAttentionNeededDialog);

        /// <summary>
        /// SaveInternal marks this tag as running and then finished around the save; CanSave and
        /// CanOpenAcceptPaymentDialog ask the command execution manager whether the tag can
        /// execute.
        /// </summary>
        private string _commandTag = "SaleOrderQuickViewPanelViewModelCommand";
        #endregion

        public SaleOrderQuickViewPanelViewModel(
            AddressManager addressManager,
            IValidationManager validationManager,
            ViewParams viewParams,
            NavigationManager navigationManager,
            Messenger messenger,
            SaleOrderService saleOrderService,
            ITransactionNavigationHelper transactionNavigationHelper,
            SalesRepresentativeService salesRepresentativeService,
            PaymentTermService paymentTermService,
            NavigationExplorer navigationExplorer,
            ZoneService zoneService,
            AddTruckTypeProvider truckTypeProvider,
            TruckTypeService truckTypeService,
            CompanySettingsProvider companySettingsProvider,
            PaymentPanelWithOverpaidViewModel posPaymentPanel,
            CommandExecutionManager commandExecutionManage,
            CarrierService carrierService,
            SaleOrderPrintManager saleOrderPrintManager,
            PointOfSalePrintManager pointOfSalePrintManager,
            SyncEntityManager syncEntityManager,
            ISendNotificationManager sendNotificationManager,
            ICartonCaseManager cartonCaseManager,
            SaleOrderCalculateManager saleOrderCalculateManager,
            MessageDialog messageDialog,
            LabelService labelService,
            ColumnSelectorService columnSelectorService,
            SecurityManager securityManager,
            IFormBuilderSettingsManager formBuilderSettingsManager,
            ShipOrderService shipOrderService,
            ICalculateSubtotalAmountHelper calculateSubtotalAmountHelper,
            SaleOrderItemService saleOrderItemService,
            DynamicDictionaryService dynamicDictionaryService,
            SaleOrderEditAbilityManager saleOrderEditAbilityManager,
            DocumentTagService documentTagService,
            AttentionNeededReasonService attentionNeededReasonService,
            DocumentTagAttentionController tagAttentionController,
            AttachFilesListViewModel attachFilesListViewModel,
            LocationTagsController locationTagsController)
            : base(validationManager, viewParams, navigationManager, messenger, attachFilesListViewModel)
        {
            _addressManager = addressManager;
            _locationTagsController = locationTagsController;
            _saleOrderService = saleOrderService;
            _transactionNavigationHelper = transactionNavigationHelper;
            _salesRepresentativeService = salesRepresentativeService;
            _paymentTermService = paymentTermService;
            _navigationExplorer = navigationExplorer;
            _zoneService = zoneService;
            _truckTypeProvider = truckTypeProvider;
            _truckTypeService = truckTypeService;
            _companySettingsProvider = companySettingsProvider;
            this._commandExecutionManager = commandExecutionManage;
            _carrierService = carrierService;
            _pointOfSalePrintManager = pointOfSalePrintManager;
            _syncEntityManager = syncEntityManager;
            _saleOrderPrintManager = saleOrderPrintManager;
            _sendNotificationManager = sendNotificationManager;
            _cartonCaseManager = cartonCaseManager;
            _saleOrderCalculateManager = saleOrderCalculateManager;
            _labelService = labelService;
            _columnSelectorService = columnSelectorService;
            _securityManager = securityManager;
            _formBuilderSettingsManager = formBuilderSettingsManager;
            _shipOrderService = shipOrderService;
            _calculateSubtotalAmountHelper = calculateSubtotalAmountHelper;
            _saleOrderItemService = saleOrderItemService;
            _dynamicDictionaryService = dynamicDictionaryService;
            _saleOrderEditAbilityManager = saleOrderEditAbilityManager;
            // The injected payment panel is set up for a customer with this view model as its
            // parent; subscribing TotalChanged makes every payment total change re-evaluate
            // command availability.
            PaymentPanel = posPaymentPanel;
            PaymentPanel.UserType = UserType.Customer;
            PaymentPanel.ParentViewModel = this;
            PaymentPanel.PaymentViewModel.TotalChanged.Add(TotalChanged);

            _messageDialog = messageDialog;
            _documentTagService = documentTagService;
            _attentionNeededReasonService = attentionNeededReasonService;
            _tagAttentionController = tagAttentionController;
            // The serial number loader is wired to SerialNumbersSource, which reads OrderItems at
            // the time it is called.
            _serialNumbers = new(SerialNumbersSource);
        }

        public void RecalculateWriteOffForItems()
        {
        }

        public void WriteOffPaymentChanged()
        {
        }

        /// <summary>
        /// Besides the base copy, shows a success notification.
        /// </summary>
        public override void CopyTitle(string text)
        {
            base.CopyTitle(text);
            _sendNotificationManager.Success(Resources.Dictionary.m_OrderNumberWasCopied);
        }

        #region Commands methods

        private void OpenItem()
        {
            // Both open calls run without being awaited, so the panel closes and the busy state
            // clears right away. From the point of sale a saved order opens in the parent view,
            // with false as the second argument; otherwise it opens in the full editor. If the
            // parent is gone, nothing opens, but the panel still closes.
            Wait(true);

            if (FromPointOfSale && Model.Id != null)
            {
                PosParentViewModel?.OpenOrder(Model.Id.Value, false).Forget();
            }
            else
            {
                _transactionNavigationHelper.OpenTransaction(BusinessObjectType.SaleOrder, Model.Id).Forget();
            }
            ClosePanel();

            Wait(false);
        }

        private void OpenShipOrder(long? id)
        {
            // A row without an id has nothing to open.
            if (id.HasValue == false)
            {
                return;
            }

            _transactionNavigationHelper.OpenTransaction(BusinessObjectType.ShipOrder, id).Forget();
        }

        /// <summary>
        /// Sends the ship and actual ship dates edited on one ship-order row of the panel.
        /// </summary>
        private async Task SaveShipOrder(long? id)
        {
            // The row is found by id; with no row, no id or an unsaved order nothing is sent. The
            // row's driver is passed through unchanged with the two edited dates, and no
            // validation runs first.
            var shipOrder = ShipOrders?.FirstOrDefault(x => x.Id == id);
            if (shipOrder == null || id == null || Model?.Id == null)
            {
                return;
            }

            await _shipOrderService.UpdateShipOrderBySaleOrder(new OMS.Models.Shared.ShipOrder.Save.UpdateShipOrderBySaleOrderModel
            {
                Id = id.Value,
                SaleOrderId = Model.Id.Value,
                DriverId = shipOrder.Model.DriverId,
                ActualShipDate = shipOrder.ActualShipDate,
                ShipmentDate = shipOrder.ShipmentDate
            });
            _sendNotificationManager.Success(Dictionary.m_Save);
        }

        /// <summary>
        /// Saves only the order's notes.
        /// </summary>
        private async Task SaveOrderNotes()
        {
            // Notes of an unsaved order are not sent; otherwise only the notes travel, without the
            // other edits on the panel.
            if (Model?.Id == null)
            {
                return;
            }

            await _saleOrderService.SaveSaleOrderNote(new OMS.Domain.Models.Orders.TargetNoteModel { Id = Model.Id, Notes = Model.Notes });
            _sendNotificationManager.Success(Dictionary.m_Save);
        }

        /// <summary>
        /// Puts the order on hold (true) or takes it off hold (false) and saves the panel.
        /// </summary>
        private async Task PutOnHold(bool hold)
        {
            // HoldOrder is written straight to the model, not through SetProperty, before Save
            // validates. If validation fails, the model keeps the new hold value but nothing is
            // sent.
            Model.HoldOrder = hold;
            RaisePropertyChanged(() => HoldOrder);
            await Save();
        }

        private async Task<bool> SearchRepByName(SearchFilterModel filter)
        {
            // Shared paging pattern: Skip 0 replaces the list with a new collection, which raises
            // PropertyChanged; a later page appends to the existing one. The return value says
            // whether this page brought any items.
            var items = await _salesRepresentativeService.Search(filter.GetNameFilter(), false);

            if (filter.Skip == 0)
            {
                SalesRepresentatives = new ObservableRangeCollection<SalesRepresentativeDto>(items);
            }
            else
            {
                SalesRepresentatives.AddRange(items);
            }

            if (SalesRepresentativeDefaultModel != null)
            {
                // Contains uses the DTO's own equality to decide whether the default rep is
                // already in the list.
                if (SalesRepresentatives.Contains(SalesRepresentativeDefaultModel) == false)
                {
                    SalesRepresentatives.Insert(0, SalesRepresentativeDefaultModel);
                }
            }

            return items.Any();
        }

        private async Task<bool> SearchPaymentTermsByName(SearchFilterModel filter)
        {
            // Same paging pattern as the rep search; an empty page returns false.
            var result = await _paymentTermService.Search(filter);

            if (filter.Skip == 0)
            {
                PaymentTerms = new ObservableRangeCollection<PaymentTermDto>(result);
            }
            else
            {
                PaymentTerms.AddRange(result);
            }

            return result.Count != 0;
        }

        private void AddZone(string? name)
        {
            // The typed text goes to the zone dialog through ViewParams with a null Id. A
            // cancelled dialog leaves Result false or null, and an inactive new zone is not
            // selected.
            ViewParams["Id"] = null;
            ViewParams["AddNewSearch"] = name;
            var zone = _navigationExplorer.ShowZoneEditDialog();

            if (zone.Result.HasValue)
            {
                if (zone.Result.Value)
                {
                    var createdZone = zone.GetOutputResult<ZoneDto>();

                    if (createdZone.Inactive)
                    {
                        return;
                    }

                    ShippingZone = createdZone;
                }
            }
        }

        private async Task<bool> SearchZones(SearchFilterModel filter)
        {
            // Same paging pattern, with the name turned into a ZoneFilter.
            var result = await _zoneService.SearchByName(new ZoneFilter(filter.GetNameFilter()));

            if (filter.Skip == 0)
            {
                Zones = new ObservableRangeCollection<NameDto>(result);
            }
            else
            {
                Zones.AddRange(result);
            }

            return result.Any();
        }

        private async Task<bool> SearchCarriersByName(SearchFilterModel filter)
        {
            // Searches carriers by name with an empty carrier type list; paging works as in the
            // other searches.
            var items = await _carrierService.Search(filter.GetNameFilter(), new List<CarrierType>());

            if (filter.Skip == 0)
            {
                Carriers = new ObservableRangeCollection<CarrierDto>(items);
            }
            else
            {
                Carriers.AddRange(items);
            }

            return items.Any();
        }

        private async Task<bool> SearchTruckTypesByName(SearchFilterModel filter)
        {
            // The selected id is kept before reloading so the selection can be matched to an
            // instance in the new list. If the selected type is not on the loaded page,
            // FirstOrDefault gives null and the selection is cleared. A null filter loads nothing
            // and returns true.
            long? selectedTruckTypeId = TruckType?.Id;
            if (filter is not null)
            {
                var result = await _truckTypeService.Search(new NameFilter { Name = filter.Search, Skip = filter.Skip, Take = filter.Take });
            
                if (filter.Skip == 0)
                {
                    TruckTypes = new ObservableRangeCollection<NameDto>(result);
                }
                else
                {
                    TruckTypes.AddRange(result);
                }

                if (selectedTruckTypeId.HasValue)
                {
                    TruckType = TruckTypes.FirstOrDefault(x => x.Id == selectedTruckTypeId);
                }

                return result.Any();
            }

            return true;
        }

        private bool ValidateShippingOrderDate()
        {
            // A missing shipment date passes here and is left to the required rule.
            if (ShipmentDate == null)
            {
                return true;
            }

            var shippingDate = ShipmentDate.Date;

            var orderDate = Model.SalesOrderDate?.Date;

            // A shipment date object without a date, or an order without a date, fails the check.
            if ((shippingDate is null) || (orderDate is null))
            {
                return false;
            }

            // Only date parts are compared, so shipping on the same day as the order is valid:
            // order on the 10th with shipment on the 10th passes.
            return shippingDate.Value >= orderDate.Value;
        }

        private void TotalChanged(object sender, PaymentTotalChangedEventArgs model)
        {
            // Re-evaluates every command's CanExecute, so the accept-payment and save commands
            // follow the current totals.
            RaiseCanExecuteChanged();
        }

        public Task InitMerchantPaymentModel(MerchantPaymentInitModel model)
        {
            // Fills the merchant payment request from the loaded order; the customer id must be
            // present, as the null-forgiving Value throws when it is null.
            model.OrderId = Model.Id;
            model.OrderNumber = Model.Number;
            model.BusinessObjectType = BusinessObjectType;
            model.CustomerId = Model.Customer.Id!.Value;
            model.WarehouseId = Model.Warehouse?.Id;

            return Task.CompletedTask;
        }

        public long? GetWarehouseId()
        {
            return Model.Warehouse?.Id;
        }

        #region AcceptPayment

        /// <summary>
        /// Opens the accept-payment dialog over the panel's payment panel with the order's amount
        /// due and customer; a confirmed payment, or an on-account one that settles the balance (the dialog then
        /// closes with PaymentType.Account, as the point of sale reads it), pays the order at once.
        /// </summary>
        private async Task OpenAcceptPaymentDialog()
        {
            PaymentPanel.OwnerId = Model.Customer?.Id;
            PaymentPanel.PaymentViewModel.InvoiceAmount = AmountDue;
            // The dialog reads the total from ViewParams as well as from the payment panel's
            // invoice amount; both are the current amount due.
            ViewParams["Total"] = AmountDue;
            var result = await new DialogControl<object>(typeof(OMS.UserControls.Orders.SaleOrder.PointOfSale.Dialogs.PosAcceptPaymentDialog))
                .ShowDialog<IPaymentPanelViewModel>(PaymentPanel, Resources.Dictionary.t_AcceptPayment);
            // Payment is sent only when the dialog result matches and the payment view model
            // returns a model; the panel is then reset. The amount due shown is not reloaded here,
            // and command states are refreshed whatever the result.
            if (result is true or PaymentType.Account && PaymentPanel.PaymentViewModel.GetModel() is { } paymentModel)
            {
                await _saleOrderService.PaySaleOrder(Model.Id!.Value, paymentModel);
                PaymentPanel.PaymentViewModel.Reset();
            }
            RaiseCanExecuteChanged();
        }

        private bool CanOpenAcceptPaymentDialog()
        {
            // An empty tag counts as free; otherwise the command execution manager decides whether
            // the tag can run.
            var isTagOk = string.IsNullOrEmpty(_commandTag) || _commandExecutionManager.CheckCommandCanExecute(_commandTag);

            return isTagOk && CanAddPayment;
        }

        #endregion

        private bool ValidateCarrier()
        {
            // With no order loaded the carrier check fails.
            if (Model == null)
            {
                return false;
            }

            // Without linked closed quote requests only the required rule applies.
            if (!Model.HasLinkedClosedQuoteRequests)
            {
                return true;
            }

            // When closed quote requests exist on this order, only a quote carrier is accepted.
            return SelectedCarrier != null && SelectedCarrier.Type == CarrierType.Quote;
        }

        private bool ValidateShippingZone()
        {
            // Passes whenever the company setting does not require a shipping zone.
            return !ShippingZoneRequired || ShippingZone != null;
        }

        private async Task ValidateCustomerPOUnique()
        {
            // The server is asked only for a non-empty PO on an order that needs the check and has
            // a customer id; the order's own id is sent along with the PO and the customer. Every
            // other case counts as unique.
            if (string.IsNullOrEmpty(CustomerPO) == false && Model.NoNeedValidateCustomerPoNumber == false && Model.Customer?.Id != null)
            {
                IsCustomerPoNumberUnique = await _saleOrderService.CheckCustomerPOUnique(Model.Id, CustomerPO, Model.Customer.Id.Value);
            }
            else
            {
                IsCustomerPoNumberUnique = true;
            }

            // Revalidating CustomerPO makes the ServerUniqueRule read the new flag, and the
            // command refresh updates Save's availability.
            Validate(() => CustomerPO);
            RaiseCanExecuteChanged();
        }

        private async Task ShowTrackingInfo()
        {
            // Only related ship orders with ids are used; with none, no dialog opens. The ids
            // reach the tracking dialog through ViewParams["Ids"].
            var shippingIds = Model
                .RelatedShipOrders
                .Where(x => x.Id.HasValue)
                .Select(x => x.Id!.Value)
                .ToList();

            if (shippingIds.Count == 0)
            {
                return;
            }

            ViewParams["Ids"] = shippingIds;

            var dialogControl = new DialogControl<object>(typeof(ECommerceTransactionInfoDialog));
            await dialogControl.ShowDialog<object>(null, title: Resources.Dictionary.t_TrackingInfo);
        }

        private void CalculateWeight(SaleOrderItemModel item)
        {
            // The row's weight is replaced by the carton case manager's result, computed from the
            // pack, pallet and unit fields copied below.
            var cartonCaseManagerModel = GetCartonCaseManagerModel(item);

            item.Weight = _cartonCaseManager.CalculateWeight(cartonCaseManagerModel);
        }

        private OMS.Shared.Common.Managers.CartonsCase.Models.CartonCaseManagerModel GetCartonCaseManagerModel(SaleOrderItemModel item)
        {
            // Copies the packing fields of one row; a null CaseUnitOfMeasures stays null, and
            // otherwise each entry is cast to IUnitOfMeasure.
            return new OMS.Shared.Common.Managers.CartonsCase.Models.CartonCaseManagerModel
            {
                QtyCasePack = item.QtyCasePack,
                CasePack = item.CasePack,
                CasePerPallet = item.CasePerPallet,
                NumberOfPallets = item.NumberOfPallets,
                Qty = item.Qty,
                UnitOfMeasure = item.UnitOfMeasure,
                CaseUnitOfMeasures = item.CaseUnitOfMeasures?.Cast<OMS.Shared.Common.Interfaces.IUnitOfMeasure>().ToList(),
                CartonCbmRule = item.CartonCBMRule
            };
        }

        /// <summary>
        /// The override opens the full sale order editor, as OpenItem does, and closes the panel.
        /// </summary>
        private void OpenSaleOrderEditorForOverride()
        {
            _transactionNavigationHelper.OpenTransaction(BusinessObjectType.SaleOrder, Model.Id).Forget();
            ClosePanel();
        }

        /// <summary>
        /// Opens the past-due card and fills it with the order's hold detail. A failed load leaves
        /// the card empty instead of spinning.
        /// </summary>
        private async Task ShowPastDueDetails()
        {
            if (Model?.Id is null)
            {
                return;
            }

            // BeginLoading sets the spinning state. If LoadHoldDetail throws, the finally block
            // still clears the card, and the exception then propagates to the command.
            PastDueDetailsCard.BeginLoading();
            try
            {
                var holdDetail = await _saleOrderService.LoadHoldDetail(Model.Id.Value);
                PastDueDetailsCard.ShowDetail(holdDetail);
            }
            finally
            {
                if (PastDueDetailsCard.IsLoading)
                {
                    PastDueDetailsCard.ShowDetail(null);
                }
            }
        }

        // The date-save commands send one date of a shipped order; their Can* methods require the
        // date to pass validation first.
        private async Task SaveSalesOrderDate()
        {
            // The null-forgiving reads rely on the Can* method, since the required rule on each
            // date must pass before the command is enabled.
            await _saleOrderService.SaveSalesOrderDate(Model.Id, SaleOrderDate!.Value);
            _sendNotificationManager.Success(Dictionary.m_Save);
        }

        private async Task SaveRequestedShipDate()
        {
            await _saleOrderService.SaveRequestedShipDate(Model.Id, ShipmentDate!.Date!.Value);
            _sendNotificationManager.Success(Dictionary.m_Save);
        }

        private async Task SaveInvoiceDate()
        {
            await _saleOrderService.SaveInvoiceDate(Model.Id, POSInvoiceDate!.Value);
            _sendNotificationManager.Success(Dictionary.m_Save);
        }

        private async Task SaveDateOfShipping()
        {
            await _saleOrderService.SaveDateOfShipping(Model.Id, ShipOrderDate!.Value);
            _sendNotificationManager.Success(Dictionary.m_Save);
        }

        private bool CanSaveSalesOrderDate()
        {
            if (ValidationManager == null)
            {
                return false;
            }

            // ShipmentDate errors are checked too, because the rule comparing the two dates sits
            // on ShipmentDate, so a later order date shows up there.
            return !ValidationManager.CheckErrors(() => SaleOrderDate) &&
                   !ValidationManager.CheckErrors(() => ShipmentDate) &&
                   IsShipped;
        }

        private bool CanSaveRequestedShipDate()
        {
            if (ValidationManager == null)
            {
                return false;
            }

            return !ValidationManager.CheckErrors(() => ShipmentDate) && IsShipped;
        }

        private bool CanSaveInvoiceDate()
        {
            if (ValidationManager == null)
            {
                return false;
            }

            return !ValidationManager.CheckErrors(() => POSInvoiceDate) && IsShipped;
        }

        private bool CanSaveDateOfShipping()
        {
            if (ValidationManager == null)
            {
                return false;
            }

            // The date of shipping can be saved only for shipped point-of-sale orders, matching
            // SaveInternal, which copies ShipOrderDate only when IsPos.
            return !ValidationManager.CheckErrors(() => ShipOrderDate) && IsShipped && IsPos;
        }

        public bool CheckOnAllShipOrderPrinted(bool skipMessageBox = false)
        {
            bool wasShowed = false;
            // Each printed state that the settings forbid editing shows its own message, so both
            // can appear in turn. The return is true if either applied, and skipMessageBox lets
            // InitDataAsync compute the lock without showing a dialog.
            if (!AllowEditSoIfDocumentsPrintOnTheShippingSchedule && Model.AllShipOrdersPrinted == true  )
            {
                if (!skipMessageBox)
                { 
                    _messageDialog.Show(Dictionary.AllShoPrinted);
                }

                wasShowed = true;

            }

            if (!AllowEditSoIfDocumentsPrintOnRoutes && Model.PrintedRoute == true)
            {
                if (!skipMessageBox)
                {
                    _messageDialog.Show(Dictionary.RoutePrinted);
                }

                wasShowed = true;

            }


            return wasShowed;

        }
        private bool CheckOnAllShipOrderPrintedOnPrinting()
        {
            var result = false;
            // Unlike CheckOnAllShipOrderPrinted, only one question is asked, and the route
            // question comes up only when the ship order condition does not apply. Yes means print
            // without the changes and returns true.
            if (!AllowEditSoIfDocumentsPrintOnTheShippingSchedule && Model.AllShipOrdersPrinted)
            {

                result = _messageDialog.Show(Resources.Dictionary.m_AllShoPrintedWwantPrintWithoutChanges, MessageType.Question, MessageBoxButton.YesNo) == MessageBoxResult.Yes;


            }
            else if (!AllowEditSoIfDocumentsPrintOnRoutes && Model.PrintedRoute)
            {
                result = _messageDialog.Show(Resources.Dictionary.m_AllRoutesPrintedWwantPrintWithoutChanges, MessageType.Question, MessageBoxButton.YesNo) == MessageBoxResult.Yes;

            }

            return result;
        }
        public async Task<bool> CheckIsPrinted()
        {
            // Only a print-locked order with edits asks the question. No stops the print; Yes
            // reloads the order from the server, which drops the unsaved edits and resets
            // IsChanged, so the printout matches the stored order.
            if (CanNotEditOpenPrintedOrder && IsChanged)
            {
                var canUpdate = CheckOnAllShipOrderPrintedOnPrinting();
                if (!canUpdate)
                {
                    return false;
                }
                await InitDataAsync(Id);
            }

            return true;
        }

        private async Task RefreshLabels()
        {
            // Loads the full label records for the ids on the order in one page, using
            // int.MaxValue as Take; labels without an id are left out.
            var labels = await _labelService.Search(new LabelFilter
            {
                LabelIds = Model.Labels.Where(x => x.Id != null).Select(x => x.Id!.Value).ToArray(),
                Skip = 0,
                Take = int.MaxValue
            });

            Labels = new ObservableCollection<LabelDto>(labels);
        }

        private void AddNewLabel(string? name)
        {
            ViewParams["Id"] = null;
            ViewParams["AddNewSearch"] = name;
            var label = _navigationExplorer.ShowLabelEditDialog().GetOutputResult<LabelDto>();

            // A cancelled dialog gives null and an inactive label is skipped; the new label is
            // added to the Labels list only, not to Model.Labels.
            if (label != null && !label.IsInactive)
            {
                var newLabel = new LabelDto
                {
                    Id = label.Id,
                    Name = label.Name
                };

                Labels.Insert(0, newLabel);
            }
        }

        private async Task TrySetZone()
        {
            // Without a shipping address or zip, nothing is looked up.
            if (ShippingAddress == null || string.IsNullOrEmpty(ShippingAddress.Zip))
            {
                return;
            }

            // The company setting can forbid changing the zone after the address changes.
            if (DontChangeShippingZoneAfterShippingAddressChangingOnSoSho)
            {
                return;
            }

            // Assigns whatever the zip lookup returns through SetProperty, so after loading this
            // marks the panel as changed.
            ShippingZone = await _zoneService.GetByZip(ShippingAddress.Zip);
        }

        private List<AttentionNeededEntryModel> BuildAttentionEntries()
        {
            // Combines the whole-order reason with the line rows so the attention dialog lists
            // both levels in one set of entries.
            return AttentionNeededEntryBuilder.Build(
                hasWholeDocumentAttention: HasAttentionNeededReason,
                documentId: Model.Id,
                reasonName: Model.AttentionNeededReasonName,
                reasonDescription: Model.AttentionNeededReasonDescription,
                createdDate: Model.AttentionNeededCreatedDate,
                userName: Model.AttentionNeededUserName,
                lineItems: OrderItems,
                documentType: BusinessObjectType.SaleOrder,
                lineType: BusinessObjectType.SaleOrderItem);
        }

        private Task InitLocationTags() => _locationTagsController.Load(LocationTags, Model?.Id, BusinessObjectType.SaleOrder);

        #endregion

        #region PrintSo
        /// <summary>
        /// Every print, save and email command runs its action through PrintOrEmailAfterValidation,
        /// so the bucket decides whether validation runs first.
        /// </summary>
        public SimpleAsyncDelegateCommand PrintReportCommand => GetAsyncCommand(() => PrintReportCommand, () => PrintOrEmailAfterValidation(PrintReport));

        public SimpleAsyncDelegateCommand PrintCombineInvoiceReportCommand => GetAsyncCommand(() => PrintCombineInvoiceReportCommand, () => PrintOrEmailAfterValidation(PrintCombineInvoiceReport));

        public SimpleAsyncDelegateCommand PrintCurrencyReportCommand => GetAsyncCommand(() => PrintCurrencyReportCommand, () => PrintOrEmailAfterValidation(PrintCurrencyReport));

        public SimpleAsyncDelegateCommand QuickPrintReportCommand => GetAsyncCommand(() => QuickPrintReportCommand, () => PrintOrEmailAfterValidation(QuickPrintReport));

        public SimpleAsyncDelegateCommand PrintSalesReceiptCommand => GetAsyncCommand(() => PrintSalesReceiptCommand, () => PrintOrEmailAfterValidation(PrintSalesReceipt));

        public SimpleAsyncDelegateCommand PrintTinyLabelCommand => GetAsyncCommand(() => PrintTinyLabelCommand, () => PrintOrEmailAfterValidation(PrintTinyLabel));

        public SimpleAsyncDelegateCommand SaveReportCommand => GetAsyncCommand(() => SaveReportCommand, () => PrintOrEmailAfterValidation(SaveReport));

        public SimpleAsyncDelegateCommand SaveCombineInvoiceReportCommand => GetAsyncCommand(() => SaveCombineInvoiceReportCommand, () => PrintOrEmailAfterValidation(SaveCombineInvoiceReport));

        public SimpleAsyncDelegateCommand QuickSaveReportCommand => GetAsyncCommand(() => QuickSaveReportCommand, () => PrintOrEmailAfterValidation(QuickSaveReport));

        public SimpleAsyncDelegateCommand SaveCurrencyReportCommand => GetAsyncCommand(() => SaveCurrencyReportCommand, () => PrintOrEmailAfterValidation(SaveCurrencyReport));

        public SimpleAsyncDelegateCommand SaveSalesReportCommand => GetAsyncCommand(() => SaveSalesReportCommand, () => PrintOrEmailAfterValidation(SaveSalesReport));

        public SimpleAsyncDelegateCommand EmailReportCommand => GetAsyncCommand(() => EmailReportCommand, () => PrintOrEmailAfterValidation(EmailReport));

        public SimpleAsyncDelegateCommand EmailCurrencyReportCommand => GetAsyncCommand(() => EmailCurrencyReportCommand, () => PrintOrEmailAfterValidation(EmailCurrencyReport));

        public SimpleAsyncDelegateCommand EmailTo3PlCommand => GetAsyncCommand(() => EmailTo3PlCommand, () => PrintOrEmailAfterValidation(EmailTo3Pl));

        /// <summary>
        /// Unlike PrintTinyLabel and PrintSalesReceipt, this path does not ask CheckIsPrinted
        /// first.
        /// </summary>
        public async Task PrintReport()
        {
            await PrintReportAsync();
        }

        // The print, save and email commands hand the order and GetReportInfo's lines to the sale
        // order print manager. The panel has no window of its own, so none is passed.
        private Task PrintReportAsync() => _saleOrderPrintManager.PrintReport(Model, GetReportInfo(), null);

        private Task PrintCurrencyReportInternal() => _saleOrderPrintManager.PrintCurrencyReport(Model, GetReportInfo(), null);

        private Task PrintSalesReceiptInternal() => _saleOrderPrintManager.PrintSalesReceipt(Model, GetReportInfo(), null);

        private Task PrintCombineInvoiceReport() => _saleOrderPrintManager.PrintCombineInvoiceReport(Model, GetReportInfo(), null);

        private Task QuickPrintReport() => _saleOrderPrintManager.QuickPrintReport(Model, GetReportInfo(), null);

        private Task SaveReport() => _saleOrderPrintManager.SaveReport(Model, GetReportInfo(), null);

        private Task SaveCombineInvoiceReport() => _saleOrderPrintManager.SaveCombineInvoiceReport(Model, GetReportInfo(), null);

        private Task QuickSaveReport() => _saleOrderPrintManager.QuickSaveReport(Model, GetReportInfo(), null);

        private Task SaveCurrencyReport() => _saleOrderPrintManager.SaveCurrencyReport(Model, GetReportInfo(), null);

        private Task SaveSalesReport() => _saleOrderPrintManager.SaveSalesReport(Model, GetReportInfo(), null);

        /// <summary>
        /// The email variants take no window argument; the currency variant reuses EmailReport with
        /// printCurrency set, and the 3PL email passes the order's warehouse id.
        /// </summary>
        private Task EmailReport() => _saleOrderPrintManager.EmailReport(Model, GetReportInfo());

        private Task EmailCurrencyReport() => _saleOrderPrintManager.EmailReport(Model, GetReportInfo(), printCurrency: true);

        private Task EmailTo3Pl() => _saleOrderPrintManager.EmailTo3Pl(Model, GetReportInfo(), GetWarehouseId());

        public async Task PrintCurrencyReport()
        {
            await PrintCurrencyReportInternal();
        }

        public async Task PrintTinyLabel()
        {
            // Stops when the user declines to print a locked, edited order; after a Yes the order
            // has been reloaded before the label request is built.
            if (await CheckIsPrinted() == false)
            {
                return;
            }

            // The request carries only the label fields: barcode, number, order date, customer id
            // and the current shipment date.
            await _saleOrderPrintManager.PrintTinyLabel(new SaleOrderTinyLabelReportRequestModel
            {
                Barcode = Model.Barcode,
                Number = Model.Number,
                SalesOrderDate = Model.SalesOrderDate,
                CustomerId = Model.Customer?.Id,
                ShipmentDate = ShipmentDate
            });
        }

        private async Task PrintSalesReceipt()
        {
            if (await CheckIsPrinted() == false)
            {
                return;
            }

            // A null OrderItems counts as no items; header rows count here, unlike in ItemsCount.
            bool hasItems = OrderItems?.Count > 0;

            if (hasItems == false)
            {
                var message = Dictionary.AtLeastOneItemShouldBeAddedToSo;
                _messageDialog.Show(message);

                return;
            }
            await PrintSalesReceiptInternal();
        }

        private IList<SaleOrderItemModel> GetReportInfo()
        {
            // Besides returning the order's items, this writes payment parts, refund, amount due
            // and its formatted text onto the model for the report. Expenses are not in the
            // returned list. Example: AmountDue 1234.5 formats as "$1,234.50" under a culture that
            // groups with commas.
            var items = Model.OrderItems;

            Model.PaymentParts = PaymentPanel.PaymentViewModel.GetPaymentParts();
            Model.Refund = ChangeGiven ?? 0;
            Model.AmountDue = AmountDue;
            Model.AmountDueString = AmountDue.ToString("$#,##0.00");

            return items;
        }

        public async Task PrintOrEmailAfterValidation(Func<Task> action)
        {
            // Orders waiting for a quote or approval, on credit hold, or approved run the action
            // directly; every other bucket must pass PreSaveValidate first.
            var canExecuteWithoutSave = Model.Bucket switch
            {
                SaleOrderBucket.WaitingQuote or SaleOrderBucket.WaitingApproval or SaleOrderBucket.CreditHold or SaleOrderBucket.Approved => true,
                _ => false
            };

            if (canExecuteWithoutSave)
            {
                if (action != null)
                {
                    await action.Invoke();
                }
            }
            else
            {
                await SaveAfterValidation(action);
            }
        }
        #endregion


        public async Task SaveAfterValidation(Func<Task> action)
        {
            // Despite its name, this only validates and then runs the action; the order is stored
            // only when the action passed in is SaveInternal.
            if (PreSaveValidate())
            {
                if (action != null)
                {
                    await action.Invoke();
                }
            }
        }

        public bool PreSaveValidate()
        {
            // Errors are collected only when the base CanSave refuses and a validation manager
            // exists. If the error list turns out empty, the method still returns true.
            if (!base.CanSave() && ValidationManager != null)
            {
                var errors = ValidationManager.GetAllErrors();

                if (CarrierIsRequired && SelectedCarrier == null)
                {
                    // The carrier's required rule yields the generic text, so the first generic
                    // entry is replaced with a message naming the carrier field from CarrierName.
                    var index = errors.FindIndex(x => x.Equals("Field is required.", StringComparison.InvariantCulture));
                    if (index >= 0)
                    {
                        errors[index] = "“" + CarrierName + "” field is required";
                    }
                }

                // All errors are shown in one dialog, one per line, and the save or print is
                // cancelled.
                var message = string.Join(Environment.NewLine, errors);
                if (!string.IsNullOrEmpty(message))
                {
                    _messageDialog.Show(message);

                    return false;
                }
            }

            return true;
        }

        protected override async Task InitData(object param)
        {
            await InitDataAsync(param);
        }

        /// <summary>
        /// Loads the order given by its id (or the order passed in) and everything the panel shows
        /// for it. Changes made while loading do not mark the panel as changed.
        /// </summary>
        private async Task InitDataAsync(object param)
        {
            // The parameter can be a SaleOrderModel, whose id is used and which is then reloaded
            // from the server, or a boxed long. Anything else, a boxed int included, gives null
            // and nothing loads.
            var id = param is SaleOrderModel order ? order.Id : param as long?;
            if (id == null)
            {
                return;
            }

            // Loading runs with IsDataInitialized false so SetProperty does not mark edits; the
            // finally block restores it and clears IsChanged even if a step throws.
            IsDataInitialized = false;
            Wait(true);
            try
            {
                Model = await _saleOrderService.Get(id.Value);
                _customerName = Model.Customer?.DisplayName;
                // A null amount due from the server is shown as 0.
                AmountDue = Model.AmountDue.GetValueOrDefault();

                // Reads the company settings too.
                await LoadAreaDictionary();

                var orderItems = new ObservableRangeCollection<SaleOrderQuickItemViewPanelViewModel>();
                foreach (var item in Model.OrderItems ?? new List<SaleOrderItemModel>())
                {
                    // Rows are built one at a time; each is resolved from the container and
                    // initialized before it gets its parent and model.
                    var itemViewModel = DependencyLocatorBase.DependencyContainer.Resolve<SaleOrderQuickItemViewPanelViewModel>();
                    await itemViewModel.Initialize();
                    itemViewModel.ParentViewModel = this;
                    itemViewModel.Model = item;
                    orderItems.Add(itemViewModel);
                }
                // The finished collection is assigned once, so bindings see one change instead of
                // one per row.
                OrderItems = orderItems;
                // GetExpenses drops duplicate expenses and returns nothing for an unsaved order.
                _expenses = new ObservableRangeCollection<SaleOrderQuickViewExpenseItemViewModel>(await GetExpenses(Model));

                var shipOrders = new ObservableCollection<SaleOrderQuickViewShipOrderViewModel>();
                foreach (var shipOrder in Model.RelatedShipOrders ?? new List<OMS.Models.Shared.ShipOrder.ShipOrderDto>())
                {
                    var shipOrderViewModel = DependencyLocatorBase.DependencyContainer.Resolve<SaleOrderQuickViewShipOrderViewModel>();
                    shipOrderViewModel.ParentViewModel = this;
                    shipOrderViewModel.Model = shipOrder;
                    shipOrders.Add(shipOrderViewModel);
                }
                ShipOrders = shipOrders;

                // Empty rows are left out of the weight; header rows out of quantity and pallets.
                _totalWeight = OrderItems.Where(x => !x.IsEmptyItem).Sum(x => x.Model.Weight) ?? 0;
                _totalQty = OrderItems.Where(x => !x.IsHeader).Sum(x => x.Qty) ?? 0;
                // Pallets stay nullable. Example: non-empty rows weighing 10 and 5 plus an empty
                // row give a total weight of 15.
                _totalPallets = OrderItems.Where(x => !x.IsHeader).Sum(x => x.NumberOfPallets);

                OriginalShipmentDate = ShipmentDate;
                // As on the order screen: an open order whose documents are all printed cannot be
                // edited unless the settings allow it.
                _canNotEditOpenPrintedOrder = Model.Status == SaleOrderStatus.Open && CheckOnAllShipOrderPrinted(true);

                if (UseLabels)
                {
                    await RefreshLabels();
                }

                // The order matters: subtotals and counts need the rows built above, and the
                // header selections are copied with the suppress flags set so loading never opens
                // the confirm dialogs.
                CalculateSubtotalAmount();
                UpdateCounts();
                PopulateInlineAssignmentSelections();

                // The four loads run in parallel and are all awaited; if one fails, the exception
                // surfaces after they finish and the payment panel is not initialized.
                await Task.WhenAll(LoadHoldDetail(), InitLocationTags(), InitPaymentTermTransactionInfo(), SyncAttachments());
                await PaymentPanel.Initialize();
                // Payments can be added only while the order is editable.
                CanAddPayment = CanEdit;

                // Serial numbers arrive in the background, after the panel shows.
                InitSerialNumbers().Forget();
                RaisePropertiesChanged();
            }
            finally
            {
                IsChanged = false;
                IsDataInitialized = true;
                Wait(false);
            }
        }

        /// <summary>
        /// Reads the company and edit-ability settings the panel's fields and rules use.
        /// </summary>
        private async Task LoadSettings()
        {
            // The edit-ability manager is initialized before its two flags are read. The remaining
            // values come from the company settings and drive the visibility flags and the
            // switches on the validation rules.
            await _saleOrderEditAbilityManager.InitializeAsync();
            var settings = await _companySettingsProvider.Get();

            AllowEditSoIfDocumentsPrintOnTheShippingSchedule = _saleOrderEditAbilityManager.AllowEditSoIfDocumentsPrintOnTheShippingSchedule;
            AllowEditSoIfDocumentsPrintOnRoutes = _saleOrderEditAbilityManager.AllowEditSoIfDocumentsPrintOnRoutes;
            ShowTax = settings.SupportTax;
            _showDiscountColumn = settings.ShowDiscountOnTransactions;
            UseLabels = settings.ShowLabelsForOrder;
            UseBrands = settings.CustomerUseBrands;
            UseExpenses = settings.UseExpensesForCustomerFlowOrders;
            SalesRepMandatory = settings.SalesRepOnSalesOrderMandatory;
            HoldName = settings.HoldName;
            CarrierIsRequired = settings.CarrierIsRequiredOnSo;
            ShippingZoneRequired = settings.ShippingZoneRequired;
            DontChangeShippingZoneAfterShippingAddressChangingOnSoSho = settings.DontChangeShippingZoneAfterShippingAddressChangingOnSoSho;
            ScheduleShoAfterFillingEstimateShippingDateAndTimeOnSo = settings.ScheduleShoAfterFillingEstimateShippingDateAndTimeOnSo;
            AddressValidationSettingsRule = settings.SaleOrderShipToSettings;
            ContactCardRequiredOnAddressPopup = settings.ContactCardRequiredOnSaleOrderAddressPopup;
            _hideCustomerNameOnShipToAddress = settings.HideCustomerNameOnShipTo;
        }

        protected override void ClearDataInternal()
        {
            // Resets go through the property setters, so bound views see the cleared values.
            OrderItems = null;

            PaymentAmount = 0;
            AmountDue = 0;
            OverPayment = null;
            ShipOrders = null;
            ItemsCount = 0;
            ExpensesCount = 0;
            OrderPaymentTermSettings = null;
        }

        protected override bool SetProperty(Expression<Func<object>> firstExpression, Expression<Func<object>> secondExpression, object obj, object value, bool skipPropertyRaise = false, bool skipCanExecuteRaise = false)
        {
            // IsChanged is set only when the base reports a real change and loading has finished;
            // it is never set back to false here, only by InitDataAsync or its public setter.
            var result = base.SetProperty(firstExpression, secondExpression, obj, value, skipPropertyRaise, skipCanExecuteRaise);

            var isChanged = IsDataInitialized && result;

            if (isChanged)
            {
                IsChanged = true;
            }

            return result;
        }

        protected override bool CanSave()
        {
            // Saving needs the command tag to be free, the base CanSave to pass and the order to
            // be editable.
            var isTagOk = string.IsNullOrEmpty(_commandTag) || _commandExecutionManager.CheckCommandCanExecute(_commandTag);
            return isTagOk && base.CanSave() && CanEdit;
        }
        /// <summary>
        /// Whitespace counts as no PO.
        /// </summary>
        private bool IsCustomerPoEntered() => !string.IsNullOrWhiteSpace(CustomerPO);

        private bool ValidateShippingAddress()
        {
            // A missing address fails; otherwise the address manager checks it against the company
            // ship-to rule, the hide-customer-name setting and the contact-card setting.
            if (ShippingAddress is null)
            {
                return false;
            }
            return _addressManager.ValidateAddress(AddressValidationSettingsRule, ShippingAddress, HideCustomerNameOnShipToAddress, ContactCardRequiredOnAddressPopup);
        }

        protected override async Task Save()
        {
            // Validation runs first; SaveInternal runs only when PreSaveValidate passes.
            await SaveAfterValidation(SaveInternal);
        }

        private async Task SaveInternal()
        {
            // A print-locked order shows its message and is not sent.
            if (CheckOnAllShipOrderPrinted())
            {
                return;
            }

            Wait(true);
            // The tag stays marked running until the finally block, which also runs when QuickSave
            // throws.
            _commandExecutionManager.SetCommandRunning(_commandTag);

            try
            {
                // The question is asked only when the shipment date really changed and ship orders
                // exist. Example: original date the 5th, now the 7th, with one ship order, so the
                // user is asked; both dates null means no question. No puts the original date back
                // before saving.
                if ((OriginalShipmentDate?.Date is not null || ShipmentDate?.Date is not null) &&
                    OriginalShipmentDate?.Date != ShipmentDate?.Date && ShipOrders?.Count > 0)
                {
                    if (_messageDialog.Show(Resources.Dictionary.m_soChangeRequestedShipDateQuestion, MessageType.Warning,
                            MessageBoxButton.YesNo) == MessageBoxResult.No)
                    {
                        ShipmentDate = OriginalShipmentDate;
                    }
                }

                if (IsPos)
                {
                    Model.DateOfShipping = ShipOrderDate; 
                }

                // The payment panel's current payment goes along with the order, so QuickSave
                // receives it.
                var receivePaymentModel = PaymentPanel.PaymentViewModel.GetModel();
                Model.ReceivePayment = receivePaymentModel;

                // Items and expenses go to QuickSave as one list, with expenses after items.
                var items = OrderItems.Select(x => x.Model).ToList();

                var expenses = Expenses.Select(x => x.Model).ToList();

                items.AddRange(expenses);

                await _saleOrderService.QuickSave(Model, items);

                // The panel closes only after QuickSave returns; if it throws, the panel stays
                // open.
                ClosePanel();
            }
            finally
            {
                _commandExecutionManager.SetCommandFinished(_commandTag);
                Wait(false);
            }
        }

        private void UpdateCounts()
        {
            // Header rows are left out of the item count; every expense counts.
            ItemsCount = OrderItems.Count(x => x.IsHeader is false);
            ExpensesCount = Expenses.Count();
        }

        public async Task<IList<SaleOrderQuickViewExpenseItemViewModel>> GetExpenses(SaleOrderModel saleOrder)
        {
            // An unsaved order has no expenses to show.
            if (saleOrder.Id is null)
            {
                return new List<SaleOrderQuickViewExpenseItemViewModel>();
            }

            var expenses = new List<SaleOrderQuickViewExpenseItemViewModel>();

            foreach (var expenseModel in saleOrder.Expenses)
            {
                // Expenses sharing an InternalUniqueId are shown once, the first one kept.
                // Example: expenses A, B, A give two rows.
                var existExpense = expenses.Count(x => x.Model.InternalUniqueId == expenseModel.InternalUniqueId) > 0;
                if (existExpense == false)
                {
                    var expenseViewModel = DependencyLocatorBase.DependencyContainer.Resolve<SaleOrderQuickViewExpenseItemViewModel>();

                    await expenseViewModel.Initialize();
                    expenseViewModel.Model = expenseModel;

                    expenses.Add(expenseViewModel);
                }

            }

            return expenses;
        }

        public void CalculateSubtotalAmount()
        {
            // Empty rows and group headers are left out before the helper computes the subtotals
            // for the remaining rows.
            var rows = OrderItems.Where(x => x.IsEmptyItem == false && x.IsGroupHeader is false).Select(x => x as ICalculateSubtotal).ToList();
            _calculateSubtotalAmountHelper.CalculateSubtotalAmount(rows);
        }

        private async Task InitSerialNumbers()
        {
            // Rows are handled one after another, and each needs a saved id. The serial numbers
            // are added as row tags that are not for saving.
            foreach (var orderItem in OrderItems.Where(x => x.IsEmptyItem == false))
            {
                var serialNumbers = await _serialNumbers.Value(orderItem.Model.Id!.Value);

                orderItem.Tags.AddRange(serialNumbers.Select(OMS.Models.Shared.Notes.Tags.CreateNotForSave));
            }
        }

        private Task<IDictionary<long, IList<string>>> SerialNumbersSource()
        {
            // Maps each saved row's id to a one-element list holding the same id. Example: rows 11
            // and 12 give {11: [11], 12: [12]}. Row ids must be distinct, since ToDictionary
            // throws on a repeated key; rows without an id are skipped.
            var itemIds = OrderItems?.Where(i => i.Model.Id.HasValue)
                    .ToDictionary(i => i.Model.Id!.Value, i => (IList<long>)[i.Model.Id!.Value])
                ?? new Dictionary<long, IList<long>>();

            return _saleOrderItemService.LoadSerialNumbers(itemIds);
        }

        public async Task InitPaymentTermTransactionInfo()
        {
            // Without payment term items, the settings view is cleared.
            if (Model.OrderPaymentTermSettings?.Items == null)
            {
                OrderPaymentTermSettings = null;

                return;
            }

            // The orders tied to the payment term are loaded by the order's id, which must be set;
            // their sums fill the deposit and shipping rows below.
            var orders = await _saleOrderService.LoadPaymentTermOrders(Id!.Value);
            var viewModel = DependencyLocatorBase.DependencyContainer.Resolve<TransactionOrderPaymentTermSettingsViewModel>();
            // Initialize runs without being awaited on the settings view and on each item before
            // their models are assigned.
            viewModel.Initialize().Forget();

            viewModel.Model = Model.OrderPaymentTermSettings;
            viewModel.Items = new ObservableRangeCollection<TransactionOrderPaymentTermSettingsViewModelItem>();
            OrderPaymentTermSettings = viewModel;

            foreach (var modelItem in Model.OrderPaymentTermSettings.Items)
            {
                var viewModelItem = DependencyLocatorBase.DependencyContainer.Resolve<TransactionOrderPaymentTermSettingsViewModelItem>();
                viewModelItem.Initialize().Forget();

                viewModelItem.Model = modelItem;

                OrderPaymentTermSettings.Items.Add(viewModelItem);
            }
            
            var deposit = OrderPaymentTermSettings.Items.FirstOrDefault(x => x.IsDeposit);
            var shipping = OrderPaymentTermSettings.Items.FirstOrDefault(x => !x.IsDeposit);

            // Server totals are applied only when there is both a deposit row and a non-deposit
            // row; the first of each is used.
            if (deposit == null || shipping == null) 
            { 
                return;
            }
            
            // Example: two orders with deposits 100 and null, paid 40 and 60, give Amount 100 and
            // PaidAmount 100. The shipping row's DepositDue takes the summed shipping amount due.
            deposit.Amount = orders.Sum(x => x.DepositAmount ?? 0);
            deposit.DepositDue = orders.Sum(x => x.DepositAmountDue);
            deposit.PaidAmount = orders.Sum(x => x.DepositPaidAmount);
            shipping.Amount = orders.Sum(x => x.ShippingAmount);
            shipping.PaidAmount = orders.Sum(x => x.ShippingPaidAmount);
            shipping.DepositDue = orders.Sum(x => x.ShippingAmountDue);
            OrderPaymentTermSettings.ItemsChanged();
        }

        #region Document-tag inline assignment
        // Mirrors the saved tag and whole-bill attention reason into the header
        // selections without writing to Model.
        private void PopulateInlineAssignmentSelections()
        {
            // With the flags set, the setters return before opening their dialogs; try/finally
            // clears each flag even if a setter throws.
            _suppressTagAssign = true;
            try
            {
                SelectedTag = Model.TagId is null
                    ? null
                    : new DocumentTagDto
                    {
                        Id = Model.TagId,
                        Name = Model.TagName,
                        Color = Model.TagColor,
                        BusinessObjectType = BusinessObjectType.SaleOrder
                    };
            }
            finally
            {
                _suppressTagAssign = false;
            }

            _suppressAttentionNeededReasonAssign = true;
            try
            {
                SelectedAttentionNeededReason = Model.AttentionNeededReasonId is null
                    ? null
                    : new AttentionNeededReasonListItemDto
                    {
                        Id = Model.AttentionNeededReasonId,
                        Name = Model.AttentionNeededReasonName,
                        Description = Model.AttentionNeededReasonDescription,
                        BusinessObjectType = BusinessObjectType.SaleOrder
                    };
            }
            finally
            {
                _suppressAttentionNeededReasonAssign = false;
            }
        }

        private async Task<bool> SearchTagsByName(SearchFilterModel filter)
        {
            // Only active tags for sale orders are offered; paging works as in the other searches.
            var result = await _documentTagService.Search(new DocumentTagFilter
            {
                Name = filter.Search,
                Skip = filter.Skip,
                Take = filter.Take,
                ActiveState = ActiveState.Active,
                BusinessObjectType = BusinessObjectType.SaleOrder
            });

            if (filter.Skip == 0)
            {
                TagSuggestions = new ObservableRangeCollection<DocumentTagDto>(result);
            }
            else
            {
                TagSuggestions.AddRange(result);
            }

            return result.Any();
        }

        private void AddNewTag(string? name)
        {
            // The typed name and the sale order type reach the tag dialog through ViewParams.
            ViewParams["Id"] = null;
            ViewParams["AddNewSearch"] = name;
            ViewParams["InputParameter"] = BusinessObjectType.SaleOrder;

            var created = _navigationExplorer.ShowDocumentTagEditDialog()
                .GetOutputResult<DocumentTagDto>();

            if (created is null)
            {
                return;
            }

            // The suggestions list is created when no search has run yet; the new tag is added at
            // the top.
            TagSuggestions ??= [];
            TagSuggestions.Insert(0, created);
            // Set without the suppress flag, so a saved order whose tag changes goes through the
            // confirm dialog.
            SelectedTag = created;
        }

        private async Task<bool> SearchAttentionNeededReasonsByName(SearchFilterModel filter)
        {
            // Reasons are filtered by name and sale order type only, with no active-state filter,
            // unlike the tag search.
            var result = await _attentionNeededReasonService.Search(new AttentionNeededReasonFilter
            {
                Name = filter.Search,
                BusinessObjectType = BusinessObjectType.SaleOrder,
                Skip = filter.Skip,
                Take = filter.Take
            });

            if (filter.Skip == 0)
            {
                AttentionNeededReasonSuggestions = new ObservableRangeCollection<AttentionNeededReasonListItemDto>(result);
            }
            else
            {
                AttentionNeededReasonSuggestions.AddRange(result);
            }

            return result.Any();
        }

        private void AddNewAttentionNeededReason(string? name)
        {
            ViewParams["Id"] = null;
            ViewParams["AddNewSearch"] = name;
            ViewParams["InputParameter"] = BusinessObjectType.SaleOrder;

            var created = _navigationExplorer.ShowAttentionNeededReasonEditDialog()
                .GetOutputResult<AttentionNeededReasonDto>();

            // A cancelled dialog or a reason without an id adds nothing.
            if (created?.Id is null)
            {
                return;
            }

            var listItem = new AttentionNeededReasonListItemDto
            {
                Id = created.Id,
                Name = created.Name,
                Description = created.Description,
                BusinessObjectType = created.BusinessObjectType
            };

            AttentionNeededReasonSuggestions ??= [];
            AttentionNeededReasonSuggestions.Insert(0, listItem);
            // Selecting the new reason through the setter sends it through the confirm dialog, as
            // a pick from the list would.
            SelectedAttentionNeededReason = listItem;
        }

        private async Task OpenAttentionNeededDialog()
        {
            var returned = await _tagAttentionController.OpenAttentionNeededDialog(
                BuildAttentionEntries(),
                BusinessObjectType.SaleOrder);

            // An empty or null result changes nothing.
            if (returned == null || returned.Count == 0)
            {
                return;
            }

            foreach (var entry in returned)
            {
                // A returned whole-order entry clears the reason and its audit fields on the
                // model, and the selection is cleared under the suppress flag so no dialog opens.
                if (entry.IsWholeBill)
                {
                    Model.AttentionNeededReasonId = null;
                    Model.AttentionNeededReasonName = null;
                    Model.AttentionNeededReasonDescription = null;
                    Model.AttentionNeededCreatedDate = null;
                    Model.AttentionNeededUserName = null;

                    _suppressAttentionNeededReasonAssign = true;
                    try
                    {
                        SelectedAttentionNeededReason = null;
                    }
                    finally
                    {
                        _suppressAttentionNeededReasonAssign = false;
                    }

                    RaisePropertyChanged(() => AttentionNeededReasonId);
                    RaisePropertyChanged(() => AttentionNeededReasonName);
                    RaisePropertyChanged(() => AttentionNeededReasonDescription);
                    RaisePropertyChanged(() => HasAttentionNeededReason);
                    continue;
                }

                // A line entry clears the reason on the row with the same id; entries without a
                // matching row are ignored.
                var lineItem = OrderItems?.FirstOrDefault(x => x.Model?.Id == entry.EntityId);

                if (lineItem?.Model is not null)
                {
                    lineItem.Model.AttentionNeededReason = null;
                }
            }

            // The counts are raised after all entries are processed, since they are derived from
            // the model and the rows.
            RaisePropertyChanged(() => AttentionEntriesCount);
            RaisePropertyChanged(() => LineAttentionCount);
            RaisePropertyChanged(() => HasLineAttention);
            RaisePropertyChanged(() => HasAnyAttention);

            // The model is broadcast with the attention-changed message so other views holding
            // this order can update.
            _tagAttentionController.NotifyModelChanged(EventMessageTypes.SalesOrderAttentionNeededChanged, Model);
        }
        #endregion
    }
}
