/*
 * Drives a customer quick-view panel that loads one customer, lets the user edit it and saves it
 * back through CustomerService. InitData fetches the customer first, then starts the settings and
 * sales-rep requests while it loads payment terms, tax code and tax item, info entries, contact
 * cards, the account-lock banner, the parent-change permission and attachments. Lookup lists such
 * as parent customers, payment terms, tax codes, tax items, reps and customer types are filled
 * page by page: the first page replaces the list and later pages append to it. Save may first push
 * a changed ship-to zone to open ship orders, then runs server validation and updates or redirects
 * depending on the first error returned.
 */
using Microsoft.VisualStudio.Threading;
using MireDex.Client.Commands;
using MireDex.Client.Utils;
using MoreLinq;
using OMS.Attributes;
using OMS.Core.Providers;
using OMS.Domain.Base;
using OMS.Domain.Models.Customer;
using OMS.Domain.Models.Customer.ContactCards;
using OMS.Domain.Models.Filter;
using OMS.Managers.Dictionaries;
using OMS.Models.Shared.Base.Filter;
using OMS.Models.Shared.Customer;
using OMS.Models.Shared.Customer.Hold.AccountLock;
using OMS.Models.Shared.Dictionaries.Customer;
using OMS.Models.Shared.Dictionaries.SaleRep;
using OMS.Models.Shared.Enums.Customer;
using OMS.Models.Shared.Filter.Dictionary;
using OMS.Models.Shared.PaymentTerm;
using OMS.Models.Shared.Settings;
using OMS.Models.Shared.Taxes;
using OMS.Remote.Services;
using OMS.Remote.Services.Customer;
using OMS.Remote.Services.Dictionaries;
using OMS.Remote.Services.Dictionaries.Taxes;
using OMS.Shared.Common.Enums;
using OMS.Shared.Common.Enums.Dictionaries;
using OMS.Shared.Common.Enums.Storage;
using OMS.Shared.Common.Helpers;
using OMS.Shared.Common.Models.Address;
using OMS.UserControls.Customer.Dialogs;
using OMS.Utils;
using OMS.Utils.Helpers.Messenger;
using OMS.View.Core.Controls.Dialog;
using OMS.View.Core.Controls.Notification;
using OMS.ViewModels.Core.AttachFiles;
using OMS.ViewModels.Core.Attributes;
using OMS.ViewModels.Core.Base;
using OMS.ViewModels.Core.Helpers;
using OMS.ViewModels.Core.Locators;
using OMS.ViewModels.Core.Navigation;
using OMS.ViewModels.Core.Validation;
using OMS.ViewModels.Customer.AccountLock;
using OMS.ViewModels.Customer.AccountLock.Helpers;
using OMS.ViewModels.Customer.CustomerEditViewModel;
using OMS.ViewModels.Customer.CustomerEditViewModel.Contacts;
using OMS.ViewModels.Customer.CustomerEditViewModel.DialogModels;
using OMS.ViewModels.Customer.Interfaces;
using OMS.ViewModels.Customer.Managers;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;

namespace OMS.ViewModels.Customer.DetailedPanels {
    public partial class CustomerQuickViewDetailedPanelViewModel : QuickViewAttachmentsPanelViewModel<CustomerShortInfo>, ICustomerPhoneNumberValidationViewModel
    {
        #region Fields

        private readonly CustomerService _customerService;
        private readonly AddressService _addressService;
        private readonly ITransactionNavigationHelper _transactionNavigationHelper;
        private readonly MessageDialog _messageDialog;
        /// <summary>
        /// Zone id that TryApplyShipToZoneToOpenShipOrders compares the new zone against; while it
        /// has no value that method returns without doing anything.
        /// </summary>
        private long? _originalShipToZoneId;
        private readonly CompanySettingsProvider _companySettingsProvider;
        private readonly TaxCodeService _taxCodeService;
        private readonly TaxItemService _taxItemService;
        private readonly SalesRepresentativeService _salesRepresentativeService;
        private readonly AddSalesRepresentativeProvider _addSalesRepresentativeProvider;
        private readonly CustomerTypeService _customerTypeService;
        /// <summary>
        /// Company settings kept from InitData; its customer credit limit is also copied into
        /// _companyCreditLimit.
        /// </summary>
        private CompanySettingsDto _settings;
        private ObservableRangeCollection<ParentCustomerModel> _parentCustomers;
        private ParentCustomerModel _selectedParentCustomer;
        private bool _isCustomerNameUnique;
        private decimal _availableCredit;
        private ObservableRangeCollection<NameModel> _priceLevels;
        /// <summary>
        /// When null, SetSelectedPriceLevel returns without showing its dialog; when that dialog is
        /// cancelled this value is written back into the model.
        /// </summary>
        private NameModel _initialPriceLevel;
        private ObservableRangeCollection<PaymentTermDto> _paymentTerms;
        private readonly PaymentTermService _paymentTermService;
        private readonly AddPaymentTermProvider _addPaymentTermProvider;
        /// <summary>
        /// Company-wide fallback credit limit used by CalculateAvailableCredit when neither the
        /// customer nor the selected parent supplies a limit.
        /// </summary>
        private decimal _companyCreditLimit;
        private TaxCodeDto _selectedTaxCode;
        private ObservableRangeCollection<TaxCodeDto> _taxCodes;
        private TaxItemDto _selectedTaxItem;
        private ObservableRangeCollection<TaxItemDto> _taxItems;
        private ObservableCollection<CustomerInformationViewModel> _customerInfoList;
        private AddressItemViewModel _selectedAddress;
        private ObservableRangeCollection<AddressItemViewModel> _shippingAddresses;
        private readonly CustomerManager _customerManager;
        private ObservableRangeCollection<SalesRepresentativeDto> _salesRepresentatives;
        private List<SalesRepresentativeDto> _altSalesReps;
        private ObservableRangeCollection<CustomerTypeDto> _customerTypes;
        private readonly AccountLockService _accountLockService;
        /// <summary>
        /// Created up front so the bound contact-card list is never null before LoadContactCards
        /// replaces it.
        /// </summary>
        private ObservableRangeCollection<ContactCardItemViewModel> _contactCardModels = new ObservableRangeCollection<ContactCardItemViewModel>();

