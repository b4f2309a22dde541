/*
 * Loads one customer into a point-of-sale edit dialog, lets the user change it, and saves it back
 * or closes the dialog with items picked from the customer's item summary. InitializeInternal
 * reads the customer id, tab and view mode from ViewParams, sets up the sales history and item
 * summary children, and reads company settings. It then calls RefreshData, which loads the full
 * customer; ProcessData copies it into private fields and builds child view models for the billing
 * and shipping addresses, credit cards, notes and price levels. Edits go either into those fields
 * or straight into Model (tax code, payment term, price level), and GetBaseInfo merges them into
 * one edit model when saving. Save and SaveDialog both go through SaveInternal, which sends
 * nothing unless IsValid passes. Results go to the owning dialog container: the customer id after
 * a save, null on cancel, or the chosen item models.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using MireDex.Client.Commands;
using MireDex.Client.Utils;
using Microsoft.VisualStudio.Threading;
using OMS.Attributes;
using OMS.Core.Base;
using OMS.Core.Base.Security;
using OMS.Core.Providers;
using OMS.Domain.Base;
using OMS.Domain.Models.Customer;
using OMS.Domain.Models.Filter;
using OMS.Domain.Models.Note;
using OMS.Domain.Models.SaleOrders;
using OMS.Helpers.Report;
using OMS.Managers.Dictionaries;
using OMS.Models.Shared.Customer;
using OMS.Models.Shared.Dictionaries.SaleRep;
using OMS.Models.Shared.Enums.Customer;
using OMS.Models.Shared.Item.SellingItem;
using OMS.Models.Shared.Item.VendorItem;
using OMS.Models.Shared.Notes;
using OMS.Models.Shared.Payment.Merchant;
using OMS.Models.Shared.PaymentTerm;
using OMS.Models.Shared.Settings;
using OMS.Models.Shared.Taxes;
using OMS.Models.Shared.Warehouse;
using OMS.Navigation;
using OMS.Remote.Services.Customer;
using OMS.Remote.Services.Dictionaries;
using OMS.Remote.Services.Dictionaries.Taxes;
using OMS.Remote.Services.Item;
using OMS.Remote.Services.Payment;
using OMS.Shared.Common;
using OMS.Shared.Common.Discount.Data.Enums;
using OMS.Shared.Common.Enums;
using OMS.Shared.Common.Enums.SaleOrder;
using OMS.Shared.Common.Helpers;
using OMS.UnitOfMeasure.Models.Enums;
using OMS.UserControls.Customer.Dialogs;
using OMS.Utils;
using OMS.View.Core.Controls.Dialog;
using OMS.View.Core.Models;
using OMS.View.Core.UserControls.Base;
using OMS.ViewModels.Core.Address;
using OMS.ViewModels.Core.Attributes;
using OMS.ViewModels.Core.Base;
using OMS.ViewModels.Core.Base.Enums;
using OMS.ViewModels.Core.Helpers;
using OMS.ViewModels.Core.Helpers.Interfaces;
using OMS.ViewModels.Core.Locators;
using OMS.ViewModels.Core.Navigation;
using OMS.ViewModels.Core.Validation;
using OMS.ViewModels.Customer.CustomerEditViewModel;
using OMS.ViewModels.Customer.CustomerEditViewModel.DialogModels;
using OMS.ViewModels.Notes;
using OMS.ViewModels.SaleOrder.ItemSummary;
using OMS.Measurements;

namespace OMS.ViewModels.SaleOrder.PointOfSale.Dialogs.CustomerEditDialog;

public partial class PointOfSaleCustomerEditDialogViewModel : EditViewModel<CustomerFullInfo>, IContainsAddressesViewModel, ICustomerItemsViewModel
{
    #region dependency
    /// <summary>
    /// Services are set once in the constructor. The payment-term provider is also set up there
    /// with this dialog's ViewParams and an edit-dialog callback.
    /// </summary>
    private readonly CompanySettingsProvider _companySettingsProvider;
    private readonly CustomerService _customerService;
    private readonly CustomerCreditCardService _customerCreditCardService;
    private readonly MerchantPaymentService _merchantPaymentService;
    private readonly ISendNotificationManager _sendNotificationManager;
    private readonly TaxCodeService _taxCodeService;
    private readonly MessageDialog _messageDialog;
    private readonly CustomerStatementsPrintService _customerStatementsPrintService;
    private readonly SecurityManager _securityManager;
    private readonly ItemService _itemService;
    private readonly PaymentTermService _paymentTermService;
    private readonly SalesRepresentativeService _salesRepresentativeService;
    private readonly AddPaymentTermProvider _addPaymentTermProvider;
    #endregion
    
    #region ValidationBinding
    
    /// <summary>
    /// Most backing fields below are set without change notification. Bound views pick up new
    /// values only when RaisePropertiesChanged or a targeted RaisePropertyChanged runs, as
    /// ProcessData does at the end of loading.
    /// </summary>
    private CustomerEditPosTabs _selectedTab;
    private bool _hideCustomerNameOnShipTo;
    private bool _enableGoogleAddressSearch;
    private bool _requiredCustomerNote;
    private bool _isShortEdit;
    private TaxCodeDto _selectedTaxCode;
    private ObservableRangeCollection<TaxCodeDto> _taxCodes;
    #region General
    private string _customerName;
    private string _firstName;
    private string _middleName;
    private string _lastName;
    /// <summary>
    /// Holds the result of the last server uniqueness check, which the ServerUniqueRule on
    /// CustomerName reads through IsCustomerNameUnique.
    /// </summary>
    private bool _isCustomerNameUnique;
    private string _companyName;
    #region Phone
    private string _mainPhone;
    /// <summary>
    /// Each _isEmpty flag is true while the loaded InfoList has no entry of that type. GetBaseInfo
    /// looks up and writes an entry only when the flag is false.
    /// </summary>
    private bool _isEmptyMainPhone;
    #endregion
    #region Email
    private string _mainEmail;
    private bool _isEmptyMainEmail;
    #endregion
    #region Mobile
    private string _mobilePhone;
    private bool _isEmptyMobilePhone;
    #endregion
    #endregion
    #region Address
    private AddressItemViewModel _billingAddress;
    #endregion
    #region Credit
    private decimal _companyCreditLimit;
    #endregion
    #region Payment
    private ObservableRangeCollection<NameModel> _priceLevels;
    /// <summary>
    /// Holds the price level as loaded. SetSelectedPriceLevel shows it as the old level and
    /// restores it when the change is cancelled; while it is null, price level changes skip the
    /// dialog.
    /// </summary>
    private NameModel _initialPriceLevel;
    
    private ObservableRangeCollection<PaymentTermDto> _paymentTerms;

    private bool _useAddressLine1AsAddressName;
    
    #endregion

    #region General
    #region Parent Customer
    private ObservableRangeCollection<ParentCustomerModel> _parentCustomers;
    private ParentCustomerModel _selectedParentCustomer;
    #endregion
    #endregion
    #region Notes
    private BusinessObjectType _businessObjectType;
    private ObservableCollection<OrderNoteEditViewModel> _notes;
    private bool _showNotesValidationMessage;
    #endregion
    #region Sales Representative
    private ObservableRangeCollection<SalesRepresentativeDto> _salesRepresentatives;
    #endregion
  
    #endregion ValidationBinding
    
    #region Shipping Addresses
    #region Commands
    public SimpleAsyncDelegateCommand AddShippingAddressCommand => GetAsyncCommand(() => AddShippingAddressCommand, AddShippingAddress);
    public AsyncDelegateCommand<AddressItemViewModel> DeleteShippingAddressCommand => GetAsyncCommand<AddressItemViewModel>(() => DeleteShippingAddressCommand, DeleteShippingAddress);
    #endregion
    
    #region Properties

    /// <summary>
    /// Set only by CheckShippingAddresses; nothing else in this class updates it.
    /// </summary>
    public bool IsShippingAddressValid{ get; set; }

    /// <summary>
    /// Holds the server ids of removed shipping addresses. LoadAddressDetails resets it to an empty
    /// list on each load.
    /// </summary>
    public List<long> DeletedAddressIds { get; set; }

    private ObservableRangeCollection<AddressItemViewModel> _shippingAddresses;
    public ObservableRangeCollection<AddressItemViewModel> ShippingAddresses { get => _shippingAddresses; set => _shippingAddresses = value; }
    #endregion

    #region Methods
    /// <summary>
    /// Builds one address view model per shipping address of Model, in the same order. Each one is
    /// mapped and initialized before it is added, and then the whole collection is replaced.
    /// EnableGoogleAddressSearch must already hold the company setting; InitializeInternal reads it
    /// before RefreshData runs this.
    /// </summary>
    public async Task LoadAddressDetails()
    {
        var addressesViewModels = new List<AddressItemViewModel>();
        foreach (var customerInfoModel in Model.ShippingAddresses)
        {
            var vm = DependencyLocatorBase.DependencyContainer.Resolve<AddressItemViewModel>();
            vm.EnableGoogleAddressSearch = EnableGoogleAddressSearch;
            vm.ParentViewModel = this;
            vm.Map(customerInfoModel);
            await vm.Initialize();
            
            addressesViewModels.Add(vm);
        }
        // The setter raises nothing; ProcessData's RaisePropertiesChanged announces the new
        // collection to the view.
        ShippingAddresses = new ObservableRangeCollection<AddressItemViewModel>(addressesViewModels);
        
        DeletedAddressIds = new List<long>();
    }

    public void CheckShippingAddresses()
    {
        // An empty list counts as valid, because Any finds no address with errors.
        IsShippingAddressValid = !ShippingAddresses.Any(x => x.HasErrors);
        RaisePropertyChanged(() => IsShippingAddressValid);
    }
    
    /// <summary>
    /// Keeps exactly one default address. When model is marked default, every other address is
    /// cleared. If none is left as default, the first becomes default. Example: A is default, B is
    /// not; marking B clears A, and unmarking B then leaves none, so A is set again. Passing null
    /// runs only the fallback step. The fallback needs a non-empty list, because First throws on an
    /// empty one.
    /// </summary>
    public void UpdateIsDefault(AddressItemViewModel model)
    {
        if (model != null && model.IsDefault)
        {
            foreach (var addressItemViewModel in ShippingAddresses.Where(x => x != model))
            {
                addressItemViewModel.IsDefault = false;
            }
        }

        if (ShippingAddresses.All(x => x.IsDefault == false))
        {
            ShippingAddresses.First().IsDefault = true;
        }
    }

    /// <summary>
    /// Creates a new, non-default address, prefilled with the company name as customer name, and
    /// appends it.
    /// </summary>
    private async Task AddShippingAddress()
    {
        var newAddress = DependencyLocatorBase.DependencyContainer.Resolve<AddressItemViewModel>();
        newAddress.EnableGoogleAddressSearch = EnableGoogleAddressSearch;
        newAddress.ParentViewModel = this;
        await newAddress.Initialize();
        
        newAddress.SetCustomerName(CompanyName);
        
        // The name counts the addresses already present: with two addresses, the new one is "Ship
        // to #3". It is set after Initialize and SetCustomerName, so this name is the one that
        // stays.
        newAddress.Name = $"Ship to #{ShippingAddresses.Count + 1}";
        ShippingAddresses.Add(newAddress);
        
        // Adding to the collection already notifies; this call refreshes every other bound
        // property of the dialog.
        this.RaisePropertiesChanged();
    }

    /// <summary>
    /// Refuses to remove the last address: with one address nothing changes, but true is still
    /// returned. Otherwise, a declined confirmation returns false.
    /// </summary>
    private async Task<bool> DeleteShippingAddress(AddressItemViewModel model)
    {
        if (ShippingAddresses.Count > 1)
        {
            if (!await _messageDialog.ShowDeleteDialog($"{model.Name}"))
            {
                return false;
            }

            // Only addresses that came from the server have an Id to record; a newly added address
            // is simply dropped.
            if (model.Model.Id.HasValue)
            {
                DeletedAddressIds.Add(model.Model.Id.Value);
            }
            ShippingAddresses.Remove(model);
            // If the removed address was the default, the first remaining address becomes default.
            UpdateIsDefault(null);
        }
        return true;
    }

    /// <summary>
    /// The comparison is case-insensitive under the invariant culture and skips currentAddress and
    /// unnamed addresses. Example: an existing "Ship to #1" makes "ship to #1" non-unique for any
    /// other address, but not for itself.
    /// </summary>
    public bool IsNameUnique(AddressItemViewModel currentAddress, string name)
    {
        return ShippingAddresses.Count(x => !x.Equals(currentAddress) 
                                                  && !string.IsNullOrEmpty(x.Name) 
                                                  && x.Name.Equals(name, StringComparison.InvariantCultureIgnoreCase)) == 0;
    }
    #endregion
    #endregion
    #region Credit Card
    #region Commands

    /// <summary>
    /// Adding a card is enabled only while HasActiveMerchant is true. LoadCreditCards calls
    /// RaiseCanExecuteChanged once that value is known, so the button state follows it.
    /// </summary>
    public SimpleAsyncDelegateCommand AddCreditCardCommand => GetAsyncCommand(() => AddCreditCardCommand, AddCreditCard, CanAddCreditCard);
    public DelegateCommand DeleteCreditCardCommand => GetCommand<PointOfSaleCustomerEditCreditCardViewModel>(() => DeleteCreditCardCommand, DeleteCreditCard);

    #endregion

    #region Properties
    private ObservableRangeCollection<PointOfSaleCustomerEditCreditCardViewModel> _creditCards;
    private bool _hasActiveMerchant;

    public ObservableRangeCollection<PointOfSaleCustomerEditCreditCardViewModel> CreditCards { get => _creditCards; set => SetProperty(() => CreditCards, ref _creditCards, value); }
    public bool HasActiveMerchant { get => _hasActiveMerchant; set => _hasActiveMerchant = value; }

    #endregion

    #region Methods

    /// <summary>
    /// Must run after Model is loaded. First it asks whether a merchant is active. Then it wraps
    /// each saved card in a read-only view model (Initialize runs before Model is assigned),
    /// replaces CreditCards, and finally queries per-card readiness.
    /// </summary>
    private async Task LoadCreditCards()
    {
        HasActiveMerchant = await _customerCreditCardService.HasActiveMerchant();
        
        var creditCards = new List<PointOfSaleCustomerEditCreditCardViewModel>();

        foreach (var creditCard in Model.CreditCards)
        {
            var vm = DependencyLocatorBase.DependencyContainer.Resolve<PointOfSaleCustomerEditCreditCardViewModel>();

            vm.ParentViewModel = this;
            vm.IsCardInfoReadonly = true;
            await vm.Initialize();
            vm.Model = creditCard;
            creditCards.Add(vm);
        }
        CreditCards = new ObservableRangeCollection<PointOfSaleCustomerEditCreditCardViewModel>(creditCards);
        RaiseCanExecuteChanged();

        await RefreshCreditCardCoverage(creditCards);
    }
    
    /// <summary>
    /// Only cards that have a server id go into the Square readiness query. A card is then ready
    /// only when a merchant is active and its returned state says ready. A card missing from the
    /// reply gets not ready and an empty message. Example: when HasActiveMerchant is false, every
    /// card is not ready whatever the service returns.
    /// </summary>
    private async Task RefreshCreditCardCoverage(IList<PointOfSaleCustomerEditCreditCardViewModel> items)
    {
        var cardIds = items
            .Where(x => x.Model?.Id.HasValue == true)
            .Select(x => x.Model.Id.Value);
        var states = await _merchantPaymentService.GetCardMerchantReadinessAsync(
            SupportedMerchantPaymentProvider.Square,
            cardIds);

        foreach (var item in items)
        {
            var state = states.FirstOrDefault(x => x.CreditCardId == item.Model.Id.Value);
            item.SetCardMerchantReadiness(HasActiveMerchant && state?.IsReady == true, state?.Message ?? string.Empty);
        }
    }

    /// <summary>
    /// Appends an editable card with an empty model; the card is not sent anywhere here. IsValid
    /// checks it together with the other cards.
    /// </summary>
    private async Task AddCreditCard()
    {
        var creditCardParams = new CustomerCreditCardParamModel();
        creditCardParams.CustomerId = Model.Id;
        var model = new CustomerCreditCardModel();
        var vm = DependencyLocatorBase.DependencyContainer.Resolve<PointOfSaleCustomerEditCreditCardViewModel>();
        vm.ParentViewModel = this;
        vm.IsCardInfoReadonly = false;
        await vm.Initialize();
        vm.Model = model;
        vm.RaiseCanExecuteChanged();
        CreditCards.Add(vm);
        RaiseCanExecuteChanged();
    }

    private bool CanAddCreditCard()
    {
        return HasActiveMerchant;
    }

    /// <summary>
    /// Removes the card from the list only, with no confirmation and no service call.
    /// </summary>
    private void DeleteCreditCard(PointOfSaleCustomerEditCreditCardViewModel model)
    {
        CreditCards.Remove(model);
        RaiseCanExecuteChanged();
    }
    #endregion
    #endregion Credit Card

    #region Constructor
    /// <summary>
    /// Stores the services and attaches the item summary child to this dialog, with
    /// search-on-change turned on. CreditCards starts as an empty list, so bindings and
    /// AddCreditCard have a collection before LoadCreditCards replaces it.
    /// </summary>
    public PointOfSaleCustomerEditDialogViewModel(
        IValidationManager validationManager,
        ViewParams viewParams,
        NavigationManager navigationManager,
        Utils.Helpers.Messenger.Messenger messenger,
        CustomerService customerService,
        TaxCodeService taxCodeService,
        PaymentTermService paymentTermService,
        AddPaymentTermProvider addPaymentTermProvider,
        MessageDialog messageDialog,
        CompanySettingsProvider companySettingsProvider,
        Navigation.NavigationExplorer navigationExplorer,
        CustomerStatementsPrintService customerStatementsPrintService,
        SecurityManager securityManager,
        ItemService itemService,
        CustomerItemSummaryListViewModel itemSummaryViewModel,
        SalesRepresentativeService salesRepresentativeService,
        CustomerCreditCardService customerCreditCardService,
        MerchantPaymentService merchantPaymentService,
        ISendNotificationManager sendNotificationManager
        )
        : base(validationManager, viewParams, navigationManager, messenger)
    {
        _customerCreditCardService = customerCreditCardService;
        _merchantPaymentService = merchantPaymentService;
        _sendNotificationManager = sendNotificationManager;
        _customerService = customerService;
        _taxCodeService = taxCodeService;
        _paymentTermService = paymentTermService;
        _addPaymentTermProvider = addPaymentTermProvider;
        // AddPaymentTermCommand depends on these two assignments: the provider opens the
        // payment-term edit dialog through navigationExplorer with this dialog's ViewParams.
        _addPaymentTermProvider.ViewParams = viewParams;
        _addPaymentTermProvider.ShowEditDialogFunc = navigationExplorer.ShowPaymentTermEditDialog;
        _messageDialog = messageDialog;
        _companySettingsProvider = companySettingsProvider;
        _customerStatementsPrintService = customerStatementsPrintService;
        _securityManager = securityManager;
        _itemService = itemService;
        ItemSummaryViewModel = itemSummaryViewModel;
        _salesRepresentativeService = salesRepresentativeService;

        ItemSummaryViewModel.ParentViewModel = this;
        ItemSummaryViewModel.SearchOnChange = true;

        CreditCards = new ObservableRangeCollection<PointOfSaleCustomerEditCreditCardViewModel>();
    }
    #endregion

    #region Tax
    public AsyncDelegateCommand<SearchFilterModel> SearchTaxCodesByNameCommand => GetAsyncCommand<SearchFilterModel>(() => SearchTaxCodesByNameCommand, SearchTaxCodesByName);
    public SimpleAsyncDelegateCommand PrintStatementReportCommand => GetAsyncCommand(() => PrintStatementReportCommand, PrintStatementReport);
    public DelegateCommand CancelDialogCommand => GetCommand<BaseDialogContent>(() => CancelDialogCommand, CancelDialog);
    /// <summary>
    /// Saving is enabled only while CanSaveDialog passes, which runs the full IsValid check each
    /// time the command state is queried.
    /// </summary>
    public AsyncDelegateCommand<BaseDialogContent> SaveDialogCommand => GetAsyncCommand<BaseDialogContent>(() => SaveDialogCommand, SaveDialog, CanSaveDialog);
    public AsyncDelegateCommand<SearchFilterModel> SearchParentCustomersByNameCommand => GetAsyncCommand<SearchFilterModel>(() => SearchParentCustomersByNameCommand, SearchParentCustomersByName);
    public bool SupportTax { get; set; }
    #endregion

    #region Tab
    public CustomerEditPosTabs SelectedTab { get => _selectedTab; set => _selectedTab = value; }
    #endregion

    #region Company Settings
    public bool HideCustomerNameOnShipTo { get => _hideCustomerNameOnShipTo; set => _hideCustomerNameOnShipTo = value; }
    public bool RequiredShippingZone{ get; set; }
    public bool ShareContactCardsBetweenCustomers { get; set; }
    
    public bool UseAddressLine1AsAddressName { get => _useAddressLine1AsAddressName; set => _useAddressLine1AsAddressName = value; }

    public bool EnableGoogleAddressSearch { get => _enableGoogleAddressSearch; set => _enableGoogleAddressSearch = value; }
    /// <summary>
    /// Copied from Model in ProcessData and sent back unchanged by GetBaseInfo.
    /// </summary>
    public bool RequiredCustomerNote => _requiredCustomerNote;
    #endregion

    #region Sales History
    public PointOfSaleCustomerEditDialogSalesHistoryViewModel SalesHistoryViewModel { get; set; }
    #endregion

    #region ItemSummary
    public CustomerItemSummaryListViewModel ItemSummaryViewModel { get; set; }
    /// <summary>
    /// Turns on the required rule for SelectedWarehouse and is passed to the name uniqueness check.
    /// </summary>
    public bool IsInternal => Model.IsInternal;
    #endregion
    
    #region Session
    private bool IsShortEdit => _isShortEdit;

    #endregion
    #region Properties
    [RequiredRule(Order = 0, IsEnableValidationProperty = nameof(IsInternal))]
    public WarehouseDto SelectedWarehouse => Model.Warehouse;

    /// <summary>
    /// Read-only here. It is null when the customer has no payment settings, and it is checked by
    /// IsValid.
    /// </summary>
    [StringLengthRule(24, Order = 0)]
    public string AccountNo => Model?.PaymentSettings?.AccountNo;
   
    
    public string TaxId => Model?.PaymentSettings?.TaxId;

    /// <summary>
    /// Filled in InitializeInternal with the first non-taxable code the tax service returns.
    /// </summary>
    public TaxCodeDto NonTaxable { get; set; }

    public ObservableRangeCollection<TaxCodeDto> TaxCodes { get => _taxCodes; set => _taxCodes = value; }
    /// <summary>
    /// A pick is stored as the customer's tax code id, which the save sends.
    /// </summary>
    public TaxCodeDto SelectedTaxCode { get => _selectedTaxCode; set { _selectedTaxCode = value; Model.TaxCodeId = value?.Id; RaisePropertyChanged(() => SelectedTaxCode); } }

    /// <summary>
    /// Starts true. CheckAccountNoUnique sets it to true for an empty value and otherwise to the
    /// server's answer.
    /// </summary>
    private bool _isAccountNumberUnique = true;
    public bool IsAccountNumberUnique { get => _isAccountNumberUnique; set => _isAccountNumberUnique = value; }

    /// <summary>
    /// Version returned by the last save.
    /// </summary>
    public long ConcurrencyVersion { get; set; }
    #endregion

    #region General
    
    #region Properties
    /// <summary>
    /// The rules run in Order: required, then server uniqueness, then length.
    /// </summary>
    [RequiredRule(Order = 0)]
    [ServerUniqueRule(IsUniqueProperty = "IsCustomerNameUnique", ErrorMessage = "Name is not unique.", Order = 1)]
    [StringLengthRule(255, Order = 2)]
    public string CustomerName
    {
        get => _customerName;
        set
        {
            SetProperty(() => CustomerName, ref _customerName, value);
            // Starts the server check without awaiting it, so IsCustomerNameUnique and the error
            // state update only after the call returns.
            ValidateCustomerNameUnique().Forget();
        }
    }
    /// <summary>
    /// FirstName, MiddleName and LastName have only length rules, with no required rule.
    /// </summary>
    [StringLengthRule(25, Order = 0)]
    public string FirstName { get => _firstName; set => SetProperty(() => FirstName, ref _firstName, value); }
    
    [StringLengthRule(5, Order = 0)]
    public string MiddleName { get => _middleName; set => SetProperty(() => MiddleName, ref _middleName, value); }
    
    [StringLengthRule(25, Order = 0)]
    public string LastName { get => _lastName; set => SetProperty(() => LastName, ref _lastName, value); }
    
    public bool IsCustomerNameUnique { get => _isCustomerNameUnique; set => _isCustomerNameUnique = value; }

    
    /// <summary>
    /// Also used as the customer name on new shipping addresses in AddShippingAddress.
    /// </summary>
    [RequiredRule(Order = 0)]
    [StringLengthRule(255, Order = 1)]
    public string CompanyName { get => _companyName; set => SetProperty(() => CompanyName, ref _companyName, value); }
    
    #region Phone
    /// <summary>
    /// Raises no change notification. On a customer with no phone entry, the first set of any
    /// value, even null, adds a Phone entry. After that the flag stays false, so later sets only
    /// change the field.
    /// </summary>
    public string MainPhone { get => _mainPhone; set { _mainPhone = value; AddInfoIfEmpty(ref _isEmptyMainPhone, CustomerInfoType.Phone); } }
    public bool IsEmptyMainPhone => _isEmptyMainPhone;
    #endregion
    #region Email
    public string MainEmail { get => _mainEmail; set { _mainEmail = value; AddInfoIfEmpty(ref _isEmptyMainEmail, CustomerInfoType.Email); } }
    public bool IsEmptyMainEmail => _isEmptyMainEmail;
    #endregion
    #region Phone
    public string MobilePhone { get => _mobilePhone; set { _mobilePhone = value; AddInfoIfEmpty(ref _isEmptyMobilePhone, CustomerInfoType.Mobile); } }
    public bool IsEmptyMobilePhone => _isEmptyMobilePhone;
    #endregion

    /// <summary>
    /// A value typed for a customer that had none adds its InfoList entry, so GetBaseInfo sends it.
    /// </summary>
    private void AddInfoIfEmpty(ref bool isEmpty, CustomerInfoType type)
    {
        // The flag is passed by ref so one method can clear whichever of the three flags the
        // caller passed. InfoList is created first when the customer had none.
        if (isEmpty)
        {
            (Model.InfoList ??= []).Add(new CustomerInformationModel { Type = type });
            isEmpty = false;
        }
    }
    #endregion
    #region Addresses
    /// <summary>
    /// Built in ProcessData from Model.BillingAddress. IsValid checks it, and GetBaseInfo sends its
    /// model.
    /// </summary>
    public AddressItemViewModel BillingAddress => _billingAddress;
    #endregion
    #region Parent Customer
    public ObservableRangeCollection<ParentCustomerModel> ParentCustomers { get => _parentCustomers; set => _parentCustomers = value; }

    /// <summary>
    /// The circular-reference check runs before the level check, and both are skipped for null. The
    /// setter hands off to SetParentCustomer without awaiting it.
    /// </summary>
    [ActionRule(Order = 0, Action = nameof(ValidateCircleDependencies), ValidateNullValue = false, ErrorMessageCode = "v_circleDependencies")]
    [ActionRule(Order = 1, Action = nameof(ValidateMaxLevel), ValidateNullValue = false, ErrorMessageCode = "v_maxInheritanceLevel")]
    public ParentCustomerModel SelectedParentCustomer
    {
        get => _selectedParentCustomer;
        set => SetParentCustomer(value).Forget();
    }

    /// <summary>
    /// Stays null until LoadCanUpdateParentCustomer gets the server's answer during initialization.
    /// </summary>
    public bool? CanUpdateParentCustomer { get; set; }

    public bool IsEnabledIfRestricted { get; set; }

    public bool DisableIfRestricted { get; set; }

    #endregion
    #endregion
    #region Items

    /// <summary>
    /// Turns the chosen item-summary rows into sale-order item models and closes the dialog with
    /// them. Selling items come from one call that covers only rows with an ItemId, for the
    /// customer's warehouse, with storage locations excluded per the company setting. A row whose
    /// item is not in the reply gets a null Item.
    /// </summary>
    public async Task SaveItemsAsync(IList<CustomerItemSummaryListItemViewModel> customerItems)
    {
        var quantity = 1;

        var popularItems = new List<ShortAddSaleOrderItemModel>();

        var salesOrderSettings = await _companySettingsProvider.Get();

        var sellingItemsModel = new LoadSellingItemsByIdsModel
        {
            Ids = customerItems.Where(x => x.ItemId.HasValue).Select(x => x.ItemId.Value).ToList(),
            UomType = UnitOfMeasureBusinessObjectType.SalesOrder,
            WarehouseId = Model.Warehouse?.Id,
            ExcludeStorageLocations = salesOrderSettings.DontAutomaticallyAllocateFromStorageLocation
        };

        var sellingItems = await _itemService.LoadSellingItemsByIds(sellingItemsModel);

        foreach (var item in customerItems)
        {
            // A missing or non-positive quantity is replaced by 1 and written back to the row.
            // Example: rows with null, 0 and 3 are ordered as 1, 1 and 3.
            if (item.QtyToOrder is null or <= 0)
            {
                item.QtyToOrder = quantity;
            }
            
            var shortAddSaleOrderItem = new ShortAddSaleOrderItemModel
            {
                Item = sellingItems.FirstOrDefault(x => x.Id == item.ItemId),
                Ordered = item.QtyToOrder,
                UnitOfMeasure = item.Model.UnitOfMeasure
            };

            popularItems.Add(shortAddSaleOrderItem);
        }

        // With no rows, the dialog is left open.
        if (popularItems.Any())
        {
            CloseDialogWithPopularItems(popularItems);
        }
    }
    #endregion

    #region Methods

    /// <summary>
    /// Order matters here. Company settings must be read before RefreshData builds the address view
    /// models that copy EnableGoogleAddressSearch. RefreshData must set Model before
    /// LoadCanUpdateParentCustomer reads Model.Id.
    /// </summary>
    protected override async Task<bool> InitializeInternal()
    {
        await base.InitializeInternal();

        // ViewParams must carry an Id, because RefreshData and LoadCanUpdateParentCustomer call
        // Value on it.
        Id = ViewParams.Get<long?>("Id");

        SelectedTab = ViewParams.Get<CustomerEditPosTabs>("SelectedTab");

        // Without a ViewMode parameter, the dialog opens read-only.
        ViewMode = ViewParams.HasValue<ViewMode>("ViewMode")
            ? ViewParams.Get<ViewMode>("ViewMode")
            : ViewMode.Readonly;

        SalesHistoryViewModel = DependencyLocatorBase.DependencyContainer.Resolve<PointOfSaleCustomerEditDialogSalesHistoryViewModel>();

        SalesHistoryViewModel.CustomerId = Id;

        NonTaxable = await _taxCodeService.GetFirstNonTaxable();

        // The sales history child is given every status and date bucket listed here before it
        // initializes.
        SalesHistoryViewModel.Status = new List<SaleOrderStatus>
        {
            SaleOrderStatus.Open,
            SaleOrderStatus.BackOrder,
            SaleOrderStatus.PickTicket,
            SaleOrderStatus.Completed,
            SaleOrderStatus.Canceled,
            SaleOrderStatus.Quote,
            SaleOrderStatus.Archived,
            SaleOrderStatus.ReadyForPickup
        };

        SalesHistoryViewModel.Bucket = new List<SaleOrderBucket>
        {
            SaleOrderBucket.OrderDate,
            SaleOrderBucket.PromisedDate,
            SaleOrderBucket.ShipDate,
            SaleOrderBucket.ArrivalDate,
            SaleOrderBucket.CreatedDate,
            SaleOrderBucket.ModifiedDate
        };

        await SalesHistoryViewModel.Initialize();

        ItemSummaryViewModel.CustomerId = Id;

        await ItemSummaryViewModel.Initialize();

        var companySettings = await _companySettingsProvider.Get();

        HideCustomerNameOnShipTo = companySettings.HideCustomerNameOnShipTo;

        EnableGoogleAddressSearch = companySettings.EnableGoogleAddressSearch;

        UseAddressLine1AsAddressName = companySettings.UseAddressLine1AsAddressName;

        SupportTax = companySettings.SupportTax;

        RaisePropertyChanged(() => SupportTax);

        await RefreshData(Id);
        await LoadCanUpdateParentCustomer();

        // True for users who are not restricted, or who are restricted but hold the
        // SaleOrder_EditOnlyIfIAmAssignedTo role. Example: DisableIfRestricted set without that
        // role gives false.
        IsEnabledIfRestricted = !_securityManager.CurrentUser.DisableIfRestricted ||
                                _securityManager.CurrentUser.Roles.Contains(UserRoles.SaleOrder_EditOnlyIfIAmAssignedTo);

        DisableIfRestricted = _securityManager.CurrentUser.DisableIfRestricted;

        RaisePropertyChanged(() => IsEnabledIfRestricted);
        RaisePropertyChanged(() => DisableIfRestricted);

        return true;
    }

    /// <summary>
    /// Loads the customer by id, resolves its tax code, and fills the dialog. It returns true once
    /// all of that finishes.
    /// </summary>
    private async Task<bool> RefreshData(long? id)
    {
        var model = await _customerService.GetCustomerFullInfo(id.Value);

        Model = model;

        if (Model.Taxable ?? false)
        {
            // Writes the backing field so the SelectedTaxCode setter does not write TaxCodeId back
            // or raise. Nothing is looked up when Taxable is false or null.
            _selectedTaxCode =
                await _taxCodeService.GetByIdAsync(
                    Model.TaxCodeId);
        }

        await ProcessData();
 
        // Cleared on each load, whatever value the server returned.
        base.Model.IsPayInAdvanceAsRoot = false;

        return true;
    }

    /// <summary>
    /// Copies the loaded customer into the dialog's fields and builds the address, card, note and
    /// payment view models from it. A contact value with no matching InfoList entry is flagged
    /// empty until one is typed, so GetBaseInfo does not look for it on save.
    /// </summary>
    private async Task ProcessData()
    {
        // Backing fields are written directly, so setter side effects (server uniqueness checks,
        // new InfoList entries) do not fire during load. One awaited uniqueness check and one
        // RaisePropertiesChanged follow at the end.
        _customerName = Model.CustomerName;
        _firstName = Model.FirstName;
        _middleName = Model.MiddleName;
        _lastName = Model.LastName;
        _companyName = Model.CompanyName;
        _requiredCustomerNote = Model.RequiredCustomerNote;
        _businessObjectType = BusinessObjectType.Customer;
        _selectedParentCustomer = Model.ParentCustomer;

        // Only the first InfoList entry of each type is shown and later written back.
        var phone = Model.InfoList?.FirstOrDefault(x => x.Type == CustomerInfoType.Phone);
        _isEmptyMainPhone = phone == null;
        _mainPhone = phone?.Value;

        var email = Model.InfoList?.FirstOrDefault(x => x.Type == CustomerInfoType.Email);
        _isEmptyMainEmail = email == null;
        _mainEmail = email?.Value;

        var mobile = Model.InfoList?.FirstOrDefault(x => x.Type == CustomerInfoType.Mobile);
        _isEmptyMobilePhone = mobile == null;
        _mobilePhone = mobile?.Value;

        _billingAddress = DependencyLocatorBase.DependencyContainer.Resolve<AddressItemViewModel>();
        _billingAddress.EnableGoogleAddressSearch = EnableGoogleAddressSearch;
        _billingAddress.ParentViewModel = this;
        _billingAddress.Map(Model.BillingAddress);
        await _billingAddress.Initialize();

        // Runs after the billing address, so all address view models share the same search
        // setting.
        await LoadAddressDetails();
        await LoadCreditCards();
        await LoadNotes();
        LoadPayments();

        await ValidateCustomerNameUnique();

        this.RaisePropertiesChanged();
    }

    /// <summary>
    /// An empty name skips the server: it counts as unique, and validation runs so the required
    /// rule reports. Otherwise the check sends the customer id, name, parent id and IsInternal, so
    /// a change of parent can change the answer.
    /// </summary>
    private async Task ValidateCustomerNameUnique()
    {
        if (string.IsNullOrEmpty(CustomerName))
        {
            IsCustomerNameUnique = true;
            Validate(() => CustomerName);

            return;
        }

        var isUnique =
            await _customerService.CustomerNameUnique(Model.Id, CustomerName, SelectedParentCustomer?.Id, IsInternal);

        IsCustomerNameUnique = isUnique;
        Validate(() => CustomerName);
        RaiseCanExecuteChanged();
    }

    private async Task CheckAccountNoUnique(string value)
    {
        if (!string.IsNullOrEmpty(value))
        {
            IsAccountNumberUnique = await _customerService.AccountNumberUnique(Model.Id, value);
        }
        else
        {
            IsAccountNumberUnique = true;
        }
    }

    /// <summary>
    /// Checks in stages and stops at the first failure. First come unhandled errors, then the seven
    /// rule-bearing properties one at a time, then every shipping address and card.
    /// </summary>
    public bool IsValid()
    {
        if (HasUnhandledErrors)
        {
            return false;
        }

        var type = GetType();

        if (ValidationManager.Validate(type.GetProperty(nameof(CustomerName)), this, false) !=
            ValidationResult.Successful
            || ValidationManager.Validate(type.GetProperty(nameof(CompanyName)), this, false) !=
            ValidationResult.Successful
            || ValidationManager.Validate(type.GetProperty(nameof(SelectedWarehouse)), this, false) != 
            ValidationResult.Successful
            || ValidationManager.Validate(type.GetProperty(nameof(AccountNo)), this, false) !=
            ValidationResult.Successful
            || ValidationManager.Validate(type.GetProperty(nameof(BillingAddress)), this, false) !=
            ValidationResult.Successful 
            || ValidationManager.Validate(type.GetProperty(nameof(CreditLimit)), this, false) !=
            ValidationResult.Successful 
            || ValidationManager.Validate(type.GetProperty(nameof(SelectedParentCustomer)), this, false) !=
            ValidationResult.Successful)
        {
            return false;
        }

        // A null list counts as valid. All stops at the first invalid address, so later addresses
        // are not validated on that pass.
        var shippingAddressValid =  ShippingAddresses == null ||
                                    ShippingAddresses.All(x => x.Validate() == ValidationResult.Successful);
        var cardValid = CreditCards == null || CreditCards.All(x => x.Validate() == ValidationResult.Successful);

        return shippingAddressValid && cardValid;
    }

    /// <summary>
    /// Base validation runs only after IsValid passes; otherwise Fail is returned without calling
    /// base.
    /// </summary>
    public override ValidationResult Validate()
    {
        var result = IsValid() ? ValidationResult.Successful : ValidationResult.Fail;

        if (result == ValidationResult.Successful)
        {
            return base.Validate();
        }

        return result;
    }
    
    /// <summary>
    /// Merges the dialog's edits into the edit model that SaveInternal sends.
    /// </summary>
    private CustomerEditModel GetBaseInfo()
    {
        // First must find an entry here. It does, because the flag is false only when an entry was
        // loaded or AddInfoIfEmpty added one.
        if (!_isEmptyMainPhone)
        {
            var phone = Model.InfoList.First(x => x.Type == CustomerInfoType.Phone);
            phone.Value = MainPhone;
        }
        
       
        if (!_isEmptyMainEmail)
        {
            var email = Model.InfoList.First(x => x.Type == CustomerInfoType.Email);
            email.Value = MainEmail;
        }
        
        if (!_isEmptyMobilePhone)
        {
            var mobile = Model.InfoList.First(x => x.Type == CustomerInfoType.Mobile);
            mobile.Value = MobilePhone;
        }

        var notes = new List<OrderNoteDto>();
        // Notes with empty text are dropped. The customer-reference note is left out here and sent
        // separately as CustomerNotes.
        foreach (var model in Notes.Where(x => !string.IsNullOrEmpty(x.Text) && x.NoteReferenceType != NoteReferenceType.Customer))
        {
            notes.Add(new OrderNoteDto()
            {
                Id = model.Model.Id,
                Text = model.Model.Text,
                Internal = model.Model.Internal,
                EntityType = model.Model.EntityType,
                NoteReferenceType = model.Model.NoteReferenceType
            });
        }

        // Only the first customer-reference note's text is sent, or null when there is none.
        var customerNote = Notes?.FirstOrDefault(x => x.NoteReferenceType == NoteReferenceType.Customer)?.Text;
        
        // ToEditModel supplies the fields this dialog does not edit; the lines below overwrite it
        // with dialog state.
        var result = Model.ToEditModel();
        result.CustomerName = CustomerName;
        result.FirstName = FirstName;
        result.MiddleName = MiddleName;
        result.LastName = LastName;
        result.CompanyName = CompanyName;
        result.ParentCustomerId = SelectedParentCustomer?.Id;
        result.BillingAddress = BillingAddress.Model;
        // Shipping addresses with an empty name are left out of the save.
        result.ShippingAddresses = ShippingAddresses.Where(x => !string.IsNullOrEmpty(x.Name)).Select(x => x.Model).ToList();
        result.Notes = notes;
        result.CustomerNotes = customerNote;
        result.RequiredCustomerNote = RequiredCustomerNote;

        return result;
    }


    /// <summary>
    /// Does nothing if no owning dialog is found; otherwise the single item becomes the dialog
    /// result.
    /// </summary>
    public void CloseDialogWithPopularItem(ShortAddSaleOrderItemModel popularItem)
    {
        var dialog = NavigationManager.FindOwnerDialogByViewModel(this);
        dialog?.DialogContainer.SetResult(popularItem);
    }

    public void CloseDialogWithPopularItems(IList<ShortAddSaleOrderItemModel> popularItems)
    {
        var dialog = NavigationManager.FindOwnerDialogByViewModel(this);
        dialog?.DialogContainer.SetResult(popularItems);
    }

    /// <summary>
    /// Paging happens on the client: the full search result is fetched and then cut by Skip and
    /// Take. A page with Skip 0 replaces the list; later pages append to it. Example: with 25 codes
    /// and Take 20, Skip 20 returns 5 codes and true, and Skip 40 returns none and false.
    /// </summary>
    private async Task<bool> SearchTaxCodesByName(SearchFilterModel filter)
    {
        var taxCodes = await _taxCodeService.Search(filter.Search);

        var taxCodeArray = taxCodes.Skip((int)filter.Skip).Take((int)filter.Take).ToArray();

        if (filter.Skip == 0)
        {
            TaxCodes = new ObservableRangeCollection<TaxCodeDto>(taxCodeArray);
            RaisePropertyChanged(() => TaxCodes);
        }
        else
        {
            _taxCodes.AddRange(taxCodeArray);
        }

        return taxCodeArray.Any();
    }

    /// <summary>
    /// A null result tells the dialog's caller that nothing was saved.
    /// </summary>
    private void CancelDialog(BaseDialogContent dialog)
    {
        dialog?.DialogContainer.SetResult((object)null);
    }

    protected bool CanSaveDialog(BaseDialogContent dialog)
    {
        return IsValid();
    }

    protected override bool CanSave(BaseChildControl window)
    {
        return IsValid();
    }

    /// <summary>
    /// On failure the dialog stays open and false is returned. On success the result is the
    /// customer id, or null when Model has no id.
    /// </summary>
    private async Task<bool> SaveDialog(BaseDialogContent dialog)
    {
        var result = await SaveInternal();
        
        if (!result)
        {
            return false;
        }

        if (Model.Id.HasValue)
        {
            dialog?.DialogContainer.SetResult(Model.Id.Value);
        }
        else
        {
            dialog?.DialogContainer.SetResult((object)null);
        }

        return true;
    }

    /// <summary>
    /// Closes the window whether or not saving succeeded, and passes the outcome in the close
    /// parameter.
    /// </summary>
    protected override async Task<bool> Save(BaseChildControl window)
    {
        var result = await SaveInternal();

        NavigationManager.CloseWindow(window, new CloseParameter { Result = result });

        return result;
    }
    
    /// <summary>
    /// Invalid input runs Validate to show the errors, and nothing is sent. After a save, only the
    /// concurrency version is taken from the response; Model is not reloaded.
    /// </summary>
    private async Task<bool> SaveInternal()
    {
        if (!IsValid())
        {
            Validate();

            return false;
        }

        var models = GetBaseInfo();

        var savedCustomerResultModel = await _customerService.Save(models);

        ConcurrencyVersion = savedCustomerResultModel.ConcurrencyVersion;

        return true;
    }

    /// <summary>
    /// Covers the current month up to now. Example: on the 14th at 10:00, the period is the 1st at
    /// 00:00 to the 14th at 10:00.
    /// </summary>
    private async Task PrintStatementReport()
    {
        var endDay = DateTime.Now;
        var startDay = new DateTime(endDay.Year, endDay.Month, 1);

        // The notification dialog comes first and is prefilled with the customer's email.
        var result = await _sendNotificationManager.ShowDialogAsync(new List<string> { Model.Email },
            startDay,
            endDay,
            Model.Id);

        // If the notification type is None after the dialog, no statement is printed.
        if (_sendNotificationManager.NotificationType == SendNotificationType.None)
        {
            return;
        }

        var printingResult = await _customerStatementsPrintService.PrintSingleStatementAsync(Model.Id.Value, startDay,
            endDay);

        // Print errors are shown as a warning; nothing is retried.
        if (printingResult.IsValid == false)
        {
            _messageDialog.ShowWarningDialog(printingResult.Errors);
        }
    }

    /// <summary>
    /// Unlike tax codes, paging happens on the server through the filter. A page with Skip 0
    /// replaces the list, later pages append, and the return value tells whether the page had rows.
    /// </summary>
    private async Task<bool> SearchParentCustomersByName(SearchFilterModel filter)
    {
        var parentCustomers = await _customerService.SearchParentCustomersByName(filter, Model?.Id, true);

        if (filter.Skip == 0)
        {
            ParentCustomers =
                new ObservableRangeCollection<ParentCustomerModel>(parentCustomers);
            RaisePropertyChanged(() => ParentCustomers);
        }
        else
        {
            ParentCustomers.AddRange(parentCustomers);
        }

        return parentCustomers.Any();
    }

    /// <summary>
    /// Example: a parent at Level 2 and MaxChildLevel 1 gives 2 + 1 + 1 = 4 and passes; a parent at
    /// Level 3 gives 5 and fails.
    /// </summary>
    private bool ValidateMaxLevel()
    {
        return SelectedParentCustomer.Level + Model.MaxChildLevel + 1 <= 4;
    }

    /// <summary>
    /// Fails when this customer's id appears in the selected parent's Ids; a parent without Ids
    /// passes.
    /// </summary>
    private bool ValidateCircleDependencies()
    {
        if (SelectedParentCustomer?.Ids == null)
        {
            return true;
        }
        return SelectedParentCustomer.Ids.All(x => x != Model.Id);
    }

    /// <summary>
    /// The name uniqueness check includes the parent id, so it is run again after the parent
    /// changes.
    /// </summary>
    private async Task SetParentCustomer(ParentCustomerModel value)
    {
        SetProperty(() => SelectedParentCustomer, ref _selectedParentCustomer, value);
        await ValidateCustomerNameUnique();
    }

    /// <summary>
    /// Requires Model.Id, so it runs only after RefreshData.
    /// </summary>
    private async Task LoadCanUpdateParentCustomer()
    {
        var isValid = await _customerService.CanCustomerChangeParent(Model.Id.Value);

        CanUpdateParentCustomer = isValid;
        RaisePropertyChanged(() => CanUpdateParentCustomer);
    }
    #endregion
    #region Notes

    public SimpleAsyncDelegateCommand AddNoteCommand => GetAsyncCommand(() => AddNoteCommand, AddNote);
    public DelegateCommand RemoveNoteCommand => GetCommand<OrderNoteEditViewModel>(() => RemoveNoteCommand, RemoveNote);
    public BusinessObjectType BusinessObjectType => _businessObjectType;
    public ObservableCollection<OrderNoteEditViewModel> Notes { get => _notes; set => _notes = value; }
    public bool ShowNotesValidationMessage => _showNotesValidationMessage;
    #endregion
    #region Notes

    /// <summary>
    /// The customer-reference note is created first, from Model.CustomerNotes even when that is
    /// empty, and then each stored note is wrapped. Notes is therefore not empty after loading.
    /// </summary>
    private async Task LoadNotes()
    {
        Notes = new ObservableCollection<OrderNoteEditViewModel>();
        
        await AddNoteInternal(Model.CustomerNotes,NoteReferenceType.Customer);
        
        foreach (var note in Model.Notes)
        {
            var model = new OrderNoteModel()
            {
                Id = note.Id,
                Text = note.Text,
                Internal = note.Internal,
                EntityType = note.EntityType,
                NoteReferenceType = note.NoteReferenceType,
                ToCustomer = note.ToCustomer,
                ToVendor = note.ToVendor
            };
            var vm = DependencyLocatorBase.DependencyContainer.Resolve<OrderNoteEditViewModel>();
            vm.ParentViewModel = this;
            vm.Model = model;
            await vm.Initialize();
            Notes.Add(vm);
        }
    }

    private async Task AddNote()
    {
        // Only an empty list gets a customer-reference note. Example: after every note is removed,
        // the next added note takes that role again.
        var referenceType = Notes.Any() ? NoteReferenceType.None : NoteReferenceType.Customer;
        await AddNoteInternal(referenceType:referenceType);
    }
    
    /// <summary>
    /// New notes have no Id, belong to the Customer entity and are internal. Text is set before
    /// Initialize.
    /// </summary>
    private async Task AddNoteInternal(string customerNote = null, NoteReferenceType referenceType = NoteReferenceType.None)
    {
        var model = new OrderNoteModel
        {
            EntityType = BusinessObjectType.Customer,
            NoteReferenceType = referenceType
        };
        var vm = DependencyLocatorBase.DependencyContainer.Resolve<OrderNoteEditViewModel>();

        vm.ParentViewModel = this;
        vm.Model = model;
        vm.BusinessObjectType = BusinessObjectType.Customer;
        vm.Internal = true;
        vm.Text = customerNote;

        await vm.Initialize();
        
        Notes.Add(vm);
        RaiseCanExecuteChanged();
    }

    /// <summary>
    /// Removes the note from the list only; GetBaseInfo sends just the notes still in the list.
    /// </summary>
    private void RemoveNote(OrderNoteEditViewModel editViewModel)
    {
        Notes.Remove(editViewModel);
        RaiseCanExecuteChanged();
    }
    #endregion
    #region Payment

    #region Commands
    public AsyncDelegateCommand<SearchFilterModel> SearchPaymentTermbyNameNameCommand =>
        GetAsyncCommand<SearchFilterModel>(() => SearchPaymentTermbyNameNameCommand, SearchPaymentTermbyName);

    public AsyncDelegateCommand<SearchFilterModel> SearchRepByNameCommand =>
        GetAsyncCommand<SearchFilterModel>(() => SearchRepByNameCommand, SearchRepByName);

    /// <summary>
    /// The provider creates a term from the typed name. The callback puts the new term at the top
    /// of the list and selects it, which writes Model.PaymentSettings.PaymentTerm.
    /// </summary>
    public DelegateCommand AddPaymentTermCommand => GetCommand<string>(() => AddPaymentTermCommand, name => _addPaymentTermProvider.Add(name,
        model =>
        {
            PaymentTerms.Insert(0, model);
            SelectedPaymentTerm = model;
        }));
    #endregion
    
    #region Properties
    public decimal? CreditLimit => Model?.PaymentSettings?.CreditLimit;
    /// <summary>
    /// Customers nested deeper than one level show the root credit limit. Example: NestedLevel 2
    /// with a RootCreditLimit of 500 shows 500 formatted; level 1 with no limit shows "Credit
    /// Limit".
    /// </summary>
    public string CreditLimitTag =>
        (Model.NestedLevel > 1 ? Model.PaymentSettings?.RootCreditLimit : Model.PaymentSettings?.CreditLimit) is { } creditLimit
            ? RoundHelper.FormatRateString(creditLimit)
            : "Credit Limit";

    public ObservableRangeCollection<NameModel> PriceLevels { get => _priceLevels; set => _priceLevels = value; }
    public NameModel SelectedPriceLevel
    {
        get => Model?.PaymentSettings?.PriceLevel;
        set
        {
            // A change is confirmed (or reverted) through the price level dialog.
            if (SetProperty(() => SelectedPriceLevel, () => Model.PaymentSettings.PriceLevel, Model.PaymentSettings, value))
                SetSelectedPriceLevel(value);
        }
    }

    public ObservableRangeCollection<PaymentTermDto> PaymentTerms { get => _paymentTerms; set => _paymentTerms = value; }
    /// <summary>
    /// Writes straight into the model, so PaymentSettings must not be null when a term is picked.
    /// </summary>
    public PaymentTermDto SelectedPaymentTerm { get => Model?.PaymentSettings?.PaymentTerm; set { Model.PaymentSettings.PaymentTerm = value; RaisePropertyChanged(() => SelectedPaymentTerm); } }
    /// <summary>
    /// Shows the root term's name only when the root has one and this customer has none.
    /// </summary>
    public string PaymentTermTag =>
        Model.PaymentSettings is { RootPaymentTerm: not null, PaymentTerm: null }
            ? Model.PaymentSettings.RootPaymentTerm?.Name
            : "Payment Term";

    public ObservableRangeCollection<SalesRepresentativeDto> SalesRepresentatives { get => _salesRepresentatives; set => _salesRepresentatives = value; }
    public SalesRepresentativeDto SelectedSalesRepresentative => Model?.SalesRepresentative;

    /// <summary>
    /// Falls back to the enum's zero value when the customer has no payment settings.
    /// </summary>
    public DiscountType DiscountPriceType => Model?.PaymentSettings?.DiscountPriceType ?? 0;
    public decimal? DiscountPrice => Model?.PaymentSettings?.DiscountPrice;

    #endregion

    #region Methods

    /// <summary>
    /// Requires PaymentSettings; the loaded price level is kept so later changes can be confirmed
    /// or reverted.
    /// </summary>
    private void LoadPayments()
    {
        PriceLevels = new ObservableRangeCollection<NameModel>(Model.PriceLevels);
        _initialPriceLevel = Model.PaymentSettings.PriceLevel;
    }

    private async Task<bool> SearchPaymentTermbyName(SearchFilterModel filter)
    {
        // Each request takes at most 50 terms, starting at filter.Skip.
        var paymentTerms =
            await _paymentTermService.Search(new SearchFilterModel { Search = filter.Search, Skip = filter.Skip, Take = 50 });

        if (filter.Skip == 0)
        {
            PaymentTerms =
                new ObservableRangeCollection<PaymentTermDto>(paymentTerms);
            RaisePropertyChanged(() => PaymentTerms);
        }
        else
        {
            _paymentTerms.AddRange(paymentTerms);
        }

        return paymentTerms.Any();
    }

    private async Task<bool> SearchRepByName(SearchFilterModel filter)
    {
        // The name filter from the search box goes to the server. Replace-or-append paging works
        // as in the other searches.
        var usersDto = await _salesRepresentativeService.Search(filter.GetNameFilter());

        if (filter.Skip == 0)
        {
            SalesRepresentatives = new ObservableRangeCollection<SalesRepresentativeDto>(usersDto);
            RaisePropertyChanged(() => SalesRepresentatives);
        }
        else
        {
            SalesRepresentatives.AddRange(usersDto);
        }

        return usersDto.Any();
    }

    /// <summary>
    /// Runs only after the setter actually changed the value. The dialog shows the old and new
    /// level names. A returned result keeps the new level and stores the chosen update type; a null
    /// result puts the loaded level back and refreshes the binding. Being async void, it lets the
    /// setter return before the dialog closes.
    /// </summary>
    private async void SetSelectedPriceLevel(NameModel value)
    {
        if (_initialPriceLevel == null)
        {
            return;
        }

        var dialog = new DialogControl<ChangeCustomerPriceLevelOutputParam>(typeof(ChangeCustomerPriceLevelDialogControl));

        var result = await dialog.ShowDialog<ChangeCustomerPriceLevelInputParam>(
            new ChangeCustomerPriceLevelInputParam { OldPriceLevel = _initialPriceLevel.Name, NewPriceLevel = value?.Name });

        if (result != null)
        {
            Model.PaymentSettings.UpdateCustomerPriceType = result.UpdatePriceType;
        }
        else
        {
            Model.PaymentSettings.PriceLevel = _initialPriceLevel;
            RaisePropertyChanged(() => SelectedPriceLevel);
        }
    }
    #endregion
    #endregion

    /// <summary>
    /// The interface's Id reads and writes the same Id that InitializeInternal sets.
    /// </summary>
    long? IContainsAddressesViewModel.Id { get => Id; set => Id = value; }
}
