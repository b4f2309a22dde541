/*
 * Holds the editable state of the company settings screen as a view model over a
 * CompanySettingsDto, built on the EditViewModel base. The constructor stores the services,
 * managers and providers it receives, links child view models (vendor and customer company data,
 * six address validation rules, the transaction log panel) back to this instance, and gives each
 * address rule a blank DTO so it has a model before any data arrives. Nearly everything else is
 * bindable state: choice lists for drop-downs, the selected entry for each, time and interval view
 * models, and draft text for new recipients, each raising change notification when replaced. A few
 * setters do more: the two vendor-type selectors write straight into Model, the delivery buffer
 * setters refresh IsClickSendEnabled, PriceLevels refreshes two add-level flags, and ShippingType
 * starts an unawaited refresh of ShippingSettingsView.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Microsoft.VisualStudio.Threading;
using MireDex.Client.Commands;
using MireDex.Client.Utils;
using OMS.Attributes;
using OMS.Core.Managers;
using OMS.Core.Managers.Theme;
using OMS.ViewModels.Core.Attributes;
using OMS.Core.Providers;
using OMS.Domain.Models;
using OMS.Domain.Models.Filter;
using OMS.Managers.Dictionaries;
using OMS.Models.Shared.Base;
using OMS.Models.Shared.ChartOfAccount;
using OMS.Models.Shared.Customer;
using OMS.Models.Shared.Dictionaries.Customer;
using OMS.Models.Shared.Dictionaries.EmailTemplate;
using OMS.Models.Shared.Dictionaries.Label;
using OMS.Models.Shared.Dictionaries.ShippingType;
using OMS.Models.Shared.Enums.LabelSize;
using OMS.Models.Shared.Enums.UserTask;
using OMS.Models.Shared.Item.Packaging;
using OMS.Models.Shared.Item.SellingItem;
using OMS.Models.Shared.PaymentTerm;
using OMS.Models.Shared.PresetSettings;
using OMS.Models.Shared.SaleOrder.ReserveInfo;
using OMS.Models.Shared.Settings;
using OMS.Models.Shared.Taxes;
using OMS.Models.Shared.User;
using OMS.Models.Shared.Vendor;
using OMS.Models.Shared.Warehouse;
using OMS.Navigation;
using OMS.Remote.Hubs.Interfaces;
using OMS.Remote.Services;
using OMS.Remote.Services.ChartOfAccount;
using OMS.Remote.Services.Dictionaries;
using OMS.Remote.Services.Item;
using OMS.Remote.Services.Orders.InventoryCount;
using OMS.Remote.Services.User;
using OMS.Shared.Common;
using OMS.Shared.Common.Enums;
using OMS.Shared.Common.Enums.Item;
using OMS.Shared.Common.Enums.Notifications;
using OMS.Shared.Common.Enums.PickOrder;
using OMS.Shared.Common.Enums.SaleOrder;
using OMS.Shared.Common.Providers.Smtp.Authorization.Google;
using OMS.Shared.Common.Providers.Smtp.Authorization.Microsoft365;
using OMS.UnitOfMeasure.Models;
using OMS.Utils;
using OMS.Utils.Helpers.Messenger;
using OMS.View;
using OMS.ViewModels.ArchiveItem;
using OMS.ViewModels.Core.Base;
using OMS.ViewModels.Core.Helpers;
using OMS.ViewModels.Core.Navigation;
using OMS.ViewModels.Core.Validation;
using OMS.ViewModels.Settings.Notifications;
using OMS.ViewModels.Settings.OutgoingEmails.Models;
using OMS.ViewModels;
using OMS.ViewModels.TransactionPanel.DetailedPanels;

namespace OMS.ViewModels.Settings
{
    public partial class CompanySettingsEditViewModel : EditViewModel<CompanySettingsDto>
    {
        /// <summary>
        /// Collaborators received through the constructor; each readonly field is assigned only
        /// there and keeps that instance for the life of the view model, so swapping a service
        /// means changing the constructor signature and its registration together.
        /// </summary>
        private readonly NavigationExplorer _navigationExplorer;
        private readonly TaxItemService _taxItemService;
        private readonly WarehouseService _warehouseService;
        private readonly ISettingsService _settingsService;
        private readonly MessageDialog _messageDialog;
        private readonly ShippingMethodService _shippingMethodService;
        private readonly CompanySettingsProvider _companySettingsProvider;
        private readonly ChartOfAccountService _chartOfAccountService;
        private readonly VendorService _vendorService;
        private readonly DocumentTagService _documentTagService;
        private readonly UnitOfMeasureManager _unitOfMeasureManager;
        private readonly VendorTypeService _vendorTypeService;
        private readonly IGoogleAuthorizationProvider _googleAuthorizationProvider;
        private readonly IMicrosoft365AuthorizationProvider _microsoft365AuthorizationProvider;
        private readonly ThemeManager _themeManager;
        private readonly ShippingTypeService _shippingTypeService;
        private readonly CustomerTypeService _customerTypeService;
        private readonly PaymentTermService _paymentTermService;
        /// <summary>
        /// Shared provider that the constructor reconfigures: it is handed this screen's ViewParams
        /// and the payment term edit dialog of the navigation explorer, so whatever uses it
        /// afterwards works against this screen.
        /// </summary>
        private readonly AddPaymentTermProvider _addPaymentTermProvider;
        private readonly CompanySettingsInitManager _companySettingsInitManager;
        private readonly IClearCompanySettingsHub _clearCompanySettingsHub;
        private readonly ItemService _itemService;
        private readonly SalesRepresentativeService _salesRepresentativeService;
        private readonly IArchiveItemManager _archiveItemManager;
        private readonly PriceLevelService _priceLevelService;
        private readonly InventoryCountSheetRuleService _inventoryCountSheetRuleService;
        private readonly InventoryCountAutomationService _inventoryCountAutomationService;

        #region Company Settings

        /// <summary>
        /// Sender mailboxes offered for selection; kept as a plain IList, so adding or removing
        /// entries in place raises no collection notification and only a full replacement through
        /// AvailableMailboxes updates bindings.
        /// </summary>
        private IList<AvailableSenderMailboxDto> _availableMailboxes;
        /// <summary>
        /// One shared list of shipping methods feeds three separate selections below (company,
        /// customer and vendor), so replacing this list affects all three drop-downs at once while
        /// the selected values are kept independently.
        /// </summary>
        private ObservableRangeCollection<NameDto> _shippingMethods;
        private NameDto _selectedShippingMethod;
        private NameDto _selectedCustomerShippingMethod;
        private NameDto _selectedVendorShippingMethod;

        /// <summary>
        /// Selected tab positions for the main page and its order, customer, vendor and
        /// notification sub-tabs; as ints they start at 0, the first tab, until something assigns
        /// them.
        /// </summary>
        private int _selectedIndex;
        private int _selectedOrderSettingsIndex;
        private int _selectedCustomerSettingsIndex;
        private int _selectedVendorSettingsIndex;
        private int _selectedNotificationSettingsIndex;
        /// <summary>
        /// Preset time and day entries; the times are wrapped in view models while the days are
        /// bound as raw DTOs.
        /// </summary>
        private ObservableCollection<PresetTimeSettingViewModel> _presetTimes;
        private ObservableCollection<PresetDaySettingDto> _presetDays;
        private ObservableRangeCollection<TaxItemDto> _taxItems;
        private TaxItemDto _selectedTaxItem;
        private ObservableRangeCollection<WarehouseDto> _warehouses;
        private ObservableRangeCollection<ChartOfAccountShortInfoDto> _chartOfAccounts;
        private ObservableRangeCollection<ChartOfAccountShortInfoDto> _bankAccounts;
        /// <summary>
        /// Debit and credit account choices for journals; both pick from the chart-of-account list
        /// rather than the bank account list.
        /// </summary>
        private ChartOfAccountShortInfoDto _debitJournalChartOfAccount;
        private ChartOfAccountShortInfoDto _creditJournalChartOfAccount;
        /// <summary>
        /// These two landed-cost fields hold whole ChartOfAccountShortInfoDto objects even though
        /// their names end in Id; they back DebitInvoiceLandedCostJournalChartOfAccount and
        /// CreditInvoiceLandedCostJournalChartOfAccount.
        /// </summary>
        private ChartOfAccountShortInfoDto _debitInvoiceLandedCostJournalChartOfAccountId;
        private ChartOfAccountShortInfoDto _creditInvoiceLandedCostJournalChartOfAccountId;
        private WarehouseDto _selectedWarehouse;
        /// <summary>
        /// Stored and announced through EmailAuthChanged; nothing in this class body reads it, so
        /// its meaning comes from whoever sets and reads the property.
        /// </summary>
        private bool _emailAuthChanged;
        private ObservableRangeCollection<VendorListDto> _vendors;
        private VendorListDto _defaultDropShipVendor;
        private ObservableRangeCollection<NameDto> _vendorTypes;
        /// <summary>
        /// Backing fields for the forwarder and freight company vendor types; their property
        /// setters also copy the choice into Model, so the field and Model stay in step only when
        /// assigned through the properties.
        /// </summary>
        private NameDto _forwarderVendorType;
        private NameDto _freightCompanyVendorType;
        private CustomerTypeDto _defaultFilterCustomerType;
        /// <summary>
        /// Enum choice lists for allocation, reserve action and not-reserve subtype drop-downs;
        /// they start null and are empty for bindings until assigned.
        /// </summary>
        private ObservableRangeCollection<CompanySettingsAllocationType> _allocationTypes;
        private ObservableRangeCollection<ReserveItemAction> _saleOrderItemReserveItemActions;
        private ObservableRangeCollection<NotReserveAllocationSubType> _companyDefaultNotReserveTypes;
        private ObservableRangeCollection<CustomerTypeDto> _customerTypes;
        private ObservableRangeCollection<PaymentTermDto> _paymentTerms;
        private ObservableRangeCollection<SellingItemModel> _replaceOnSyncItems;
        private SellingItemModel _selectedReplaceOnSyncItem;
        private string _search;
        /// <summary>
        /// Compared with == in the CurrentTimeZone setter, so assigning an equal value raises no
        /// notification.
        /// </summary>
        private TimeZoneValue _currentTimeZone;
        private ObservableRangeCollection<EmailTemplateDto> _autoApproveDropshipInvoicesEmailTemplates;
        private TimeViewModel _invoiceCutOffTime;
        /// <summary>
        /// Pairs each barcode label size with its display text; the key is nullable, so a null size
        /// can be listed with its own caption.
        /// </summary>
        private List<KeyValuePair<ItemLabelSize?, string>> _itemBarcodeLabelSizes;
        private TimeViewModel _shippingScheduleTimeOfEndDay;
        private ObservableRangeCollection<CompanySize> _prefilledCustomerCompanySizes;
        /// <summary>
        /// Choice list for the default header action of the Ship button.
        /// </summary>
        private ObservableRangeCollection<DefaultShipButtonAction> _defaultShipButtonHeaderActionsList;

        #region Defaults - Cash Payments

        /// <summary>
        /// Each payment kind (cash, checks, credit cards) has its own pair: the list of accounts it
        /// may deposit to and the selected one, both typed as NameDto rather than full account
        /// DTOs.
        /// </summary>
        private NameDto _depositCashToAccount;
        private List<NameDto> _depositCashToAccounts;

        #endregion

        #region Defaults - Checks

        private NameDto _depositCheckToAccount;
        private List<NameDto> _depositCheckToAccounts;

        #endregion

        #region Defaults - Credit Cards

        private NameDto _depositCreditCardToAccount;
        private List<NameDto> _depositCreditCardToAccounts;

        #endregion

        #endregion

        #region Inventory Transfer Settings

        /// <summary>
        /// Separate header button choices for transfers in draft state and in process state, using
        /// the same enum type for both lists.
        /// </summary>
        private ObservableRangeCollection<DefaultTransferHeaderButtonAction> _defaultDraftTransferHeaderButtonActionList;
        private ObservableRangeCollection<DefaultTransferHeaderButtonAction> _defaultProcessTransferHeaderButtonActionList;

        #endregion

        #region Sale Order Settings

        /// <summary>
        /// Item types chosen for production lines; a range collection, unlike the fixed ItemTypes
        /// list built in the constructor that it is picked from.
        /// </summary>
        private ObservableRangeCollection<ItemType> _selectedProductionLineItemTypes;
        private List<SaleOrderDefaultSaveOptionOnMobile> _saleOrderDefaultSaveOptionsOnMobile;
        private ObservableRangeCollection<MobileSaleOrderPartialAllocationType> _mobileSaleOrderPartialAllocationTypes;
        /// <summary>
        /// Time after which a processed sale order's requested ship date is prefilled for the next
        /// day, held as a TimeViewModel like the other time-of-day settings here.
        /// </summary>
        private TimeViewModel _saleOrderRequestedShipDatePrefillForTomorrowOnProcessAfterTimeValue;
        private bool _systemHasNegativeInventories;
        /// <summary>
        /// Buffer time split into nullable hours and minutes; null means no value entered and
        /// counts as not positive in IsClickSendEnabled.
        /// </summary>
        private int? _deliveryBufferTimeHours;
        private int? _deliveryBufferTimeMinutes;
        /// <summary>
        /// Credit card fee item and the items it can be picked from; the selection carries a
        /// required rule tied to UseCreditCardFee.
        /// </summary>
        private SellingItemModel _selectedCreditCardFeeItem;
        private ObservableRangeCollection<SellingItemModel> _creditCardFeeItems;
        private TimeViewModel _scheduleRouteForTomorrowTime;

        #endregion

        #region Receive/Put Away Settings

        /// <summary>
        /// The only collection field initialized at declaration, so Labels is an empty list rather
        /// than null before any data is assigned.
        /// </summary>
        private ObservableRangeCollection<LabelDto> _labels = new ObservableRangeCollection<LabelDto>();
        private TimeViewModel _bulkPurchasingDateFilterTimeOfEndDay;

        #endregion

        #region Notifications Settings

        // Email Recipients
        private ObservableCollection<CustomerOrderUpdatesRecipientRowModel> _customerOrderUpdatesInternalUsers;
        /// <summary>
        /// Customer order update recipients are kept as row models for both internal users and
        /// external addresses, unlike the safety stock digest, which keeps external addresses as
        /// plain strings.
        /// </summary>
        private ObservableCollection<CustomerOrderUpdatesExternalEmailRowModel> _customerOrderUpdatesExternalEmails;

        // Email Settings
        private ObservableRangeCollection<EmailTemplateDto> _customerOrderUpdatesEmailTemplates;
        private EmailTemplateDto _customerOrderUpdatesEmailTemplate;
        /// <summary>
        /// Text typed for a new external recipient before it is added; it is validated as an email
        /// by the rule on its property.
        /// </summary>
        private string _newCustomerOrderUpdatesExternalEmail;

        // Frequency (single DropDown)
        private CustomerOrderUpdatesFrequency _customerOrderUpdatesAssignedSalesRepFrequency;
        private CustomerOrderUpdatesFrequency _customerOrderUpdatesSaleOrderCreatedByFrequency;

        // Notify User(s) When Order(s) Are Ready To Ship
        private UserDto _userToNotifyReadyToShip;
        /// <summary>
        /// One user list serves every single-user picker on the notifications tab, such as the
        /// ready-to-ship and damaged-goods recipients.
        /// </summary>
        private ObservableRangeCollection<UserDto> _users;

        // When Receiving Damaged Goods
        private UserDto _userToNotifyItemReceiptWithDamagedGoodsUser;

        #region Notify Department Heads if an item is reordered (PRs)

        /// <summary>
        /// Users notified when an open purchase order's expected date stays empty; each entry is a
        /// UserToNotifyViewModel rather than a bare user.
        /// </summary>
        private ObservableRangeCollection<UserToNotifyViewModel> _usersToNotifyIfExpectedDateIsEmptyTwoDaysInOpenPO;

        #endregion

        #region Remind User(s) To Review Tasks

        /// <summary>
        /// Daily alert time, working-hours window and repeat period for task reminders; their
        /// setters skip notification when the same value is assigned again.
        /// </summary>
        private TimeViewModel _dailyReminderAlertsAt;
        private TimeViewModel _remindersWorkingHoursFrom;
        private TimeViewModel _remindersWorkingHoursTo;
        private TimeIntervalViewModel _reminderPeriod;

        #endregion

        #region Remind User(s) To Review Projects

        private ObservableRangeCollection<EmailTemplateDto> _projectEmailTemplates;

        #endregion

        #region Remind User(s) To Review Overdue Reminders

        private ObservableRangeCollection<EmailTemplateDto> _reminderEmailTemplates;

        #endregion

        #region If Customer Pays For An Order Via Link, Send Email To

        private ObservableRangeCollection<EmailTemplateDto> _notifyCustomerAfterPayingByLinkEmailTemplates;

        #endregion

        #region Notify User After Paying For Order Via Link

        /// <summary>
        /// Plain lists of users, so membership changes made in place are not announced; only
        /// replacing the whole list through its property notifies bindings.
        /// </summary>
        private List<UserDto> _notifyUserAfterPayingByLinkUsers;
        private List<UserDto> _saleOrderCreditApprovalUsers;
        private ObservableRangeCollection<EmailTemplateDto> _notifyUserAfterPayingByLinkEmailTemplates;

        #endregion

        #region Outstanding Task(s) Due
        /// <summary>
        /// Period before which outstanding tasks count as due, plus template lists for lead emails
        /// and a general email template list.
        /// </summary>
        private TimeIntervalViewModel _taskDuePeriod;
        private ObservableRangeCollection<EmailTemplateDto> _leadEmailTemplates;
        private ObservableRangeCollection<EmailTemplateDto> _emailTemplates;
        #endregion
        #region Notify Customer When Shipped

        private EmailTemplateDto _notifyCustomerWhenSaleOrderIsShippedEmailTemplate;

        #endregion

        #region Notify Sales Rep After Customer Pays for an Invoice

        /// <summary>
        /// For each contact-card setting the Selected collection holds the chosen recipients and
        /// the other holds every card that can be chosen.
        /// </summary>
        private ObservableCollection<IContactCardShortModel> _selectedNotifySalesRepAfterPayingByLinkContactCardTo;
        private ObservableCollection<IContactCardShortModel> _notifySalesRepAfterPayingByLinkContactCards;
        private ObservableRangeCollection<EmailTemplateDto> _notifySalesRepAfterPayingByLinkEmailTemplates;

        #endregion

        #region Send Payment Receipt to User When Customer Pays

        private ObservableCollection<IContactCardShortModel> _selectedAutoEmailUserWithPaymentReceiptContactCardTo;
        private ObservableCollection<IContactCardShortModel> _autoEmailUserWithPaymentReceiptContactCards;
        private ObservableRangeCollection<EmailTemplateDto> _autoEmailUserWithPaymentReceiptTemplates;

        #endregion

        #region When Creating New PO Request

        private UserDto _userToNotifyPoRequestCreated;

        #endregion

        #region When Changed Sales Rep On Sales Order And Item's Rate Is Changed

        private ObservableRangeCollection<UserToNotifyViewModel> _usersToNotifySalesRepChangedItemRateOnSaleOrder;

        #endregion

        #region Notify Customer When Sale Order Item Shipping Changes

        private ObservableRangeCollection<EmailTemplateDto> _notifyCustomerIfItemShippingWasSavedEmailTemplates;

        #endregion

        #region Notify User(s) When Order Is On Hold

        private ObservableRangeCollection<UserToNotifyViewModel> _usersToNotifySaleOrderOnHold;

        #endregion

        #region Pick Order Workflow Events

        /// <summary>
        /// Pick order workflow events: the event rows, the one being edited, popup colors, template
        /// lists for popup, email and SMS, and draft external email and phone entries.
        /// </summary>
        private ObservableCollection<PickOrderWorkflowEventSettingModel> _pickOrderWorkflowEventSettings;
        private PickOrderWorkflowEventSettingModel _selectedPickOrderWorkflowEvent;

        private ObservableCollection<ColorModel> _pickOrderPopupColors;

        private ObservableRangeCollection<EmailTemplateDto> _pickOrderWorkflowPopupTemplates;
        private ObservableRangeCollection<EmailTemplateDto> _pickOrderWorkflowEmailTemplates;
        private ObservableRangeCollection<EmailTemplateDto> _pickOrderWorkflowSmsTemplates;

        private string _newPickOrderExternalEmail;
        private string _newPickOrderExternalPhone;

        #endregion

        #endregion

        /// <summary>
        /// Rows for order payment term rules, each wrapped in its own view model.
        /// </summary>
        private ObservableCollection<CompanySettingsOrderPaymentTermRuleViewModel> _orderPaymentTermRules;

        /// <summary>
        /// Fixed position of the outgoing emails tab among the page's tabs; if the tab order in the
        /// view changes, this value has to change with it.
        /// </summary>
        private const int OutgoingEmailsTabIndex = 10;

        /// <summary>
        /// Document type to open first on the outgoing emails tab; null means no document type was
        /// requested.
        /// </summary>
        private BusinessObjectType? _initialOutgoingEmailDocumentType;

        /// <summary>
        /// One row per document type's outgoing email setting, with the row currently selected in
        /// the grid.
        /// </summary>
        private ObservableCollection<OutgoingEmailDocumentSettingRowModel> _outgoingEmailRows;
        private OutgoingEmailDocumentSettingRowModel _selectedOutgoingEmailRow;

        #region Item Edit View Model

        /// <summary>
        /// User and template services are declared in this region but assigned in the constructor
        /// with the other collaborators.
        /// </summary>
        private readonly UserService _userService;
        private readonly EmailTemplateService _emailTemplateService;

        /// <summary>
        /// Units of measure and unit sets are kept apart for size and weight, so each picker only
        /// lists entries of its own dimension.
        /// </summary>
        private ObservableRangeCollection<UnitOfMeasureDto> _sizeUnitOfMeasures;
        private ObservableRangeCollection<UnitOfMeasureDto> _weightUnitOfMeasures;

        private ObservableRangeCollection<UnitOfMeasureSetShortDto> _weightUnitOfMeasureSets;
        private ObservableRangeCollection<UnitOfMeasureSetShortDto> _sizeUnitOfMeasureSets;
        private ObservableRangeCollection<PackageItemDto> _packages;
        /// <summary>
        /// Choice lists for how a pick order unreserves order items and what it does by default
        /// with reserved inventory.
        /// </summary>
        private ObservableRangeCollection<UnreserveOrderItemActionType> _pickOrderUnReserveOrderItemActionTypes;
        private ObservableRangeCollection<PickOrderDefaultActionOnReserveInventory> _pickOrderDefaultActionOnReserveInventoryActions;
        /// <summary>
        /// Price level rows edited on this screen; replaced only through PriceLevels, which also
        /// refreshes the add-next-level flags.
        /// </summary>
        private ObservableRangeCollection<PriceLevelEditViewModel> _priceLevels;
        /// <summary>
        /// Cancellation source linked to adding the next price level; nothing in this class body
        /// creates or cancels it.
        /// </summary>
        private CancellationTokenSource _addNextPriceLevelCts;

        #endregion

        #region Safety Stock Digest Settings
        /// <summary>
        /// Safety stock digest recipients: internal users as models, external addresses as raw
        /// strings, with the template list, chosen template and draft address.
        /// </summary>
        private ObservableCollection<SafetyStockDigestUserRecipientModel> _safetyStockDigestInternalUsers;
        private ObservableCollection<string> _safetyStockDigestExternalEmails;
        private ObservableRangeCollection<EmailTemplateDto> _safetyStockDigestEmailTemplates;
        private EmailTemplateDto _safetyStockDigestEmailTemplate;
        private string _newSafetyStockDigestExternalEmail;

        #endregion

        #region Selected Customer/Vendor Settings

        /// <summary>
        /// Shipping settings per shipping type: the full collection, a view over it that can be
        /// filtered, the shipping type list and the chosen type that drives the refresh.
        /// </summary>
        private ObservableCollection<ShippingSettingItemViewModel> _shippingSettings;
        private ShippingTypeDto _shippingType;
        private ICollectionView _shippingSettingsView;
        private ObservableCollection<ShippingTypeDto> _shippingTypes;

        #endregion

        #region Default Store Allocation

        /// <summary>
        /// Store allocation settings and the view over them; adding a setting depends on that view
        /// having no filter, as in CanAddNewStoreAllocateSetting.
        /// </summary>
        private ObservableCollection<StoreAllocateSettingItemViewModel> _storeAllocateSettings;
        private ICollectionView _storeAllocateSettingsView;

        #endregion

        #region Global Default Sync Item(s) Cost Price From Linked Vendor(s) Pricing

        /// <summary>
        /// Options for which price level vendor pricing syncs item cost into; read-only, so the
        /// list is replaced as a whole rather than edited.
        /// </summary>
        private IReadOnlyList<SyncPriceLevelOption> _syncItemCostPriceLevelOptions;

        #endregion

        #region Follow‑Up Tasks (Inside Company Settings)

        private TagNotificationSettingsEditViewModel _tagNotificationSettings;

        /// <summary>
        /// Unlike most properties here, this one notifies through RaisePropertyChanged with an
        /// expression naming itself, and it performs no equality check.
        /// </summary>
        public TagNotificationSettingsEditViewModel TagNotificationSettings { get => _tagNotificationSettings; set { _tagNotificationSettings = value; RaisePropertyChanged(() => TagNotificationSettings); } }

        #region When User Task(s) Upon Certain Event(s) - Per-Workflow-Event Settings

        /// <summary>
        /// Per-event user task settings with the event being edited, popup colors, templates for
        /// popup, email and SMS, and draft external contacts.
        /// </summary>
        private ObservableCollection<UserTaskWorkflowEventSettingModel> _userTaskWorkflowEventSettings;
        private UserTaskWorkflowEventSettingModel _selectedUserTaskWorkflowEvent;

        private ObservableCollection<ColorModel> _userTaskPopupColors;

        private ObservableRangeCollection<EmailTemplateDto> _userTaskWorkflowPopupTemplates;
        private ObservableRangeCollection<EmailTemplateDto> _userTaskWorkflowEmailTemplates;
        private ObservableRangeCollection<EmailTemplateDto> _userTaskWorkflowSmsTemplates;

        private string _newUserTaskExternalEmail;
        private string _newUserTaskExternalPhone;

        /// <summary>
        /// Flags for whether an add-email, add-phone or add-reminder-offset entry is in progress;
        /// nothing in this class body reads or sets them.
        /// </summary>
        private bool _isAddingUserTaskExternalEmail;
        private bool _isAddingUserTaskExternalPhone;
        private bool _isAddingUserTaskReminderOffset;

        /// <summary>
        /// Upper bound on reminder schedule entries; as a public const it is compiled into any code
        /// that reads it, so code in other assemblies must be rebuilt to see a change.
        /// </summary>
        public const int MaxReminderScheduleEntries = 5;

        #endregion

        /// <summary>
        /// Defaults for the next reminder offset to be added: an amount of 1 in minutes, placed
        /// before the event, so a fresh entry reads one minute before.
        /// </summary>
        private decimal _newReminderOffsetAmount = 1m;
        private ReminderTimeUnit _newReminderOffsetUnit = ReminderTimeUnit.Minutes;
        private bool _newReminderOffsetIsBefore = true;

        #endregion

        /// <summary>
        /// Receives every collaborator and child view model by injection, passes validation, view
        /// parameters, navigation and messaging to the base, and prepares child view models so they
        /// can be bound before any settings are loaded.
        /// </summary>
        public CompanySettingsEditViewModel(
            IValidationManager validationManager,
            ViewParams viewParams,
            ShippingMethodService shippingMethodService,
            ISettingsService settingsService,
            NavigationManager navigationManager,
            MessageDialog messageDialog,
            Messenger messenger,
            NavigationExplorer navigationExplorer,
            TaxItemService taxItemService,
            WarehouseService warehouseService,
            CompanySettingsProvider companySettingsProvider,
            UserService userService,
            VendorService vendorService,
            DocumentTagService documentTagService,
            UnitOfMeasureManager unitOfMeasureManager,
            IGoogleAuthorizationProvider googleAuthorizationProvider,
            IMicrosoft365AuthorizationProvider microsoft365AuthorizationProvider,
            ShippingTypeService shippingTypeService,
            VendorTypeService vendorTypeService,
            ThemeManager themeManager,
            CustomCompanyDataSettingsViewModel vendorCompanyDataViewModel,
            CustomCompanyDataSettingsViewModel customerCompanyDataViewModel,
            UploadImageViewModel uploadImageViewModel,
            AddressValidationSettingsRuleViewModel saleOrderAddressRuleSettings,
            AddressValidationSettingsRuleViewModel invoiceAddressRuleSettings,
            AddressValidationSettingsRuleViewModel purchaseOrderAddressRuleSettings,
            AddressValidationSettingsRuleViewModel customerCreditAddressRuleSettings,
            AddressValidationSettingsRuleViewModel vendorCreditAddressRuleSettings,
            AddressValidationSettingsRuleViewModel itemReceiptAddressRuleSettings,
            CustomerTypeService customerTypeService,
            PaymentTermService paymentTermService,
            AddPaymentTermProvider addPaymentTermProvider,
            CompanySettingsInitManager companySettingsInitManager,
            IClearCompanySettingsHub clearCompanySettingsHub,
            ChartOfAccountService chartOfAccountService,
            ItemService itemService,
            EmailTemplateService emailTemplateService,
            SalesRepresentativeService salesRepresentativeService,
            IArchiveItemManager archiveItemManager,
            TransactionLogsDetailedPanelViewModel transactionLogsDetailedPanelViewModel,
            PriceLevelService priceLevelService,
            InventoryCountSheetRuleService inventoryCountSheetRuleService,
            InventoryCountAutomationService inventoryCountAutomationService)
            : base(validationManager, viewParams, navigationManager, messenger)
        {
            _settingsService = settingsService;
            _messageDialog = messageDialog;
            _shippingMethodService = shippingMethodService;
            _navigationExplorer = navigationExplorer;
            _taxItemService = taxItemService;
            _warehouseService = warehouseService;
            _companySettingsProvider = companySettingsProvider;
            _userService = userService;
            _vendorService = vendorService;
            _documentTagService = documentTagService;
            _unitOfMeasureManager = unitOfMeasureManager;
            _googleAuthorizationProvider = googleAuthorizationProvider;
            _microsoft365AuthorizationProvider = microsoft365AuthorizationProvider;
            _vendorTypeService = vendorTypeService;
            _themeManager = themeManager;
            _customerTypeService = customerTypeService;
            _paymentTermService = paymentTermService;
            _itemService = itemService;
            _salesRepresentativeService = salesRepresentativeService;
            _emailTemplateService = emailTemplateService;
            _archiveItemManager = archiveItemManager;
            _priceLevelService = priceLevelService;
            _inventoryCountSheetRuleService = inventoryCountSheetRuleService;
            _inventoryCountAutomationService = inventoryCountAutomationService;

            // The provider is configured before use: it takes this screen's ViewParams and, as
            // ShowEditDialogFunc, the navigation explorer's payment term dialog, so adding a
            // payment term from here opens that dialog for this screen.
            _addPaymentTermProvider = addPaymentTermProvider;
            _addPaymentTermProvider.ViewParams = viewParams;
            _addPaymentTermProvider.ShowEditDialogFunc = navigationExplorer.ShowPaymentTermEditDialog;

            // The transaction log panel is taken as given, with no parent or type set on it,
            // unlike the company data and address rule children.
            TransactionLogsDetailedPanel = transactionLogsDetailedPanelViewModel;

            // The same CustomCompanyDataSettingsViewModel type serves vendors and customers;
            // BusinessObjectType tells the two instances apart, and ParentViewModel links each
            // back to this screen.
            VendorCompanyDataViewModel = vendorCompanyDataViewModel;
            VendorCompanyDataViewModel.BusinessObjectType = BusinessObjectType.Vendor;
            VendorCompanyDataViewModel.ParentViewModel = this;

            CustomerCompanyDataViewModel = customerCompanyDataViewModel;
            CustomerCompanyDataViewModel.BusinessObjectType = BusinessObjectType.Customer;
            CustomerCompanyDataViewModel.ParentViewModel = this;

            // Assigned here, outside the first block of service assignments, along with the image
            // upload child.
            _shippingTypeService = shippingTypeService;
            UploadImageViewModel = uploadImageViewModel;

            // Each of the six address validation rule children gets this screen as parent and a
            // fresh, empty AddressValidationSettingsRuleDto as Model, so bindings to their fields
            // see a model rather than null before real rules arrive. The parameter and the
            // property refer to the same object, so setting Model through either is the same.
            SaleOrderAddressRuleSettings = saleOrderAddressRuleSettings;
            SaleOrderAddressRuleSettings.ParentViewModel = this;
            saleOrderAddressRuleSettings.Model = new AddressValidationSettingsRuleDto();

            InvoiceAddressRuleSettings = invoiceAddressRuleSettings;
            InvoiceAddressRuleSettings.ParentViewModel = this;
            invoiceAddressRuleSettings.Model = new AddressValidationSettingsRuleDto();

            PurchaseOrderAddressRuleSettings = purchaseOrderAddressRuleSettings;
            PurchaseOrderAddressRuleSettings.ParentViewModel = this;
            purchaseOrderAddressRuleSettings.Model = new AddressValidationSettingsRuleDto();

            CustomerCreditAddressRuleSettings = customerCreditAddressRuleSettings;
            CustomerCreditAddressRuleSettings.ParentViewModel = this;
            customerCreditAddressRuleSettings.Model = new AddressValidationSettingsRuleDto();

            VendorCreditAddressRuleSettings = vendorCreditAddressRuleSettings;
            VendorCreditAddressRuleSettings.ParentViewModel = this;
            vendorCreditAddressRuleSettings.Model = new AddressValidationSettingsRuleDto();

            ItemReceiptAddressRuleSettings = itemReceiptAddressRuleSettings;
            ItemReceiptAddressRuleSettings.ParentViewModel = this;
            itemReceiptAddressRuleSettings.Model = new AddressValidationSettingsRuleDto();

            // Init manager, clear-settings hub and chart-of-account service are stored like the
            // other collaborators.
            _companySettingsInitManager = companySettingsInitManager;
            _clearCompanySettingsHub = clearCompanySettingsHub;
            _chartOfAccountService = chartOfAccountService;

            // Fixed list of five item types, starting with All, offered for choosing production
            // line item types; it is rebuilt per instance and never reloaded.
            ItemTypes = new List<ItemType>
            {
                ItemType.All,
                ItemType.NonInventoryItem,
                ItemType.InventoryItem,
                ItemType.Service,
                ItemType.AssemblyItem
            };
        }

        /// <summary>
        /// Async command built by the base GetAsyncCommand from an expression naming this property,
        /// running SearchCustomerTypeName with the search filter sent by the view; null is passed
        /// as the third argument.
        /// </summary>
        public AsyncDelegateCommand<SearchFilterModel> SearchCustomerTypeByNameCommand =>
            GetAsyncCommand<AsyncDelegateCommand<SearchFilterModel>, SearchFilterModel>(() => SearchCustomerTypeByNameCommand, SearchCustomerTypeName, null);

        /// <summary>
        /// Same pattern as the customer type search, running SearchPaymentTermbyName for payment
        /// term lookups; the property name is kept as spelled because bindings refer to it.
        /// </summary>
        public AsyncDelegateCommand<SearchFilterModel> SearchPaymentTermbyNameNameCommand =>
            GetAsyncCommand<AsyncDelegateCommand<SearchFilterModel>, SearchFilterModel>(() => SearchPaymentTermbyNameNameCommand, SearchPaymentTermbyName, null);

        /// <summary>
        /// Auto-property with no change notification, so bindings read it once and do not see later
        /// reassignments.
        /// </summary>
        public UserDto UserLogged { get; set; }

        #region Company Settings;

        #region Warehouse

        /// <summary>
        /// Warehouse choices; the setter replaces the reference and notifies, without comparing it
        /// to the current one.
        /// </summary>
        public ObservableRangeCollection<WarehouseDto> Warehouses
        {
            get => _warehouses;
            set
            {
                _warehouses = value;
                OnPropertyChanged();
            }
        }

        #endregion

        #region Mailboxes

        public IList<AvailableSenderMailboxDto> AvailableMailboxes
        {
            get => _availableMailboxes;
            set
            {
                _availableMailboxes = value;
                OnPropertyChanged();
            }
        }

        #endregion

        #region Shipping Method Settings

        /// <summary>
        /// Replacing this list does not clear the three selections below it, so a selection can
        /// point to an entry missing from a newly assigned list.
        /// </summary>
        public ObservableRangeCollection<NameDto> ShippingMethods
        {
            get => _shippingMethods;
            set
            {
                _shippingMethods = value;
                OnPropertyChanged();
            }
        }

        public NameDto SelectedShippingMethod
        {
            get => _selectedShippingMethod;
            set
            {
                _selectedShippingMethod = value;
                OnPropertyChanged();
            }
        }

        public NameDto SelectedCustomerShippingMethod
        {
            get => _selectedCustomerShippingMethod;
            set
            {
                _selectedCustomerShippingMethod = value;
                OnPropertyChanged();
            }
        }

        public NameDto SelectedVendorShippingMethod
        {
            get => _selectedVendorShippingMethod;
            set
            {
                _selectedVendorShippingMethod = value;
                OnPropertyChanged();
            }
        }

        #endregion

        #region Tax items

        /// <summary>
        /// Tax item choices with the selected default; both setters notify every time, even when
        /// the same value is assigned.
        /// </summary>
        public ObservableRangeCollection<TaxItemDto> TaxItems
        {
            get => _taxItems;
            set
            {
                _taxItems = value;
                OnPropertyChanged();
            }
        }

        public TaxItemDto SelectedTaxItem
        {
            get => _selectedTaxItem;
            set
            {
                _selectedTaxItem = value;
                OnPropertyChanged();
            }
        }

        #endregion

        #region ChartOfAccount

        public ObservableRangeCollection<ChartOfAccountShortInfoDto> ChartOfAccounts
        {
            get => _chartOfAccounts;
            set
            {
                _chartOfAccounts = value;
                OnPropertyChanged();
            }
        }

        /// <summary>
        /// Bank accounts come as a separate list of the same DTO type as ChartOfAccounts, so a
        /// picker bound here only offers those entries.
        /// </summary>
        public ObservableRangeCollection<ChartOfAccountShortInfoDto> BankAccounts
        {
            get => _bankAccounts;
            set
            {
                _bankAccounts = value;
                OnPropertyChanged();
            }
        }

        public ChartOfAccountShortInfoDto DebitJournalChartOfAccount
        {
            get => _debitJournalChartOfAccount;
            set
            {
                _debitJournalChartOfAccount = value;
                OnPropertyChanged();
            }
        }

        public ChartOfAccountShortInfoDto CreditJournalChartOfAccount
        {
            get => _creditJournalChartOfAccount;
            set
            {
                _creditJournalChartOfAccount = value;
                OnPropertyChanged();
            }
        }

        /// <summary>
        /// Exposes the landed-cost debit account without the Id suffix used by its backing field;
        /// the value is the account DTO itself.
        /// </summary>
        public ChartOfAccountShortInfoDto DebitInvoiceLandedCostJournalChartOfAccount
        {
            get => _debitInvoiceLandedCostJournalChartOfAccountId;
            set
            {
                _debitInvoiceLandedCostJournalChartOfAccountId = value;
                OnPropertyChanged();
            }
        }

        public ChartOfAccountShortInfoDto CreditInvoiceLandedCostJournalChartOfAccount
        {
            get => _creditInvoiceLandedCostJournalChartOfAccountId;
            set
            {
                _creditInvoiceLandedCostJournalChartOfAccountId = value;
                OnPropertyChanged();
            }
        }

        #endregion

        #region Warehouses

        public WarehouseDto SelectedWarehouse
        {
            get => _selectedWarehouse;
            set
            {
                _selectedWarehouse = value;
                OnPropertyChanged();
            }
        }

        #endregion

        #region Email settings

        /// <summary>
        /// Plain flag that only stores and notifies; no other member of this class body changes
        /// because of it.
        /// </summary>
        public bool EmailAuthChanged
        {
            get => _emailAuthChanged;
            set
            {
                _emailAuthChanged = value;
                OnPropertyChanged();
            }
        }

        #endregion

        #region Purchase Item Settings

        public ObservableRangeCollection<VendorListDto> Vendors
        {
            get => _vendors;
            set
            {
                _vendors = value;
                OnPropertyChanged();
            }
        }

        public VendorListDto DefaultDropShipVendor
        {
            get => _defaultDropShipVendor;
            set
            {
                _defaultDropShipVendor = value;
                OnPropertyChanged();
            }
        }

        #endregion

        #region Vendor Types

        public ObservableRangeCollection<NameDto> VendorTypes
        {
            get => _vendorTypes;
            set
            {
                _vendorTypes = value;
                OnPropertyChanged();
            }
        }

        /// <summary>
        /// Besides storing the choice, writes its Id and the DTO itself into Model; a null choice
        /// clears both through ?.Id. Model must already be set, or the assignment throws a
        /// NullReferenceException, so setting this before the settings are loaded fails.
        /// </summary>
        public NameDto ForwarderVendorType
        {
            get => _forwarderVendorType;
            set
            {
                _forwarderVendorType = value;
                Model.ForwarderVendorTypeId = value?.Id;
                Model.ForwarderVendorType = value;
                OnPropertyChanged();
            }
        }

        /// <summary>
        /// Mirrors ForwarderVendorType: writes FreightCompanyVendorTypeId and
        /// FreightCompanyVendorType on Model, with the same need for Model to be set first.
        /// </summary>
        public NameDto FreightCompanyVendorType
        {
            get => _freightCompanyVendorType;
            set
            {
                _freightCompanyVendorType = value;
                Model.FreightCompanyVendorTypeId = value?.Id;
                Model.FreightCompanyVendorType = value;
                OnPropertyChanged();
            }
        }

        #endregion

        #region Customer Types

        /// <summary>
        /// Customer type used as the default filter; unlike the vendor type selectors it is not
        /// copied into Model by the setter.
        /// </summary>
        public CustomerTypeDto DefaultFilterCustomerType
        {
            get => _defaultFilterCustomerType;
            set
            {
                _defaultFilterCustomerType = value;
                OnPropertyChanged();
            }
        }

        #endregion

        #region Sale Order Settings

        #region Global Default Sale Order Allocation Type

        public ObservableRangeCollection<CompanySettingsAllocationType> AllocationTypes
        {
            get => _allocationTypes;
            set
            {
                _allocationTypes = value;
                OnPropertyChanged();
            }
        }

        #endregion

        #region Global Default Item(s) Allocation Type

        public ObservableRangeCollection<ReserveItemAction> SaleOrderItemReserveItemActions
        {
            get => _saleOrderItemReserveItemActions;
            set
            {
                _saleOrderItemReserveItemActions = value;
                OnPropertyChanged();
            }
        }

        #endregion

        #region Defaults - Customer Types

        public ObservableRangeCollection<CustomerTypeDto> CustomerTypes
        {
            get => _customerTypes;
            set
            {
                _customerTypes = value;
                OnPropertyChanged();
            }
        }

        #endregion

        #region Defaults - Payment Terms

        public ObservableRangeCollection<PaymentTermDto> PaymentTerms
        {
            get => _paymentTerms;
            set
            {
                _paymentTerms = value;
                OnPropertyChanged();
            }
        }

        #endregion

        #region Global Default Not Reserve Allocation Type

        public ObservableRangeCollection<NotReserveAllocationSubType> CompanyDefaultNotReserveTypes
        {
            get => _companyDefaultNotReserveTypes;
            set
            {
                _companyDefaultNotReserveTypes = value;
                OnPropertyChanged();
            }
        }

        #endregion

        #region HS Item

        /// <summary>
        /// Items that can be chosen to replace another on sync, with the chosen one below.
        /// </summary>
        public ObservableRangeCollection<SellingItemModel> ReplaceOnSyncItems
        {
            get => _replaceOnSyncItems;
            set
            {
              _replaceOnSyncItems = value;
              OnPropertyChanged();
            }
        }

        public SellingItemModel SelectedReplaceOnSyncItem
        {
            get => _selectedReplaceOnSyncItem;
            set
            {
              _selectedReplaceOnSyncItem = value;
              OnPropertyChanged();
            }
        }

        #endregion

        #region Carrier

        /// <summary>
        /// Get-only list of the two carrier split output modes, created once per instance and never
        /// replaced, so it raises no change notification.
        /// </summary>
        public IList<CarrierSplitOutputMode> CarrierSplitOutputModes { get; } =
            new List<CarrierSplitOutputMode>()
            {
                CarrierSplitOutputMode.SplitCarrierContent,
                CarrierSplitOutputMode.CarrierContentAccrossMultiplePackages
            };

        #endregion

        #region Time Zone

        /// <summary>
        /// Returns early when the new value equals the current one by ==, so rebinding the same
        /// time zone raises no notification.
        /// </summary>
        public TimeZoneValue CurrentTimeZone
        {
            get => _currentTimeZone;
            set
            {
                if (value == _currentTimeZone)
                {
                    return;
                }

                _currentTimeZone = value;
                OnPropertyChanged();
            }
        }

        #endregion

        #region Dropship Invoice

        public ObservableRangeCollection<EmailTemplateDto> AutoApproveDropshipInvoicesEmailTemplates
        {
            get => _autoApproveDropshipInvoicesEmailTemplates;
            set
            {
                _autoApproveDropshipInvoicesEmailTemplates = value;
                OnPropertyChanged();
            }
        }

        /// <summary>
        /// Same early-return guard as the time zone; for TimeViewModel, == compares references
        /// unless the type defines its own operator.
        /// </summary>
        public TimeViewModel InvoiceCutOffTime
        {
            get => _invoiceCutOffTime;
            set
            {
                if (value == _invoiceCutOffTime)
                {
                    return;
                }

                _invoiceCutOffTime = value;
                OnPropertyChanged();
            }
        }

        #endregion

        #region Barcode Settings

        /// <summary>
        /// Replaced as a whole list; a plain List gives no collection change events.
        /// </summary>
        public List<KeyValuePair<ItemLabelSize?, string>> ItemBarcodeLabelSizes
        {
            get => _itemBarcodeLabelSizes;
            set
            {
                _itemBarcodeLabelSizes = value;
                OnPropertyChanged();
            }
        }

        #endregion

        #region Shipping Rules Engine

        /// <summary>
        /// End-of-day time for the shipping schedule, guarded against reassigning the same value.
        /// </summary>
        public TimeViewModel ShippingScheduleTimeOfEndDay
        {
            get => _shippingScheduleTimeOfEndDay;
            set
            {
                if (value == _shippingScheduleTimeOfEndDay)
                {
                    return;
                }

                _shippingScheduleTimeOfEndDay = value;
                OnPropertyChanged();
            }
        }

        /// <summary>
        /// Company size choices prefilled for new customers, exposed as a range collection.
        /// </summary>
        public ObservableRangeCollection<CompanySize> PrefilledCustomerCompanySizes
        {
            get => _prefilledCustomerCompanySizes;
            set
            {
                _prefilledCustomerCompanySizes = value;
                OnPropertyChanged();
            }
        }

        #endregion

        #region Defaults - Ship Button Defaults

        public ObservableRangeCollection<DefaultShipButtonAction> DefaultShipButtonHeaderActionsList
        {
            get => _defaultShipButtonHeaderActionsList;
            set
            {
              _defaultShipButtonHeaderActionsList = value;
              OnPropertyChanged();
            }
        }

        #endregion

        #region Defaults - Cash Payment

        public NameDto DepositCashToAccount
        {
            get => _depositCashToAccount;
            set
            {
                _depositCashToAccount = value;
                OnPropertyChanged();
            }
        }

        /// <summary>
        /// Plain List of deposit accounts; in-place edits are not announced to bindings.
        /// </summary>
        public List<NameDto> DepositCashToAccounts
        {
            get => _depositCashToAccounts;
            set
            {
                _depositCashToAccounts = value;
                OnPropertyChanged();
            }
        }

        #endregion

        #region Defaults - Checks

        public NameDto DepositCheckToAccount
        {
            get => _depositCheckToAccount;
            set
            {
                _depositCheckToAccount = value;
                OnPropertyChanged();
            }
        }

        public List<NameDto> DepositCheckToAccounts
        {
            get => _depositCheckToAccounts;
            set
            {
                _depositCheckToAccounts = value;
                OnPropertyChanged();
            }
        }

        #endregion

        #region Defaults - Credit Cards

        public NameDto DepositCreditCardToAccount
        {
            get => _depositCreditCardToAccount;
            set
            {
                _depositCreditCardToAccount = value;
                OnPropertyChanged();
            }
        }

        public List<NameDto> DepositCreditCardToAccounts
        {
            get => _depositCreditCardToAccounts;
            set
            {
                _depositCreditCardToAccounts = value;
                OnPropertyChanged();
            }
        }

        #endregion

        #endregion

        #endregion

        #region Inventory Transfer Settings

        /// <summary>
        /// Draft and process transfer header action lists are independent, so one can be replaced
        /// without the other.
        /// </summary>
        public ObservableRangeCollection<DefaultTransferHeaderButtonAction> DefaultDraftTransferHeaderButtonActionList
        {
            get => _defaultDraftTransferHeaderButtonActionList;
            set
            {
              _defaultDraftTransferHeaderButtonActionList = value;
              OnPropertyChanged();
            }
        }

        public ObservableRangeCollection<DefaultTransferHeaderButtonAction> DefaultProcessTransferHeaderButtonActionList
        {
            get => _defaultProcessTransferHeaderButtonActionList;
            set
            {
              _defaultProcessTransferHeaderButtonActionList = value;
              OnPropertyChanged();
            }
        }

        #endregion

        #region Sale Order Settings

        public ObservableRangeCollection<ItemType> SelectedProductionLineItemTypes
        {
            get => _selectedProductionLineItemTypes;
            set
            {
                _selectedProductionLineItemTypes = value;
                OnPropertyChanged();
            }
        }

        /// <summary>
        /// Save options offered on mobile for sale orders, as a plain List.
        /// </summary>
        public List<SaleOrderDefaultSaveOptionOnMobile> SaleOrderDefaultSaveOptionsOnMobile
        {
            get => _saleOrderDefaultSaveOptionsOnMobile;
            set
            {
                _saleOrderDefaultSaveOptionsOnMobile = value;
                OnPropertyChanged();
            }
        }

        public ObservableRangeCollection<MobileSaleOrderPartialAllocationType> MobileSaleOrderPartialAllocationTypes
        {
            get => _mobileSaleOrderPartialAllocationTypes;
            set
            {
                _mobileSaleOrderPartialAllocationTypes = value;
                OnPropertyChanged();
            }
        }

        /// <summary>
        /// Guarded setter: notifies only when a different TimeViewModel reference is assigned, or a
        /// different one by its own == if it defines one.
        /// </summary>
        public TimeViewModel SaleOrderRequestedShipDatePrefillForTomorrowOnProcessAfterTimeValue
        {
            get => _saleOrderRequestedShipDatePrefillForTomorrowOnProcessAfterTimeValue;
            set
            {
                if (value == _saleOrderRequestedShipDatePrefillForTomorrowOnProcessAfterTimeValue)
                {
                    return;
                }

                _saleOrderRequestedShipDatePrefillForTomorrowOnProcessAfterTimeValue = value;

                OnPropertyChanged();
            }
        }

        /// <summary>
        /// Equality guard on a bool, so only real changes from true to false or back are announced.
        /// </summary>
        public bool SystemHasNegativeInventories
        {
            get => _systemHasNegativeInventories;
            set
            {
                if (value == _systemHasNegativeInventories)
                {
                    return;
                }

                _systemHasNegativeInventories = value;

                OnPropertyChanged();
            }
        }

        /// <summary>
        /// Besides its own change, announces IsClickSendEnabled, because that value is computed
        /// from this property and would otherwise go stale in the view.
        /// </summary>
        public int? DeliveryBufferTimeHours
        {
            get => _deliveryBufferTimeHours;
            set
            {
                _deliveryBufferTimeHours = value;
                OnPropertyChanged();
                OnPropertyChanged(nameof(IsClickSendEnabled));
            }
        }

        /// <summary>
        /// Also announces IsClickSendEnabled, for the same reason as the hours setter.
        /// </summary>
        public int? DeliveryBufferTimeMinutes
        {
            get => _deliveryBufferTimeMinutes;
            set
            {
                _deliveryBufferTimeMinutes = value;
                OnPropertyChanged();
                OnPropertyChanged(nameof(IsClickSendEnabled));
            }
        }

        /// <summary>
        /// True when either buffer part is greater than zero; a null part compares as false.
        /// Example: hours null and minutes 15 gives true; hours 0 and minutes null gives false;
        /// both null gives false.
        /// </summary>
        public bool IsClickSendEnabled => DeliveryBufferTimeHours > 0 || DeliveryBufferTimeMinutes > 0;

        #region Set Credit Card Fee Item

        /// <summary>
        /// Required only while UseCreditCardFee is on, as the enable property named in the rule;
        /// Order 0 places it first among this property's rules. The value goes through the base
        /// SetProperty helper rather than OnPropertyChanged.
        /// </summary>
        [RequiredRule(Order = 0, IsEnableValidationProperty = nameof(UseCreditCardFee))]
        public SellingItemModel SelectedCreditCardFeeItem
        {
            get => _selectedCreditCardFeeItem;
            set => SetProperty(() => SelectedCreditCardFeeItem, ref _selectedCreditCardFeeItem, value);
        }

        /// <summary>
        /// Candidate fee items for the picker above; replacing the list does not clear the current
        /// selection.
        /// </summary>
        public ObservableRangeCollection<SellingItemModel> CreditCardFeeItems
        {
            get => _creditCardFeeItems;
            set
            {
                _creditCardFeeItems = value;
                OnPropertyChanged();
            }
        }

        #endregion

        #region Schedule Route For Tomorrow

        /// <summary>
        /// Time of day for scheduling the next day's route, with the same same-value guard as the
        /// other time settings.
        /// </summary>
        public TimeViewModel ScheduleRouteForTomorrowTime
        {
            get => _scheduleRouteForTomorrowTime;
            set
            {
                if (value == _scheduleRouteForTomorrowTime)
                {
                    return;
                }

                _scheduleRouteForTomorrowTime = value;
                OnPropertyChanged();
            }
        }

        #endregion

        #endregion

        #region Receive/Put Away Settings

        #region Label 

        /// <summary>
        /// All available labels from the company dictionary.
        /// </summary>
        public ObservableRangeCollection<LabelDto> Labels
        {
            // Starts as an empty collection from the field initializer, so bindings never see null
            // here unless null is assigned.
            get => _labels;
            set
            {
                _labels = value;
                OnPropertyChanged();
            }
        }

        #endregion

        #region Bulk Purchasing Date Filter

        /// <summary>
        /// End-of-day time for the bulk purchasing date filter, guarded like the other time
        /// settings.
        /// </summary>
        public TimeViewModel BulkPurchasingDateFilterTimeOfEndDay
        {
            get => _bulkPurchasingDateFilterTimeOfEndDay;
            set
            {
                if (value == _bulkPurchasingDateFilterTimeOfEndDay)
                {
                    return;
                }

                _bulkPurchasingDateFilterTimeOfEndDay = value;
                OnPropertyChanged();
            }
        }

        #endregion

        #endregion

        #region Notifications Settings

        #region Send Order Status Updates To Email Recipients

        #region Email Recipients

        /// <summary>
        /// Internal user rows for order status updates; an ObservableCollection, so adding or
        /// removing rows notifies bindings without replacing the collection.
        /// </summary>
        public ObservableCollection<CustomerOrderUpdatesRecipientRowModel> CustomerOrderUpdatesInternalUsers
        {
            get => _customerOrderUpdatesInternalUsers;
            set
            {
                _customerOrderUpdatesInternalUsers = value;
                OnPropertyChanged();
            }
        }

        public ObservableCollection<CustomerOrderUpdatesExternalEmailRowModel> CustomerOrderUpdatesExternalEmails
        {
            get => _customerOrderUpdatesExternalEmails;
            set
            {
                _customerOrderUpdatesExternalEmails = value;
                OnPropertyChanged();
            }
        }

        #endregion

        #region Email Settings

        public ObservableRangeCollection<EmailTemplateDto> CustomerOrderUpdatesEmailTemplates
        {
            get => _customerOrderUpdatesEmailTemplates;
            set
            {
                _customerOrderUpdatesEmailTemplates = value;
                OnPropertyChanged();
            }
        }

        /// <summary>
        /// Selected template for order status update emails; no validation rule is attached, unlike
        /// the shipped-notification template.
        /// </summary>
        public EmailTemplateDto CustomerOrderUpdatesEmailTemplate
        {
            get => _customerOrderUpdatesEmailTemplate;
            set
            {
                _customerOrderUpdatesEmailTemplate = value;
                OnPropertyChanged();
            }
        }

        /// <summary>
        /// Checked by the email rule and set through SetProperty, so a badly formed draft address
        /// is flagged before it is added as a recipient.
        /// </summary>
        [EmailRule]
        public string NewCustomerOrderUpdatesExternalEmail
        {
            get => _newCustomerOrderUpdatesExternalEmail;
            set => SetProperty(() => NewCustomerOrderUpdatesExternalEmail, ref _newCustomerOrderUpdatesExternalEmail, value);
        }

        #endregion

        #region Frequency

        /// <summary>
        /// Frequencies are set independently; each setter notifies without an equality check.
        /// </summary>
        public CustomerOrderUpdatesFrequency CustomerOrderUpdatesAssignedSalesRepFrequency
        {
            get => _customerOrderUpdatesAssignedSalesRepFrequency;
            set
            {
                _customerOrderUpdatesAssignedSalesRepFrequency = value;
                OnPropertyChanged();
            }
        }

        public CustomerOrderUpdatesFrequency CustomerOrderUpdatesSaleOrderCreatedByFrequency
        {
            get => _customerOrderUpdatesSaleOrderCreatedByFrequency;
            set
            {
                _customerOrderUpdatesSaleOrderCreatedByFrequency = value;
                OnPropertyChanged();
            }
        }

        #endregion

        #endregion

        #region Notify User(s) When Order(s) Are Ready To Ship

        /// <summary>
        /// Required unless NotNotifyReadyToShip is true, the disable property named in the rule;
        /// nameof makes a rename of that property a compile error here instead of a silent break.
        /// </summary>
        [RequiredRule(IsDisableValidationProperty = nameof(NotNotifyReadyToShip))]
        public UserDto UserToNotifyReadyToShip
        {
            get => _userToNotifyReadyToShip;
            set => SetProperty(() => UserToNotifyReadyToShip, ref _userToNotifyReadyToShip, value);
        }

        /// <summary>
        /// Shared user list for the single-user pickers; replacing it does not clear users already
        /// picked in those properties.
        /// </summary>
        public ObservableRangeCollection<UserDto> Users
        {
            get => _users;
            set
            {
                _users = value;
                OnPropertyChanged();
            }
        }

        #endregion

        #region When Receiving Damaged Goods

        /// <summary>
        /// Required unless NotNotifyItemReceiptWithDamagedGoods is true; follows the same pattern
        /// as the ready-to-ship recipient.
        /// </summary>
        [RequiredRule(IsDisableValidationProperty = nameof(NotNotifyItemReceiptWithDamagedGoods))]
        public UserDto UserToNotifyItemReceiptWithDamagedGoodsUser
        {
            get => _userToNotifyItemReceiptWithDamagedGoodsUser;
            set => SetProperty(() => UserToNotifyItemReceiptWithDamagedGoodsUser, ref _userToNotifyItemReceiptWithDamagedGoodsUser, value);
        }

        #endregion

        #region Notify Department Heads if an item is reordered (PRs)

        public ObservableRangeCollection<UserToNotifyViewModel> UsersToNotifyIfExpectedDateIsEmptyTwoDaysInOpenPO
        {
            get => _usersToNotifyIfExpectedDateIsEmptyTwoDaysInOpenPO;
            set
            {
                _usersToNotifyIfExpectedDateIsEmptyTwoDaysInOpenPO = value;
                OnPropertyChanged();
            }
        }

        #endregion

        #region Remind User(s) To Review Tasks

        /// <summary>
        /// Guarded against reassigning the same instance, like the other reminder time settings.
        /// </summary>
        public TimeViewModel DailyReminderAlertsAt
        {
            get => _dailyReminderAlertsAt;
            set
            {
                if (value == _dailyReminderAlertsAt)
                {
                    return;
                }

                _dailyReminderAlertsAt = value;
                OnPropertyChanged();
            }
        }

        /// <summary>
        /// Start and end of reminder working hours are separate TimeViewModels; neither setter
        /// compares them, so an end earlier than the start is not caught here.
        /// </summary>
        public TimeViewModel RemindersWorkingHoursFrom
        {
            get => _remindersWorkingHoursFrom;
            set
            {
                if (value == _remindersWorkingHoursFrom)
                {
                    return;
                }

                _remindersWorkingHoursFrom = value;
                OnPropertyChanged();
            }
        }

        public TimeViewModel RemindersWorkingHoursTo
        {
            get => _remindersWorkingHoursTo;
            set
            {
                if (value == _remindersWorkingHoursTo)
                {
                    return;
                }

                _remindersWorkingHoursTo = value;
                OnPropertyChanged();
            }
        }

        /// <summary>
        /// Interval between task reminders as a TimeIntervalViewModel, with the same same-value
        /// guard.
        /// </summary>
        public TimeIntervalViewModel ReminderPeriod
        {
            get => _reminderPeriod;
            set
            {
                if (value == _reminderPeriod)
                {
                    return;
                }

                _reminderPeriod = value;
                OnPropertyChanged();
            }
        }

        #endregion

        #region Remind User(s) To Review Projects

        public ObservableRangeCollection<EmailTemplateDto> ProjectEmailTemplates
        {
            get => _projectEmailTemplates;
            set
            {
                _projectEmailTemplates = value;
                OnPropertyChanged();
            }
        }

        #endregion

        #region Remind User(s) To Review Overdue Reminders

        public ObservableRangeCollection<EmailTemplateDto> ReminderEmailTemplates
        {
            get => _reminderEmailTemplates;
            set
            {
                _reminderEmailTemplates = value;
                OnPropertyChanged();
            }
        }

        #endregion

        #region If Customer Pays For An Order Via Link, Send Email To

        public ObservableRangeCollection<EmailTemplateDto> NotifyCustomerAfterPayingByLinkEmailTemplates
        {
            get => _notifyCustomerAfterPayingByLinkEmailTemplates;
            set
            {
                _notifyCustomerAfterPayingByLinkEmailTemplates = value;
                OnPropertyChanged();
            }
        }

        #endregion

        #region Notify User After Paying For Order Via Link

        /// <summary>
        /// Users notified after a link payment, as a plain List, so the setter is the only place
        /// bindings learn of changes.
        /// </summary>
        public List<UserDto> NotifyUserAfterPayingByLinkUsers
        {
            get => _notifyUserAfterPayingByLinkUsers;
            set
            {
                _notifyUserAfterPayingByLinkUsers = value;
                OnPropertyChanged();
            }
        }

        /// <summary>
        /// Credit approval users are kept in the same link-payment region and also as a plain List.
        /// </summary>
        public List<UserDto> SaleOrderCreditApprovalUsers
        {
            get => _saleOrderCreditApprovalUsers;
            set
            {
                _saleOrderCreditApprovalUsers = value;
                OnPropertyChanged();
            }
        }

        public ObservableRangeCollection<EmailTemplateDto> NotifyUserAfterPayingByLinkEmailTemplates
        {
            get => _notifyUserAfterPayingByLinkEmailTemplates;
            set
            {
                _notifyUserAfterPayingByLinkEmailTemplates = value;
                OnPropertyChanged();
            }
        }

        #endregion

        #region Outstanding Task(s) Due
        /// <summary>
        /// Period used for due tasks; the guard skips notification when the same instance is
        /// assigned.
        /// </summary>
        public TimeIntervalViewModel TaskDuePeriod
        {
            get => _taskDuePeriod;
            set
            {
                if (value == _taskDuePeriod)
                {
                    return;
                }
                _taskDuePeriod = value;
                OnPropertyChanged();
            }
        }

        public ObservableRangeCollection<EmailTemplateDto> LeadEmailTemplates
        {
            get => _leadEmailTemplates;
            set
            {
                _leadEmailTemplates = value;
                OnPropertyChanged();
            }
        }

        /// <summary>
        /// General email template list kept beside the lead templates in the outstanding-tasks
        /// region.
        /// </summary>
        public ObservableRangeCollection<EmailTemplateDto> EmailTemplates
        {
            get => _emailTemplates;
            set
            {   
                _emailTemplates = value;
                OnPropertyChanged();
            }
        }
        #endregion

        #region Notify Customer When Shipped

        /// <summary>
        /// Required only while NotifyCustomerWhenSaleOrderIsShipped is on; the rule uses an enable
        /// property here, whereas the user pickers above use disable properties.
        /// </summary>
        [RequiredRule(IsEnableValidationProperty = nameof(NotifyCustomerWhenSaleOrderIsShipped))]
        public EmailTemplateDto NotifyCustomerWhenSaleOrderIsShippedEmailTemplate
        {
            get => _notifyCustomerWhenSaleOrderIsShippedEmailTemplate;
            set => SetProperty(() => NotifyCustomerWhenSaleOrderIsShippedEmailTemplate, ref _notifyCustomerWhenSaleOrderIsShippedEmailTemplate, value);
        }

        #endregion

        #region Notify Sales Rep After Customer Pays for an Invoice

        /// <summary>
        /// Recipients chosen for the sales rep notification after a link payment; a subset of the
        /// cards listed in the property below.
        /// </summary>
        public ObservableCollection<IContactCardShortModel> SelectedNotifySalesRepAfterPayingByLinkContactCardTo
        {
            get => _selectedNotifySalesRepAfterPayingByLinkContactCardTo;
            set
            {
                _selectedNotifySalesRepAfterPayingByLinkContactCardTo = value;
                OnPropertyChanged();
            }
        }

        public ObservableCollection<IContactCardShortModel> NotifySalesRepAfterPayingByLinkContactCards
        {
            get => _notifySalesRepAfterPayingByLinkContactCards;
            set
            {
                _notifySalesRepAfterPayingByLinkContactCards = value;
                OnPropertyChanged();
            }
        }

        public ObservableRangeCollection<EmailTemplateDto> NotifySalesRepAfterPayingByLinkEmailTemplates
        {
            get => _notifySalesRepAfterPayingByLinkEmailTemplates;
            set
            {
                _notifySalesRepAfterPayingByLinkEmailTemplates = value;
                OnPropertyChanged();
            }
        }

        #endregion

        #region Send Payment Receipt to User When Customer Pays

        /// <summary>
        /// Chosen recipients of payment receipts, picked from
        /// AutoEmailUserWithPaymentReceiptContactCards.
        /// </summary>
        public ObservableCollection<IContactCardShortModel> SelectedAutoEmailUserWithPaymentReceiptContactCardTo
        {
            get => _selectedAutoEmailUserWithPaymentReceiptContactCardTo;
            set
            {
                _selectedAutoEmailUserWithPaymentReceiptContactCardTo = value;
                OnPropertyChanged();
            }
        }

        public ObservableCollection<IContactCardShortModel> AutoEmailUserWithPaymentReceiptContactCards
        {
            get => _autoEmailUserWithPaymentReceiptContactCards;
            set
            {
                _autoEmailUserWithPaymentReceiptContactCards = value;
                OnPropertyChanged();
            }
        }

        public ObservableRangeCollection<EmailTemplateDto> AutoEmailUserWithPaymentReceiptTemplates
        {
            get => _autoEmailUserWithPaymentReceiptTemplates;
            set
            {
                _autoEmailUserWithPaymentReceiptTemplates = value;
                OnPropertyChanged();
            }
        }

        #endregion

        #region When Creating New PO Request

        /// <summary>
        /// Required unless NotNotifyPoRequestCreated is true, following the disable-property
        /// pattern of the other single-user notifications.
        /// </summary>
        [RequiredRule(IsDisableValidationProperty = nameof(NotNotifyPoRequestCreated))]
        public UserDto UserToNotifyPoRequestCreated
        {
            get => _userToNotifyPoRequestCreated;
            set => SetProperty(() => UserToNotifyPoRequestCreated, ref _userToNotifyPoRequestCreated, value);
        }

        #endregion

        #region When Changed Sales Rep On Sales Order And Item's Rate Is Changed

        /// <summary>
        /// Users notified when a sales rep change alters an item's rate, each wrapped as a
        /// UserToNotifyViewModel.
        /// </summary>
        public ObservableRangeCollection<UserToNotifyViewModel> UsersToNotifySalesRepChangedItemRateOnSaleOrder
        {
            get => _usersToNotifySalesRepChangedItemRateOnSaleOrder;
            set
            {
                _usersToNotifySalesRepChangedItemRateOnSaleOrder = value;
                OnPropertyChanged();
            }
        }

        #endregion

        #region Notify Customer When Sale Order Item Shipping Changes

        public ObservableRangeCollection<EmailTemplateDto> NotifyCustomerIfItemShippingWasSavedEmailTemplates
        {
            get => _notifyCustomerIfItemShippingWasSavedEmailTemplates;
            set
            {
                _notifyCustomerIfItemShippingWasSavedEmailTemplates = value;
                OnPropertyChanged();
            }
        }

        #endregion

        #region Notify User(s) When Order Is On Hold

        /// <summary>
        /// Users notified when an order is put on hold, held the same way as the other
        /// user-to-notify lists.
        /// </summary>
        public ObservableRangeCollection<UserToNotifyViewModel> UsersToNotifySaleOrderOnHold
        {
            get => _usersToNotifySaleOrderOnHold;
            set
            {
                _usersToNotifySaleOrderOnHold = value;
                OnPropertyChanged();
            }
        }

        #endregion

        #region Pick Order Workflow Events

        /// <summary>
        /// Pick order workflow event rows; SelectedPickOrderWorkflowEvent is set independently and
        /// is not checked against this collection.
        /// </summary>
        public ObservableCollection<PickOrderWorkflowEventSettingModel> PickOrderWorkflowEventSettings
        {
            get => _pickOrderWorkflowEventSettings;
            set
            {
                _pickOrderWorkflowEventSettings = value;
                OnPropertyChanged();
            }
        }

        public PickOrderWorkflowEventSettingModel SelectedPickOrderWorkflowEvent
        {
            get => _selectedPickOrderWorkflowEvent;
            set
            {
                _selectedPickOrderWorkflowEvent = value;
                OnPropertyChanged();
            }
        }

        /// <summary>
        /// Colors offered for pick order popups, in their own collection separate from the user
        /// task popup colors.
        /// </summary>
        public ObservableCollection<ColorModel> PickOrderPopupColors
        {
            get => _pickOrderPopupColors;
            set
            {
                _pickOrderPopupColors = value;
                OnPropertyChanged();
            }
        }

        /// <summary>
        /// Templates for the pick order workflow kept in three lists by channel: popup, email and
        /// SMS.
        /// </summary>
        public ObservableRangeCollection<EmailTemplateDto> PickOrderWorkflowPopupTemplates
        {
            get => _pickOrderWorkflowPopupTemplates;
            set
            {
                _pickOrderWorkflowPopupTemplates = value;
                OnPropertyChanged();
            }
        }

        public ObservableRangeCollection<EmailTemplateDto> PickOrderWorkflowEmailTemplates
        {
            get => _pickOrderWorkflowEmailTemplates;
            set
            {
                _pickOrderWorkflowEmailTemplates = value;
                OnPropertyChanged();
            }
        }

        public ObservableRangeCollection<EmailTemplateDto> PickOrderWorkflowSmsTemplates
        {
            get => _pickOrderWorkflowSmsTemplates;
            set
            {
                _pickOrderWorkflowSmsTemplates = value;
                OnPropertyChanged();
            }
        }

        #region Pick Order External Recipient Drafts

        /// <summary>
        /// Draft external email for pick order recipients; unlike the customer order updates draft
        /// it carries no email rule and is set without SetProperty, so nothing here checks its
        /// format.
        /// </summary>
        public string NewPickOrderExternalEmail
        {
            get => _newPickOrderExternalEmail;
            set
            {
                _newPickOrderExternalEmail = value;
                OnPropertyChanged();
            }
        }

        /// <summary>
        /// Draft external phone, stored as plain text with no format check.
        /// </summary>
        public string NewPickOrderExternalPhone
        {
            get => _newPickOrderExternalPhone;
            set
            {
                _newPickOrderExternalPhone = value;
                OnPropertyChanged();
            }
        }

        #endregion

        #endregion

        #endregion

        #region Outgoing Emails Settings

        /// <summary>
        /// Nullable document type to preselect on the outgoing emails tab; null leaves the choice
        /// open.
        /// </summary>
        public BusinessObjectType? InitialOutgoingEmailDocumentType
        {
            get => _initialOutgoingEmailDocumentType;
            set
            {
                _initialOutgoingEmailDocumentType = value;
                OnPropertyChanged();
            }
        }

        /// <summary>
        /// Rows for the outgoing email settings of each document type; the selected row is kept
        /// separately.
        /// </summary>
        public ObservableCollection<OutgoingEmailDocumentSettingRowModel> OutgoingEmailRows
        {
            get => _outgoingEmailRows;
            set
            {
                _outgoingEmailRows = value;
                OnPropertyChanged();
            }
        }

        public OutgoingEmailDocumentSettingRowModel SelectedOutgoingEmailRow
        {
            get => _selectedOutgoingEmailRow;
            set
            {
                _selectedOutgoingEmailRow = value;
                OnPropertyChanged();
            }
        }

        #endregion

        #region Item Edit View Model

        /// <summary>
        /// Size and weight units are separate lists so each picker only shows units of its own
        /// kind.
        /// </summary>
        public ObservableRangeCollection<UnitOfMeasureDto> SizeUnitOfMeasures
        {
            get => _sizeUnitOfMeasures;
            set
            {
                _sizeUnitOfMeasures = value;
                OnPropertyChanged();
            }
        }

        public ObservableRangeCollection<UnitOfMeasureDto> WeightUnitOfMeasures
        {
            get => _weightUnitOfMeasures;
            set
            {
                _weightUnitOfMeasures = value;
                OnPropertyChanged();
            }
        }

        public ObservableRangeCollection<UnitOfMeasureSetShortDto> WeightUnitOfMeasureSets
        {
            get => _weightUnitOfMeasureSets;
            set
            {
                _weightUnitOfMeasureSets = value;
                OnPropertyChanged();
            }
        }

        public ObservableRangeCollection<UnitOfMeasureSetShortDto> SizeUnitOfMeasureSets
        {
            get => _sizeUnitOfMeasureSets;
            set
            {
                _sizeUnitOfMeasureSets = value;
                OnPropertyChanged();
            }
        }

        public ObservableRangeCollection<PackageItemDto> Packages
        {
            get => _packages;
            set
            {
                _packages = value;
                OnPropertyChanged();
            }
        }

        /// <summary>
        /// Returns early when the same collection instance is assigned again. Otherwise it notifies
        /// for itself and for CanAddNextPriceLevel and AddNextPriceLevelAllowed, which derive from
        /// the price level list and would otherwise show stale values.
        /// </summary>
        public ObservableRangeCollection<PriceLevelEditViewModel> PriceLevels
        {
            get => _priceLevels;
            set
            {
                if (ReferenceEquals(_priceLevels, value)) return;

                _priceLevels = value;
                OnPropertyChanged();
                OnPropertyChanged(nameof(CanAddNextPriceLevel));
                OnPropertyChanged(nameof(AddNextPriceLevelAllowed));
            }
        }

        /// <summary>
        /// Choices for how a pick order unreserves order items, replaced as a whole.
        /// </summary>
        public ObservableRangeCollection<UnreserveOrderItemActionType> PickOrderUnReserveOrderItemActionTypes
        {
            get => _pickOrderUnReserveOrderItemActionTypes;
            set
            {
                _pickOrderUnReserveOrderItemActionTypes = value;
                OnPropertyChanged();
            }
        }

        /// <summary>
        /// Choices for the pick order's default action on reserved inventory.
        /// </summary>
        public ObservableRangeCollection<PickOrderDefaultActionOnReserveInventory> PickOrderDefaultActionOnReserveInventoryActions
        {
            get => _pickOrderDefaultActionOnReserveInventoryActions;
            set
            {
                _pickOrderDefaultActionOnReserveInventoryActions = value;
                OnPropertyChanged();
            }
        }

        #endregion

        #region Safety Stock Digest Settings
        /// <summary>
        /// Internal recipients for safety-stock digest emails.
        /// </summary>
        public ObservableCollection<SafetyStockDigestUserRecipientModel> SafetyStockDigestInternalUsers
        {
            get => _safetyStockDigestInternalUsers;
            set
            {
                _safetyStockDigestInternalUsers = value;
                OnPropertyChanged();
            }
        }

        /// <summary>
        /// External recipients for safety-stock digest emails.
        /// </summary>
        public ObservableCollection<string> SafetyStockDigestExternalEmails
        {
            // External digest recipients kept as raw strings rather than row models.
            get => _safetyStockDigestExternalEmails;
            set
            {
                _safetyStockDigestExternalEmails = value;
                OnPropertyChanged();
            }
        }

        /// <summary>
        /// Email templates available for safety-stock digest.
        /// </summary>
        public ObservableRangeCollection<EmailTemplateDto> SafetyStockDigestEmailTemplates
        {
            get => _safetyStockDigestEmailTemplates;
            set
            {
                _safetyStockDigestEmailTemplates = value;
                OnPropertyChanged();
            }
        }

        /// <summary>
        /// Selected email template for safety-stock digest.
        /// </summary>
        public EmailTemplateDto SafetyStockDigestEmailTemplate
        {
            get => _safetyStockDigestEmailTemplate;
            set
            {
                _safetyStockDigestEmailTemplate = value;
                OnPropertyChanged();
            }
        }

        /// <summary>
        /// Input field for adding a new external email.
        /// </summary>
        public string NewSafetyStockDigestExternalEmail
        {
            // Draft address for the digest, set through SetProperty; no email rule is attached to
            // it.
            get => _newSafetyStockDigestExternalEmail;
            set => SetProperty(() => NewSafetyStockDigestExternalEmail, ref _newSafetyStockDigestExternalEmail, value);
        }
        #endregion

        #region Selected Customer/Vendor Settings

        /// <summary>
        /// Shipping types the user picks from; choosing one through ShippingType refilters the
        /// settings view.
        /// </summary>
        public ObservableCollection<ShippingTypeDto> ShippingTypes
        {
            get => _shippingTypes;
            set
            {
                _shippingTypes = value;
                OnPropertyChanged();
            }
        }

        public ObservableCollection<ShippingSettingItemViewModel> ShippingSettings
        {
            get => _shippingSettings;
            set
            {
                _shippingSettings = value;
                OnPropertyChanged();
            }
        }

        /// <summary>
        /// Stores the type, notifies, then starts RefreshShippingSettingsView without awaiting it
        /// through the Forget extension. The setter returns before the refresh finishes, so code
        /// reading ShippingSettingsView right after assigning may still see the previous state.
        /// </summary>
        public ShippingTypeDto ShippingType
        {
            get => _shippingType;
            set
            {
                _shippingType = value;
                OnPropertyChanged();
                RefreshShippingSettingsView().Forget();
            }
        }

        /// <summary>
        /// Replacing the view also announces CanAddNewShippingSetting, because that flag is
        /// computed from the view's filter state.
        /// </summary>
        public ICollectionView ShippingSettingsView
        {
            get => _shippingSettingsView;
            set
            {
                _shippingSettingsView = value;
                OnPropertyChanged();
                OnPropertyChanged(nameof(CanAddNewShippingSetting));
            }
        }

        /// <summary>
        /// True only when a view exists, supports filtering and has no active filter. Example: a
        /// null view gives null == null for Filter but CanFilter == true is false, so the result is
        /// false; a view with CanFilter true and a filter set gives false; with no filter it gives
        /// true.
        /// </summary>
        public bool CanAddNewShippingSetting => ShippingSettingsView?.Filter == null && ShippingSettingsView?.CanFilter == true;

        #endregion

        #region Default Store Allocation

        /// <summary>
        /// Store allocation rows; the view below is built over them for display and filtering.
        /// </summary>
        public ObservableCollection<StoreAllocateSettingItemViewModel> StoreAllocateSettings
        {
            get => _storeAllocateSettings;
            set
            {
                _storeAllocateSettings = value;
                OnPropertyChanged();
            }
        }

        /// <summary>
        /// Like the shipping settings view, replacing it also announces
        /// CanAddNewStoreAllocateSetting.
        /// </summary>
        public ICollectionView StoreAllocateSettingsView
        {
            get => _storeAllocateSettingsView;
            set
            {
                _storeAllocateSettingsView = value;
                OnPropertyChanged();
                OnPropertyChanged(nameof(CanAddNewStoreAllocateSetting));
            }
        }

        /// <summary>
        /// Same rule as CanAddNewShippingSetting: only an existing, filterable view with no filter
        /// set allows adding; a null view gives false.
        /// </summary>
        public bool CanAddNewStoreAllocateSetting => StoreAllocateSettingsView?.Filter == null && StoreAllocateSettingsView?.CanFilter == true;

        #endregion

        #region Global Default Sync Item(s) Cost Price From Linked Vendor(s) Pricing

        /// <summary>
        /// Read-only list of price level options for syncing item cost from vendor pricing; the
        /// setter swaps the whole list and notifies.
        /// </summary>
        public IReadOnlyList<SyncPriceLevelOption> SyncItemCostPriceLevelOptions
        {
            get => _syncItemCostPriceLevelOptions;
            set
            {
                _syncItemCostPriceLevelOptions = value;
                OnPropertyChanged();
            }
        }

        #endregion
    }
}