        #endregion

        /// <summary>
        /// Filled by LoadCustomerAccountLockAsync and cleared by ClearDataInternal, so the banner
        /// never shows a previously loaded customer's lock.
        /// </summary>
        public AccountLockBannerViewModel AccountLockBanner { get; } = new AccountLockBannerViewModel();

        #region Ctor

        public CustomerQuickViewDetailedPanelViewModel(IValidationManager validationManager, ViewParams viewParams, NavigationManager navigationManager, Messenger messenger,
            ITransactionNavigationHelper transactionNavigationHelper, CustomerService customerService, MessageDialog messageDialog, PaymentTermService paymentTermService,
            AddPaymentTermProvider addPaymentTermProvider, CompanySettingsProvider companySettingsProvider, TaxCodeService taxCodeService, TaxItemService taxItemService,
            CustomerManager customerManager, SalesRepresentativeService salesRepresentativeService, AddSalesRepresentativeProvider addSalesRepresentativeProvider,
            CustomerTypeService customerTypeService, AccountLockService accountLockService, AddressService addressService, AttachFilesListViewModel attachFilesListViewModel)
            : base(validationManager, viewParams, navigationManager, messenger, attachFilesListViewModel)
        {
            _accountLockService = accountLockService;
            _customerService = customerService;
            _addressService = addressService;
            _transactionNavigationHelper = transactionNavigationHelper;
            _messageDialog = messageDialog;
            _paymentTermService = paymentTermService;
            _addPaymentTermProvider = addPaymentTermProvider;
            _companySettingsProvider = companySettingsProvider;
            _taxCodeService = taxCodeService;
            _taxItemService = taxItemService;
            _customerManager = customerManager;
            _salesRepresentativeService = salesRepresentativeService;
            _addSalesRepresentativeProvider = addSalesRepresentativeProvider;
            _customerTypeService = customerTypeService;

            // Starts as valid so CanSave is not blocked until CheckPhoneNumberValidation actually
            // runs.
            IsPhoneNumberValid = true;
        }

        #endregion

        #region ICommand
        
        public AsyncDelegateCommand<SearchFilterModel> SearchParentCustomersByNameCommand => GetAsyncCommand(() => SearchParentCustomersByNameCommand, SearchParentCustomersByName);

        public DelegateCommand OpenCustomerCommand => GetCommand(() => OpenCustomerCommand, OpenCustomer);

        public AsyncDelegateCommand<SearchFilterModel> SearchPaymentTermByNameNameCommand => GetAsyncCommand(() => SearchPaymentTermByNameNameCommand, SearchPaymentTermByName);

        /// <summary>
        /// A payment term created from the typed name is put at the top of the list and selected at
        /// once.
        /// </summary>
        public DelegateCommand AddPaymentTermCommand => GetCommand(() => AddPaymentTermCommand, (string name) => {
            _addPaymentTermProvider.Add(name, model => {
                PaymentTerms.Insert(0, model);
                SelectedPaymentTerm = model;
            });
        });
        
        public AsyncDelegateCommand<SearchFilterModel> SearchTaxCodesByNameCommand => GetAsyncCommand(() => SearchTaxCodesByNameCommand, SearchTaxCodesByName);

        public AsyncDelegateCommand<SearchFilterModel> SearchTaxItemsByNameCommand => GetAsyncCommand(() => SearchTaxItemsByNameCommand, SearchTaxItemsByName);
        
        public AsyncDelegateCommand<CustomerInformationViewModel> LostFocusCustomerInfoValueCommand => GetAsyncCommand(() => LostFocusCustomerInfoValueCommand, LostFocusCustomerInfoValue);

        public DelegateCommand OpenCustomerTransactionsByPhoneCommand => GetCommand(() => OpenCustomerTransactionsByPhoneCommand, _customerManager.OpenCustomerListByPhone);
        public DelegateCommand OpenCustomerTransactionsByEmailCommand => GetCommand(() => OpenCustomerTransactionsByEmailCommand, _customerManager.OpenCustomerListByEmail);

