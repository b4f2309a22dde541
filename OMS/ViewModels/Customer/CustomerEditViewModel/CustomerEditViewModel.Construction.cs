/*
 * Sets up the view model behind the customer edit screen. The constructor stores the injected
 * services and child panel view models, points the two add-new providers at navigation dialogs,
 * and gives the contact-group, ACH and shipping-schedule view models a reference back to this
 * instance. Most properties either pass through to the edited Model or keep a backing field
 * updated via SetProperty. The validation methods work as a set: CheckPhoneNumberValidation and
 * CheckShippingAddresses refresh flags, TrySetShipTo copies the billing address into the selected
 * ship-to before shipping validity is measured, GroupValidationStateChanged turns rule-group
 * results into per-tab error flags, and IsValid reads the phone flag at the end.
 */
#region using

using System;
using System.Collections.Generic;
using System.Linq;
using MireDex.Client.Commands;
using MireDex.Client.Utils;
using Microsoft.VisualStudio.Threading;
using NLog;
using OMS.Core.Base;
using OMS.Core.Base.Events;
using OMS.Core.Base.Security;
using OMS.Core.Managers;
using OMS.Core.Providers;
using OMS.Domain.Base;
using OMS.Domain.Base.Interfaces;
using OMS.Domain.Models;
using OMS.Domain.Models.Customer;
using OMS.Domain.Models.Filter;
using OMS.Managers;
using OMS.Managers.Dictionaries;
using OMS.Models.Shared;
using OMS.Models.Shared.Base;
using OMS.Models.Shared.Dictionaries.Carrier;
using OMS.Models.Shared.Dictionaries.SaleRep;
using OMS.Models.Shared.Enums.Customer;
using OMS.Models.Shared.PaymentTerm;
using OMS.Models.Shared.Warehouse;
using OMS.Navigation;
using OMS.Reports.DataSources.Customer;
using OMS.Reports.DataSources.Payments;
using OMS.Remote.Services;
using OMS.Remote.Services.Customer;
using OMS.Remote.Services.Dictionaries;
using OMS.Remote.Services.Dictionaries.Taxes;
using OMS.Remote.Services.ECommerce;
using OMS.Remote.Services.Payment;
using OMS.Resources;
using OMS.Shared.Common.Enums;
using OMS.Shared.Common.Enums.Customer;
using OMS.Shared.Common.Models;
using OMS.Utils;
using OMS.Utils.Helpers.Messenger;
using OMS.View.Core.Models;
using OMS.View.Core.UserControls.Base;
using OMS.ViewModels.Core.Address;
using OMS.ViewModels.Core.Attributes;
using OMS.ViewModels.Core.AttachFiles;
using OMS.ViewModels.Core.Base;
using OMS.ViewModels.TransactionPanel.DetailedPanels;
using OMS.ViewModels.Core.Helpers;
using OMS.ViewModels.Core.Helpers.Interfaces;
using OMS.ViewModels.Core.Navigation;
using OMS.ViewModels.Core.Validation;
using OMS.ViewModels.Customer.AccountLock;
using OMS.ViewModels.Customer.CreditCardDetailPanel;
using OMS.ViewModels.Customer.CustomerEditViewModel.Contacts;
using OMS.ViewModels.Customer.CustomerEditViewModel.Contacts.AssignGroup;
using OMS.ViewModels.Customer.CustomerEditViewModel.ItemPricing;
using OMS.ViewModels.Customer.CustomerEditViewModel.LinkedItems;
using OMS.ViewModels.Customer.HoldDetailPanel;
using OMS.ViewModels.Customer.Interfaces;
using OMS.ViewModels.Customer.Managers;
using OMS.ViewModels.Customer.PastDueOverrideDetailedPanel;
using OMS.ViewModels.Dictionary.Zone;
#endregion

namespace OMS.ViewModels.Customer.CustomerEditViewModel
{
    public partial class CustomerEditViewModel: EditViewModel<CustomerFullInfo>, IContainsAddressesViewModel, ICustomerPhoneNumberValidationViewModel, IContactCardEditViewModel
    {
        #region Fields

        #region Loaders

        #region ContactInformationLoader - Loader of Contact Information

        #region Fields

        /// <summary>
        /// Starts as an empty collection rather than null, so code that enumerates or adds contact
        /// cards works before any loading has filled it.
        /// </summary>
        private ObservableRangeCollection<ContactCardItemViewModel> _contactCardModels = [];

