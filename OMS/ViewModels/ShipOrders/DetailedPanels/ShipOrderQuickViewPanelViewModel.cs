/*
 * Backs a quick-view side panel for one ship order. RefreshInternal loads the order and builds its
 * line, expense and packing views, totals, serial-number tags, company settings, shipping-lock
 * banner and delivery-proof flags, and only then sets IsDataInitialized, so that later property
 * edits mark the order changed. Edits go through SetProperty onto the loaded Model. Saving reloads
 * the full order from the server, copies the panel's fields onto that copy and saves it. Print,
 * save-report and email paths first pass a gate: it either ships the order, when the order's
 * bucket requires that, or offers to save unsaved edits. The class also handles LTL pallet entry,
 * outbound address labels with an optional master-case pallet run, account-lock overrides, and
 * inline document-tag and attention-needed pickers.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Linq.Expressions;
using System.Threading.Tasks;
using MireDex.Client.Commands;
using MireDex.Client.Utils;
using Microsoft.VisualStudio.Threading;
using OMS.Core.Base.Security;
using OMS.Core.Managers;
using OMS.Core.Providers;
using OMS.Domain.Models.DocumentTags;
using OMS.Domain.Models.Filter;
using OMS.Domain.Models.Note;
using OMS.Domain.Models.ShipOrders;
using OMS.Helpers.AttachFiles;
using OMS.Helpers.CartonLabelPrint;
using OMS.Helpers.Report;
using OMS.Models.Shared.Base;
using OMS.Models.Shared.Customer.Hold.AccountLock;
using OMS.Models.Shared.Dictionaries.AttentionNeededReason;
using OMS.Models.Shared.Dictionaries.Carrier;
using OMS.Models.Shared.Dictionaries.DocumentTag;
using OMS.Models.Shared.Dictionaries.DynamicDictionary;
using OMS.Models.Shared.Dictionaries.FreightPacking;
using OMS.Models.Shared.Dictionaries.Pallet;
using OMS.Models.Shared.Dictionaries.Zones;
using OMS.Models.Shared.Enums;
using OMS.Models.Shared.Files;
using OMS.Models.Shared.Filter;
using OMS.Models.Shared.Filter.Dictionary;
using OMS.Models.Shared.Filter.DynamicDictionary;
using OMS.Models.Shared.Notes;
using OMS.Models.Shared.Packing;
using OMS.Models.Shared.Settings;
using OMS.Models.Shared.ShipOrder;
using OMS.Models.Shared.ShipOrder.Save;
using OMS.Models.Shared.User;
using OMS.Navigation;
using OMS.Remote.Services;
using OMS.Remote.Services.Customer;
using OMS.Remote.Services.Dictionaries;
using OMS.Remote.Services.Invoice;
using OMS.Remote.Services.Orders.SaleOrder;
using OMS.Remote.Services.Orders.ShipOrder;
using OMS.Remote.Services.User;
using OMS.Resources;
using OMS.Shared.Common.Enums;
using OMS.Shared.Common.Enums.Dictionaries;
using OMS.Shared.Common.Enums.FreightPacking;
using OMS.Shared.Common.Enums.ShipOrders;
using OMS.Shared.Common.Extensions.ShipOrder;
using OMS.Shared.Common.Enums.Storage;
using OMS.Shared.Common.Enums.Pallet;
using OMS.Shared.Common.Extensions;
using OMS.View.Core.UserControls.Base;
using OMS.Shared.Common.Models;
using OMS.Shared.Common.Models.Address;
using OMS.Shared.Common.Primitives.Scalar.SerialNumbers;
using OMS.UserControls.EcommerceShippingSchedule.Dialogs;
using OMS.UserControls.Ship.Dialogs;
using OMS.Utils;
using OMS.Utils.Helpers.Messenger;
using OMS.View.Core.Controls.Dialog;
using OMS.View.Core.Extensions;
using OMS.ViewModels.Core.AttachFiles;
using OMS.ViewModels.Core.Attributes;
using OMS.ViewModels.Core.Base;
using OMS.ViewModels.Core.Helpers;
using OMS.ViewModels.Core.Helpers.Interfaces;
using OMS.ViewModels.Core.Managers;
using OMS.ViewModels.Core.Navigation;
using OMS.ViewModels.Core.Report.ShipOrder;
using OMS.ViewModels.Core.Validation;
using OMS.ViewModels.Customer.AccountLock;
using OMS.ViewModels.Customer.HoldDetailPanel;
using OMS.ViewModels.DocumentTags;
using OMS.ViewModels.LocationTags;
using OMS.ViewModels.SaleOrder.Managers;

namespace OMS.ViewModels.ShipOrders.DetailedPanels
{
    using Dictionary = OMS.Resources.Dictionary;
    public partial class ShipOrderQuickViewPanelViewModel : QuickViewAttachmentsPanelViewModel<ShipOrderModel>
    {
        private readonly AddressManager _addressManager;
        private readonly ShipOrderService _shipOrderService;
        private readonly PalletService _palletService;
        private readonly LocationTagsController _locationTagsController;
        private readonly LabelPrintProvider _labelPrintProvider;
        private readonly ShipOrderLabelPrintHelper _shipOrderLabelPrintHelper;
        /// <summary>
        /// Pallet count from the last master-case label run. TotalOutboundUnitsDisplay reads it
        /// only while _isMasterCaseMode is true, and shows null as 0.
        /// </summary>
        private decimal? _createdOutboundUnitCount;
        /// <summary>
        /// Set to true by the master-case branch of PrintOutboundAddressLabelAsync. Once it is
        /// true, TotalOutboundUnitsDisplay shows the captured pallet count instead of the live sum
        /// of line pallet counts.
        /// </summary>
        private bool _isMasterCaseMode;

        /// <summary>
        /// InitLocationTags wires its commands after each load, so they open the manage-tag and
        /// history dialogs for the order loaded at that time.
        /// </summary>
        public LocationTagsPanelViewModel LocationTags { get; } = new LocationTagsPanelViewModel();

        private readonly ITransactionNavigationHelper _transactionNavigationHelper;
        private readonly ZoneService _zoneService;
        private readonly CarrierService _carrierService;
        private readonly ISendNotificationManager _sendNotificationManager;
        private readonly ShipOrderPrintService _shipOrderPrintService;
        private readonly CompanySettingsProvider _companySettingsProvider;
        private readonly InvoiceService _invoiceService;
        private readonly InvoicePrintService _invoicePrintService;
        private readonly BillOfLadingPrintService _billOfLadingPrintService;
        private readonly ShipOrderPrintManager _shipOrderPrintManager;
        private readonly IFormBuilderSettingsManager _formBuilderSettingsManager;
        private readonly NavigationExplorer _navigationExplorer;
        private readonly SaleOrderService _saleOrderService;
        private readonly DynamicDictionaryService _dynamicDictionaryService;
        private readonly ShipOrderItemService _shipOrderItemService;
        /// <summary>
        /// Built in the constructor over SerialNumbersSource. InitSerialNumbers asks it for each
        /// line's serial numbers by line id.
        /// </summary>
        private readonly AsyncSerialNumbers _serialNumbers;
        private readonly MessageDialog _messageDialog;
        private readonly UserService _userService;
        private readonly SecurityManager _securityManager;
        private readonly SaleOrderEditAbilityManager _saleOrderEditAbilityManager;
        private readonly DocumentTagService _documentTagService;
        private readonly AttentionNeededReasonService _attentionNeededReasonService;
        private readonly DocumentTagAttentionController _tagAttentionController;
        private readonly ShipBeforePrintManager _shipBeforePrintManager;
        private readonly FileStorageService _fileStorageService;

        /// <summary>
        /// Delivery-proof flags. Every load and every clear resets them, and LoadDeliveryProofState
        /// fills them for shipped orders.
        /// </summary>
        private bool _hasSignature;
        private bool _hasProofOfDelivery;
        private ObservableRangeCollection<ShipOrderQuickViewPanelItemViewModel> _orderItems;
        private ObservableRangeCollection<ShipOrderQuickViewPanelExpenseItemViewModel> _expenses;
        private ObservableRangeCollection<CarrierDto> _carriers;
        private ObservableRangeCollection<DynamicDictionaryItemDto> _ltlPaymentTerms;
        private bool _itemsRadioButtonIsChecked;
        private bool _expensesRadioButtonIsChecked;
        private long _itemsCount;
        private long _expensesCount;
        /// <summary>
        /// Copied from company settings by LoadRequisites and read by RefreshInternal when it
        /// strips the customer name from the ship-to lines.
        /// </summary>
        private bool _hideCustomerNameOnShipToAddress;
        private string _customerName;
        /// <summary>
        /// TotalQty and TotalPallets are computed by RefreshInternal and reset by
        /// ClearDataInternal.
        /// </summary>
        private decimal _totalQty;
        private decimal? _totalPallets;
        private NameDto _saleOrder;
        private readonly AccountLockService _accountLockService;
        private ObservableRangeCollection<NameDto> _zones;
        private ObservableCollection<UserListItemDto> _users;
        private ObservableCollection<UserListItemDto> _checkers;
        private bool _isView;
        /// <summary>
        /// Past-due state from the last banner load. When RefreshedPastDue is true,
        /// LoadShippingLockBannerAsync shows this message in place of the ordinary lock text.
        /// </summary>
        private bool _isRefreshedPastDue;
        private string _refreshedPastDueMessage;
        private ObservableRangeCollection<DocumentTagDto> _tagSuggestions;
        private DocumentTagDto _selectedTag;
        /// <summary>
        /// These two suppress flags are raised only around selections this class assigns itself: on
        /// load, and when a whole-bill attention entry is cleared. Each is lowered in a finally
        /// block.
        /// </summary>
        private bool _suppressTagAssign;
        private ObservableRangeCollection<AttentionNeededReasonListItemDto> _attentionNeededReasonSuggestions;
        private AttentionNeededReasonListItemDto _selectedAttentionNeededReason;
        private bool _suppressAttentionNeededReasonAssign;

        /// <summary>
        /// AccountLockBanner carries both the shipping-lock text and the past-due text.
        /// PastDueDetailsCard is filled by ShowPastDueDetails.
        /// </summary>
        public AccountLockBannerViewModel AccountLockBanner { get; } = new AccountLockBannerViewModel();
        public AccountLockBannerViewModel OrderLockBanner { get; } = new AccountLockBannerViewModel();
        public HoldDetailCardViewModel PastDueDetailsCard { get; } = new HoldDetailCardViewModel();

        /// <summary>
        /// Stores the injected services. The only object built here is the serial-number loader. It
        /// receives SerialNumbersSource as a delegate, so OrderItems is read when that delegate
        /// runs, not during construction.
        /// </summary>
        public ShipOrderQuickViewPanelViewModel(
            IValidationManager validationManager,
            ViewParams viewParams,
            NavigationManager navigationManager,
            Messenger messenger,
            ShipOrderService shipOrderService,
            ITransactionNavigationHelper transactionNavigationHelper,
            ZoneService zoneService,
            CarrierService carrierService,
            ISendNotificationManager sendNotificationManager,
            ShipOrderPrintService shipOrderPrintService,
            CompanySettingsProvider companySettingsProvider,
            InvoiceService invoiceService,
            InvoicePrintService invoicePrintService,
            BillOfLadingPrintService billOfLadingPrintService,
            ShipOrderPrintManager shipOrderPrintManager,
            IFormBuilderSettingsManager formBuilderSettingsManager,
            NavigationExplorer navigationExplorer,
            SaleOrderService saleOrderService,
            DynamicDictionaryService dynamicDictionaryService,
            ShipOrderItemService shipOrderItemService,
            MessageDialog messageDialog,
            AddressManager addressManager,
            UserService userService,
            SecurityManager securityManager,
            SaleOrderEditAbilityManager saleOrderEditAbilityManager,
            DocumentTagService documentTagService,
            AttentionNeededReasonService attentionNeededReasonService,
            DocumentTagAttentionController tagAttentionController,
            AccountLockService accountLockService,
            ShipBeforePrintManager shipBeforePrintManager,
            FileStorageService fileStorageService,
            PalletService palletService,
            LabelPrintProvider labelPrintProvider,
            ShipOrderLabelPrintHelper shipOrderLabelPrintHelper,
            AttachFilesListViewModel attachFilesListViewModel,
            LocationTagsController locationTagsController) : base(validationManager, viewParams, navigationManager, messenger, attachFilesListViewModel)
        {
            _palletService = palletService;
            _locationTagsController = locationTagsController;
            _labelPrintProvider = labelPrintProvider;
            _shipOrderLabelPrintHelper = shipOrderLabelPrintHelper;
            _accountLockService = accountLockService;
            _fileStorageService = fileStorageService;
            _shipOrderService = shipOrderService;
            _transactionNavigationHelper = transactionNavigationHelper;
            _zoneService = zoneService;
            _carrierService = carrierService;
            _sendNotificationManager = sendNotificationManager;
            _shipOrderPrintService = shipOrderPrintService;
            _companySettingsProvider = companySettingsProvider;
            _invoiceService = invoiceService;
            _invoicePrintService = invoicePrintService;
            _billOfLadingPrintService = billOfLadingPrintService;
            _shipOrderPrintService = shipOrderPrintService;
            _shipOrderPrintManager = shipOrderPrintManager;
            _formBuilderSettingsManager = formBuilderSettingsManager;
            _navigationExplorer = navigationExplorer;
            _saleOrderService = saleOrderService;
            _dynamicDictionaryService = dynamicDictionaryService;
            _userService = userService;
            _securityManager = securityManager;
            _saleOrderEditAbilityManager = saleOrderEditAbilityManager;
            _shipOrderItemService = shipOrderItemService;
            _messageDialog = messageDialog;
            _addressManager = addressManager;
            _documentTagService = documentTagService;
            _attentionNeededReasonService = attentionNeededReasonService;
            _tagAttentionController = tagAttentionController;
            _shipBeforePrintManager = shipBeforePrintManager;
            _serialNumbers = new AsyncSerialNumbers(SerialNumbersSource);
        }

        #region Commands

        /// <summary>
        /// Each command property binds one handler of this class through the base GetCommand or
        /// GetAsyncCommand helper. The property expression identifies the command.
        /// </summary>
        public DelegateCommand OpenShipOrderEditCommand => GetCommand(() => OpenShipOrderEditCommand, OpenShipOrderEdit);

        public DelegateCommand SaveNotesCommand => GetCommand(() => SaveNotesCommand, SaveNotes);

        /// <summary>
        /// The search handlers take a SearchFilterModel page. A page with Skip 0 replaces the
        /// suggestion list, so a new search text starts fresh; later pages are appended.
        /// </summary>
        public AsyncDelegateCommand<SearchFilterModel> SearchZonesCommand => GetAsyncCommand<AsyncDelegateCommand<SearchFilterModel>, SearchFilterModel>(() => SearchZonesCommand, SearchZones);

        public DelegateCommand AddNewZoneCommand => GetCommand<DelegateCommand, string>(() => AddNewZoneCommand, AddZone);

        public AsyncDelegateCommand<SearchFilterModel> SearchCarriersByNameCommand => GetAsyncCommand<AsyncDelegateCommand<SearchFilterModel>, SearchFilterModel>(() => SearchCarriersByNameCommand, SearchCarriersByName);

        /// <summary>
        /// Saves the panel and then opens the LTL pallets dialog; UpdateLtlInfoAsync shows the full
        /// order of steps.
        /// </summary>
        public SimpleAsyncDelegateCommand UpdateLtlInfoCommand => GetAsyncCommand(() => UpdateLtlInfoCommand, UpdateLtlInfoAsync);

        public DelegateCommand ShowTrackingInfoCommand => GetCommand(() => ShowTrackingInfoCommand, ShowTrackingInfo);

        public AsyncDelegateCommand<SearchFilterModel> SearchLtlPaymentTermsByNameCommand => GetAsyncCommand<AsyncDelegateCommand<SearchFilterModel>, SearchFilterModel>(() => SearchLtlPaymentTermsByNameCommand, SearchLtlPaymentTermsByName);

        public AsyncDelegateCommand<INameModel> OpenDocumentCommand => GetAsyncCommand<AsyncDelegateCommand<INameModel>, INameModel>(() => OpenDocumentCommand, OpenDocumentAsync);
        #endregion

        #region Properties
        public bool IsView => _isView;

        public bool HideCustomerNameOnShipToAddress => _hideCustomerNameOnShipToAddress;

        public bool ContactCardRequiredOnAddressPopup { get; set; }

        public AddressValidationSettingsRuleDto AddressValidationSettingsRule { get; set; }

        /// <summary>
        /// SetProperty sets it once IsDataInitialized is true, and RefreshInternal clears it.
        /// CheckIsPrinted and ShipBeforePrint read it to decide whether unsaved edits exist.
        /// </summary>
        public bool IsChanged { get; set; }

        /// <summary>
        /// Set at the end of each Refresh. Used by SetProperty to gate IsChanged so that
        /// changes raised while the order is loading don't flag a pristine order as modified.
        /// </summary>
        public bool IsDataInitialized { get; set; }

        public string TitleNumber => Model?.ShipOrderNumber;

        public string CustomerName => _customerName;

        public string RepName => Model?.SalesRepresentative?.Name;

        public string Store => Model?.Warehouse?.Name;

        public string TrackingNumber
        {
            get => Model?.TrackingNumber;
            // Like the other SetProperty-backed fields, a write goes onto Model and sets IsChanged
            // once the order has finished loading.
            set => SetProperty(() => TrackingNumber, () => Model.TrackingNumber, Model, value);
        }

        public ObservableRangeCollection<DynamicDictionaryItemDto> LtlPaymentTerms
        {
            get => _ltlPaymentTerms;
            set { _ltlPaymentTerms = value; RaisePropertyChanged(() => LtlPaymentTerms); }
        }

        /// <summary>
        /// Has no setter here. SaveInternal copies whatever value the Model holds onto the saved
        /// order.
        /// </summary>
        public DynamicDictionaryItemDto LtlPaymentTerm => Model?.LtlPaymentTerm;

        public string PickupNumber
        {
            get => Model?.PickupNumber;
            set => SetProperty(() => PickupNumber, () => Model.PickupNumber, Model, value);
        }

        public DynamicDictionaryItemDto ScacCode
        {
            get => Model?.ScacCode;
            set => SetProperty(() => ScacCode, () => Model.ScacCode, Model, value);
        }

        public decimal? Pallets
        {
            // The order's LTL pallet count. UpdateLtlInfoInternal overwrites it with the number of
            // pallets the dialog returns, replacing any value the user typed.
            get => Model?.LtlNumOfPallets;
            set => SetProperty(() => Pallets, () => Model.LtlNumOfPallets, Model, value);
        }

        public bool AddOn => Model?.AddOn ?? false;

        /// <summary>
        /// Disabled unless the server marks the LTL pallet count editable, and also disabled for
        /// add-on orders. A null Model counts as not editable, so the field is disabled before
        /// load.
        /// </summary>
        public bool IsPalletsDisabled => !(Model?.CanEditLtlNumOfPallets ?? false) || AddOn;

        /// <summary>
        /// Sums NumberOfPallets over the lines that have a value, empty rows included; with no
        /// OrderItems the total is 0. Example: lines with 1.5, no value and 2 give 3.5.
        /// </summary>
        public decimal? TotalPalletsCalculated => OrderItems?.Where(x => x.Model.NumberOfPallets.HasValue).Sum(x => x.Model.NumberOfPallets) ?? 0m;

        // Total Number of Outbound Units displayed next to the Pallets field.
        // Non master-case: live sum of pallet counts.
        // Master-case mode: the count captured after generation completes.
        public decimal? TotalOutboundUnitsDisplay => _isMasterCaseMode ? (_createdOutboundUnitCount ?? 0m) : TotalPalletsCalculated;

        /// <summary>
        /// Stored case count. When it is null, UpdateLtlInfoInternal prefills the dialog with
        /// TotalCasesCalculated instead.
        /// </summary>
        public decimal? CasesTotal
        {
            get => Model?.CasesTotal;
            set => SetProperty(() => CasesTotal, () => Model.CasesTotal, Model, value);
        }

        public decimal TotalQty
        {
            get => _totalQty;
            set { _totalQty = value; RaisePropertyChanged(() => TotalQty); }
        }

        public decimal? TotalPallets
        {
            get => _totalPallets;
            set { _totalPallets = value; RaisePropertyChanged(() => TotalPallets); }
        }

        /// <summary>
        /// Weight computed on the server. When TotalWeightOverriden is set, the LTL dialog and
        /// SaveLtlPallets use it in place of this value.
        /// </summary>
        public decimal? TotalWeight => Model?.TotalWeight;

        public decimal? TotalWeightOverriden
        {
            get => Model?.TotalWeightOverriden;
            set => SetProperty(() => TotalWeightOverriden, () => Model.TotalWeightOverriden, Model, value);
        }

        public DateTime? SaleOrderDate => Model?.SaleOrderDate;

        public DateTime? ShippedDate => Model?.DateOfShipping;

        public string ShippedByName => Model?.ShippedByName;

        public bool HasSignature
        {
            get => _hasSignature;
            set { _hasSignature = value; RaisePropertyChanged(() => HasSignature); }
        }

        public bool HasProofOfDelivery
        {
            get => _hasProofOfDelivery;
            set { _hasProofOfDelivery = value; RaisePropertyChanged(() => HasProofOfDelivery); }
        }

        public bool HasLabels => Model?.HasLabels ?? false;

        public DateTime? ShipmentDate => Model?.ShipmentDate;

        public DateTime? ActualShipDate => Model?.ActualShipDate;

        /// <summary>
        /// With no Model these fall back to NotPicked and NoPallets, so bindings always get a
        /// defined value.
        /// </summary>
        public PickedStatus ShipOrderPickedStatus => Model?.ShipOrderPickedStatus ?? PickedStatus.NotPicked;

        public ShipOrderPalletAssignStatus PalletAssignStatus => Model?.PalletAssignStatus ?? ShipOrderPalletAssignStatus.NoPallets;

        public string TruckType => Model?.TruckType?.Name;

        public string ShippingInstructions => Model?.ShippingInstructions;

        public NameDto SaleOrder => _saleOrder;

        public OrderAddressDto BillingAddress => Model?.OrderBillingAddress;

        /// <summary>
        /// The rule names ValidateShippingAddress as its action and asks for a null value to be
        /// validated too. ValidateBeforeSave triggers it explicitly.
        /// </summary>
        [ActionRule(Action = "ValidateShippingAddress", ErrorMessage = "“Shipping To” field is required", ValidateNullValue = true)]
        public OrderAddressDto ShippingAddress => Model?.OrderShippingAddress;

        public ObservableRangeCollection<ShipOrderQuickViewPanelItemViewModel> OrderItems
        {
            get => _orderItems;
            set { _orderItems = value; RaisePropertyChanged(() => OrderItems); }
        }

        public ObservableRangeCollection<ShipOrderQuickViewPanelExpenseItemViewModel> Expenses
        {
            get => _expenses;
            set { _expenses = value; RaisePropertyChanged(() => Expenses); }
        }

        /// <summary>
        /// Copied from company settings by LoadRequisites.
        /// </summary>
        public bool UseExpenses { get; set; }

        /// <summary>
        /// Copied from company settings on each refresh. When it is false and the order's route has
        /// been printed, Save and UpdateLtlInfoAsync refuse to continue. ShipBeforePrint refuses
        /// too, but only when there are unsaved edits.
        /// </summary>
        public bool AllowEditSoIfDocumentsPrintOnRoutes { get; set; }

        public bool ItemsRadioButtonIsChecked => _itemsRadioButtonIsChecked;

        public bool ExpensesRadioButtonIsChecked => _expensesRadioButtonIsChecked;

        public long ItemsCount
        {
            get => _itemsCount;
            set { _itemsCount = value; RaisePropertyChanged(() => ItemsCount); }
        }

        public long ExpensesCount
        {
            get => _expensesCount;
            set { _expensesCount = value; RaisePropertyChanged(() => ExpensesCount); }
        }

        /// <summary>
        /// The live note collection of the Model. SaveNotes sends this collection as it stands.
        /// </summary>
        public ObservableCollection<OrderNoteModel> Notes => Model?.Notes;

        public bool ShowUnitPerCaseColumn { get; set; }

        public bool ShowNumOfCasesColumn { get; set; }

        /// <summary>
        /// Set by LoadRequisites. TrySetZone consults it; SetShippingZoneFromAddress does not.
        /// </summary>
        public bool DontChangeShippingZoneAfterShippingAddressChangingOnSoSho { get; set; }

        /// <summary>
        /// Limited to 50 characters by the StringLengthRule. SaveInternal copies it onto the saved
        /// order.
        /// </summary>
        [StringLengthRule(50)]
        public string AmountToCollect { get => Model?.AmountToCollect; set => SetProperty(() => AmountToCollect, () => Model.AmountToCollect, Model, value); }

        public ObservableRangeCollection<NameDto> Zones
        {
            get => _zones;
            set { _zones = value; RaisePropertyChanged(() => Zones); }
        }

        /// <summary>
        /// ValidateBeforeSave checks it through ValidateShippingZone. Every refresh replaces it
        /// from the ship-to zip, and AddZone replaces it when the user creates a new active zone.
        /// </summary>
        [ActionRule(Action = "ValidateShippingZone", ErrorMessage = "“Shipping Zone” field is required", ValidateNullValue = true)]
        public NameDto ShippingZone
        {
            get => Model?.ShippingZone;
            set => SetProperty(() => ShippingZone, () => Model.ShippingZone, Model, value);
        }

        public ObservableRangeCollection<CarrierDto> Carriers
        {
            get => _carriers;
            set { _carriers = value; RaisePropertyChanged(() => Carriers); }
        }

        /// <summary>
        /// ValidateCarrier checks it. While the order has linked closed quote requests, only a
        /// Customer Provided carrier passes, and this error code is reported otherwise.
        /// </summary>
        [ActionRule(Action = "ValidateCarrier", ErrorMessageCode = "v_canNotChangeCarrierWithClosedQuoteRequests")]
        public CarrierDto Carrier { get => Model?.Carrier; set => SetProperty(() => Carrier, () => Model.Carrier, Model, value); }

        public ObservableCollection<UserListItemDto> Users
        {
            get => _users;
            set { _users = value; RaisePropertyChanged(() => Users); }
        }

        public ObservableCollection<UserListItemDto> Checkers
        {
            get => _checkers;
            set { _checkers = value; RaisePropertyChanged(() => Checkers); }
        }

        /// <summary>
        /// SaveInternal passes picker and checker suggestions to the saved order unchanged.
        /// </summary>
        public IList<UserListItemDto> SuggestedPickers => Model?.SuggestedPickers;

        public IList<UserListItemDto> SuggestedCheckers => Model?.SuggestedCheckers;

        /// <summary>
        /// Falls back to the enum's default value when no carrier is set.
        /// </summary>
        public CarrierType CarrierType => Model?.Carrier?.Type ?? default;

        public long? SaleOrderId => Model?.SaleOrderId;

        public bool ShippingZoneRequired { get; set; }

        public bool ShowArea { get; set; }

        public string AreaDictionaryName { get; set; }

        #endregion

        /// <summary>
        /// Copies the title through the base class, then shows an "order number copied" toast.
        /// </summary>
        public override void CopyTitle(string text)
        {
            base.CopyTitle(text);
            _sendNotificationManager.Success(Dictionary.m_OrderNumberWasCopied);
        }

        /// <summary>
        /// The ship order <see cref="ReloadView"/> shows.
        /// </summary>
        public long? ShipOrderId { get; set; }

        /// <summary>
        /// Loads the panel for <see cref="ShipOrderId"/>, as showing it with that id does.
        /// </summary>
        public Task ReloadView()
        {
            // Goes through InitData. A null ShipOrderId reaches InitData as null, which is not a
            // long, so nothing loads.
            return InitData(ShipOrderId);
        }

        /// <summary>
        /// Only a boxed long id starts a load. RefreshInternal is awaited, but the location-tag
        /// load is started with Forget, so callers resume before the tags arrive.
        /// </summary>
        protected override async Task InitData(object param)
        {
            if (param is long shipOrderId)
            {
                await RefreshInternal(shipOrderId);
                InitLocationTags().Forget();
            }
        }

        /// <summary>
        /// Resets both flags first, so an order that is not shipped, or has no id, shows neither.
        /// For shipped orders it lists only Signature and ProofOfDelivery attachments, and sets
        /// each flag when at least one file of that type exists.
        /// </summary>
        private async Task LoadDeliveryProofState()
        {
            HasSignature = false;
            HasProofOfDelivery = false;

            // The id is captured before the await so that the guard below can compare it with the
            // id current when the response arrives.
            var sourceId = AttachmentsSourceId;
            if (!IsShipped || sourceId == null)
            {
                return;
            }

            var files = await _fileStorageService.List(sourceId, AttachmentsSourceType, null,
                new[]
                {
                    AttachmentDocumentType.Signature,
                    AttachmentDocumentType.ProofOfDelivery
                });

            // Guard against out-of-order refresh responses: a slower earlier request
            // must not overwrite state already set by a later one.
            if (files == null || sourceId != AttachmentsSourceId)
            {
                return;
            }

            HasSignature = files.Any(x => x.AttachmentType == AttachmentDocumentType.Signature);
            HasProofOfDelivery = files.Any(x => x.AttachmentType == AttachmentDocumentType.ProofOfDelivery);
        }

        /// <summary>
        /// Attachment source for the base panel: the ship order itself, keyed by Model.Id, plus the
        /// linked sources the helper derives from the order.
        /// </summary>
        protected override StorageSourceType AttachmentsSourceType => StorageSourceType.ShipOrder;

        protected override long? AttachmentsSourceId => Model?.Id;

        protected override LinkedAttachmentSourceModel[] AttachmentsLinkedSources => AttachmentLinkedSourceHelper.ForShipOrder(Model);

        /// <summary>
        /// Resets line rows, totals, counts and proof flags to their empty values.
        /// </summary>
        protected override void ClearDataInternal()
        {
            OrderItems = null;
            TotalQty = 0;
            TotalPallets = null;
            ItemsCount = 0;
            ExpensesCount = 0;
            HasSignature = false;
            HasProofOfDelivery = false;
        }

        /// <summary>
        /// Returns the base result unchanged, but sets IsChanged when a value really changed after
        /// loading finished. Example: a zone set inside RefreshInternal before IsDataInitialized is
        /// true leaves IsChanged false; the same set after the load sets it to true.
        /// </summary>
        protected override bool SetProperty(Expression<Func<object>> firstExpression, Expression<Func<object>> secondExpression, object obj, object value, bool skipPropertyRaise = false, bool skipCanExecuteRaise = false)
        {
            var isChanged = base.SetProperty(firstExpression, secondExpression, obj, value, skipPropertyRaise, skipCanExecuteRaise);
            if (IsDataInitialized && isChanged)
            {
                IsChanged = true;
            }

            return isChanged;
        }

        /// <summary>
        /// Runs the three field rules explicitly so their errors are current, then lets the base
        /// CanSave decide. Calling base.CanSave skips the CanEdit condition that this class's own
        /// CanSave override adds.
        /// </summary>
        private bool ValidateBeforeSave()
        {
            Validate(() => ShippingAddress);
            Validate(() => ShippingZone);
            Validate(() => Carrier);

            return base.CanSave();
        }

        /// <summary>
        /// Asks the navigation helper to open the full ship order editor for this id, then closes
        /// the quick view. The busy indicator is cleared in finally even if opening throws.
        /// </summary>
        private void OpenShipOrderEdit()
        {
            try
            {
                Wait();
                _transactionNavigationHelper.OpenTransaction(BusinessObjectType.ShipOrder, Model.Id, null, null);
                ClosePanel();
            }
            finally
            {
                Wait(false);
            }
        }

        /// <summary>
        /// Does nothing when the session check fails. Otherwise it sends only the note collection
        /// for this order id; other fields and IsChanged are left untouched.
        /// </summary>
        private async void SaveNotes()
        {
            if (await OMS.Core.Helpers.SessionTimeoutHelper.ValidateAndNotifyAsync())
            {
                try
                {
                    Wait();
                    await _shipOrderService.SaveOrderNote(new OMS.Domain.Models.Orders.TargetNoteModel { Id = Model.Id.Value, Notes = Model.Notes });
                    _sendNotificationManager.Success(Resources.Dictionary.l_OrderNotesSaved);
                }
                finally
                {
                    Wait(false);
                }
            }
        }

        /// <summary>
        /// Saving needs the base conditions plus an editable panel, meaning a loaded model that is
        /// not view-only.
        /// </summary>
        protected override bool CanSave()
        {
            return base.CanSave() && CanEdit;
        }

        /// <summary>
        /// The steps run in this order: route-printed block, validation, then save. After a
        /// successful save the panel closes, Saved is raised and a PickTicketSaved message is sent.
        /// If SaveInternal throws, none of these happen and only the busy indicator is cleared.
        /// </summary>
        protected override async Task Save()
        {
            // block saving of ShipOrder if at least one related Document is printed on Routes
            if (!AllowEditSoIfDocumentsPrintOnRoutes && Model.PrintedRoute)
            {
                _messageDialog.Show(Resources.Dictionary.RoutePrinted);

                return;
            }

            if (!ValidateBeforeSave())
            {
                return;
            }

            Wait();
            try
            {
                await SaveInternal();
                ClosePanel();
                Saved?.Raise(this, EventArgs.Empty);
                Messenger.Send(EventMessageTypes.PickTicketSaved, true);
            }
            finally
            {
                Wait(false);
            }
        }

        /// <summary>
        /// Loads a fresh full copy of the order and copies the panel's editable fields onto it, so
        /// fields this panel does not show keep their server values. Both the structured addresses
        /// and their formatted text are written; a null address leaves the text null.
        /// </summary>
        private async Task SaveInternal()
        {
            var shipOrder = await _shipOrderService.Get(Model.Id.Value, OrderLoadType.Full);

            shipOrder.AmountToCollect = AmountToCollect;
            shipOrder.ShipmentDate = ShipmentDate;
            shipOrder.ActualShipDate = ActualShipDate;

            shipOrder.OrderBillingAddress = BillingAddress;
            shipOrder.BillingAddress = BillingAddress?.FormattedAddress;
            shipOrder.OrderShippingAddress = ShippingAddress;
            shipOrder.ShippingAddress = ShippingAddress?.FormattedAddress;

            shipOrder.Carrier = Carrier;
            shipOrder.ShippingZone = ShippingZone;
            shipOrder.LtlPaymentTerm = LtlPaymentTerm;

            shipOrder.SuggestedPickers = SuggestedPickers;
            shipOrder.SuggestedCheckers = SuggestedCheckers;
            shipOrder.TotalWeightOverriden = TotalWeightOverriden;
            shipOrder.TotalWeight = TotalWeight;
            shipOrder.LtlNumOfPallets = Pallets;
            shipOrder.CasesTotal = CasesTotal;

            shipOrder.AddOn = AddOn;

            // The item list sent is the freshly loaded server items with the models of the
            // Expenses rows appended. Packing items come from the freshly loaded order, not from
            // the panel.
            var shipOrderItems = shipOrder.ShipOrderItems;
            shipOrderItems.AddRange(Expenses.Select(x => x.Model).ToList());

            await _shipOrderService.Save(shipOrder, shipOrderItems, false, packingItems: shipOrder.PackingItems);
        }

        /// <summary>
        /// Looks up the zone by ship-to zip. It returns early when there is no address or zip, or
        /// when the company setting says a changed address must keep its zone.
        /// </summary>
        private async Task TrySetZone()
        {
            if (ShippingAddress == null || string.IsNullOrEmpty(ShippingAddress.Zip))
            {
                return;
            }

            if (DontChangeShippingZoneAfterShippingAddressChangingOnSoSho)
            {
                return;
            }

            ShippingZone = await _zoneService.GetByZip(ShippingAddress.Zip);
        }

        /// <summary>
        /// Called by RefreshInternal. Unlike TrySetZone, it does not consult the keep-zone setting;
        /// the lookup result is assigned as is.
        /// </summary>
        private async Task SetShippingZoneFromAddress(OrderAddressDto value)
        {
            if (value == null || string.IsNullOrEmpty(value.Zip))
            {
                return;
            }

            var result = await _zoneService.GetByZip(value.Zip);

            ShippingZone = result;
        }

        /// <summary>
        /// Fails when no order is loaded. With no linked closed quote requests, any carrier passes,
        /// including none. With them, only a non-null Customer Provided carrier passes; for
        /// example, a null carrier fails.
        /// </summary>
        private bool ValidateCarrier()
        {
            if (Model == null)
            {
                return false;
            }

            // only a 'Customer Provided' carrier is allowed if at least one linked closed QuoteRequest exists
            if (!Model.HasLinkedClosedQuoteRequests)
            {
                return true;
            }

            return Carrier != null && Carrier.Type.Equals(CarrierType.CustomerProvided);
        }

        /// <summary>
        /// Searches the LTL payment term dynamic dictionary by name, one page at a time. Skip 0
        /// replaces the list and later pages append. The result tells the caller whether this page
        /// had any rows.
        /// </summary>
        private async Task<bool> SearchLtlPaymentTermsByName(SearchFilterModel filter)
        {
            var ltlPaymentTerms = await _dynamicDictionaryService.SearchItems(new DynamicDictionaryItemFilter
            {
                DictionaryType = DynamicDictionaryType.LtlPaymentTerm,
                Name = filter.Search,
                Skip = filter.Skip,
                Take = filter.Take
            });

            if (filter.Skip == 0)
            {
                LtlPaymentTerms = new ObservableRangeCollection<DynamicDictionaryItemDto>(ltlPaymentTerms);
            }
            else
            {
                LtlPaymentTerms.AddRange(ltlPaymentTerms);
            }

            return ltlPaymentTerms.Any();
        }

        private Task<IDictionary<long, IList<string>>> SerialNumbersSource()
        {
            var itemIds = (OrderItems ?? new ObservableRangeCollection<ShipOrderQuickViewPanelItemViewModel>())
                .Where(i => i.Model.Id.HasValue)
                .ToDictionary(i => i.Model.Id.Value, i => (IList<long>)new List<long> { i.Model.Id.Value });

            return _shipOrderItemService.LoadSerialNumbers(itemIds);
        }

        /// <summary>
        /// Opens the document behind a linked name in its own editor. Returns false without
        /// navigating when the model is null or has no id.
        /// </summary>
        private async Task<bool> OpenDocumentAsync(INameModel model)
        {
            var id = ((IIdModel)model)?.Id;
            if (id == null)
            {
                return false;
            }

            await _transactionNavigationHelper.OpenTransaction(model.BusinessObjectType, id.Value, null, null);
            return true;
        }

        /// <summary>
        /// Runs the same route-printed and validation gates as Save, then saves the panel's fields
        /// before the dialog opens, so those fields stay saved even if the dialog is cancelled.
        /// After a confirmed dialog it saves the LTL data from Model and reloads the order, which
        /// also clears IsChanged.
        /// </summary>
        private async Task UpdateLtlInfoAsync()
        {
            try
            {
                // block saving of ShipOrder if at least one related Document is printed on Routes
                if (!AllowEditSoIfDocumentsPrintOnRoutes && Model.PrintedRoute)
                {
                    _messageDialog.Show(Resources.Dictionary.RoutePrinted);
                    return;
                }

                if (!ValidateBeforeSave())
                {
                    return;
                }

                Wait();

                await SaveInternal();

                if (await UpdateLtlInfoInternal())
                {
                    // Built from Model, which UpdateLtlInfoInternal has just updated from the
                    // dialog result. The weight sent is the override when one exists, otherwise
                    // the server weight.
                    var updateModel = new SaveShipOrderLtlPalletsModel
                    {
                        Id = Model.Id,
                        TrackingNumber = Model.TrackingNumber,
                        ScacCode = Model.ScacCode,
                        PickupNumber = Model.PickupNumber,
                        Pallets = Model.PackingItems,
                        CarrierVendorId = Model.VendorCarrierId,
                        TrailerNumber = Model.TrailerNumber,
                        SealNumber = Model.SealNumber,
                        SpecialInstructions = Model.LtlSpecialInstructions,
                        TotalWeight = TotalWeightOverriden ?? TotalWeight,
                        CasesTotal = CasesTotal
                    };

                    await _shipOrderService.SaveLtlPallets(updateModel);

                    await RefreshInternal(Model.Id.Value);
                }
            }
            finally
            {
                Wait(false);
            }
        }

        /// <summary>
        /// Hands the current LTL values to the dialog through ViewParams and returns false when the
        /// dialog closes without a result. An unset pallet count is prefilled with
        /// TotalPalletsCalculated, and an unset case count with TotalCasesCalculated.
        /// </summary>
        private async Task<bool> UpdateLtlInfoInternal()
        {
            ViewParams["InputParameter"] = new ShipOrderLtlPalletsInfoModel
            {
                ShipOrder = new NameDto
                {
                    Id = Model.Id,
                    BusinessObjectType = BusinessObjectType.ShipOrder,
                    Name = Model.ShipOrderNumber,
                },
                Carrier = Carrier,
                TrackingNumber = TrackingNumber,
                PickupNumber = PickupNumber,
                TrailerNumber = Model.TrailerNumber,
                SealNumber = Model.SealNumber,
                SpecialInstructions = Model.LtlSpecialInstructions,
                LtlNumOfPallets = Pallets ?? TotalPalletsCalculated,
                ScacCode = ScacCode,
                TotalWeight = TotalWeightOverriden ?? TotalWeight,
                CasesTotal = CasesTotal ?? TotalCasesCalculated,
                PackingItems = Model.PackingItems,
                VendorCarrierId = Model.VendorCarrierId
            };

            ViewParams["SkipTrackingNumberValidation"] = true;

            var dialogResult = await new DialogControl<SaveShipOrderLtlPalletsModel>(typeof(CreateLtlPalletsDialogControl)).ShowDialog();
            if (dialogResult == null)
            {
                return false;
            }

            // Values written through property setters also set IsChanged; the Model fields below
            // are written directly.
            TrackingNumber = dialogResult.TrackingNumber;
            PickupNumber = dialogResult.PickupNumber;
            ScacCode = dialogResult.ScacCode;
            // The pallet count becomes the number of pallets the dialog returned.
            Pallets = dialogResult.Pallets.Count;

            Model.VendorCarrierId = dialogResult.CarrierVendorId;
            Model.TrailerNumber = dialogResult.TrailerNumber;
            Model.SealNumber = dialogResult.SealNumber;
            Model.LtlSpecialInstructions = dialogResult.SpecialInstructions;
            // Reconciles the LTL packing rows by freight packing id. Rows missing from the dialog
            // result are removed, and dialog pallets with a new id are added. Every dialog
            // pallet's dimensions and weight are then copied onto the first row that matches it.
            // Example: existing ids 1 and 2 with dialog ids 2 and 3 leave rows 2 and 3. Packing
            // rows of other freight types are not touched.
            var existPallets = Model.PackingItems.Where(x => x.FreightPacking.Type == FreightPackingType.Ltl).ToList();
            foreach (var pallet in existPallets.Where(existing => dialogResult.Pallets.All(c => c.FreightPacking?.Id != existing.FreightPacking?.Id)).ToList())
            {
                Model.PackingItems.Remove(pallet);
            }

            var newPallets = dialogResult.Pallets.Where(x => existPallets.All(c => c.FreightPacking?.Id != x.FreightPacking?.Id)).ToList();
            Model.PackingItems.AddRange(newPallets);

            foreach (var pallet in dialogResult.Pallets)
            {
                var existPallet = Model.PackingItems.FirstOrDefault(x => FreightPackingDto.FreightEquals(x.FreightPacking, pallet.FreightPacking));
                if (existPallet != null)
                {
                    existPallet.Length = pallet.Length;
                    existPallet.Width = pallet.Width;
                    existPallet.Height = pallet.Height;
                    existPallet.Weight = pallet.Weight;
                }
            }

            // The cases total is stored only when the dialog value differs from the calculated
            // one, so accepting the calculated figure keeps CasesTotal as it was. Example:
            // calculated 6 and dialog 6 change nothing.
            if (dialogResult.CasesTotal != null && dialogResult.CasesTotal != TotalCasesCalculated)
            {
                CasesTotal = dialogResult.CasesTotal;
            }

            // Likewise, a weight equal to the server TotalWeight does not create an override.
            if (dialogResult.TotalWeight != null && dialogResult.TotalWeight != TotalWeight)
            {
                TotalWeightOverriden = dialogResult.TotalWeight;
            }

            return true;
        }

        /// <summary>
        /// Loads active warehouse users and checkers in parallel, and replaces both lists once both
        /// calls finish.
        /// </summary>
        private async void OnUserAbsenceChanged(bool absence)
        {
            var usersTask = _userService.LoadActiveByCompanyRoles(new[] { UserCompanyRole.Warehouse });
            var checkersTask = _userService.LoadActiveByCompanyRoles(new[] { UserCompanyRole.Checker });

            await Task.WhenAll(usersTask, checkersTask);
            Users = new ObservableRangeCollection<UserListItemDto>(usersTask.Result);
            Checkers = new ObservableRangeCollection<UserListItemDto>(checkersTask.Result);
        }
        /// <summary>
        /// The full load sequence. The order is fetched and deep-copied before it becomes Model.
        /// Then come the row views, totals, address tidy-up, zone, serial numbers, settings, banner
        /// and proof flags. IsDataInitialized is set last so that property writes made during the
        /// load do not count as user edits.
        /// </summary>
        private async Task RefreshInternal(long shipOrderId)
        {
            var model = await _shipOrderService.Get(shipOrderId);
            AddNewStateForRestore(model);
            Model = model;

            var companySettings = await _companySettingsProvider.Get();
            AllowEditSoIfDocumentsPrintOnRoutes = companySettings.AllowEditSoIfDocumentsPrintOnRoutes;

            // Cancelled lines are hidden only when the order asks to hide them and the order
            // itself is not cancelled. Example: with HideCancelledSOLine true, an open order drops
            // its cancelled lines, while a cancelled order shows all of them.
            OrderItems = new ObservableRangeCollection<ShipOrderQuickViewPanelItemViewModel>(Model.ShipOrderItems.Where(x => !model.HideCancelledSOLine || (model.ShipOrderStatus == ShipOrderStatus.Canceled || x.Status != ShipOrderItemStatus.CancelledItem)).Select(x => new ShipOrderQuickViewPanelItemViewModel(ValidationManager, ViewParams, NavigationManager, Messenger) { Model = x }));

            // Built from every non-cancelled line of the loaded order, whatever the hide setting.
            Expenses = new ObservableRangeCollection<ShipOrderQuickViewPanelExpenseItemViewModel>(model.ShipOrderItems.Where(x => x.Status != ShipOrderItemStatus.CancelledItem).Select(x => new ShipOrderQuickViewPanelExpenseItemViewModel(ValidationManager, ViewParams, NavigationManager, Messenger) { Model = x }));
            // Wraps the packing rows in their own collection and re-raises the calculated cases
            // total, which depends on them.
            CreatePackingItemsView();

            // The customer name and code joined by a space; for example, name Lane and code 7 give
            // "Lane 7". With no customer the text is a single space.
            _customerName = Model.Customer?.Name + ' ' + Model.Customer?.FullCode;
            RaisePropertyChanged(() => CustomerName);
            // The row views already exist, so removing cancelled lines from the model's own list
            // here keeps them out of the totals below.
            var cancelledItems = Model.ShipOrderItems.Where(x => x.Status == ShipOrderItemStatus.CancelledItem).ToList();
            foreach (var cancelledItem in cancelledItems)
            {
                Model.ShipOrderItems.Remove(cancelledItem);
            }
            // Sums line quantities, skipping sold-out lines and counting a missing quantity as 0.
            TotalQty = Model.ShipOrderItems.Where(shipOrderItem => !(shipOrderItem.Status == ShipOrderItemStatus.SoldOutItem)).Sum(x => x.TotalQty.GetValueOrDefault());
            TotalPallets = GetPalletsCount();

            // An empty attention line on the ship-to is filled from the order contact's name.
            if (string.IsNullOrWhiteSpace(Model.ShippingWhomAttn))
            {
                Model.ShippingWhomAttn = Model.Contact?.Name;
            }

            OnAddressChanged();

            // When the company hides the customer name on ship-to, the name is stripped from the
            // address lines. First the name followed by a line break is removed. Then, if a line
            // still starts with the name, every occurrence of it on that line is removed. Example:
            // "Lane\r\nDock 5" becomes "Dock 5". The flag read here is the one LoadRequisites
            // stored, and LoadRequisites runs later in this method.
            if (_hideCustomerNameOnShipToAddress)
            {
                Model.OrderShippingAddress.Address1 = Model.OrderShippingAddress.Address1?.Replace($"{Model.Customer?.Name}\r\n", "");

                if (Model.OrderShippingAddress.Address1?.StartsWith(Model.Customer?.Name) ?? false)
                {
                    Model.OrderShippingAddress.Address1 = Model.OrderShippingAddress.Address1.Replace($"{Model.Customer?.Name}", "");
                }

                if (Model.OrderShippingAddress.Address2?.StartsWith(Model.Customer?.Name) ?? false)
                {
                    Model.OrderShippingAddress.Address2 = Model.OrderShippingAddress.Address2.Replace($"{Model.Customer?.Name}", "");
                }
            }

            _orderItems.ForEach(x => x.DontUpdateQty = false);

            // IsChanged is cleared before the zone lookup. On a first load IsDataInitialized is
            // still false, so the zone assignment that follows leaves IsChanged cleared.
            IsChanged = false;

            await SetShippingZoneFromAddress(Model.OrderShippingAddress);

            UpdateCounts();
            // Serial numbers are loaded one line at a time and added to each row as tags that are
            // not saved.
            await InitSerialNumbers();

            await LoadRequisites();
            await LoadShippingLockBannerAsync();
            await LoadDeliveryProofState();

            // From here on, SetProperty changes set IsChanged.
            IsDataInitialized = true;

            // Runs after the load so that the inline pickers show the order's current tag and
            // reason.
            PopulateInlineAssignmentSelections();
        }

        private static readonly NLog.Logger Logger = NLog.LogManager.GetCurrentClassLogger();

        /// <summary>
        /// Deep copy of the order as fetched, taken before Model is replaced.
        /// </summary>
        private ShipOrderModel _stateForRestore;

        /// <summary>
        /// The inventory location that pallets made from this order are placed at; empty keeps the
        /// location the server gives them.
        /// </summary>
        public NameDto LocationReference { get; set; }

        private ObservableRangeCollection<ShipOrderPackingItemDto> _packingItems;

        /// <summary>
        /// Editing needs a loaded order in an editable (not view-only) panel.
        /// </summary>
        public bool CanEdit => Model != null && !IsView;

        /// <summary>
        /// Packing rows count as cases when there are any; otherwise the lines' case packs are summed.
        /// </summary>
        public decimal? TotalCasesCalculated
        {
            get
            {
                // Example: three packing rows give 3, whatever the case packs. With no packing
                // rows, lines with case packs 2 and 4 give 6.
                var totalPacking = Model?.PackingItems?.Count ?? 0;
                if (totalPacking > 0)
                {
                    return totalPacking;
                }

                return OrderItems?.Where(x => x.CasePack.HasValue).Sum(x => x.CasePack) ?? 0;
            }
        }

        public ObservableRangeCollection<ShipOrderPackingItemDto> PackingItems
        {
            get => _packingItems;
            set { _packingItems = value; RaisePropertyChanged(() => PackingItems); }
        }

        /// <summary>
        /// Keeps a copy of the order as loaded from the server, the state the panel's edits are
        /// measured against.
        /// </summary>
        private void AddNewStateForRestore(ShipOrderModel model)
        {
            // Because of DeepClone, later edits to Model do not reach this copy. A null model
            // stores null.
            _stateForRestore = model?.DeepClone();
        }

        /// <summary>
        /// Wraps the order's packing rows in a new observable collection, or an empty one when
        /// there are none.
        /// </summary>
        private void CreatePackingItemsView()
        {
            PackingItems = new ObservableRangeCollection<ShipOrderPackingItemDto>(Model?.PackingItems ?? new List<ShipOrderPackingItemDto>());
            RaisePropertyChanged(() => TotalCasesCalculated);
        }

        /// <summary>
        /// Only raises change notifications. RefreshInternal calls it after rewriting address text
        /// in place.
        /// </summary>
        private void OnAddressChanged()
        {
            RaisePropertyChanged(() => ShippingAddress);
            RaisePropertyChanged(() => BillingAddress);
        }

        /// <summary>
        /// Reads the company settings the panel's fields and rules use.
        /// </summary>
        private async Task LoadRequisites()
        {
            var settings = await _companySettingsProvider.Get();

            // Stored for the next refresh, which uses it to strip the customer name from the
            // ship-to lines; the view reads it through HideCustomerNameOnShipToAddress.
            _hideCustomerNameOnShipToAddress = settings.HideCustomerNameOnShipTo;
            UseExpenses = settings.UseExpensesForCustomerFlowOrders;
            ShippingZoneRequired = settings.ShippingZoneRequired;
            DontChangeShippingZoneAfterShippingAddressChangingOnSoSho = settings.DontChangeShippingZoneAfterShippingAddressChangingOnSoSho;
            AddressValidationSettingsRule = settings.SaleOrderShipToSettings;
            ContactCardRequiredOnAddressPopup = settings.ContactCardRequiredOnSaleOrderAddressPopup;
            RaisePropertyChanged(() => HideCustomerNameOnShipToAddress);
        }

        /// <summary>
        /// Unsaved panel edits are saved before a document prints when the user agrees; Cancel
        /// stops printing and No prints the stored order.
        /// </summary>
        private async Task<bool> CheckIsPrinted()
        {
            if (!IsChanged)
            {
                return true;
            }

            // If the user picks Yes but validation fails, printing stops without a save. After a
            // save, RefreshInternal clears IsChanged, so a second check straight after passes
            // without asking.
            var result = _messageDialog.Show(Dictionary.m_DoYouWantToSaveOrderBeforePrintingEmailing, MessageType.Question, System.Windows.MessageBoxButton.YesNoCancel);
            if (result == System.Windows.MessageBoxResult.Cancel)
            {
                return false;
            }

            if (result == System.Windows.MessageBoxResult.No)
            {
                return true;
            }

            if (!ValidateBeforeSave())
            {
                return false;
            }

            try
            {
                Wait();
                await SaveInternal();
                await RefreshInternal(Model.Id.Value);
            }
            finally
            {
                Wait(false);
            }

            return true;
        }

        /// <summary>
        /// Prefers real pallets: it counts distinct pallet ids across non-empty lines. Example:
        /// lines on pallets {1,2} and {2,3} give 3. With no pallets it sums the lines'
        /// NumberOfPallets, counting missing values as 0.
        /// </summary>
        private decimal? GetPalletsCount()
        {
            var pallets = OrderItems.Where(x => !x.IsEmptyItem && x.Model.Pallets != null)
                .SelectMany(x => x.Model.Pallets).DistinctBy(x => x.Id).ToList();
            if (pallets.Count > 0)
            {
                return pallets.Count;
            }

            return OrderItems.Where(x => !x.IsEmptyItem).Sum(x => x.Model.NumberOfPallets.GetValueOrDefault());
        }

        /// <summary>
        /// Reads Id.Value of every non-empty row, so those rows must have saved ids. The rows are
        /// awaited one after another.
        /// </summary>
        private async Task InitSerialNumbers()
        {
            foreach (var shipOrderItem in OrderItems.Where(x => !x.IsEmptyItem))
            {
                var serialNumbers = await _serialNumbers.Value(shipOrderItem.Model.Id.Value);
                shipOrderItem.Tags.AddRange(serialNumbers.Select(Tags.CreateNotForSave));
            }
        }

        /// <summary>
        /// ItemsCount leaves out header rows; ExpensesCount counts every expense row.
        /// </summary>
        private void UpdateCounts()
        {
            ItemsCount = OrderItems.Count(x => !x.IsHeader);
            ExpensesCount = Expenses.Count();
        }

        /// <summary>
        /// Passes the order id in a one-element Ids list to the e-commerce transaction info dialog.
        /// An order without an id does nothing.
        /// </summary>
        private async void ShowTrackingInfo()
        {
            if (!Model.Id.HasValue)
            {
                return;
            }

            ViewParams["Ids"] = new List<long> { Model.Id.Value };

            await new DialogControl<object>(typeof(ECommerceTransactionInfoDialog))
                .ShowDialog<object>(title: Dictionary.t_TrackingInfo);
        }

        #region SearchZones

        /// <summary>
        /// Searches zones of every active state by name. Skip 0 replaces Zones and later pages
        /// append.
        /// </summary>
        private async Task<bool> SearchZones(SearchFilterModel filter)
        {
            var zones = await _zoneService.SearchByName(
                new ZoneFilter(filter.GetNameFilter(), ActiveState.All));

            if (filter.Skip == 0)
            {
                Zones = new ObservableRangeCollection<NameDto>(zones);
            }
            else
            {
                Zones.AddRange(zones);
            }

            return zones.Any();
        }

        /// <summary>
        /// Opens the zone editor prefilled with the typed text. Nothing changes if the dialog is
        /// not confirmed or the new zone is inactive. Otherwise the new zone becomes the shipping
        /// zone, which sets IsChanged after load.
        /// </summary>
        private void AddZone(string name)
        {
            ViewParams["Id"] = null;
            ViewParams["AddNewSearch"] = name;
            var dialog = _navigationExplorer.ShowZoneEditDialog();
            if (dialog.Result == null || !dialog.Result.Value)
            {
                return;
            }

            var dto = dialog.GetOutputResult<ZoneDto>();
            if (dto.Inactive)
            {
                return;
            }

            var model = new NameDto
            {
                Id = dto.Id,
                Name = dto.Name
            };

            ShippingZone = model;
        }
        #endregion

        #region SearchCarriersByName

        /// <summary>
        /// Passes an empty carrier-type list with the name filter, and pages results the same way
        /// as the other pickers.
        /// </summary>
        private async Task<bool> SearchCarriersByName(SearchFilterModel filter)
        {
            var carriers = await _carrierService.Search(filter.GetNameFilter(), new List<CarrierType>());

            if (filter.Skip == 0)
            {
                Carriers = new ObservableRangeCollection<CarrierDto>(carriers);
            }
            else
            {
                Carriers.AddRange(carriers);
            }

            return carriers.Any();
        }
        #endregion

        /// <summary>
        /// Saves and ships the order before a document that requires it is printed or sent.
        /// </summary>
        private async Task<bool> ShipBeforePrint()
        {
            // An order without an id cannot be shipped. A false from the ship manager stops the
            // flow after the panel data has already been saved. On success, a ShipOrderSaved
            // message tells other views the order changed, and the panel reloads to show the
            // shipped state.
            if (Model.Id == null)
                return false;

            // block saving of ShipOrder if at least one related Document is printed on Routes
            if (!AllowEditSoIfDocumentsPrintOnRoutes && Model.PrintedRoute && IsChanged)
            {
                _messageDialog.Show(Resources.Dictionary.RoutePrinted);

                return false;
            }

            if (!ValidateBeforeSave())
            {
                return false;
            }

            try
            {
                Wait();

                await SaveInternal();

                if (!await _shipBeforePrintManager.ShipAsync(Model.Id.Value))
                {
                    return false;
                }

                Messenger.Send(EventMessageTypes.ShipOrderSaved, Model.Id);

                await RefreshInternal(Model.Id.Value);
            }
            finally
            {
                Wait(false);
            }

            return true;
        }

        /// <summary>
        /// Builds the order id list once and shares it with the row, add and history commands, then
        /// loads the tags. With no id, the list is empty.
        /// </summary>
        private Task InitLocationTags()
        {
            IList<long> shipOrderIds = Model?.Id is long id ? new List<long> { id } : new List<long>();
            LocationTags.OpenRowCommand = new AsyncDelegateCommand<LocationTagRowViewModel>(row => _locationTagsController.OpenManageTag(LocationTags, row?.Id, shipOrderIds, Model?.Number, BusinessObjectType.ShipOrder));
            LocationTags.AddNewZoneCommand = new AsyncDelegateCommand<object>(_ => _locationTagsController.OpenManageTag(LocationTags, null, shipOrderIds, Model?.Number, BusinessObjectType.ShipOrder));
            LocationTags.OpenHistoryCommand = new AsyncDelegateCommand<LocationTagRowViewModel>(_ => _locationTagsController.OpenHistory(Model?.Id, BusinessObjectType.ShipOrder));
            return _locationTagsController.Load(LocationTags, Model?.Id, BusinessObjectType.ShipOrder);
        }

        #region PrintReport
        /// <summary>
        /// Each print, save and email command below maps to one handler. The variants differ only
        /// in the flags they pass to the shared internal methods.
        /// </summary>
        public SimpleAsyncDelegateCommand PrintReportCommand => GetAsyncCommand(() => PrintReportCommand, PrintReport);
        #endregion

        #region PrintAddressLabel
        public SimpleAsyncDelegateCommand PrintOutboundAddressLabelCommand => GetAsyncCommand(() => PrintOutboundAddressLabelCommand, PrintOutboundAddressLabelAsync);
        #endregion

        #region PrintReportByOrderQty
        public SimpleAsyncDelegateCommand PrintReportByOrderQtyCommand => GetAsyncCommand(() => PrintReportByOrderQtyCommand, PrintReportByOrderQty);
        #endregion

        #region QuickPrintReport
        public SimpleAsyncDelegateCommand QuickPrintReportCommand => GetAsyncCommand(() => QuickPrintReportCommand, QuickPrintReport);
        #endregion

        #region PrintReportWithHiddenEmptyFreight
        public SimpleAsyncDelegateCommand PrintReportWithHiddenEmptyFreightCommand => GetAsyncCommand(() => PrintReportWithHiddenEmptyFreightCommand, PrintReportWithHiddenEmptyFreight);
        #endregion

        #region PrintInvoiceAndPackingSlip
        public SimpleAsyncDelegateCommand PrintInvoiceAndPackingSlipCommand => GetAsyncCommand(() => PrintInvoiceAndPackingSlipCommand, PrintInvoiceAndPackingSlip);
        #endregion

        #region PrintBillOfLadingReport
        public SimpleAsyncDelegateCommand PrintBillOfLadingReportCommand => GetAsyncCommand(() => PrintBillOfLadingReportCommand, PrintBillOfLadingReport);
        #endregion

        #region PrintExternalReport
        public SimpleAsyncDelegateCommand PrintExternalReportCommand => GetAsyncCommand(() => PrintExternalReportCommand, PrintExternalReport);
        #endregion

        #region EmailReport
        public SimpleAsyncDelegateCommand EmailReportCommand => GetAsyncCommand(() => EmailReportCommand, EmailReport);
        #endregion

        #region PrintPelvevexPackingSlipReport
        public SimpleAsyncDelegateCommand PrintPelvevexPackingSlipReportCommand => GetAsyncCommand(() => PrintPelvevexPackingSlipReportCommand, PrintPelvevexPackingSlipReport);
        #endregion

        #region PrintPelvevexPackingSlipReport4X6
        public SimpleAsyncDelegateCommand PrintPelvevexPackingSlipReport4X6Command => GetAsyncCommand(() => PrintPelvevexPackingSlipReport4X6Command, PrintPelvevexPackingSlipReport4X6);
        #endregion

        #region PrintPelvevexLabel
        public SimpleAsyncDelegateCommand PrintPelvevexLabelCommand => GetAsyncCommand(() => PrintPelvevexLabelCommand, PrintPelvevexLabel);
        #endregion

        #region SaveReport
        public SimpleAsyncDelegateCommand SaveReportCommand => GetAsyncCommand(() => SaveReportCommand, SaveReport);
        #endregion

        #region SaveReportByOrderQty
        public SimpleAsyncDelegateCommand SaveReportByOrderQtyCommand => GetAsyncCommand(() => SaveReportByOrderQtyCommand, SaveReportByOrderQty);
        #endregion

        #region QuickSaveReport
        public SimpleAsyncDelegateCommand QuickSaveReportCommand => GetAsyncCommand(() => QuickSaveReportCommand, QuickSaveReport);
        #endregion

        #region SaveBillOfLadingReport
        public SimpleAsyncDelegateCommand SaveBillOfLadingReportCommand => GetAsyncCommand(() => SaveBillOfLadingReportCommand, SaveBillOfLadingReport);
        #endregion

        #region PrintReport

        /// <summary>
        /// Standard print: not a quick print, and not by order quantity.
        /// </summary>
        private async Task PrintReport()
        {
            await PrintReportInternal(false, false, false, true);
        }

        private async Task PrintReportByOrderQty()
        {
            await PrintReportInternal(false, false, true, true);
        }

        private async Task QuickPrintReport()
        {
            await PrintReportInternal(false, true);
        }

        private async Task PrintReportWithHiddenEmptyFreight()
        {
            await PrintReportInternal(true, false);
        }

        private async Task<bool> PrintReportInternal(bool hideEmpty, bool quickPrint, bool printByOrderQty = false, bool checkCopiesCount = false)
        {
            // Shipping before print (when required) or CheckIsPrinted returning false stops all
            // printing; callers treat false as "not printed".
            if (_shipBeforePrintManager.IsRequired(Model.Bucket))
            {
                if (!await _shipBeforePrintManager.ConfirmPrintAsync())
                    return false;

                if (!await ShipBeforePrint())
                    return false;
            }
            else if (!await CheckIsPrinted())
            {
                return false;
            }

            // The print-two setting is read at print time. The report items come from
            // GetReportParamModel after the gate, so they reflect the reloaded rows when the gate
            // saved or shipped the order.
            var companySettings = await _companySettingsProvider.Get();
            var printTwoInvoicesAndPackingSlips = companySettings.PrintTwoInvoicesAndPackingSlips;

            var reportParam = GetReportParamModel(false, quickPrint, printByOrderQty);

            return await _shipOrderPrintService.PrintReport(null, reportParam.Model, reportParam.Items, false, false, null, reportParam.QuickSave, reportParam.PrintByOrderQty, printTwoInvoicesAndPackingSlips);
        }
        #endregion

        #region PrintInvoiceAndPackingSlip
        /// <summary>
        /// Invoices are loaded before the ship order report prints. They print only when that
        /// report reports success, with one print call per invoice found for this order.
        /// PrintReportInternal applies its own gate as well.
        /// </summary>
        private async Task PrintInvoiceAndPackingSlip()
        {
            if (!await CheckIsPrinted())
                return;

            var companySettings = await _companySettingsProvider.Get();

            if (!Model.Id.HasValue)
                return;

            try
            {
                Wait();
                var invoices = await _invoiceService.LoadInvoiceModelsByShipOrderIds(new List<long> { Model.Id.Value });
                if (await PrintReportInternal(false, false, true, companySettings.PrintTwoInvoicesAndPackingSlips))
                {
                    foreach (var invoice in invoices)
                    {
                        await _invoicePrintService.PrintReport(null, invoice, invoice.OrderItems, invoice.Expenses, false, false, false, null, companySettings.PrintTwoInvoicesAndPackingSlips);
                    }
                }
            }
            finally
            {
                Wait(false);
            }

        }
        #endregion

        #region PrintBillOfLadingReport
        /// <summary>
        /// Uses only the unsaved-edits gate, never the ship-before-print path.
        /// </summary>
        private async Task PrintBillOfLadingReport()
        {
            if (!await CheckIsPrinted())
                return;

            var reportParam = GetReportParamModel(false, false, false);

            await _billOfLadingPrintService.PrintReport((BaseChildControl)null, reportParam.Model, reportParam.Items);
        }
        #endregion

        #region PrintExternalReport
        /// <summary>
        /// Prints the external ship order report.
        /// </summary>
        private async Task PrintExternalReport()
        {
            // The external report is produced from the order id, so it reflects what the server
            // holds after the gate.
            if (!await CheckIsPrinted())
                return;

            await _shipOrderPrintManager.PrintExternalReportByShipOrderIds(null, new List<long> { Model.Id.Value });
        }
        #endregion

        #region PrintPelvevexReport
        /// <summary>
        /// Print Pelvevex report.
        /// </summary>
        private async Task PrintPelvevexPackingSlipReport()
        {
            await PrintPelvevexPackingSlipReportInternal(false);
        }

        private async Task PrintPelvevexPackingSlipReport4X6()
        {
            await PrintPelvevexPackingSlipReportInternal(true);
        }

        /// <summary>
        /// isSmall is true for the 4X6 variant. The report uses the panel's Model and its non-empty
        /// line rows.
        /// </summary>
        private async Task PrintPelvevexPackingSlipReportInternal(bool isSmall)
        {
            if (!await CheckIsPrinted())
                return;

            await _shipOrderPrintManager.PrintPelvevexPackingSlipReport(null, Model, GetReportParamModel(false, false, false).Items, isSmall);
        }

        private async Task PrintPelvevexLabel()
        {
            if (!await CheckIsPrinted())
                return;

            await _shipOrderPrintManager.PrintPelvevexLabel(null, Model);
        }
        #endregion

        #region EmailReport
        /// <summary>
        /// Email report.
        /// </summary>
        private async Task EmailReport()
        {
            // Same gate as printing, but with the email confirmation. When the order has a sale
            // order, its balance is loaded and written onto the Model as AmountDue and as text;
            // for example, 1234.5 becomes "$1,234.50".
            if (_shipBeforePrintManager.IsRequired(Model.Bucket))
            {
                if (!await _shipBeforePrintManager.ConfirmEmailAsync())
                    return;

                if (!await ShipBeforePrint())
                    return;
            }
            else if (!await CheckIsPrinted())
            {
                return;
            }

            var reportParam = GetReportParamModel(false, false, false);

            if (reportParam.Model.SaleOrderId != null)
            {
                var balance = await _saleOrderService.LoadBalance(reportParam.Model.SaleOrderId);

                reportParam.Model.AmountDue = balance;
                reportParam.Model.AmountDueString = balance.ToString("$#,##0.00");
            }

            await _shipOrderPrintService.EmailReport(reportParam);
        }
        #endregion

        #region SaveReport
        private async Task SaveReport()
        {
            await SaveReportInternal(false);
        }

        private async Task SaveReportByOrderQty()
        {
            await SaveReportInternal(false, true);
        }

        private async Task QuickSaveReport()
        {
            await SaveReportInternal(true);
        }

        /// <summary>
        /// Saving a report to file uses the print confirmation on the ship-before-print path.
        /// </summary>
        private async Task SaveReportInternal(bool quickSave, bool saveByOrderQty = false)
        {
            if (_shipBeforePrintManager.IsRequired(Model.Bucket))
            {
                if (!await _shipBeforePrintManager.ConfirmPrintAsync())
                    return;

                if (!await ShipBeforePrint())
                    return;
            }
            else if (!await CheckIsPrinted())
            {
                return;
            }

            var reportParam = GetReportParamModel(false, quickSave, saveByOrderQty);

            await _shipOrderPrintService.SaveReport(reportParam, false);
        }

        private async Task SaveBillOfLadingReport()
        {
            if (!await CheckIsPrinted())
                return;

            var reportParam = GetReportParamModel(false, false, false);

            await _billOfLadingPrintService.SaveReport(reportParam);
        }
        #endregion

        #region GetReportParamModel

        /// <summary>
        /// Bundles the loaded Model with the item list from GerOrderItems and passes the flags
        /// through unchanged.
        /// </summary>
        private ShipOrderReportParam GetReportParamModel(bool printCurrency, bool quickSave, bool saveByOrderQty)
        {
            var orderItems = GerOrderItems();
            var reportParam = new ShipOrderReportParam
            {
                Model = Model,
                Items = orderItems,
                PrintCurrency = printCurrency,
                QuickSave = quickSave,
                PrintByOrderQty = saveByOrderQty
            };
            return reportParam;
        }

        /// <summary>
        /// Get List of OrderItems from View Model with their group child items
        /// </summary>
        private List<ShipOrderItemModel> GerOrderItems(bool skipWithoutPack = false, bool skipGroupItems = true)
        {
            // With the default arguments, every non-empty row is returned in view order. Each
            // returned model gets ChildItems set to the models of the rows whose GroupId equals
            // its Id, written onto the line model itself; grouped rows also stay in the list.
            // Example: row 10 and row 11 with GroupId 10 give [10, 11], and row 10's ChildItems is
            // [11]. skipWithoutPack keeps only rows that have both a case-pack quantity and a case
            // pack.
            var allowGroupItems = false;
            var orderItemViewModels = OrderItems.Where(x => !x.IsEmptyItem && (!skipWithoutPack || x.QtyCasePack != null && x.CasePack != null)).ToList();
            var orderItems = new List<ShipOrderItemModel>();

            foreach (var orderItem in orderItemViewModels)
            {
                if (allowGroupItems && skipGroupItems)
                {
                    continue;
                }

                if (orderItem != null)
                {
                    var header = orderItem;

                    var rangeHeader = orderItemViewModels.Where(x => x.Model.GroupId == orderItem.Model.Id).ToList();
                    header.Model.ChildItems = rangeHeader.Select(x => x.Model).ToList();
                    orderItems.Add(orderItem.Model);
                }
                else
                {
                    orderItems.Add(orderItem.Model);
                }
            }

            return orderItems;
        }
        #endregion

        #region PrintOutboundAddressLabel
        /// <summary>
        /// Labels print only after the ship order report prints by order quantity. An earlier print
        /// count triggers a confirmation, and the label data is loaded with that count. The busy
        /// indicator covers the whole flow and is cleared in finally.
        /// </summary>
        private async Task PrintOutboundAddressLabelAsync()
        {
            try
            {
                Wait();

                // An order that must be shipped first is asked about and shipped by
                // PrintReportInternal below.
                if (!_shipBeforePrintManager.IsRequired(Model.Bucket) && !await CheckIsPrinted())
                {
                    return;
                }

                // count of single labels prior to creation
                var printCount = await _shipOrderPrintService.LoadAddresLabelsPrintCount(new List<long> { Model.Id.Value });
                // Example: a count of 2 asks whether 2 already printed labels for the listed
                // orders should print again; answering No stops here.
                if (printCount.PrintedLabelsCount > 0 && !await _messageDialog.ShowYesNoQuestion($"{printCount.PrintedLabelsCount} address label(s) for {string.Join(',', printCount.ShipOrderNumbers)} shipping requests have already been printed. Are you sure you want to print them again?"))
                {
                    return;
                }

                // When the bucket requires it, this call also runs the ship-before-print
                // confirmation and ships the order.
                if (!await PrintReportInternal(false, false, true))
                {
                    return;
                }

                var labelSize = await _shipOrderPrintService.LoadOutboundAddressLabelSize();
                // create labels
                var labels = await _shipOrderPrintService.LoadOutboundAddressDataLabels(new List<long> { Model.Id.Value }, printCount);
                // Master-case mode prints one store label per store entry, creates the pallets,
                // renders their labels under a progress window, then finalizes the pallets. The
                // displayed outbound unit count is reset to 0 first and later set to the number of
                // pallets created.
                if (_shipOrderLabelPrintHelper.MasterCasePrintPauseEnabled)
                {
                    _isMasterCaseMode = true;
                    _createdOutboundUnitCount = 0m;

                    // Store-based split labels.
                    var storeLabels = await _shipOrderPrintService.LoadMasterCaseStoreLabels(Model.Id.Value);
                    foreach (var storeLabel in storeLabels)
                    {
                        await _labelPrintProvider.PrintMasterCaseExportLabel(storeLabel, labelSize);
                    }

                    // Generate all pallets up front with a progress dialog.
                    var progress = new OMS.Controls.Dialog.ProgressWindowDialog();
                    _ = progress.ShowDialog();
                    progress.SetWait(0);
                    progress.SetStatus(Resources.Dictionary.PalletSplitting_CreatingPallets);

                    IList<PalletListDto> created;
                    // PrintSource is already refreshed by PrintReportInternal above, so pallet
                    // generation reads it directly rather than re-pulling from the server.
                    var reportParam = GetReportParamModel(false, false, false);
                    // The same PrintSource value is used for both pallet creation and label
                    // generation.
                    var printSourceSnapshot = Model.PrintSource;
                    try
                    {
                        created = await _palletService.CreateMultiplePalettes(
                            Model.Id.Value,
                            _shipOrderLabelPrintHelper.MasterCasePrintPauseSize,
                            skipStoreSplitLabel: true,
                            skipMasterCaseRows: false,
                            printSource: printSourceSnapshot);

                        // Reports PDF generation progress on the UI thread.
                        IProgress<int> pdfProgress = new Progress<int>(p =>
                        {
                            // Progress<T> posts each report to the context captured when it was
                            // created. BeginInvoke then moves the window update onto the progress
                            // window's dispatcher, and p is shown through the localized format
                            // string.
                            progress.BeginInvoke(() =>
                            {
                                progress.SetWait((float)p);
                                progress.SetStatus(string.Format(Resources.Dictionary.PalletSplitting_GeneratingPdfFormat, p));
                            });
                        });

                        await _shipOrderLabelPrintHelper.GenerateMasterCasePalletLabels(
                            Model.Id.Value,
                            created.Count,
                            labelSize,
                            reportParam,
                            quiet: true,
                            skipMasterCaseRows: false,
                            printSource: printSourceSnapshot,
                            printProgress: pdfProgress);
                    }
                    finally
                    {
                        // Runs even when pallet creation or PDF generation throws, so the window
                        // is closed on failure too.
                        progress.Advance(100);
                        progress.Close();
                    }

                    // Finalize the created pallets once the user confirms.
                    _createdOutboundUnitCount = created.Count;
                    RaisePropertyChanged(nameof(TotalOutboundUnitsDisplay));

                    // Pallets of a shipped or closed order are saved as Closed; all others are
                    // saved as Draft.
                    var shippedFlag = (Model.ShipOrderStatus == ShipOrderStatus.Shipped || Model.ShipOrderStatus.IsClosed())
                        ? PalletStatus.Closed
                        : PalletStatus.Draft;

                    // The helper receives the created pallets, the pause size and
                    // LocationReference. Each pallet it finalizes is saved through the callback
                    // under this order id, with the status chosen above.
                    await _shipOrderLabelPrintHelper.RunPalletFinalize(
                        Model.Id.Value,
                        Model.ShipOrderNumber,
                        Dictionary.ShipOrder_AddressLabelsPrinted,
                        created.Count,
                        _shipOrderLabelPrintHelper.MasterCasePrintPauseSize,
                        created,
                        LocationReference,
                        g => _palletService.SavePallet(new List<PalletListDto> { g.Pallet }, Model.Id, shippedFlag));
                }
                else
                {
                    // regular mode: print the labels as they are
                    foreach (var label in labels)
                    {
                        await _labelPrintProvider.PrintLabel(label, labelSize);
                    }
                }
            }
            finally
            {
                Wait(false);
            }
        }
        #endregion
        public SimpleAsyncDelegateCommand OverrideShippingCommand => GetAsyncCommand(() => OverrideShippingCommand, OverrideShippingAsync);

        public SimpleAsyncDelegateCommand ShowPastDueDetailsCommand => GetAsyncCommand(() => ShowPastDueDetailsCommand, ShowPastDueDetails);

        /// <summary>
        /// Both are set by LoadShippingLockBannerAsync. They have no setters, so that method raises
        /// their change notifications itself.
        /// </summary>
        public bool IsRefreshedPastDue => _isRefreshedPastDue;
        public string RefreshedPastDueMessage => _refreshedPastDueMessage;

        /// <summary>
        /// Re-pulls the shipping-block banner state from the server.
        /// </summary>
        public Task RefreshAccountLockBanner()
        {
            // Exposed so callers can refresh the banner without reloading the whole order.
            return LoadShippingLockBannerAsync();
        }

        #region PastDueDetailsPanel

        /// <summary>
        /// Needs a linked sale order; without one, the card is left as it was.
        /// </summary>
        private async Task ShowPastDueDetails()
        {
            if (SaleOrderId == null)
            {
                return;
            }

            // The card stays in its loading state until ShowDetail runs; the finally below ends it
            // when loading failed.
            PastDueDetailsCard.BeginLoading();
            try
            {
                var detail = await _saleOrderService.LoadHoldDetail(SaleOrderId.Value);
                PastDueDetailsCard.ShowDetail(detail);
            }
            finally
            {
                // On exception paths the card might still be in its loading state; clear it
                // so the user sees "No detail available" rather than a stuck skeleton.
                if (PastDueDetailsCard.IsLoading)
                {
                    PastDueDetailsCard.ShowDetail(null);
                }
            }
        }

        private async Task LoadShippingLockBannerAsync()
        {
            // CompanyId falls back to 0 when there is no customer. The sale order date falls back
            // to today only for an order with no ship date; an order that has a ship date but no
            // sale order date sends null. CustomerHasPriorShipments is always sent as false.
            var state = await _accountLockService.GetShippingState(new ShipOrderShippingLockRequestModel
            {
                CompanyId = Model?.Customer?.Id ?? 0,
                SaleOrderId = Model?.SaleOrderId,
                SaleOrderDate = Model?.SaleOrderDate ?? (Model?.DateOfShipping != null ? null : (DateTime?)DateTime.Today),
                CustomerRestrictionDays = Model?.Customer?.RestrictionDaysAfterOrderDate,
                CustomerHasPriorShipments = false,
                RestrictionStatus = Model?.RestrictionStatus,
                IsShippingBlocked = Model?.IsShippingBlocked == true
            });

            // Past-due refresh banner takes precedence over the regular shipping-lock banner
            // and is shown with its own message.
            if (state?.RefreshedPastDue == true)
            {
                _isRefreshedPastDue = true;
                _refreshedPastDueMessage = state.RefreshedPastDueMessage
                    ?? Resources.Dictionary.OrderRestrictions_RefreshedPastDueWarning;
                AccountLockBanner.SetBannerText(_refreshedPastDueMessage, isError: true);
                AccountLockBanner.ShowOverrideButton = state.RefreshedPastDue;
                RaisePropertyChanged(nameof(AccountLockBanner));
                RaisePropertyChanged(nameof(IsRefreshedPastDue));
                RaisePropertyChanged(nameof(RefreshedPastDueMessage));
                return;
            }

            // Ordinary lock state. A missing endpoint defaults to the ship-order override route,
            // and a missing reason flag defaults to false. With a null state, null text and false
            // flags are passed.
            AccountLockBanner.SetState(
                state?.BannerText,
                state?.IsError == true,
                state?.ShowOverrideButton == true,
                state?.OverrideEndpoint ?? "override-shipping-restriction-on-shiporder",
                state?.OverrideNeedsReason ?? false);

            // Clears any past-due state left over from an earlier load.
            _isRefreshedPastDue = false;
            _refreshedPastDueMessage = null;
            AccountLockBanner.ClearShippingOrder();
            RaisePropertyChanged(nameof(AccountLockBanner));
            RaisePropertyChanged(nameof(IsRefreshedPastDue));
            RaisePropertyChanged(nameof(RefreshedPastDueMessage));
        }

        #endregion

        /// <summary>
        /// E-commerce orders send the first line that is not a unit item, and that id is null when
        /// no such line exists. Both bodies carry the current user's id. A true result shows
        /// success, reloads the banner and asks other views to refresh their lock state. Any other
        /// result reports that the order was already unlocked. Failures are logged and shown, not
        /// rethrown.
        /// </summary>
        private async Task OverrideShippingAsync()
        {
            // E-commerce ship orders are overridden per line item, all others per ship order.
            string endpoint;
            object body;
            if (Model.ECommerceShipOrder != null)
            {
                endpoint = "override-shipping-restriction-on-shiporder-item";
                body = new
                {
                    shipOrderItemId = Model.ShipOrderItems.FirstOrDefault(x => !x.IsUnitItem)?.Id,
                    userId = _securityManager.CurrentUser.Id
                };
            }
            else
            {
                endpoint = "override-shipping-restriction-on-shiporder";
                body = new
                {
                    shipOrderId = Model.Id,
                    userId = _securityManager.CurrentUser.Id
                };
            }

            try
            {
                var result = await _accountLockService.OverrideShippingRestriction(endpoint, body);

                if (result?.Value == true)
                {
                    _sendNotificationManager.Success("Account unlocked.");

                    // Re-pull so the banner hides without waiting for a close/reopen.
                    await LoadShippingLockBannerAsync();

                    var shipOrderId = Model?.Id;
                    if (shipOrderId.HasValue)
                    {
                        Messenger.Send(EventMessageTypes.ShipOrderAccountLockRefreshRequested, shipOrderId.Value);
                    }
                }
                else
                {
                    _sendNotificationManager.Success("Already unlocked.");
                }
            }
            catch (Exception e)
            {
                Logger.Error(e);
                _messageDialog.Show(e);
            }
        }

        #region Document Tag

        public AsyncDelegateCommand<SearchFilterModel> SearchTagsByNameCommand => GetAsyncCommand<AsyncDelegateCommand<SearchFilterModel>, SearchFilterModel>(() => SearchTagsByNameCommand, SearchTagsByName);

        public DelegateCommand AddNewTagCommand => GetCommand<DelegateCommand, string>(() => AddNewTagCommand, AddNewTag);

        public AsyncDelegateCommand<SearchFilterModel> SearchAttentionNeededReasonsByNameCommand => GetAsyncCommand<AsyncDelegateCommand<SearchFilterModel>, SearchFilterModel>(() => SearchAttentionNeededReasonsByNameCommand, SearchAttentionNeededReasonsByName);

        public DelegateCommand AddNewAttentionNeededReasonCommand => GetCommand<DelegateCommand, string>(() => AddNewAttentionNeededReasonCommand, AddNewAttentionNeededReason);

        public SimpleAsyncDelegateCommand OpenAttentionNeededDialogCommand => GetAsyncCommand(() => OpenAttentionNeededDialogCommand, OpenAttentionNeededDialog);

        /// <summary>
        /// Tag fields write through SetProperty onto Model, so picking a tag after load sets
        /// IsChanged.
        /// </summary>
        public long? TagId
        {
            get => Model?.TagId;
            set => SetProperty(() => TagId, () => Model.TagId, Model, value);
        }
        public string TagName
        {
            get => Model?.TagName;
            set => SetProperty(() => TagName, () => Model.TagName, Model, value);
        }
        public string TagColor
        {
            get => Model?.TagColor;
            set => SetProperty(() => TagColor, () => Model.TagColor, Model, value);
        }
        public string TagHighlightColor
        {
            get => Model?.TagHighlightColor;
            set => SetProperty(() => TagHighlightColor, () => Model.TagHighlightColor, Model, value);
        }
        public bool HasAttentionNeededReason => AttentionNeededReasonId != null;

        /// <summary>
        /// A null Model counts as not shipped, and LoadDeliveryProofState skips its lookup for
        /// unshipped orders.
        /// </summary>
        public bool IsShipped => Model?.ShipOrderStatus.IsShipped() == true;

        public long? AttentionNeededReasonId
        {
            get => Model?.AttentionNeededReasonId;
            set => SetProperty(() => AttentionNeededReasonId, () => Model.AttentionNeededReasonId, Model, value);
        }
        public string AttentionNeededReasonName
        {
            get => Model?.AttentionNeededReasonName;
            set => SetProperty(() => AttentionNeededReasonName, () => Model.AttentionNeededReasonName, Model, value);
        }
        public string AttentionNeededReasonDescription
        {
            get => Model?.AttentionNeededReasonDescription;
            set => SetProperty(() => AttentionNeededReasonDescription, () => Model.AttentionNeededReasonDescription, Model, value);
        }

        /// <summary>
        /// Counts one for an order-level reason plus one per line with attention. Example: a header
        /// reason and two flagged lines give 3.
        /// </summary>
        public int AttentionEntriesCount => (HasAttentionNeededReason ? 1 : 0) + LineAttentionCount;
        public int LineAttentionCount => OrderItems?.Count(x => x.HasAttention) ?? 0;
        public bool HasLineAttention => LineAttentionCount > 0;
        public bool HasAnyAttention => AttentionEntriesCount > 0;

        public ObservableRangeCollection<DocumentTagDto> TagSuggestions
        {
            get => _tagSuggestions;
            set { _tagSuggestions = value; RaisePropertyChanged(() => TagSuggestions); }
        }
        public DocumentTagDto SelectedTag
        {
            get => _selectedTag;
            set { _selectedTag = value; RaisePropertyChanged(() => SelectedTag); }
        }
        public ObservableRangeCollection<AttentionNeededReasonListItemDto> AttentionNeededReasonSuggestions
        {
            get => _attentionNeededReasonSuggestions;
            set { _attentionNeededReasonSuggestions = value; RaisePropertyChanged(() => AttentionNeededReasonSuggestions); }
        }
        public AttentionNeededReasonListItemDto SelectedAttentionNeededReason
        {
            get => _selectedAttentionNeededReason;
            set { _selectedAttentionNeededReason = value; RaisePropertyChanged(() => SelectedAttentionNeededReason); }
        }

        /// <summary>
        /// Rebuilds the picker selections from Model: null when no id is stored, otherwise a DTO
        /// built from the stored id, name and color or description. It needs a loaded Model. Each
        /// assignment runs with its suppress flag raised, and the flag is lowered in finally.
        /// </summary>
        public void PopulateInlineAssignmentSelections()
        {
            _suppressTagAssign = true;
            try
            {
                SelectedTag = !Model.TagId.HasValue
                    ? null
                    : new DocumentTagDto
                    {
                        Id = Model.TagId,
                        Name = Model.TagName,
                        Color = Model.TagColor,
                        BusinessObjectType = BusinessObjectType.ShipOrder
                    };
            }
            finally
            {
                _suppressTagAssign = false;
            }

            _suppressAttentionNeededReasonAssign = true;
            try
            {
                SelectedAttentionNeededReason = !Model.AttentionNeededReasonId.HasValue
                    ? null
                    : new AttentionNeededReasonListItemDto
                    {
                        Id = Model.AttentionNeededReasonId,
                        Name = Model.AttentionNeededReasonName,
                        Description = Model.AttentionNeededReasonDescription,
                        BusinessObjectType = BusinessObjectType.ShipOrder
                    };
            }
            finally
            {
                _suppressAttentionNeededReasonAssign = false;
            }
        }

        /// <summary>
        /// Returns ship order tags of any active state, paged the same way as the other pickers.
        /// </summary>
        private async Task<bool> SearchTagsByName(SearchFilterModel filter)
        {
            var tags = await _documentTagService.Search(new DocumentTagFilter
            {
                Name = filter.Search,
                Skip = filter.Skip,
                Take = filter.Take,
                ActiveState = ActiveState.All,
                BusinessObjectType = BusinessObjectType.ShipOrder
            });

            if (filter.Skip == 0)
            {
                TagSuggestions = new ObservableRangeCollection<DocumentTagDto>(tags);
            }
            else
            {
                TagSuggestions.AddRange(tags);
            }

            return tags.Any();
        }


        /// <summary>
        /// Picker's "+ Add New" shortcut — opens the document-tag edit dialog so the user
        /// can create a new tag and land it on the inline picker in one flow.
        /// </summary>
        private void AddNewTag(string name)
        {
            // The typed text and the ship order type reach the editor through ViewParams. A
            // created tag is put first in the suggestions, creating the list when no search has
            // run yet, and is then selected.
            ViewParams["Id"] = null;
            ViewParams["AddNewSearch"] = name;
            ViewParams["InputParameter"] = BusinessObjectType.ShipOrder;
            var result = _navigationExplorer.ShowDocumentTagEditDialog().GetOutputResult<DocumentTagDto>();
            if (result == null)
            {
                return;
            }

            TagSuggestions ??= new ObservableRangeCollection<DocumentTagDto>();
            TagSuggestions.Insert(0, result);
            SelectedTag = result;
        }

        /// <summary>
        /// Ship order reasons by name. Unlike the tag search, no active-state filter is sent.
        /// </summary>
        private async Task<bool> SearchAttentionNeededReasonsByName(SearchFilterModel filter)
        {
            var reasons = await _attentionNeededReasonService.Search(new AttentionNeededReasonFilter
            {
                Name = filter.Search,
                BusinessObjectType = BusinessObjectType.ShipOrder,
                Skip = filter.Skip,
                Take = filter.Take
            });

            if (filter.Skip == 0)
            {
                AttentionNeededReasonSuggestions =
                    new ObservableRangeCollection<AttentionNeededReasonListItemDto>(reasons);
            }
            else
            {
                AttentionNeededReasonSuggestions.AddRange(reasons);
            }

            return reasons.Any();
        }

        /// <summary>
        /// Picker's "+ Add New" shortcut — opens the attention-needed-reason edit dialog so
        /// the user can create a new reason and land it on the inline picker in one flow.
        /// </summary>
        private void AddNewAttentionNeededReason(string name)
        {
            // Nothing is added unless the dialog returns a reason with an id. The list item copies
            // the reason's id, name, description and business object type.
            ViewParams["Id"] = null;
            ViewParams["AddNewSearch"] = name;
            ViewParams["InputParameter"] = BusinessObjectType.ShipOrder;
            var result = _navigationExplorer.ShowAttentionNeededReasonEditDialog()
                .GetOutputResult<AttentionNeededReasonDto>();

            if (result == null || !result.Id.HasValue)
            {
                return;
            }

            var model = new AttentionNeededReasonListItemDto
            {
                Id = result.Id,
                Name = result.Name,
                Description = result.Description,
                BusinessObjectType = result.BusinessObjectType
            };

            AttentionNeededReasonSuggestions ??= new ObservableRangeCollection<AttentionNeededReasonListItemDto>();
            AttentionNeededReasonSuggestions.Insert(0, model);
            SelectedAttentionNeededReason = model;
        }

        /// <summary>
        /// Hands the controller three setters, for id, name and color, together with the picked and
        /// previous tags. The color setter also clears the highlight color. Writing through the
        /// properties sets IsChanged after load.
        /// </summary>
        private Task ConfirmTagSelectionViaDialog(DocumentTagDto picked, DocumentTagDto previous)
            => _tagAttentionController.ApplyTagQuick(
                p => TagId = p?.Id,
                p => { TagName = p?.Name; RaisePropertyChanged(nameof(TagName)); },
                p => {
                    TagColor = p?.Color;
                    TagHighlightColor = null;
                    RaisePropertyChanged(nameof(TagColor));
                    RaisePropertyChanged(nameof(TagHighlightColor));
                },
                picked, previous,
                BusinessObjectType.ShipOrder);

        /// <summary>
        /// Same pattern with four callbacks; the last one only re-raises HasAttentionNeededReason.
        /// </summary>
        private Task ConfirmAttentionNeededSelectionViaDialog(
            AttentionNeededReasonListItemDto picked, AttentionNeededReasonListItemDto previous)
            => _tagAttentionController.ApplyAttentionNeededQuick(
                p => AttentionNeededReasonId = p?.Id,
                p => { AttentionNeededReasonName = p?.Name; RaisePropertyChanged(nameof(AttentionNeededReasonName)); },
                p => { AttentionNeededReasonDescription = p?.Description; RaisePropertyChanged(nameof(AttentionNeededReasonDescription)); },
                p => RaisePropertyChanged(nameof(HasAttentionNeededReason)),
                picked, previous,
                BusinessObjectType.ShipOrder);

        /// <summary>
        /// Opens the multi-line Attention Needed dialog. The entries removed there are cleared
        /// on the order and its lines, and a refresh message is broadcast.
        /// </summary>
        private async Task OpenAttentionNeededDialog()
        {
            // Builds entries for the order-level reason and the flagged lines, and stops when the
            // dialog returns none. A whole-bill entry clears all five order-level reason fields
            // directly on Model, bypassing SetProperty so IsChanged is not set, and clears the
            // picker under its suppress flag. Any other entry clears the reason on the line whose
            // id matches.
            var entries = BuildAttentionEntries();
            var applied = await _tagAttentionController.OpenAttentionNeededDialog(
                entries, BusinessObjectType.ShipOrder);

            if (applied == null || applied.Count == 0)
            {
                return;
            }

            foreach (var entry in applied)
            {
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

                var lineItem = OrderItems?.FirstOrDefault(x => x.Model?.Id == entry.EntityId);
                if (lineItem?.Model != null)
                {
                    lineItem.Model.AttentionNeededReason = null;
                }
            }

            // The counts are re-raised once after all entries are applied, then other views are
            // told the order changed.
            RaisePropertyChanged(() => AttentionEntriesCount);
            RaisePropertyChanged(() => LineAttentionCount);
            RaisePropertyChanged(() => HasLineAttention);
            RaisePropertyChanged(() => HasAnyAttention);
            _tagAttentionController.NotifyModelChanged(EventMessageTypes.ShipOrderSaved, Model.Id);
        }

        /// <summary>
        /// Passes the order-level reason details and the line rows to the shared builder, with
        /// ShipOrder as the header type and ShipOrderItem as the line type.
        /// </summary>
        private List<AttentionNeededEntryModel> BuildAttentionEntries() =>
            AttentionNeededEntryBuilder.Build(
                HasAttentionNeededReason,
                Model.Id,
                Model.AttentionNeededReasonName,
                Model.AttentionNeededReasonDescription,
                Model.AttentionNeededCreatedDate,
                Model.AttentionNeededUserName,
                OrderItems,
                BusinessObjectType.ShipOrder,
                BusinessObjectType.ShipOrderItem);

        #endregion
    }
}