        public AsyncDelegateCommand<SearchFilterModel> SearchRepByNameCommand => GetAsyncCommand(() => SearchRepByNameCommand, SearchRepByName);

        public AsyncDelegateCommand<SearchFilterModel> SearchCustomerTypesByNameCommand => GetAsyncCommand(() => SearchCustomerTypesByNameCommand, SearchCustomerTypesByName);

        /// <summary>
        /// Only an active new rep is added to both rep lists and selected; an inactive one is
        /// ignored. Its initials become the Name shown in the lists.
        /// </summary>
        public DelegateCommand AddSalesRepresentativeCommand => GetCommand(() => AddSalesRepresentativeCommand, (string name) => {
            _addSalesRepresentativeProvider.Add(name, model => {
                if (!model.IsInactive) {
                    var rep = new SalesRepresentativeDto {
                        Id = model.Id,
                        Name = model.SalesRepInitial
                    };

                    SalesRepresentatives.Add(rep);
                    AltSalesReps.Add(rep);

                    SelectedSalesRepresentative = rep;
                }
            });
        });

        #endregion

        #region Binding props
        
        public ObservableRangeCollection<ParentCustomerModel> ParentCustomers { get => _parentCustomers; set { _parentCustomers = value; RaisePropertyChanged(() => ParentCustomers); } }

        /// <summary>
        /// Rules run in Order: the cycle check first, then the depth check, both declared with
        /// ValidateNullValue = false.
        /// </summary>
        [ActionRule(Action = nameof(ValidateCircleDependencies), Order = 0, ErrorMessageCode = "v_circleDependencies", ValidateNullValue = false)]
        [ActionRule(Action = nameof(ValidateMaxLevel), Order = 1, ErrorMessageCode = "v_maxInheritanceLevel", ValidateNullValue = false)]
        public ParentCustomerModel SelectedParentCustomer {
            get => _selectedParentCustomer;
            // The setter only stores the selection; Save copies it into Model.ParentCustomer just
            // before updating.
            set {
                SetParentCustomer(value);
            }
        }
        
        public decimal CurrentBalance => Model?.CurrentBalance ?? decimal.Zero;
        
        public decimal AvailableCredit { get => _availableCredit; set { _availableCredit = value; RaisePropertyChanged(() => AvailableCredit); } }

        public bool? CanUpdateParentCustomer { get; set; }
        
        [RequiredRule(Order = 0)]
        [ServerUniqueRule(IsUniqueProperty = nameof(IsCustomerNameUnique), ErrorMessage = "Name is not unique.", Order = 1)]
        [StringLengthRule(41, null, Order = 2)]
        public string CustomerName
        {
            // Returns null while no customer is loaded; the setter, by contrast, needs Model to be
            // present.
            get => Model?.CustomerName;
            set
            {
                SetProperty(() => CustomerName, () => Model.CustomerName, Model, value);
                // The server uniqueness check runs without being awaited, so IsCustomerNameUnique
                // and the ServerUniqueRule result update after the setter has already returned.
                ValidateCustomerNameUnique().Forget();
            }
        }

        public bool IsCustomerNameUnique { get => _isCustomerNameUnique; set { _isCustomerNameUnique = value; RaisePropertyChanged(() => IsCustomerNameUnique); } }
        
        [RequiredRule(Order = 0)]
        [StringLengthRule(41, null, Order = 1)]
        public string CompanyName { get => Model?.CompanyName; set => SetProperty(() => CompanyName, () => Model.CompanyName, Model, value); }
        
        public string JobTitle => Model?.JobTitle;
        
        [StringLengthRule(25, null, Order = 0)]
        public string FirstName { get => Model?.FirstName; set => SetProperty(() => FirstName, () => Model.FirstName, Model, value); }
        
        [StringLengthRule(5, null, Order = 0)]
        public string MiddleName { get => Model?.MiddleName; set => SetProperty(() => MiddleName, () => Model.MiddleName, Model, value); }
        
        [StringLengthRule(25, null, Order = 0)]
        public string LastName { get => Model?.LastName; set => SetProperty(() => LastName, () => Model.LastName, Model, value); }
      
        public ObservableRangeCollection<NameModel> PriceLevels => _priceLevels;
      
        public NameModel SelectedPriceLevel => Model?.PaymentSettings?.PriceLevel;
        
        public ObservableRangeCollection<PaymentTermDto> PaymentTerms { get => _paymentTerms; set { _paymentTerms = value; RaisePropertyChanged(() => PaymentTerms); } }
        
        public PaymentTermDto SelectedPaymentTerm { get => Model?.PaymentSettings?.PaymentTerm; set { Model.PaymentSettings.PaymentTerm = value; RaisePropertyChanged(() => SelectedPaymentTerm); } }

        public string PaymentTermTag {
            get {
                // The root term's name appears only when the customer has no term of its own. For
                // example, a root term named "Net 30" with no own term shows "Net 30"; any other
                // case shows the "Payment Term" placeholder.
                if (Model?.PaymentSettings?.RootPaymentTerm != null && Model.PaymentSettings?.PaymentTerm == null) {
                    return Model.PaymentSettings?.RootPaymentTerm?.Name;
                }

                return "Payment Term";
            }
        }

        
        public decimal? CreditLimit => Model?.PaymentSettings?.CreditLimit;