        #endregion Fields

        #endregion ContactInformationLoader - Loader of Contact Information

        #region ShareAddressesBetweenCustomersSettingsLoader

        #region Fields

        /// <summary>
        /// Keyed by a long id with a nullable long value. The dictionary is readonly, so its
        /// reference is fixed for the life of the view model while its entries can still be added
        /// or removed.
        /// </summary>
        private readonly Dictionary<long, long?> _originalShipToZoneById = new Dictionary<long, long?>();

        #endregion Fields

        /// <summary>
        /// Settable, but ShowLogsCommand builds its request with BusinessObjectType.Customer
        /// directly, so changing this property does not affect which logs that command opens.
        /// </summary>
        public BusinessObjectType BusinessObjectType { get; set; } = BusinessObjectType.Customer;

        #endregion

        #region IgnorePastDueLoader

        #region Fields

        /// <summary>
        ///     Value indicating if the customer account number is unique.
        /// </summary>
        private bool _isAccountNumberUnique = true;

        #endregion Fields
        #endregion IgnorePastDueLoader

        #region QbMergeQboItemIdInQbTaxRatesLoader

        #region Fields

        /// <summary>
        /// Holds ids of ACH accounts queued for removal; it starts empty and is a plain list, so
        /// the same id can be added more than once.
        /// </summary>
        private IList<long> _achAccountIdsToRemove = new List<long>();

        #endregion Fields

        #endregion QbMergeQboItemIdInQbTaxRatesLoader

        #endregion Loaders

        #endregion Fields
        