        public string CreditLimitTag {
            get {
                // A customer with a parent shows the root credit limit, and one without a parent
                // shows its own limit; a null limit falls back to the "Credit Limit" placeholder
                // text.
                var creditLimit = Model?.ParentCustomer != null ? Model?.PaymentSettings?.RootCreditLimit : Model?.PaymentSettings?.CreditLimit;
                return creditLimit == null ? "Credit Limit" : RoundHelper.FormatRateString(creditLimit);
            }
        }
        
        public string Notes => Model?.CustomerNotes;
        
        public ObservableRangeCollection<CustomerTypeDto> CustomerTypes { get => _customerTypes; set { _customerTypes = value; RaisePropertyChanged(() => CustomerTypes); } }

        public CustomerTypeDto SelectedCustomerType => Model?.CustomerType;
        
        /// <summary>
        /// Unlike the neighbouring getters this one does not guard against a missing Model.
        /// </summary>
        public decimal SaleOrderBalance => Model.SaleOrderBalance;
        
        public ObservableRangeCollection<SalesRepresentativeDto> SalesRepresentatives { get => _salesRepresentatives; set { _salesRepresentatives = value; RaisePropertyChanged(() => SalesRepresentatives); } }
        
        public List<SalesRepresentativeDto> AltSalesReps { get => _altSalesReps; set { _altSalesReps = value; RaisePropertyChanged(() => AltSalesReps); } }
        
        public SalesRepresentativeDto SelectedSalesRepresentative { get => Model?.SalesRepresentative; set { Model.SalesRepresentative = value; RaisePropertyChanged(() => SelectedSalesRepresentative); } }
        
        public List<SalesRepresentativeDto> SelectedAltSalesReps => Model?.AltSalesReps;

        public bool ShareParentCustomerPaymentSettingsToChild { get; set; }
        
        public bool SupportTax { get; set; }

        public ObservableRangeCollection<TaxCodeDto> TaxCodes { get => _taxCodes; set { _taxCodes = value; RaisePropertyChanged(() => TaxCodes); } }
        /// <summary>
        /// Keeps Model.TaxCodeId in step with the selection, so choosing null also clears the id;
        /// nothing is written while no customer is loaded.
        /// </summary>
        public TaxCodeDto SelectedTaxCode { get => _selectedTaxCode; set { _selectedTaxCode = value; if (Model != null) Model.TaxCodeId = value?.Id; RaisePropertyChanged(() => SelectedTaxCode); } }
        public ObservableRangeCollection<TaxItemDto> TaxItems { get => _taxItems; set { _taxItems = value; RaisePropertyChanged(() => TaxItems); } }
        /// <summary>
        /// Mirrors the selected tax item's id into Model.TaxItemId in the same way SelectedTaxCode
        /// does for the tax code.
        /// </summary>
        public TaxItemDto SelectedTaxItem { get => _selectedTaxItem; set { _selectedTaxItem = value; if (Model != null) Model.TaxItemId = value?.Id; RaisePropertyChanged(() => SelectedTaxItem); } }
        public ObservableRangeCollection<ContactCardItemViewModel> ContactCardModels { get => _contactCardModels; set { _contactCardModels = value; RaisePropertyChanged(() => ContactCardModels); } }

        public bool AssociateParentCustomerWithChildInformation { get; set; }

        public ObservableCollection<CustomerInformationViewModel> CustomerInfoList { get => _customerInfoList; set { _customerInfoList = value; RaisePropertyChanged(() => CustomerInfoList); } }

        public bool IsPhoneNumberValid { get; set; }
        
        public bool RequiredCustomerPhone { get; set; }

        public OrderAddressDto ShippingAddress => Model?.ShippingAddress;

        public OrderAddressDto BillingAddress => Model?.BillingAddress;
        
        public long? Id => Model?.Id;

        #endregion

        #region Overrides

        protected override StorageSourceType AttachmentsSourceType => StorageSourceType.Customer;
        protected override long? AttachmentsSourceId => Model?.Id;