        #region Constructor with Parameters
        /// <summary>
        /// Only the validation manager, view parameters, navigation manager and messenger go to the
        /// base EditViewModel; every other dependency is kept in this class's own fields and
        /// properties.
        /// </summary>
        public CustomerEditViewModel(IValidationManager validationManager, ViewParams viewParams,
            NavigationExplorer navigationExplorer, NavigationManager navigationManager, Messenger messenger,
            CustomerService customerService, CustomerCarrierOverrideService customerCarrierOverrideService, CarrierService carrierService,
            CompanySettingsProvider companySettingsProvider, PaymentTermService paymentTermService, MessageDialog messageDialog,
            TaxCodeService taxCodeService, TaxItemService taxItemService, CustomerHoldHistoryDetailedPanelViewModel customerHoldHistoryDetailedPanel,
            AccountLockManagementDialogViewModel accountLockManagementPanel, AccountLockHistoryPanelViewModel accountLockHistoryPanel,
            AccountLockService accountLockService, CustomerIgnorePastDueService customerIgnorePastDueService, CustomerIgnoreDepositTermsService customerIgnoreDepositTermsService,
            PastDueOverrideDetailPanelViewModel pastDueOverrideDetailPanelViewModel,
            EmailTemplateService emailTemplateService, AddSalesRepresentativeProvider addSalesRepresentativeProvider,
            AssignPriceDetailedPanelViewModel<CustomerLinkedItemViewModel, CustomerLinkedItemModel> assignPriceDetailedPanelViewModel, AddPaymentTermProvider addPaymentTermProvider,
            AssignContactGroupDetailedPanelViewModel assignContactGroupDetailedPanelViewModel, CustomerTypeService customerTypeService, CreditCardDetailPanelViewModel creditCardDetailPanel,
            CustomerAchAccountEditPanelViewModel customerAchAccountEditPanelViewModel, AttachFilesListViewModel attachFilesListViewModel,
            WarehouseService warehouseService, SalesRepresentativeService salesRepresentativeService, SyncEntityManager syncEntityManager, DynamicDictionaryService dynamicDictionaryService,
            TransactionLogsDetailedPanelViewModel transactionLogsDetailedPanelViewModel, SecurityManager securityManager, MerchantSettingsService merchantSettingsService,
            MerchantPaymentService merchantPaymentService, ShippingScheduleSettingsViewModel shippingScheduleSettings, CustomerManager customerManager, AddressService addressService,
            CustomerCreditCardService customerCreditCardService, ISendNotificationManager sendNotificationManager, ECommerceChannelService eCommerceChannelService) : base(validationManager, viewParams,
            navigationManager, messenger)
        {
            // Each service is only stored here; no service method is invoked in the constructor,
            // so data loading has to happen after construction.
            _eCommerceChannelService = eCommerceChannelService;
            _customerCreditCardService = customerCreditCardService;
            _merchantPaymentService = merchantPaymentService;
            _sendNotificationManager = sendNotificationManager;
            _customerService = customerService;
            _customerCarrierOverrideService = customerCarrierOverrideService;
            _carrierService = carrierService;
            _addressService = addressService;
            _companySettingsProvider = companySettingsProvider;
            _messageDialog = messageDialog;
            this._taxCodeService = taxCodeService;
            this._taxItemService = taxItemService;
            this._paymentTermService = paymentTermService;
            this._navigationExplorer = navigationExplorer;
            this._emailTemplateService = emailTemplateService;
            this._customerTypeService = customerTypeService;
            this._warehouseService = warehouseService;
            this._syncEntityManager = syncEntityManager;
            this._dynamicDictionaryService = dynamicDictionaryService;
            this._salesRepresentativeService = salesRepresentativeService;
            this._securityManager = securityManager;
            this._merchantSettingsService = merchantSettingsService;
 
            this._addPaymentTermProvider = addPaymentTermProvider;
            // The provider gets this screen's view parameters and the payment term edit dialog
            // function, so adding a new payment term from the screen opens that dialog through the
            // same navigation explorer passed in here.
            this._addPaymentTermProvider.ViewParams = viewParams;
            this._addPaymentTermProvider.ShowEditDialogFunc = navigationExplorer.ShowPaymentTermEditDialog;

            this._addSalesRepresentativeProvider = addSalesRepresentativeProvider;
            this._addSalesRepresentativeProvider.ViewParams = viewParams;
            // Same wiring as the payment term provider, but pointed at the sales representative
            // edit dialog.
            this._addSalesRepresentativeProvider.ShowEditDialogFunc = navigationExplorer.ShowSalesRepresentativeEditDialog;
            _assignPriceDetailedPanel = assignPriceDetailedPanelViewModel;
            this._pastDueOverrideDetailPanelViewModel = pastDueOverrideDetailPanelViewModel;

            this._assignContactGroupDetailedPanelViewModel = assignContactGroupDetailedPanelViewModel;
            // Gives the contact-group panel a reference back to this instance; the panel is
            // assigned to the field first and then linked through that field.
            _assignContactGroupDetailedPanelViewModel.ParentViewModel = this;

            this._creditCardDetailPanelViewModel = creditCardDetailPanel;
            this._customerAchAccountEditPanelViewModel = customerAchAccountEditPanelViewModel;
            // The ACH account panel is linked back to this view model in the same way as the
            // contact-group panel.
            this._customerAchAccountEditPanelViewModel.ParentViewModel = this;
            this._transactionLogsDetailedPanel = transactionLogsDetailedPanelViewModel;

            this._customerHoldHistoryDetailedPanel = customerHoldHistoryDetailedPanel;
            this._accountLockManagementPanel = accountLockManagementPanel;
            this._accountLockHistoryPanel = accountLockHistoryPanel;
            this._accountLockService = accountLockService;
            this._customerIgnorePastDueService = customerIgnorePastDueService;
            this._customerIgnoreDepositTermsService = customerIgnoreDepositTermsService;
            this._attachFilesList = attachFilesListViewModel;

            // Both flags start true, so the phone and shipping checks count as passing until
            // CheckPhoneNumberValidation or CheckShippingAddresses recompute them; IsValid reads
            // IsPhoneNumberValid as it stands when a phone is required.
            this.IsPhoneNumberValid = true;
            this.IsShippingAddressValid = true;

            this.ShippingScheduleSettings = shippingScheduleSettings;
            this._customerManager = customerManager;
            // ParentViewModel is set through the ShippingScheduleSettings property after it is
            // assigned, so it links the instance passed to the constructor; an instance assigned
            // to the property later is not linked here.
            this.ShippingScheduleSettings.ParentViewModel = this;
        }
        #endregion

        #region Commands

        #region AttachFilesCommand

        /// <summary>
        /// Built through the base GetCommand helper from an expression naming this property and
        /// AttachFiles as the action to run.
        /// </summary>
        public DelegateCommand AttachFilesCommand => GetCommand(() => this.AttachFilesCommand, this.AttachFiles);

        #endregion

        #region Properties

        #region AssignPriceDetailedPanel
        public AssignPriceDetailedPanelViewModel<CustomerLinkedItemViewModel, CustomerLinkedItemModel> AssignPriceDetailedPanel
        {
            get;
            private set;
        }
        #endregion AssignPriceDetailedPanel