        protected override async Task InitData(object param) {
            
            // The customer must be loaded first, because every later step reads Model.
            Model = await _customerService.GetCustomerShortInfo((long)param);
            
            var getSettings = _companySettingsProvider.GetCompanySettings();
            // Settings and sales-rep requests are started here and awaited further down, so they
            // run alongside the payment-term and tax loading.
            var getSalesReps = _salesRepresentativeService.Search(new NameFilter(), true);
            
            #region Payment term
            
            Task getParentPaymentTerm;

            // With no customer id the payment terms are not fetched and PaymentTerms keeps
            // whatever value it had before.
            if (Id == null) {
                getParentPaymentTerm = Task.CompletedTask;
            } else {
                // The local function runs up to its await before the next line executes, so the
                // search has already been issued by the time PaymentTerms is set to an empty list
                // for the binding.
                getParentPaymentTerm = GetParentPaymentTerm();
                PaymentTerms = new ObservableRangeCollection<PaymentTermDto>();
            }
            
            async Task GetParentPaymentTerm() {
                PaymentTerms = new ObservableRangeCollection<PaymentTermDto>((await _paymentTermService.Search(new SearchFilterModel())));
            }
            #endregion

            #region Tax

            if (Model?.TaxCodeId != null) {
                var getTaxCode = _taxCodeService.Get(Model.TaxCodeId.Value);

                // Each tax lookup is awaited straight away, so the tax code and tax item load one
                // after the other.
                SelectedTaxCode = await getTaxCode;
            }
            
            if (Model?.TaxItemId != null) {
                var getTaxItem = _taxItemService.Get(Model.TaxItemId.Value);

                SelectedTaxItem = await getTaxItem;
            }
            #endregion
            
            #region Sales rep
            
            SalesRepresentatives = new ObservableRangeCollection<SalesRepresentativeDto>(await getSalesReps);
            // Alternate reps start from an empty list; the add-rep command appends to it.
            AltSalesReps = new List<SalesRepresentativeDto>();

            #endregion
            
            #region Settings
            
            var settings = await getSettings;
            _companyCreditLimit = settings.CustomerCreditLimit;
            _settings = settings;
            #endregion
            
            // Payment terms must be complete before the info and contact-card steps continue.
            await getParentPaymentTerm;

            #region Customer Infos

            // This call recreates CustomerInfoList even when there are no entries, and the block
            // below depends on that list existing.
            await LoadAddressDetails();
            
            //if there is no phone number => open panel for creating new phone number
            if (Model.InfoList.Count == 0) {
                var phoneInfo = DependencyLocatorBase.DependencyContainer.Resolve<CustomerInformationViewModel>();
                phoneInfo.ParentViewModel = this;
                phoneInfo.Model = new CustomerInformationModel {
                    Type = CustomerInfoType.Phone
                };
                // The blank phone entry is added to Model.InfoList as well as to the view list, so
                // it becomes part of the Model that Save sends.
                Model.InfoList.Add(phoneInfo.Model);
                CustomerInfoList.Add(phoneInfo);
            }

            #endregion
            
            LoadContactCards();
            
            // When the customer shares its parent's payment settings, the settings record's Id is
            // cleared in the loaded model.
            if (Model.ShareParentCustomerPaymentSettings) {
                Model.PaymentSettings.Id = null;
            }

            // The banner shows the customer's account lock; the parent may be changed only with
            // the permission.
            await LoadCustomerAccountLockAsync((long)param);
            await LoadCanUpdateParentCustomer();
            await SyncAttachments();
        }

        private async Task LoadCustomerAccountLockAsync(long customerId)
        {
            // The banner is reset before the lock is fetched, so an earlier state is gone even
            // while the request is still pending.
            ResetCustomerAccountLock();

            var lockDto = await _accountLockService.GetCustomerAccountLock(customerId);

            AccountLockBannerBuilder.PopulateCustomerLevel(
                AccountLockBanner, lockDto, customerId
            );
        }

        private void ResetCustomerAccountLock()
        {
            AccountLockBanner.Reset();
        }

        protected override void ClearDataInternal() {
            // Backing fields are cleared directly, so no change notifications are raised for them
            // during the reset.
            _selectedParentCustomer = null;
            _selectedTaxCode = null;
            _selectedTaxItem = null;
            _customerInfoList = null;
            Model = null;
            ResetCustomerAccountLock();
        }

        protected override async Task Save() {
            // The ship-to zone update runs before validation and catches its own errors, so a
            // failure there still lets the save go ahead.
            await TryApplyShipToZoneToOpenShipOrders();

            var validation = await _customerService.ValidateForm(Model);
            
            // Only the first UpdateCustomerErrorCode error is acted on; any further errors are
            // ignored.
            var error = validation.GetErrors<UpdateCustomerErrorCode>().FirstOrDefault();

            if (error != null) {
                switch (error.ErrorCode) {
                    case UpdateCustomerErrorCode.DuplicateCompanyName:
                    case UpdateCustomerErrorCode.DuplicateAccountNumber:
                    // Each duplicate error, including a duplicate customer name or account number,
                    // opens a customer list searched by the company name.
                    case UpdateCustomerErrorCode.DuplicateCustomerName:
                        /* Open Panel Search */
                        _customerManager.OpenCustomerListByName(Model.CompanyName);
                    break;
                    case UpdateCustomerErrorCode.InvalidCreditLimit:
                    case UpdateCustomerErrorCode.InvalidDueDate:
                    case UpdateCustomerErrorCode.InvalidEmailFormat:
                    case UpdateCustomerErrorCode.DifferentParentCustomerSettings:
                    case UpdateCustomerErrorCode.InstalledIndicators:
                        // These errors are handed to the customer manager and the panel stays open
                        // without saving.
                        await _customerManager.ValidationForm(validation);
                    break;
                    default:
                        // Any other error code asks for confirmation and, if the user agrees,
                        // saves anyway and closes the panel.
                        if (await _messageDialog.ConfirmationOfLeaving()) {
                            Model.ParentCustomer = SelectedParentCustomer;
                            await _customerService.Update(Model);
                            this.ClosePanel();
                        }
                    break;
                }
            } else {
                Model.ParentCustomer = SelectedParentCustomer;
                await _customerService.Update(Model);
                this.ClosePanel();
            }

        }