        #region TransactionLogsDetailedPanel

        public TransactionLogsDetailedPanelViewModel TransactionLogsDetailedPanel { get; private set; }

        #endregion TransactionLogsDetailedPanel

        #region AssignContactGroupDetailedPanelViewModel

        public AssignContactGroupDetailedPanelViewModel AssignContactGroupDetailedPanelViewModel { get; private set; }

        #endregion

        #region CreditCardDetailPanelViewModel

        public CreditCardDetailPanelViewModel CreditCardDetailPanelViewModel { get; private set; }

        #endregion CreditCardDetailPanelViewModel

        #region AchAccountDetailPanelViewModel

        public CustomerAchAccountEditPanelViewModel CustomerAchAccountEditPanelViewModel { get; private set; }

        #endregion AchAccountDetailPanelViewModel

        #region PastDueOverrideDetailPanelViewModel
        /// <summary>
        /// The view model of the customer past due override detailed panel.
        /// </summary>
        public PastDueOverrideDetailPanelViewModel PastDueOverrideDetailPanelViewModel { get; private set; }
        #endregion PastDueOverrideDetailPanelViewModel

        #region CustomerHoldHistoryDetailedPanel
        public CustomerHoldHistoryDetailedPanelViewModel CustomerHoldHistoryDetailedPanel { get; private set; }
        #endregion CustomerHoldHistoryDetailedPanel

        #region AccountLockManagementPanel
        public AccountLockManagementDialogViewModel AccountLockManagementPanel { get; private set; }
        #endregion

        #region AccountLockHistoryPanel
        public AccountLockHistoryPanelViewModel AccountLockHistoryPanel { get; private set; }
        #endregion

        #region AttachFilesList

        public AttachFilesListViewModel AttachFilesList { get; private set; }

        #endregion

        #region SearchParentCustomersByNameCommand
        /// <summary>
        /// The search handler receives the SearchFilterModel passed as the command parameter, so
        /// the caller decides the filter text and paging it carries.
        /// </summary>
        public AsyncDelegateCommand<SearchFilterModel> SearchParentCustomersByNameCommand => GetAsyncCommand<AsyncDelegateCommand<SearchFilterModel>, SearchFilterModel>(() => SearchParentCustomersByNameCommand, SearchParentCustomersByName);
        #endregion SearchParentCustomersByNameCommand

        #region SearchWarehouseByNameCommand
        /// <summary>
        /// Same pattern as the parent customer search, but the filter model is handed to
        /// SearchWarehouses.
        /// </summary>
        public AsyncDelegateCommand<SearchFilterModel> SearchWarehouseByNameCommand => GetAsyncCommand<AsyncDelegateCommand<SearchFilterModel>, SearchFilterModel>(() => SearchWarehouseByNameCommand, SearchWarehouses);
        #endregion

        #region DeleteCommand
        /// <summary>
        /// The command parameter is the child control the delete was triggered from, and Delete
        /// receives it.
        /// </summary>
        public AsyncDelegateCommand<BaseChildControl> DeleteCommand => GetAsyncCommand<AsyncDelegateCommand<BaseChildControl>, BaseChildControl>(() => DeleteCommand, Delete);
        #endregion DeleteCommand

        #region AddNewWarehouseCommand
        /// <summary>
        /// A synchronous command whose string parameter is passed to AddNewWarehouse.
        /// </summary>
        public DelegateCommand AddNewWarehouseCommand => GetCommand<DelegateCommand, string>(() => AddNewWarehouseCommand, AddNewWarehouse);
        #endregion

        #region Show logs
        /// <summary>
        /// Opens the transaction logs panel for the customer currently loaded in Model, identified
        /// by Model.Id with the object type fixed to Customer.
        /// </summary>
        public DelegateCommand ShowLogsCommand => GetCommand(() => ShowLogsCommand, (() => TransactionLogsDetailedPanel.Show(new NameDto { Id = Model.Id, BusinessObjectType = BusinessObjectType.Customer })));
        #endregion Show logs

        #endregion Commands

        #region Properties

        #region GeneralTabHasErrors

        /// <summary>
        /// To show if the principal tab has errors
        /// </summary>
        public bool GeneralTabHasErrors => _generalTabHasErrors;

        #endregion GeneralTabHasErrors

        #region OrderNumberSettingsTabHasErrors