        private async Task TryApplyShipToZoneToOpenShipOrders() {
            // The method needs a saved customer and a known original zone; without either it
            // returns quietly.
            if (Model?.Id == null || !_originalShipToZoneId.HasValue) {
                return;
            }

            // The ship-to name comes from the shipping address and falls back to the customer
            // name, then it is trimmed before being compared.
            var shipToName = (Model.ShippingAddress?.Name ?? Model.CustomerName)
                ?.Trim();

            if (string.IsNullOrEmpty(shipToName)) {
                return;
            }

            var customerAddresses = await _addressService.GetCustomerAddresses(Model.Id.Value);
            // Matches the customer's saved addresses by trimmed, case-insensitive name.
            // OrderByDescending on a bool puts main addresses first, so a main address wins when
            // several share the name.
            var shipToAddress = customerAddresses
                .Where(a => !string.IsNullOrEmpty(a.Name) &&
                    a.Name.Trim().Equals(shipToName, StringComparison.InvariantCultureIgnoreCase))
                .OrderByDescending(a => a.IsMain)
                .FirstOrDefault();

            // A zone set directly on the customer takes precedence over the zone of the matched
            // address. If both are missing, or the zone equals the original, there is nothing to
            // update.
            var newZoneId = Model.ShipToZone?.Id ?? shipToAddress?.LocationInformation?.ZoneId;
            if (newZoneId == null || newZoneId == _originalShipToZoneId) {
                return;
            }

            // Without a customer number the update is refused with an error, and the method
            // returns before the wait indicator is shown.
            if (string.IsNullOrEmpty(Model.CustomerNumber)) {
                _messageDialog.Show(
                    "Cannot update zones because the customer has no Customer ID. Please enter a Customer ID and save again.",
                    notificationType: NotificationType.Error);
                return;
            }

            this.Wait(true);

            try {
                // The matched address id may be null when no address matched the name; the call
                // receives it as it is.
                var updated = await _customerService.UpdateOpenShipOrdersShipToZone(
                    Model.Id.Value, shipToName, shipToAddress?.Id, newZoneId.Value);

                // The message picks singular or plural from the count: 1 gives "1 open ship
                // order", and 3 gives "3 open ship orders".
                _messageDialog.Show(
                    $"Updated zone on {updated} open ship order{(updated == 1 ? "" : "s")}.",
                    notificationType: NotificationType.Success);
            } catch (Exception ex) {
                // The exception is shown and swallowed rather than rethrown, so the caller
                // continues.
                _messageDialog.Show(
                    $"Could not update open ship orders: {ex.Message}",
                    notificationType: NotificationType.Error);
            } finally {
                // Placed in finally, so the wait indicator is cleared on success and on error
                // alike.
                this.Wait(false);
            }
        }

        protected override bool CanSave() {
            // The phone check blocks saving only when a customer phone is required; otherwise base
            // validation alone decides.
            return base.CanSave() && (!RequiredCustomerPhone || IsPhoneNumberValid);
        }

        #endregion

        #region Command methods
        
        private async Task<bool> SearchParentCustomersByName(SearchFilterModel filter) {
            // The current customer's id (null if none is loaded) is sent with the filter to the
            // parent search.
            var result = await _customerService.SearchParentCustomersByName(filter, Model?.Id, true);

            // Skip 0 marks a new search and replaces the list; any later page is appended to it.
            // The return value tells whether this page contained any items.
            if (filter.Skip == 0) {
                ParentCustomers = new ObservableRangeCollection<ParentCustomerModel>(result);
            }
            else {
                ParentCustomers.AddRange(result);
            }

            return result.Any();
        }

        private void OpenCustomer() {
            // The wait indicator wraps the navigation, and the panel closes once the full customer
            // has been opened.
            this.Wait(true);
            _transactionNavigationHelper.OpenTransaction(BusinessObjectType.Customer, Model.Id);
            
            this.ClosePanel();
            this.Wait(false);
        }
        
        private async Task ValidateCustomerNameUnique() {
            // An empty name counts as unique, so only RequiredRule reports it and no server call
            // is made.
            if (string.IsNullOrEmpty(CustomerName)) {
                IsCustomerNameUnique = true;
                Validate(() => CustomerName);
                return;
            }
            
            // Uniqueness is checked against the selected parent and the internal flag, so changing
            // the parent can change the result for the same name.
            var isUnique = await _customerService.CustomerNameUnique(Model.Id, CustomerName, SelectedParentCustomer?.Id, Model.IsInternal);
            IsCustomerNameUnique = isUnique;
            Validate(() => CustomerName);
            // Refreshes command availability after the asynchronous result arrives, because
            // CanSave depends on the validation state.
            RaiseCanExecuteChanged();
        }
        
        /// <summary>
        /// The field is set before validating, because both parent checks read
        /// SelectedParentCustomer; name uniqueness is scoped by the parent, so it is checked again.
        /// </summary>
        private async Task SetParentCustomer(ParentCustomerModel value) {
            SetProperty(() => SelectedParentCustomer, ref _selectedParentCustomer, value);
            await ValidateCustomerNameUnique();
        }

        private async Task LoadCanUpdateParentCustomer() {
            CanUpdateParentCustomer = await _customerService.UserHasPermissionForUpdateParentCustomer();
        }

        /// <summary>
        /// Fails when the chosen parent's Ids list contains this customer's id. For example, parent
        /// Ids {10, 12} with customer id 12 fails, which blocks a parent-child cycle; a null Ids
        /// list passes.
        /// </summary>
        private bool ValidateCircleDependencies() => SelectedParentCustomer?.Ids == null || SelectedParentCustomer.Ids.All(x => x != Model.Id);

        /// <summary>
        /// The parent's level, plus the deepest child level under this customer, plus one must stay
        /// within 4. For example, parent level 2 with max child level 1 gives 2+1+1=4 and passes,
        /// while parent level 3 gives 5 and fails. A null Model makes the sum null and the check
        /// false.
        /// </summary>
        private bool ValidateMaxLevel() => SelectedParentCustomer.Level + Model?.MaxChildLevel + 1 <= 4;

        private async void SetSelectedPriceLevel(NameModel value) {
            if (_initialPriceLevel == null) {
                return;
            }
            
            // Asks the user to confirm moving from the initial price level to the new one.
            var dialogControl = new DialogControl<ChangeCustomerPriceLevelOutputParam>(typeof(ChangeCustomerPriceLevelDialogControl));

            var result = await dialogControl.ShowDialog<ChangeCustomerPriceLevelInputParam>(new ChangeCustomerPriceLevelInputParam {
                OldPriceLevel = _initialPriceLevel.Name,
                NewPriceLevel = value?.Name,
            });
                    
            // A confirmed dialog records which price update the user chose. A cancelled one (null
            // result) restores the initial level and refreshes the binding.
            if (result != null) {
                Model.PaymentSettings.UpdateCustomerPriceType = result.UpdatePriceType;
            } else {
                Model.PaymentSettings.PriceLevel = _initialPriceLevel;
                RaisePropertyChanged(() => SelectedPriceLevel);
            }
        }
        
        private async Task<bool> SearchPaymentTermByName(SearchFilterModel filter) {
            // Paging is handled by the service through the filter; as with the other searches,
            // Skip 0 replaces the list and later pages append to it.
            var result = await _paymentTermService.Search(filter);

            if (filter.Skip == 0) {
                PaymentTerms = new ObservableRangeCollection<PaymentTermDto>(result);
            }
            else {
                PaymentTerms.AddRange(result);
            }

            return result.Any();
        }

        private void CalculateAvailableCredit() {
            decimal credit;

            // When sharing is on, the limit is the customer's own limit, then the parent's limit,
            // then the company's; when off, the parent is skipped.
            if (ShareParentCustomerPaymentSettingsToChild) {
                credit = CreditLimit ?? SelectedParentCustomer?.CreditLimit ?? _companyCreditLimit;
            }
            else {
                credit = CreditLimit ?? _companyCreditLimit;
            }

            // For example, no own limit, a company limit of 5000, a balance of 1200 and open sale
            // orders of 300 give 5000-1200-300=3500.
            AvailableCredit = credit - CurrentBalance - SaleOrderBalance;
            RaisePropertyChanged(()=> CreditLimitTag);
        }
        
        private async Task LoadSalesTaxSettings() {
            // Performs the same tax lookups as InitData, using the tax ids currently stored on the
            // model.
            if (Model.TaxCodeId != null) {
                var taxCode = await _taxCodeService.Get(Model.TaxCodeId.Value);

                SelectedTaxCode = taxCode;
            }
            
            if (Model.TaxItemId != null) {
                var taxItem = await _taxItemService.Get(Model.TaxItemId.Value);

                SelectedTaxItem = taxItem;
            }
        }

        private async Task<bool> SearchTaxCodesByName(SearchFilterModel filter) {
            // The service is searched by text only, and paging is applied here in memory. For
            // example, Skip 20 and Take 20 keep items 21 to 40 of the full result.
            var result = (await _taxCodeService.Search(filter.Search)).Skip((int)filter.Skip).Take((int)filter.Take).ToList();

            if (filter.Skip == 0) {
                TaxCodes = new ObservableRangeCollection<TaxCodeDto>(result);
            }
            else {
                TaxCodes.AddRange(result);
            }

            return result.Any();
        }

        private async Task<bool> SearchTaxItemsByName(SearchFilterModel filter) {
            // Translates the generic filter into a tax-item filter limited to sales-tax items in
            // every active state, and lets the server apply Skip and Take.
            var taxFilter = new TaxItemFilter {
                Name = filter.Search,
                OrderBy = filter.OrderBy,
                OrderDirection = filter.OrderDirection,
                UpdatedFrom = filter.UpdatedFrom,
                UpdatedTo = filter.UpdatedTo,
                ActiveState = ActiveState.All,
                TaxTypes = new List<TaxType> { TaxType.SalesTax },
                Skip = filter.Skip,
                Take = filter.Take
            };
            
            var result = await _taxItemService.Search(taxFilter, false);

            if (filter.Skip == 0) {
                TaxItems = new ObservableRangeCollection<TaxItemDto>(result);
            }
            else {
                TaxItems.AddRange(result);
            }

            return result.Any();
        }
        