        /// <summary>
        /// To show if the Order Number Settings tab has errors
        /// </summary>
        public bool OrderNumberSettingsTabHasErrors => _orderNumberSettingsTabHasErrors;

        #endregion OrderNumberSettingsTabHasErrors

        #region IsShortEdit

        /// <summary>
        /// Read-only private wrapper over the _isShortEdit field; nothing in this code sets it.
        /// </summary>
        private bool IsShortEdit => _isShortEdit;

        #endregion IsShortEdit

        #region AvailableCredit

        /// <summary>
        /// Available credit property
        /// </summary>
        public decimal AvailableCredit { get => _availableCredit; set => SetProperty(() => AvailableCredit, ref _availableCredit, value); }

        #endregion AvailableCredit

        #region MainSettings
        /// <summary>
        /// Replacing the collection goes through SetProperty, while adding to or removing from the
        /// existing collection does not pass through this setter.
        /// </summary>
        public ObservableRangeCollection<CustomerCompanyInfoSettingItemModel> MainSettings { get => _mainSettings; set => SetProperty(() => MainSettings, ref _mainSettings, value); }
        #endregion

        #region SelectedMainSetting
        /// <summary>
        /// Holds one entry chosen from MainSettings; the setter does not check that the value is
        /// actually in that collection.
        /// </summary>
        public CustomerCompanyInfoSettingItemModel SelectedMainSetting { get => _selectedMainSetting; set => SetProperty(() => SelectedMainSetting, ref _selectedMainSetting, value); }
        #endregion 

        #region UseCustomerMainSettingsInPdf
        /// <summary>
        /// Computed from Model on every read, with no backing field of its own.
        /// </summary>
        public CustomerSettingsInPdf UseCustomerMainSettingsInPdf => Model.UseCustomerMainSettingsInPdf;
        #endregion

        #region SyncStatus
        public EntitySyncStatus SyncStatus { get => _syncStatus; set => SetProperty(() => SyncStatus, ref _syncStatus, value); }
        #endregion

        #region LastSyncDate
        public DateTime? LastSyncDate { get => _lastSyncDate; set => SetProperty(() => LastSyncDate, ref _lastSyncDate, value); }
        #endregion

        #region UseCustomerMainSettingsInPdfLabel
        public string UseCustomerMainSettingsInPdfLabel { get => _useCustomerMainSettingsInPdfLabel; set => SetProperty(() => UseCustomerMainSettingsInPdfLabel, ref _useCustomerMainSettingsInPdfLabel, value); }
        #endregion UseCustomerMainSettingsInPdfLabel
        /// <summary>
        /// A plain auto-property; setting it does not go through SetProperty, unlike most
        /// properties here.
        /// </summary>
        public bool EnableGoogleAddressSearch { get; set; }

        /// <summary>
        /// The property that shows whether the city and state should be prefilled in shipping address based on zipcode.
        /// </summary>
        public bool AutoPrefillAddressByZipCode { get; set; }

        #region OpeningBalance

        /// <summary>
        /// Opening balance property
        /// </summary>
        public decimal OpeningBalance { get => Model.OpeningBalance; set => Model.OpeningBalance = value; }

        #endregion OpeningBalance

        #region OnHold
        /// <summary>
        /// Reads straight from the model, but writes go through SetOnHold instead of assigning
        /// Model.OnHold here, so the value read back depends on what SetOnHold does with the model.
        /// </summary>
        public bool OnHold
        {
            get => Model.OnHold;
            set => SetOnHold(value);
        }
        #endregion OnHold

        #region IsInactive

        /// <summary>
        /// Backed by a view model field rather than by Model, so it can differ from the model until
        /// something copies it across.
        /// </summary>
        public bool IsInactive { get => _isInactive; set => SetProperty(() => IsInactive, ref _isInactive, value); }

        #endregion IsInactive

        #region IsAnonymous
        /// <summary>
        /// Read-only pass-through to the model.
        /// </summary>
        public bool IsAnonymous => Model.IsAnonymous;
        #endregion IsAnonymous

        #region ParentCustomers

        /// <summary>
        /// Contains data of parent customers.
        /// </summary>
        public ObservableRangeCollection<ParentCustomerModel> ParentCustomers { get => _parentCustomers; set => SetProperty(() => ParentCustomers, ref _parentCustomers, value); }

        #endregion ParentCustomers

        #region SelectedParentCustomer

        /// <summary>
        /// The selected parent customer.
        /// </summary>
        [ActionRule(Order = 0, Action = "ValidateCircleDependencies", ValidateNullValue = false, ErrorMessageCode = "v_circleDependencies", RuleGroup = "General Tab")]
        [ActionRule(Order = 1, Action = "ValidateMaxLevel", ValidateNullValue = false, ErrorMessageCode = "v_maxInheritanceLevel", RuleGroup = "General Tab")]
        public ParentCustomerModel SelectedParentCustomer
        {
            // Returns the backing field, which this setter never assigns directly.
            get => _selectedParentCustomer;
            // A property setter cannot await, so the task from SetParentCustomer is discarded with
            // Forget. Callers cannot rely on that work having finished when the setter returns.
            // The ActionRule attributes above run the circle-dependency check first and the
            // max-level check second; both skip a null value, and their group name matches the key
            // GroupValidationStateChanged checks for the general tab.
            set => SetParentCustomer(value).Forget();
        }
        /// <summary>
        /// Can the parent customer on the customer be updated.
        /// </summary>
        public bool? CanUpdateParentCustomer { get; set; }
        #endregion SelectedParentCustomer

        #region SelectedTab

        /// <summary>
        /// Plain field-backed property; its value is not limited to tabs that currently have
        /// errors.
        /// </summary>
        public CustomerEditTabs SelectedTab { get => _selectedTab; set => SetProperty(() => SelectedTab, ref _selectedTab, value); }

        #endregion SelectedTab

        #region IsInternal

        /// <summary>
        /// Read-only pass-through; SelectedWarehouse names this property to switch its required
        /// rule on and off.
        /// </summary>
        public bool IsInternal => Model.IsInternal;

        #endregion IsInternal

        #region Notes

        /// <summary>
        /// Exposes the model's CustomerNotes under a shorter name, read-only.
        /// </summary>
        public string Notes => Model.CustomerNotes;

        #endregion Notes

        #region CompanyType

        public CompanyType CompanyType => Model.CompanyType;

        #endregion

        #region LinkedItems

        /// <summary>
        /// Plain settable property with no change notification from this setter.
        /// </summary>
        public CustomerLinkedItemsListViewModel LinkedItems { get; set; }

        #endregion

        #region AssociateParentCustomerWithChildInformation

        /// <summary>
        /// If true update child customer information with the parent information.
        /// </summary>
        public bool AssociateParentCustomerWithChildInformation { get; set; }

        #endregion AssociateParentCustomerWithChildInformation

        #region AssociateChildCustomerWithParentInformation

        /// <summary>
        /// If true update parent customer information with the child information.
        /// </summary>
        public bool AssociateChildCustomerWithParentInformation { get; set; }

        #endregion AssociateChildCustomerWithParentInformation

        #region ShareParentCustomerPaymentSettingsToChild

        /// <summary>
        /// If true update payment options on child customer with the parent options.
        /// </summary>
        public bool ShareParentCustomerPaymentSettingsToChild { get; set; }

        #endregion ShareParentCustomerPaymentSettingsToChild

        /// <summary>
        /// Plain settable flag; nothing in this code derives it from DisableIfRestricted, and
        /// nothing here keeps the two opposite.
        /// </summary>
        public bool IsEnabledIfRestricted { get; set; }

        public bool DisableIfRestricted { get; set; }

        #endregion

        /// <summary>
        /// A composite-format pattern with one slot, so the single argument supplied for {0}
        /// follows the "Customer: " prefix in the title.
        /// </summary>
        protected override string TitlePattern => "Customer: {0}";

        #region SelectedWarehouse

        /// <summary>
        /// The required rule is enabled through the IsInternal property, so a warehouse is
        /// mandatory only for internal customers. The setter writes Model.Warehouse through the
        /// model-aware SetProperty overload rather than a local field.
        /// </summary>
        [RequiredRule(Order = 0, IsEnableValidationProperty = "IsInternal", RuleGroup = "General Tab")]
        public WarehouseDto SelectedWarehouse { get => Model.Warehouse; set => SetProperty(() => SelectedWarehouse, () => Model.Warehouse, Model, value); }

        #endregion

        public ObservableRangeCollection<WarehouseDto> Warehouses { get => _warehouses; set => SetProperty(() => Warehouses, ref _warehouses, value); }