        private void LoadContactCards() {
            var contactCardModels = new List<ContactCardItemViewModel>();

            // Saved cards are used when the customer has an id, or when it has a parent and parent
            // information is associated with the child; otherwise only blank cards are built.
            if (Model.Id != null || (Model.ParentCustomer != null && AssociateParentCustomerWithChildInformation)) {
                // Group infos with the same Id, across all cards, get one shared new Guid in
                // IdForSave. Every group info needs an Id, because Id.Value throws when it is
                // null.
                var contactCardGroupInfos = Model.ContactCards.SelectMany(x => x.GroupInfos).ToList();

                foreach (var ccgiId in contactCardGroupInfos.Select(x => x.Id.Value).Distinct().ToList()) {

                    var groupInfo = contactCardGroupInfos.Where(x => x.Id == ccgiId);
                    
                    var guid = Guid.NewGuid();
                    
                    groupInfo.ForEach(x => x.IdForSave = guid);
                }

                // Pads the list to 35 cards with blank models. For example, 30 saved cards gain 5
                // blanks, while 35 or more gain none and all of them are shown.
                if (Model.ContactCards.Count < 35) {
                    var initCards = 35 - Model.ContactCards.Count;
                    
                    for (int i = 0; i < initCards; i++) {
                        Model.ContactCards.Add(new CustomerContactCardModel {});
                    }
                }
                
                foreach (var item in Model.ContactCards) {
                    var card = DependencyLocatorBase.DependencyContainer.Resolve<ContactCardItemViewModel>();

                    card.Model = item;
                    card.Initialize();

                    contactCardModels.Add(card);
                }
            }
            else {
                // The blank cards here are initialized without a Model being assigned.
                for (var i = 0; i < 35; i++) {
                    var card = DependencyLocatorBase.DependencyContainer.Resolve<ContactCardItemViewModel>();
                    
                    card.Initialize();
                    
                    contactCardModels.Add(card);
                }
            }

            // The list is built first and bound once, so the view receives a single replacement
            // instead of 35 separate additions.
            ContactCardModels = new ObservableRangeCollection<ContactCardItemViewModel>(contactCardModels);
        }

        private async Task LoadAddressDetails() {
            // Always creates a fresh list, even when there are no entries, so callers can add to
            // it straight away.
            CustomerInfoList = new ObservableCollection<CustomerInformationViewModel>();
            
            if (Model.InfoList.Count == 0) {
                return;
            }
            
            // Entries are initialized one at a time in InfoList order, and each is added only
            // after its Initialize call finishes.
            foreach (var item in Model.InfoList) {
                var vm = DependencyLocatorBase.DependencyContainer.Resolve<CustomerInformationViewModel>();

                vm.Model = item;
                vm.ParentViewModel = this;
                await vm.Initialize();
                CustomerInfoList.Add(vm);
            }
        }

        public void CheckPhoneNumberValidation() {
            if (RequiredCustomerPhone) {
                // Valid when at least one of the seven phone-like types has a non-empty value.
                // When no phone is required, the flag is left unchanged.
                IsPhoneNumberValid = CustomerInfoList.Any(x =>
                    (x.Type == CustomerInfoType.Phone ||
                     x.Type == CustomerInfoType.Mobile ||
                     x.Type == CustomerInfoType.PhoneAlt1 ||
                     x.Type == CustomerInfoType.PhoneAlt2 ||
                     x.Type == CustomerInfoType.Fax ||
                     x.Type == CustomerInfoType.HomePhone ||
                     x.Type == CustomerInfoType.WorkPhone) && !string.IsNullOrEmpty(x.Value));

                RaisePropertyChanged(() => IsPhoneNumberValid);
            }
        }

        private async Task<bool> LostFocusCustomerInfoValue(CustomerInformationViewModel info) {
            // Always reports success; the entry's own uniqueness check does the actual work.
            await info.CheckIfValueIsUnique();

            return true;
        }

        private async Task<bool> SearchRepByName(SearchFilterModel filter) {
            // Reps come from a name filter derived from the search model; the list is replaced or
            // appended according to Skip.
            var result = await _salesRepresentativeService.Search(filter.GetNameFilter(), false);

            if (filter.Skip == 0) {
                SalesRepresentatives = new ObservableRangeCollection<SalesRepresentativeDto>(result);
            }
            else {
                SalesRepresentatives.AddRange(result);
            }

            return result.Any();
        }

        private async Task<bool> SearchCustomerTypesByName(SearchFilterModel filter) {
            // Wraps the name filter in a customer-type filter, then replaces or appends according
            // to Skip, in the same way as the other lookups.
            var result = await _customerTypeService.Search(new CustomerTypeFilter(filter.GetNameFilter()));

            if (filter.Skip == 0) {
                CustomerTypes = new ObservableRangeCollection<CustomerTypeDto>(result);
            }
            else {
                CustomerTypes.AddRange(result);
            }

            return result.Any();
        }

        #endregion
    }
}