        /// <summary>
        /// Replacing this through the setter does not set ParentViewModel on the new instance; only
        /// the constructor does that.
        /// </summary>
        public ShippingScheduleSettingsViewModel ShippingScheduleSettings { get => _shippingScheduleSettings; set => SetProperty(() => ShippingScheduleSettings, ref _shippingScheduleSettings, value); }

        #region OldBillingAddress
        /// <summary>
        /// Remembers the billing address that TrySetShipTo last copied. It starts null, so the
        /// first call with a non-null billing address always copies.
        /// </summary>
        private string OldBillingAddress { get; set; }
        #endregion

        /// <summary>
        /// Protected so that derived view models can read and change it.
        /// </summary>
        protected bool ExcludeWarehouseTypeStores { get; set; }
        #endregion

        #region Methods

        /// <summary>
        /// When RequiredCustomerPhone is false the flag is left as it was, true from the
        /// constructor unless an earlier required check set it false.
        /// </summary>
        public void CheckPhoneNumberValidation()
        {
            if (RequiredCustomerPhone)
            {
                // Seven phone-like types count, fax included. The check passes if any one of them
                // has a non-empty value. For example, a list holding only an empty Mobile entry
                // and a filled email entry gives false, while adding a WorkPhone entry with any
                // text gives true. Whitespace counts as a value because only null and empty
                // strings fail.
                IsPhoneNumberValid = CustomerInfoList.Any(x => (x.Type == CustomerInfoType.CustomerPhone
                                                                || x.Type == CustomerInfoType.HomePhone
                                                                || x.Type == CustomerInfoType.BillingPhone
                                                                || x.Type == CustomerInfoType.ShippingPhone
                                                                || x.Type == CustomerInfoType.FaxNumber
                                                                || x.Type == CustomerInfoType.Mobile
                                                                || x.Type == CustomerInfoType.WorkPhone) && !String.IsNullOrEmpty(x.Value));
                // Raised explicitly so that bindings re-read the flag after this recomputation.
                RaisePropertyChanged(() => IsPhoneNumberValid);
            }
        }

        public void CheckShippingAddresses()
        {
            // Runs first so that an address copied from billing is in place before each shipping
            // address's HasErrors is read.
            TrySetShipTo();
            // With no shipping addresses, Any is false, so the flag becomes true.
            IsShippingAddressValid = !ShippingAddresses.Any(x => x.HasErrors);
            RaisePropertyChanged(() => IsShippingAddressValid);
        }
        /// <summary>
        /// Plain settable flags with no change notification from these setters.
        /// </summary>
        public bool RequiredShippingZone { get; set; }
        public bool ShareContactCardsBetweenCustomers { get; set; }

        /// <summary>
        /// This function need to set the value into shipping address if the user did not make changes in shipping address.
        /// </summary>
        public void TrySetShipTo()
        {
            // Returns early when the copy setting is off or the billing address equals the last
            // one copied. For example, billing "A" is copied once; calling again with "A" does
            // nothing until billing changes to "B".
            if (!_settings.CopyCustomerNameFromBillToIntoShipTo || OldBillingAddress == BillingAddress.Address)
                return;

            // Updated before the null check, so a change is treated as handled even when no
            // ship-to is selected and nothing is copied.
            OldBillingAddress = BillingAddress.Address;
         
            // Only the selected ship-to receives the billing address; other shipping addresses are
            // untouched.
            if (SelectedAddress != null)
                SelectedAddress.Address = BillingAddress.Address;

            // Raised for the whole ShippingAddresses property so that views bound to the list
            // refresh after the selected entry's address changes.
            RaisePropertyChanged(() => ShippingAddresses);
        }

        /// <summary>
        /// Checks if the address name is unique.
        /// </summary>
        /// <param name="currentAddress">The current address for comparison with other addresses in ship list</param>
        /// <param name="name">The address name</param>
        public bool IsNameUnique(AddressItemViewModel currentAddress, string name)
        {
            // The billing address is exempt and always counts as unique.
            if (currentAddress.AddressType == AddressType.Billing)
                return true;

            // Compares against every other shipping address with a non-empty name, ignoring case
            // under invariant culture. For example, with entries named "Main" and "Dock", checking
            // the "Dock" entry with the name "main" finds one match, so the result is false. A
            // null or empty name never matches and so counts as unique.
            var count = ShippingAddresses.Count(x => !x.Equals(currentAddress) && !string.IsNullOrEmpty(x.Name) && x.Name.Equals(name, StringComparison.InvariantCultureIgnoreCase));
            return count == 0;
        }

        /// <summary>
        /// Checks the status of the validation tabs to set hyperlinks in principal tab
        /// </summary>
        public void GroupValidationStateChanged(object sender, GenericEventArgs<KeyValuePair<string, bool>> e)
        {
            // The key must equal the rule group string exactly; any other key leaves both flags
            // unchanged. The two checks are independent, so each event updates at most one flag.
            if ("General Tab" == e.EventData.Key)
            {
                // The backing field is set and a change notification is raised for
                // GeneralTabHasErrors here.
                _generalTabHasErrors = e.EventData.Value;
                RaisePropertyChanged(() => GeneralTabHasErrors);
            }
            if ("Order Number Settings Tab" == e.EventData.Key)
            {
                // Same pattern as the general tab: write the backing field, then notify for the
                // read-only property.
                _orderNumberSettingsTabHasErrors = e.EventData.Value;
                RaisePropertyChanged(() => OrderNumberSettingsTabHasErrors);
            }
        }

        /// <summary>
        /// Checks the validity of customer
        /// </summary>
        public bool IsValid()
        {
            // Unhandled errors fail the check before any field validation runs.
            if (HasUnhandledErrors)
                return false;

            // GetType returns the runtime type, so GetProperty also finds these properties on a
            // derived view model; nameof keeps the names tied to the real members.
            Type viewModelType = GetType();
            // Each step is joined with && on the previous result, so after the first failure the
            // remaining Validate calls are skipped and their error state is not refreshed in this
            // pass.
            var result = ValidationManager.Validate(viewModelType.GetProperty(nameof(CustomerName)), this) == ValidationResult.Successful;
            result = result && ValidationManager.Validate(viewModelType.GetProperty(nameof(CompanyName)), this) == ValidationResult.Successful;
            result = result && ValidationManager.Validate(viewModelType.GetProperty(nameof(SelectedAltSalesReps)), this) == ValidationResult.Successful;
            result = result && ValidationManager.Validate(viewModelType.GetProperty(nameof(SelectedWarehouse)), this) == ValidationResult.Successful;
            result = result && ValidationManager.Validate(viewModelType.GetProperty(nameof(SelectedParentCustomer)), this) == ValidationResult.Successful;
            result = result && ValidationManager.Validate(viewModelType.GetProperty(nameof(AccountNo)), this) == ValidationResult.Successful;
            // A null CustomerInfoList fails validation, while an empty one passes because All is
            // true on an empty sequence.
            result = result && CustomerInfoList != null && CustomerInfoList.All(x => x.Validate() == ValidationResult.Successful);
            result = result && BillingAddress.Validate() == ValidationResult.Successful;
            result = result && ThirdPartyShippingAddress.Validate() == ValidationResult.Successful;
            // With no selected address the null-conditional yields null, which is not equal to
            // Successful, so a missing ship-to selection makes the customer invalid.
            result = result && SelectedAddress?.Validate() == ValidationResult.Successful;
            result = result && ShippingAddresses.All(x => x.Validate() == ValidationResult.Successful);
            // Unlike the customer info list, null contact groups pass.
            result = result && (ContactGroups == null || ContactGroups.All(x => x.Validate() == ValidationResult.Successful));
            // Cards with no SelectedCard are ignored; every selected card must have SendEmail or
            // SendText on. Null settings fail.
            result = result && ContactCardEmailSettings != null && ContactCardEmailSettings.Where(x => x.SelectedCard != null).All(x => x.SendEmail || x.SendText);
            // As with SelectedAddress, a null SsccSetting or ShippingScheduleSettings makes the
            // result false.
            result = result && SsccSetting?.Validate() == ValidationResult.Successful;
            result = result && ShippingScheduleSettings?.Validate() == ValidationResult.Successful;
            if (RequiredCustomerPhone)
            {
                // Uses the flag as last computed by CheckPhoneNumberValidation and does not
                // recompute it, so that method has to run first for the current phone entries to
                // count.
                result = result && IsPhoneNumberValid;
            }
            // Null or empty payment term rule lists are skipped; when rules exist, each one must
            // validate.
            if (OrderPaymentTermRules != null && OrderPaymentTermRules.Count > 0)
            {
                result = result && OrderPaymentTermRules.All(x => x.Validate() == ValidationResult.Successful);
            }
            return result;

        }

        #endregion
    }
}
