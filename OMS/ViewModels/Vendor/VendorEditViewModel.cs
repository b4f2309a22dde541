/*
 * Edits one vendor record. Each bound property reads and writes the vendor model, and validation
 * attributes group the fields into named tabs. Changing the display name or account number starts
 * a server uniqueness check. Changing a zip code can fill in city, state and country through a
 * geocode lookup, and the two address search view models can fill whole addresses. Initialize sets
 * up validation first, then loads company settings, the vendor (when an Id is present), one child
 * view model per number generation setting and the company info choices. Validation state is
 * reported to a parent management view model held only by a weak reference.
 */
#region Usings

using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using MireDex.Client.Commands;
using MireDex.Client.Utils;
using Microsoft.VisualStudio.Threading;
using OMS.Attributes;
using OMS.Core.Base.Events;
using OMS.Core.Managers;
using OMS.Core.Providers;
using OMS.Domain.Base.Interfaces;
using OMS.Domain.Models;
using OMS.Domain.Models.Filter;
using OMS.Domain.Models.GeoCode;
using OMS.Domain.Models.Vendor;
using OMS.Domain.Navigation.Vendor;
using OMS.Models.Shared;
using OMS.Models.Shared.Base;
using OMS.Models.Shared.Dictionaries.VendorType;
using OMS.Models.Shared.Dictionaries.Zones;
using OMS.Models.Shared.Filter.Dictionary;
using OMS.Models.Shared.PaymentTerm;
using OMS.Models.Shared.Settings;
using OMS.Models.Shared.Warehouse;
using OMS.Navigation;
using OMS.Remote.Services;
using OMS.Remote.Services.Dictionaries;
using OMS.Shared.Common;
using OMS.Shared.Common.Enums;
using OMS.Shared.Common.Enums.Vendor;
using OMS.Shared.Common.Extensions;
using OMS.Shared.Common.Models;
using OMS.Shared.Common.Models.Address;
using OMS.Utils;
using OMS.Utils.Helpers.Messenger;
using OMS.View.Core.Models;
using OMS.ViewModels.Core.Attributes;
using OMS.ViewModels.Core.Base;
using OMS.ViewModels.Core.Locators;
using OMS.ViewModels.Core.Navigation;
using OMS.ViewModels.Core.Validation;
using OMS.ViewModels.Settings;
using OMS.ViewModels.Vendor.ContactCard;

#endregion

namespace OMS.ViewModels.Vendor
{
    public class VendorEditViewModel : EditViewModel<VendorModel>, ISyncEntityViewModel, IIdModel
    {
        #region Properties

        /// <summary>
        /// Bound to LoadDisplayName, which copies the company name into the display name only while
        /// the display name is empty.
        /// </summary>
        public DelegateCommand LoadDisplayNameCommand => GetCommand(() => LoadDisplayNameCommand, LoadDisplayName);

        /// <summary>
        /// Runs LostFocusCompany, which may copy the company or display name into the first billing
        /// street line.
        /// </summary>
        public DelegateCommand LostFocusCompanyCommand => GetCommand(() => LostFocusCompanyCommand, LostFocusCompany);

        /// <summary>
        /// Paged payment term lookup. Each call fetches up to 50 rows, and a Skip of zero replaces
        /// PaymentTerms instead of appending to it.
        /// </summary>
        public AsyncDelegateCommand<SearchFilterModel> SearchPaymentTermbyNameNameCommand => GetAsyncCommand<AsyncDelegateCommand<SearchFilterModel>, SearchFilterModel>(() => SearchPaymentTermbyNameNameCommand, SearchPaymentTermbyName);

        public AsyncDelegateCommand<SearchFilterModel> SearchVendorTypeByNameCommand => GetAsyncCommand<AsyncDelegateCommand<SearchFilterModel>, SearchFilterModel>(() => SearchVendorTypeByNameCommand, SearchVendorTypeName);

        /// <summary>
        /// The typed search text is passed to AddPaymentTerm, which opens the payment term dialog
        /// pre-filled with that text.
        /// </summary>
        public DelegateCommand AddPaymentTermCommand => GetCommand<DelegateCommand, string>(() => AddPaymentTermCommand, AddPaymentTerm);
            
        /// <summary>
        /// Can execute only while number generation overrides are on and the display name is not
        /// empty, which is what GenerateNumberAcronyms needs to read DisplayName[0] safely.
        /// </summary>
        public DelegateCommand GenerateNumberAcronymsCommand => GetCommand(() => GenerateNumberAcronymsCommand, GenerateNumberAcronyms, CanGenerateNumberAcronyms);

        /// <summary>
        /// Paged warehouse lookup that fills Warehouses, the list used to pick SelectedWarehouse.
        /// </summary>
        public AsyncDelegateCommand<SearchFilterModel> SearchWarehouseByNameCommand => GetAsyncCommand<AsyncDelegateCommand<SearchFilterModel>, SearchFilterModel>(() => SearchWarehouseByNameCommand, SearchWarehouses);

        /// <summary>
        /// Opens the warehouse dialog seeded with the typed name, and selects the warehouse it
        /// returns.
        /// </summary>
        public DelegateCommand AddNewWarehouseCommand => GetCommand<DelegateCommand, string>(() => AddNewWarehouseCommand, AddNewWarehouse);

        /// <summary>
        /// Paged short-form warehouse lookup that fills SystemToSystemWarehouses.
        /// </summary>
        public AsyncDelegateCommand<SearchFilterModel> SearchShortWarehouseByNameCommand => GetAsyncCommand<AsyncDelegateCommand<SearchFilterModel>, SearchFilterModel>(() => SearchShortWarehouseByNameCommand, SearchShortWarehouseByName);

        public BusinessObjectType BusinessObjectType => BusinessObjectType.Vendor;

        /// <summary>
        /// Starts true from its field initializer, so the tab shows errors until the validation
        /// manager reports the "General Tab" group state through GroupValidationStateChanged.
        /// </summary>
        public bool GeneralTabHasErrors
        {
            get => _generalTabHasErrors;
            private set
            {
                _generalTabHasErrors = value;
                RaisePropertyChanged(() => GeneralTabHasErrors);
            }
        }

        /// <summary>
        /// Also starts true and is updated only from the "Order Number Settings Tab" group event.
        /// </summary>
        public bool OrderNumberSettingsTabHasErrors
        {
            get => _orderNumberSettingsTabHasErrors;
            private set
            {
                _orderNumberSettingsTabHasErrors = value;
                RaisePropertyChanged(() => OrderNumberSettingsTabHasErrors);
            }
        }

        /// <summary>
        /// Starts false. It is recomputed from the parent's contact groups, not from the event
        /// value, whenever the "Contact Group Tab" group changes.
        /// </summary>
        public bool ContactGroupTabHasErrors
        {
            get => _contactGroupTabHasErrors;
            private set
            {
                _contactGroupTabHasErrors = value;
                RaisePropertyChanged(() => ContactGroupTabHasErrors);
            }
        }

        /// <summary>
        /// Starts false. It is recomputed from the parent's linked vendor items whenever the "Items
        /// Tab" group changes.
        /// </summary>
        public bool ItemsTabHasErrors
        {
            get => _itemsTabHasErrors;
            private set
            {
                _itemsTabHasErrors = value;
                RaisePropertyChanged(() => ItemsTabHasErrors);
            }
        }

        /// <summary>
        /// Public callers can only read the status; writes go through the explicit
        /// ISyncEntityViewModel setter, which also raises the change.
        /// </summary>
        public EntitySyncStatus SyncStatus => _syncStatus;
        EntitySyncStatus ISyncEntityViewModel.SyncStatus { get => _syncStatus; set { _syncStatus = value; RaisePropertyChanged(() => SyncStatus); } }

        /// <summary>
        /// Like SyncStatus, the date can be read publicly and written only through the interface,
        /// which raises LastSyncDate.
        /// </summary>
        public DateTime? LastSyncDate => _lastSyncDate;
        DateTime? ISyncEntityViewModel.LastSyncDate { get => _lastSyncDate; set { _lastSyncDate = value; RaisePropertyChanged(() => LastSyncDate); } }

        /// <summary>
        /// A weak reference keeps this editor from holding its parent alive. The getter returns
        /// null when the parent was never set or has been collected, so callers should null-check
        /// it.
        /// </summary>
        public VendorManagementViewModel ParentViewModel
        {
            get => _parentViewModel?.Target;
            set => _parentViewModel = new WeakReferenceEx<VendorManagementViewModel>(value);
        }

        public bool IsInactive => Model.IsInactive;

        /// <summary>
        /// Turns on the RequiredRule of SelectedWarehouse and is sent with the display name
        /// uniqueness check.
        /// </summary>
        public bool IsInternal => Model.IsInternal;

        /// <summary>
        /// Reset to true in InitializeInternal, so an untouched email is never treated as a
        /// duplicate.
        /// </summary>
        public bool IsEmailUnique
        {
            get => _isEmailUnique;
            private set
            {
                _isEmailUnique = value;
                RaisePropertyChanged(() => IsEmailUnique);
            }
        }

        public string IsEmailNotUniqueMessage => "Email is not unique.";

        /// <summary>
        /// Read by the ServerUniqueRule on DisplayName through IsUniqueProperty.
        /// ValidateDisplayNameUnique sets it before re-validating DisplayName.
        /// </summary>
        public bool IsDisplayNameUnique
        {
            get => _isDisplayNameUnique;
            private set
            {
                _isDisplayNameUnique = value;
                RaisePropertyChanged(() => IsDisplayNameUnique);
            }
        }

        /// <summary>
        /// Read by the ServerUniqueRule on AccountNumber. ValidateAccountNumberUnique sets it
        /// before re-validating.
        /// </summary>
        public bool IsAccountNumberUnique
        {
            get => _isAccountNumberUnique;
            private set
            {
                _isAccountNumberUnique = value;
                RaisePropertyChanged(() => IsAccountNumberUnique);
            }
        }

        /// <summary>
        /// Writes straight to the model and raises only its own change. No validation rule is
        /// attached.
        /// </summary>
        public PaymentTermDto SelectedPaymentTerm
        {
            get => Model.PaymentTerm;
            set
            {
                Model.PaymentTerm = value;
                RaisePropertyChanged(() => SelectedPaymentTerm);
            }
        }

        public NameDto SelectedVendorType => Model.VendorType;

        /// <summary>
        /// The rules run in Order: required, then server uniqueness (from IsDisplayNameUnique),
        /// then a 255-character limit, all in the General Tab group.
        /// </summary>
        [RequiredRule(Order = 0, RuleGroup = "General Tab")]
        [ServerUniqueRule(Order = 1, RuleGroup = "General Tab", IsUniqueProperty = nameof(IsDisplayNameUnique), ErrorMessage = "Display Name is not unique.")]
        [StringLengthRule(255, null, Order = 2, RuleGroup = "General Tab")]
        public string DisplayName
        {
            get => Model.DisplayName;
            set
            {
                // Only a real change, as reported by SetProperty, starts the server check. The
                // check is fire-and-forget, so the setter returns before the result arrives.
                if (SetProperty(() => DisplayName, () => Model.DisplayName, Model, value))
                    ValidateDisplayNameUnique().Forget();
            }
        }

        public string VendorCode => Model.VendorCode;

        /// <summary>
        /// The required rule is switched off while IsShortEdit is true, so a short edit can leave
        /// the company name empty.
        /// </summary>
        [RequiredRule(Order = 0, RuleGroup = "General Tab", IsDisableValidationProperty = nameof(IsShortEdit))]
        [StringLengthRule(255, null, Order = 1, RuleGroup = "General Tab")]
        public string CompanyName { get => Model.CompanyName; set => SetProperty(() => CompanyName, () => Model.CompanyName, Model, value); }

        /// <summary>
        /// Must be alphanumeric, unique on the server (through IsAccountNumberUnique) and at most
        /// 255 characters. An empty value passes because the uniqueness check treats empty as
        /// unique.
        /// </summary>
        [AlphanumericRule(Order = 0, RuleGroup = "General Tab")]
        [ServerUniqueRule(Order = 1, RuleGroup = "General Tab", IsUniqueProperty = nameof(IsAccountNumberUnique), ErrorMessage = "Account Number is not unique.")]
        [StringLengthRule(255, null, Order = 2, RuleGroup = "General Tab")]
        public string AccountNumber
        {
            get => Model.AccountNumber;
            set
            {
                // On a real change, starts a fire-and-forget server check that re-validates this
                // field once it finishes.
                if (SetProperty(() => AccountNumber, () => Model.AccountNumber, Model, value))
                    ValidateAccountNumberUnique().Forget();
            }
        }
        
        /// <summary>
        /// The billing address limits are 31 for country and city, 21 for state, 41 for each street
        /// line and 13 for zip.
        /// </summary>
        [StringLengthRule(31, null, Order = 0, RuleGroup = "General Tab")]
        public string BillingAddressCountry
        {
            get => Model.BillingAddressCountry;
            set => SetProperty(() => BillingAddressCountry, () => Model.BillingAddressCountry, Model, value);
        }

        [StringLengthRule(21, null, Order = 1, RuleGroup = "General Tab")]
        public string BillingAddressState
        {
            get => Model.BillingAddressState;
            set => SetProperty(() => BillingAddressState, () => Model.BillingAddressState, Model, value);
        }

        [StringLengthRule(31, null, Order = 1, RuleGroup = "General Tab")]
        public string BillingAddressCity
        {
            get => Model.BillingAddressCity;
            set => SetProperty(() => BillingAddressCity, () => Model.BillingAddressCity, Model, value);
        }

        [StringLengthRule(41, null, Order = 0, RuleGroup = "General Tab")]
        public string BillingAddressStreet
        {
            get => Model.BillingAddressStreet;
            set => SetProperty(() => BillingAddressStreet, () => Model.BillingAddressStreet, Model, value);
        }

        [StringLengthRule(41, null, Order = 0, RuleGroup = "General Tab")]
        public string BillingAddressStreet2
        {
            get => Model.BillingAddressStreet2;
            set => SetProperty(() => BillingAddressStreet2, () => Model.BillingAddressStreet2, Model, value);
        }

        [StringLengthRule(41, null, Order = 0, RuleGroup = "General Tab")]
        public string BillingAddressStreet3
        {
            get => Model.BillingAddressStreet3;
            set => SetProperty(() => BillingAddressStreet3, () => Model.BillingAddressStreet3, Model, value);
        }

        [StringLengthRule(13, null, Order = 1, RuleGroup = "General Tab")]
        public string BillingAddressZip
        {
            get => Model.BillingAddressZip;
            set
            {
                // A changed zip starts LoadBillingAddress without waiting for it. That method does
                // nothing unless the company setting for zip prefill is on.
                if (SetProperty(() => BillingAddressZip, () => Model.BillingAddressZip, Model, value))
                    LoadBillingAddress().Forget();
            }
        }

        /// <summary>
        /// Keeps the zone object and its id in step. Assigning null also clears
        /// BillingAddressZoneId.
        /// </summary>
        public NameDto BillingAddressZone
        {
            get => Model.BillingAddressZone;
            set
            {
                Model.BillingAddressZone = value;
                // Save sends the id.
                Model.BillingAddressZoneId = value?.Id;
                RaisePropertyChanged(() => BillingAddressZone);
            }
        }

        /// <summary>
        /// Filled by SearchBillingAddressZones, which searches active zones only.
        /// </summary>
        public ObservableRangeCollection<NameDto> BillingAddressZones
        {
            get => _billingAddressZones;
            private set
            {
                _billingAddressZones = value;
                RaisePropertyChanged(() => BillingAddressZones);
            }
        }

        /// <summary>
        /// The search command pages through active zones, and the add command opens the zone dialog
        /// and selects the new zone.
        /// </summary>
        public AsyncDelegateCommand<SearchFilterModel> SearchBillingAddressZonesCommand => GetAsyncCommand<AsyncDelegateCommand<SearchFilterModel>, SearchFilterModel>(() => SearchBillingAddressZonesCommand, SearchBillingAddressZones);
        public DelegateCommand AddNewBillingAddressZoneCommand => GetCommand<DelegateCommand, string>(() => AddNewBillingAddressZoneCommand, AddBillingAddressZone);

        public string BillingAddressNote => Model.BillingAddressNote;

        /// <summary>
        /// The shipping fields use the same length limits as their billing counterparts.
        /// </summary>
        [StringLengthRule(31, null, Order = 0, RuleGroup = "General Tab")]
        public string ShippingAddressCountry
        {
            get => Model.ShippingAddressCountry;
            set => SetProperty(() => ShippingAddressCountry, () => Model.ShippingAddressCountry, Model, value);
        }

        [StringLengthRule(21, null, Order = 1, RuleGroup = "General Tab")]
        public string ShippingAddressState
        {
            get => Model.ShippingAddressState;
            set => SetProperty(() => ShippingAddressState, () => Model.ShippingAddressState, Model, value);
        }

        [StringLengthRule(31, null, Order = 1, RuleGroup = "General Tab")]
        public string ShippingAddressCity
        {
            get => Model.ShippingAddressCity;
            set => SetProperty(() => ShippingAddressCity, () => Model.ShippingAddressCity, Model, value);
        }

        [StringLengthRule(41, null, Order = 0, RuleGroup = "General Tab")]
        public string ShippingAddressStreet
        {
            get => Model.ShippingAddressStreet;
            set => SetProperty(() => ShippingAddressStreet, () => Model.ShippingAddressStreet, Model, value);
        }

        [StringLengthRule(41, null, Order = 0, RuleGroup = "General Tab")]
        public string ShippingAddressStreet2
        {
            get => Model.ShippingAddressStreet2;
            set => SetProperty(() => ShippingAddressStreet2, () => Model.ShippingAddressStreet2, Model, value);
        }

        [StringLengthRule(41, null, Order = 0, RuleGroup = "General Tab")]
        public string ShippingAddressStreet3
        {
            get => Model.ShippingAddressStreet3;
            set => SetProperty(() => ShippingAddressStreet3, () => Model.ShippingAddressStreet3, Model, value);
        }

        [StringLengthRule(13, null, Order = 1, RuleGroup = "General Tab")]
        public string ShippingAddressZip
        {
            get => Model.ShippingAddressZip;
            set
            {
                // A changed zip starts the same geocode prefill as billing, but for the shipping
                // city, state and country.
                if (SetProperty(() => ShippingAddressZip, () => Model.ShippingAddressZip, Model, value))
                    LoadShippingAddress().Forget();
            }
        }

        public string ShippingAddressNote => Model.ShippingAddressNote;

        public VendorSettingsInPdf UseVendorMainSettingsInPdf => Model.UseVendorMainSettingsInPdf;

        /// <summary>
        /// Built by LoadCompanyDataSettings: two fixed entries first, then one entry per company
        /// info setting.
        /// </summary>
        public ObservableRangeCollection<VendorCompanyInfoSettingItemModel> MainSettings
        {
            get => _mainSettings;
            private set
            {
                _mainSettings = value;
                RaisePropertyChanged(() => MainSettings);
            }
        }

        /// <summary>
        /// Holds the chosen entry from MainSettings. The setter only stores the choice and raises
        /// the change; it does not write to Model.
        /// </summary>
        public VendorCompanyInfoSettingItemModel SelectedMainSetting
        {
            get => _selectedMainSetting;
            set
            {
                _selectedMainSetting = value;
                RaisePropertyChanged(() => SelectedMainSetting);
            }
        }

        public bool UseBillingAddressAsShippingAddress => Model.UseBillingAddressAsShippingAddress;

        public string Notes => Model.Notes;

        public bool ExcludeFromCostHistory => Model.ExcludeFromCostHistory;

        public bool FreightVendor => Model.FreightVendor;

        public bool CashPayoutVendor => Model.CashPayoutVendor;

        /// <summary>
        /// Disables the CompanyName required rule while true.
        /// </summary>
        public bool IsShortEdit => _isShortEdit;

        /// <summary>
        /// Checked for email format, then for a 255-character limit.
        /// </summary>
        [EmailRule(Order = 0, RuleGroup = "General Tab")]
        [StringLengthRule(255, null, Order = 1, RuleGroup = "General Tab")]
        public string Email { get => Model.Email; set => SetProperty(() => Email, () => Model.Email, Model, value); }

        /// <summary>
        /// Validated as a list of email addresses by EmailListRule.
        /// </summary>
        [EmailListRule(Order = 0, RuleGroup = "General Tab")]
        public string CCEmails { get => Model.CCEmails; set => SetProperty(() => CCEmails, () => Model.CCEmails, Model, value); }

        [StringLengthRule(21, null, Order = 0, RuleGroup = "General Tab")]
        public string WorkPhone { get => Model.WorkPhone; set => SetProperty(() => WorkPhone, () => Model.WorkPhone, Model, value); }

        [StringLengthRule(21, null, Order = 0, RuleGroup = "General Tab")]
        public string MobilePhone { get => Model.MobilePhone; set => SetProperty(() => MobilePhone, () => Model.MobilePhone, Model, value); }

        [StringLengthRule(255, null, Order = 0, RuleGroup = "General Tab")]
        public string Website { get => Model.Website; set => SetProperty(() => Website, () => Model.Website, Model, value); }

        [StringLengthRule(255, null, Order = 0, RuleGroup = "General Tab")]
        public string FirstName { get => Model.FirstName; set => SetProperty(() => FirstName, () => Model.FirstName, Model, value); }

        [StringLengthRule(255, null, Order = 0, RuleGroup = "General Tab")]
        public string MiddleName { get => Model.MiddleName; set => SetProperty(() => MiddleName, () => Model.MiddleName, Model, value); }

        [StringLengthRule(255, null, Order = 0, RuleGroup = "General Tab")]
        public string LastName { get => Model.LastName; set => SetProperty(() => LastName, () => Model.LastName, Model, value); }

        public IList<VendorRateMarginModel> RateMargins => Model.RateMargins;

        public decimal? OpeningBalance => Model.OpeningBalance;

        public decimal AvailableCredit => Model.AvailableCredit;

        public decimal Balance => Model.Balance;

        /// <summary>
        /// A plain auto-property: assigning it raises no change notification and does not touch
        /// Model.
        /// </summary>
        public bool UseConsignment { get; set; }
        public bool Consignment => Model.Consignment;

        public NameDto SystemToSystemWarehouse => Model.SystemToSystemWarehouse;

        /// <summary>
        /// Filled by SearchShortWarehouseByName. A Skip of zero replaces the collection.
        /// </summary>
        public ObservableRangeCollection<NameDto> SystemToSystemWarehouses
        {
            get => _systemToSystemWarehouses;
            private set
            {
                _systemToSystemWarehouses = value;
                RaisePropertyChanged(() => SystemToSystemWarehouses);
            }
        }
            
        /// <summary>
        /// A plain auto-property read by IsValid. The number generation rows are validated only
        /// when this and OverrideNumberGenerationSettings are both true.
        /// </summary>
        public bool ShowNumberGenerationSettings { get; set; }

        public bool OverrideNumberGenerationSettings => Model.OverrideNumberGenerationSettings;

        /// <summary>
        /// Rebuilt in InitializeInternal with one child view model per model setting.
        /// GenerateNumberAcronyms writes its Prefix into each of them.
        /// </summary>
        public IList<NumberGenerationSettingViewModel> NumberGenerationSettings { get; set; }

        /// <summary>
        /// Required only while IsInternal is true, through IsEnableValidationProperty.
        /// </summary>
        [RequiredRule(Order = 0, RuleGroup = "General Tab", IsEnableValidationProperty = "IsInternal")]
        public WarehouseDto SelectedWarehouse
        {
            get => Model.Warehouse;
            set => SetProperty(() => SelectedWarehouse, () => Model.Warehouse, Model, value);
        }

        /// <summary>
        /// Filled by SearchWarehouses. A Skip of zero replaces the collection and later pages
        /// append to it.
        /// </summary>
        public ObservableRangeCollection<WarehouseDto> Warehouses
        {
            get => _warehouses;
            private set
            {
                _warehouses = value;
                RaisePropertyChanged(() => Warehouses);
            }
        }

        public AcknowledgementType AcknowledgementType => Model.AcknowledgementType;

        public bool DisplayCustomerNameOnPurchaseOrderNote => Model.DisplayCustomerNameOnPurchaseOrderNote;

        public ColorModel SelectedFulfillmentColor => _selectedFulfillmentColor;
        /// <summary>
        /// Assigned in InitializeInternal from ColorsHelper. No change notification is raised for
        /// it.
        /// </summary>
        public List<ColorModel> AvailableFulfillmentColors => _availableFulfillmentColors;
        #endregion



        #region Members

        /// <summary>
        /// Injected services, stored by the constructor and used for loading, searching, uniqueness
        /// checks and opening edit dialogs.
        /// </summary>
        private readonly NavigationExplorer _navigationExplorer;
        private readonly VendorService _vendorService;
        private readonly PaymentTermService _paymentTermService;
        private readonly VendorTypeService _vendorTypeService;
        private readonly ZoneService _zoneService;
        private readonly GeoCodeManager _geoCodeManager;
        private readonly CompanySettingsProvider _companySettingsProvider;
        private readonly WarehouseService _warehouseService;
        private readonly SyncEntityManager _syncEntityManager;

        /// <summary>
        /// Backing flags for the uniqueness properties. InitializeInternal sets them to true before
        /// any server check runs.
        /// </summary>
        private bool _isEmailUnique;
        private bool _isDisplayNameUnique;
        private bool _isAccountNumberUnique;
        private EntitySyncStatus _syncStatus;
        private VendorCompanyInfoSettingItemModel _selectedMainSetting;
        private ObservableRangeCollection<VendorCompanyInfoSettingItemModel> _mainSettings;
        private ObservableRangeCollection<NameDto> _systemToSystemWarehouses;
        private ObservableRangeCollection<WarehouseDto> _warehouses;
        /// <summary>
        /// Backing weak reference for ParentViewModel.
        /// </summary>
        private WeakReferenceEx<VendorManagementViewModel> _parentViewModel;
        private ObservableRangeCollection<PaymentTermDto> _paymentTerms;
        private ObservableRangeCollection<NameDto> _vendorTypes;
        private ObservableRangeCollection<NameDto> _billingAddressZones;
        private DateTime? _lastSyncDate;
        private bool _enableGoogleAddressSearch;
        /// <summary>
        /// Copied from company settings during InitializeInternal. While false, zip changes trigger
        /// no geocode lookup.
        /// </summary>
        private bool _autoPrefillAddressByZipCode;
        private ColorModel _selectedFulfillmentColor;
        private List<ColorModel> _availableFulfillmentColors;
        private bool _isShortEdit;
        private string _useVendorMainSettingsInPdfLabel;
        /// <summary>
        /// Starts true so the tab shows errors until the first group state event arrives.
        /// </summary>
        private bool _generalTabHasErrors = true;
        /// <summary>
        /// Also starts true until the "Order Number Settings Tab" group reports its state.
        /// </summary>
        private bool _orderNumberSettingsTabHasErrors = true;
        private bool _contactGroupTabHasErrors;
        private bool _itemsTabHasErrors;
        /// <summary>
        /// While true, LostFocusCompany returns without touching the billing street.
        /// </summary>
        private bool _billingAddressNameCustomizedByUser;
        /// <summary>
        /// True only while LostFocusCompany assigns BillingAddressStreet, which marks that
        /// assignment as an automatic copy.
        /// </summary>
        private bool _isCopyingVendorNameToBillingAddress;
        #endregion

        #region Constructors

        /// <summary>
        /// Only stores dependencies; loading happens in Initialize. The billing and shipping search
        /// view models are separate instances, and their Loaded events are wired in AttachEvents.
        /// </summary>
        public VendorEditViewModel(IValidationManager validationManager, ViewParams viewParams,
            VendorService vendorService, GeoCodeManager geoCodeManager, PaymentTermService paymentTermService, NavigationExplorer navigationExplorer,
            Messenger messenger, NavigationManager navigationManager, CompanySettingsProvider companySettingsProvider, VendorTypeService vendorTypeService, ZoneService zoneService, WarehouseService warehouseService, SyncEntityManager syncEntityManager,
            GoogleAddressSearchViewModel billingAddressSearchViewModel, GoogleAddressSearchViewModel shippingAddressSearchViewModel) :
            base(validationManager, viewParams, navigationManager, messenger)
        {
            _geoCodeManager = geoCodeManager;
            _vendorService = vendorService;
            _paymentTermService = paymentTermService;
            _navigationExplorer = navigationExplorer;
            _companySettingsProvider = companySettingsProvider;
            _vendorTypeService = vendorTypeService;
            _zoneService = zoneService;
            _warehouseService = warehouseService;
            _syncEntityManager = syncEntityManager;
            
            BillingAddressSearchViewModel = billingAddressSearchViewModel;
            ShippingAddressSearchViewModel = shippingAddressSearchViewModel;
        }

        #endregion

        #region Methods
        /// <summary>
        /// The vendor window's Save reads this editor's state, so it is re-checked with this
        /// editor's commands.
        /// </summary>
        public override void RaiseCanExecuteChanged()
        {
            base.RaiseCanExecuteChanged();
            ParentViewModel?.CheckValidationStatus();
        }

        /// <summary>
        /// Checks in a fixed order and stops at the first failure: unhandled errors, then the
        /// number generation rows (only when shown and overridden), then the whole validation
        /// manager. Any stops at the first failed row, so later rows are not validated in that
        /// call.
        /// </summary>
        public bool IsValid()
        {
            if (HasUnhandledErrors)
            {
                return false;
            }

            if (ShowNumberGenerationSettings && OverrideNumberGenerationSettings && NumberGenerationSettings != null)
            {
                if (NumberGenerationSettings.Any(x => x.Validate() == ValidationResult.Fail))
                {
                    return false;
                }
            }
            return ValidationManager.Validate(this) == ValidationResult.Successful;
        }

        /// <summary>
        /// Validation is set up and its mode chosen before InitializeInternal loads the data. The
        /// parent is re-checked afterwards so its state reflects the loaded vendor.
        /// </summary>
        public override async Task Initialize()
        {
            InitValidationManager();
            ValidationManager.Enabled = DefaultValidationMode;

            await InitializeInternal();

            ParentViewModel?.CheckValidationStatus();
        }

        /// <summary>
        /// Each known group key is matched independently, and unknown keys are ignored. The General
        /// and Order Number groups take the event value. The Contact Group and Items groups ignore
        /// it and recompute from the parent's collections, giving false when the parent or a
        /// collection is null.
        /// </summary>
        public void GroupValidationStateChanged(object sender, GenericEventArgs<KeyValuePair<string, bool>> e)
        {
            if ("General Tab" == e.EventData.Key)
            {
                GeneralTabHasErrors = e.EventData.Value;
            }

            if ("Order Number Settings Tab" == e.EventData.Key)
            {
                OrderNumberSettingsTabHasErrors = e.EventData.Value;
            }

            if ("Contact Group Tab" == e.EventData.Key)
            {
                ContactGroupTabHasErrors = ParentViewModel?.ContactCards?.ContactGroups?.Any(x => x.HasErrors) ?? false;
            }

            if ("Items Tab" == e.EventData.Key)
            {
                ItemsTabHasErrors = ParentViewModel?.LinkedVendorItems?.Items?.Any(x => x.HasErrors) ?? false;
            }
        }

        /// <summary>
        /// Returns early unless zip prefill is on, then looks up the current BillingAddressZip. All
        /// three fields are written once any one of them is non-empty, so an empty part clears the
        /// existing value. Example: City "Springfield" with empty Country and State sets the city
        /// and blanks the other two.
        /// </summary>
        private async Task LoadBillingAddress()
        {
            if (!_autoPrefillAddressByZipCode)
                return;

            GeoCodeModel result = await _geoCodeManager.LoadGeoCode(BillingAddressZip);

            if (!string.IsNullOrEmpty(result.City) || !string.IsNullOrEmpty(result.Country) ||
                !string.IsNullOrEmpty(result.State))
            {
                BillingAddressCity = result.City;
                BillingAddressCountry = result.Country;
                BillingAddressState = result.State;
            }
        }

        /// <summary>
        /// Mirrors LoadBillingAddress for the shipping fields. Each value goes through its setter,
        /// so the length rules run on the geocoded values.
        /// </summary>
        private async Task LoadShippingAddress()
        {
            if (!_autoPrefillAddressByZipCode)
                return;

            GeoCodeModel result = await _geoCodeManager.LoadGeoCode(ShippingAddressZip);

            if (!string.IsNullOrEmpty(result.City) || !string.IsNullOrEmpty(result.Country) ||
                !string.IsNullOrEmpty(result.State))
            {
                ShippingAddressCity = result.City;
                ShippingAddressCountry = result.Country;
                ShippingAddressState = result.State;
            }
        }
            
        /// <summary>
        /// Order: base setup, then colours and uniqueness flags, then company settings (zip prefill
        /// and the percent header), then the vendor if an Id exists; otherwise the existing Model
        /// is kept. After that come the number generation child view models and finally the company
        /// info choices.
        /// </summary>
        protected override async Task<bool> InitializeInternal()
        {
            await base.InitializeInternal();
            _availableFulfillmentColors = OMS.View.Core.Helpers.ColorsHelper.GetAvailableColors();
            // Marking all three values unique lets the ServerUniqueRules pass until a real server
            // answer arrives.
            IsEmailUnique = true;
            IsDisplayNameUnique = true;
            IsAccountNumberUnique = true;

            var settings = await _companySettingsProvider.Get();
            _autoPrefillAddressByZipCode = settings.AutoPrefillAddressByZipCode;
            CheckPercentHeader(settings);

            if (Id.HasValue)
            {
                Model = await _vendorService.Get(Id.Value);
            }

            // A null settings list becomes an empty one. Each child is resolved from the locator,
            // linked to this editor and initialized without waiting. Its validation is disabled
            // unless overrides are on.
            NumberGenerationSettings = (Model.NumberGenerationSettings ?? new List<NumberGenerationSettingDto>())
                .Select(x =>
                {
                    var res = DependencyLocatorBase.Resolve<NumberGenerationSettingViewModel>();
                    res.Model = x;
                    res.ParentViewModel = this;
                    res.Initialize().Forget();
                    res.DisableValidation = !OverrideNumberGenerationSettings;
                    return res;
                })
                .ToList();
            RaisePropertyChanged(() => NumberGenerationSettings);

            await LoadCompanyDataSettings();

            return true;
        }

        /// <summary>
        /// Prefers a ShowVendorModel under "InputModel" and takes its Id from it. Otherwise it
        /// reads a nullable long under "Id", which gives a null Id for a new vendor.
        /// </summary>
        protected override void InitViewParamsInternal()
        {
            if (ViewParams.HasValue<ShowVendorModel>("InputModel"))
            {
                var inputParam = ViewParams.Get<ShowVendorModel>("InputModel");

                Id = inputParam.Id;
                ViewParams["InputModel"] = inputParam;
            }
            else
            {
                Id = ViewParams.Get<long?>("Id");
            }
        }

        /// <summary>
        /// Subscribes to validation group changes and to both address searches. DestroyInternal
        /// removes exactly these handlers.
        /// </summary>
        protected override void AttachEvents()
        {
            base.AttachEvents();
            ValidationManager.GroupHasErrorsStateChanged.Add(GroupValidationStateChanged);
            BillingAddressSearchViewModel.Loaded += BillingAddressLoaded;
            ShippingAddressSearchViewModel.Loaded += ShippingAddressLoaded;
        }

        /// <summary>
        /// Unhooks the same handlers that AttachEvents added, so the validation manager and search
        /// view models stop calling into this editor.
        /// </summary>
        protected override void DestroyInternal()
        {
            base.DestroyInternal();
            ValidationManager.GroupHasErrorsStateChanged.Remove(GroupValidationStateChanged);
            BillingAddressSearchViewModel.Loaded -= BillingAddressLoaded;
            ShippingAddressSearchViewModel.Loaded -= ShippingAddressLoaded;
        }

        /// <summary>
        /// Maps Address2 to the first street line and Address3 to the second, and clears the third.
        /// Because Zip is set before Country, the geocode prefill may later overwrite the city,
        /// state and country written here.
        /// </summary>
        private void ShippingAddressLoaded(object sender, OrderAddressDto e)
        {
            ShippingAddressStreet = e.Address2;
            ShippingAddressStreet2 = e.Address3;
            ShippingAddressStreet3 = null;
            ShippingAddressCity = e.City;
            ShippingAddressState = e.State;
            ShippingAddressZip = e.Zip;
            ShippingAddressCountry = e.Country;
        }

        /// <summary>
        /// Leaves BillingAddressStreet untouched, since it may hold the name copied by
        /// LostFocusCompany. The search's Address2 and Address3 go to the second line, and the
        /// third line is cleared.
        /// </summary>
        private void BillingAddressLoaded(object sender, OrderAddressDto e)
        {
            BillingAddressStreet2 = e.Address2;
            BillingAddressStreet3 = null;
            BillingAddressCity = e.City;
            BillingAddressState = e.State;
            BillingAddressZip = e.Zip;
            BillingAddressCountry = e.Country;
        }

        /// <summary>
        /// The two fixed entries have a null Id, and every company info setting is added after
        /// them, tagged DefaultCompanySetting. With a stored CompanyInfoSettingId the entry with
        /// that Id is selected, or null if none matches. Otherwise the first entry whose mode
        /// equals the model's is selected, which is one of the fixed entries since they come first.
        /// Always returns true.
        /// </summary>
        private async Task<bool> LoadCompanyDataSettings()
        {
            IList<CompanyInfoSettingDto> items = await _companySettingsProvider.LoadCompanyDocumentInfo(BusinessObjectType.Vendor);

            var settings = new List<VendorCompanyInfoSettingItemModel>
                {
                    new()
                    {
                        Id = null, 
                        Name = VendorSettingsInPdf.DefaultCompanySetting.GetEnumDescription(),
                        VendorSettingsInPdf = VendorSettingsInPdf.DefaultCompanySetting
                    },
                    new()
                    {
                        Id = null, 
                        Name = VendorSettingsInPdf.VendorMainSetting.GetEnumDescription(),
                        VendorSettingsInPdf = VendorSettingsInPdf.VendorMainSetting
                    }
                };

            foreach (CompanyInfoSettingDto temp in items)
            {
                settings.Add(new VendorCompanyInfoSettingItemModel
                {
                    Id = temp.Id,
                    Name = temp.CompanyName,
                    VendorSettingsInPdf = VendorSettingsInPdf.DefaultCompanySetting
                });
            }

            MainSettings = new ObservableRangeCollection<VendorCompanyInfoSettingItemModel>(settings);

            if (Model.CompanyInfoSettingId.HasValue)
            {
                SelectedMainSetting = MainSettings.FirstOrDefault(x => x.Id == Model.CompanyInfoSettingId);
            }
            else
            {
                SelectedMainSetting = MainSettings.FirstOrDefault(x => x.VendorSettingsInPdf == Model.UseVendorMainSettingsInPdf);
            }

            return true;
        }
        /// <summary>
        /// An empty email counts as unique without a server call. Otherwise the server is asked,
        /// passing Id so the vendor's own record can be told apart.
        /// </summary>
        private async Task ValidateEmailUnique()
        {
            if (string.IsNullOrEmpty(Email))
            {
                IsEmailUnique = true;

                return;
            }

            IsEmailUnique = await _vendorService.EmailUnique(Id, Email);
        }

        /// <summary>
        /// An empty DisplayName counts as unique without asking the server, because RequiredRule
        /// already reports it. Each RaiseCanExecuteChanged also re-checks the parent; the server check
        /// then calls it again, with no null guard on ParentViewModel.
        /// </summary>
        private async Task ValidateDisplayNameUnique()
        {
            if (string.IsNullOrEmpty(DisplayName))
            {
                IsDisplayNameUnique = true;
                // The flag is set before Validate, so the ServerUniqueRule reads the new value.
                Validate(() => DisplayName);
                RaiseCanExecuteChanged();

                return;
            }

            IsDisplayNameUnique = await _vendorService.DisplayNameUnique(Id, DisplayName, IsInternal);
            Validate(() => DisplayName);
            RaiseCanExecuteChanged();
            
            ParentViewModel.CheckValidationStatus();
        }

        private async Task ValidateAccountNumberUnique()
        {
            if (string.IsNullOrEmpty(AccountNumber))
            {
                IsAccountNumberUnique = true;
            }
            else
            {
                // Id goes with the request, as in the other uniqueness checks.
                IsAccountNumberUnique = await _vendorService.AccountNumberUnique(Id, AccountNumber);
            }

            // Runs on both branches, so the rule and the command states always follow the latest
            // flag.
            Validate(() => AccountNumber);
            RaiseCanExecuteChanged();
        }

        /// <summary>
        /// Does nothing once a display name exists. The assignment goes through the DisplayName
        /// setter, which also starts the uniqueness check, and LostFocusCompany then copies the
        /// name to the billing street.
        /// </summary>
        private void LoadDisplayName()
        {
            if (string.IsNullOrEmpty(DisplayName))
            {
                DisplayName = CompanyName;
                LostFocusCompany();
            }
        }

        /// <summary>
        /// Every search asks the server for at most 50 terms, starting at filter.Skip. A
        /// first page replaces the list and later pages append to it. The return value reports
        /// whether anything came back, so paging can stop.
        /// </summary>
        private async Task<bool> SearchPaymentTermbyName(SearchFilterModel filter)
        {
            // Only Search and Skip are taken from the incoming filter; the page size is fixed at
            // 50.
            IList<PaymentTermDto> items = await _paymentTermService.Search(new SearchFilterModel { Search = filter.Search, Skip = filter.Skip, Take = 50 });

            if (filter.Skip == 0)
            {
                PaymentTerms = new ObservableRangeCollection<PaymentTermDto>(items);
            }
            else
            {
                PaymentTerms.AddRange(items);
            }

            return items.Any();
        }

        /// <summary>
        /// Same paging pattern as payment terms, with the filter converted by GetNameFilter. The
        /// vendor type rows are stored as NameDto.
        /// </summary>
        private async Task<bool> SearchVendorTypeName(SearchFilterModel filter)
        {
            IList<VendorTypeDto> items = await _vendorTypeService.Search(filter.GetNameFilter());

            if (filter.Skip == 0)
            {
                VendorTypes = new ObservableRangeCollection<NameDto>(items);
            }
            else
            {
                VendorTypes.AddRange(items);
            }

            return items.Any();
        }

        /// <summary>
        /// The dialog runs between Wait() and Wait(false). A null Id in ViewParams means a new
        /// term, and AddNewSearch carries the typed text. A returned term is put at the top of the
        /// list and selected.
        /// </summary>
        private void AddPaymentTerm(string value)
        {
            Wait();

            ViewParams["Id"] = null;
            ViewParams["AddNewSearch"] = value;

            PaymentTermDto result = _navigationExplorer.ShowPaymentTermEditDialog().GetOutputResult<PaymentTermDto>();
            if (result != null)
            {
                PaymentTerms.Insert(0, result);
                SelectedPaymentTerm = result;
            }

            Wait(false);
        }

        /// <summary>
        /// Only active zones are requested. The first page replaces BillingAddressZones and later
        /// pages append.
        /// </summary>
        private async Task<bool> SearchBillingAddressZones(SearchFilterModel filter)
        {
            IList<NameDto> items = await _zoneService.SearchByName(new ZoneFilter(filter.GetNameFilter(), ActiveState.Active));

            if (filter.Skip == 0)
            {
                BillingAddressZones = new ObservableRangeCollection<NameDto>(items);
            }
            else
            {
                BillingAddressZones.AddRange(items);
            }

            return items.Any();
        }

        /// <summary>
        /// Acts only when the dialog returns true. A zone saved as inactive is not selected.
        /// Otherwise the zone becomes the billing zone (which also sets its id), but it is not
        /// added to BillingAddressZones.
        /// </summary>
        private void AddBillingAddressZone(string name)
        {
            ViewParams["Id"] = null;
            ViewParams["AddNewSearch"] = name;

            DialogResult result = _navigationExplorer.ShowZoneEditDialog();
            if (result.Result.HasValue && result.Result.Value)
            {
                ZoneDto zone = result.GetOutputResult<ZoneDto>();
                if (zone.Inactive)
                {
                    return;
                }

                BillingAddressZone = new NameDto
                {
                    Id = zone.Id,
                    Name = zone.Name
                };
            }
        }

        /// <summary>
        /// Set once per initialize by CheckPercentHeader.
        /// </summary>
        public string PercentHeader { get; set; }
        /// <summary>
        /// Chooses the markup or margin label from UseMarkupForSellingPrice. With no settings, the
        /// header keeps its previous value.
        /// </summary>
        private void CheckPercentHeader(CompanySettingsDto settings)
        {
            if (settings == null)
                return;

            PercentHeader = settings.UseMarkupForSellingPrice ? Resources.Dictionary.m_Markup : Resources.Dictionary.m_Margin;
            RaisePropertyChanged(() => PercentHeader);
        }

        /// <summary>
        /// Skips when the user has customized the billing name. Otherwise it uses CompanyName, or
        /// DisplayName when that is empty, and skips an empty value or one already in the street
        /// line. Example: an empty CompanyName and DisplayName "North Mill" set
        /// BillingAddressStreet to "North Mill".
        /// </summary>
        private void LostFocusCompany()
        {
            if (_billingAddressNameCustomizedByUser)
            {
                return;
            }

            var companyName = !string.IsNullOrEmpty(CompanyName) ? CompanyName : DisplayName;
            if (string.IsNullOrEmpty(companyName)
                || BillingAddressStreet == companyName)
            {
                return;
            }

            _isCopyingVendorNameToBillingAddress = true;
            BillingAddressStreet = companyName;
            _isCopyingVendorNameToBillingAddress = false;

        }

        /// <summary>
        /// Several words give the upper-cased first letter of each non-empty word ("blue river
        /// supply" gives "BRS"; empty pieces from double spaces are skipped). One word keeps only
        /// its capitals ("BlueRiver" gives "BR"). If nothing is collected, the first character is
        /// upper-cased ("acme" gives "A"). The result becomes the Prefix of every number generation
        /// setting.
        /// </summary>
        private void GenerateNumberAcronyms()
        {
            string result = "";
            string[] parts = DisplayName.Split(' ');
            if (parts.Length > 1)
            {
                foreach (string part in parts)
                {
                    if (part.Length > 0)
                    {
                        result += char.ToUpperInvariant(part[0]);
                    }
                }
            }
            else
            {
                foreach (char ch in DisplayName)
                {
                    if (char.IsUpper(ch))
                    {
                        result += ch;
                    }
                }
            }

            if (string.IsNullOrEmpty(result))
            {
                result = DisplayName.Substring(0, 1).ToUpperInvariant();
            }

            foreach (NumberGenerationSettingViewModel numberGenerationSetting in NumberGenerationSettings)
            {
                numberGenerationSetting.Prefix = result;
            }
        }

        /// <summary>
        /// Guards GenerateNumberAcronyms, which indexes into DisplayName and needs overrides to be
        /// meaningful.
        /// </summary>
        private bool CanGenerateNumberAcronyms()
        {
            return OverrideNumberGenerationSettings && !string.IsNullOrEmpty(DisplayName);
        }

        /// <summary>
        /// The results are copied to an array before use. The first page replaces Warehouses and
        /// later pages append.
        /// </summary>
        private async Task<bool> SearchWarehouses(SearchFilterModel filter)
        {
            WarehouseDto[] items = (await _warehouseService.Search(filter.GetNameFilter())).ToArray();

            if (filter.Skip == 0)
            {
                Warehouses = new ObservableRangeCollection<WarehouseDto>(items);
            }
            else
            {
                Warehouses.AddRange(items);
            }

            return items.Any();
        }

        /// <summary>
        /// Acts only when the dialog returns true and carries a WarehouseDto. The new warehouse
        /// becomes SelectedWarehouse but is not added to Warehouses.
        /// </summary>
        private void AddNewWarehouse(string name)
        {
            ViewParams["Id"] = null;
            ViewParams["AddNewSearch"] = name;

            DialogResult result = _navigationExplorer.ShowWarehouseEdit();
            if (result.Result.HasValue)
            {
                if (result.Result.Value)
                {
                    if (result.HasOutputResult<WarehouseDto>())
                    {
                        SelectedWarehouse = result.GetOutputResult<WarehouseDto>();
                    }
                }
            }
        }
        /// <summary>
        /// Same paging pattern as the other searches, over the short name-only warehouse results.
        /// </summary>
        private async Task<bool> SearchShortWarehouseByName(SearchFilterModel model)
        {
            IList<NameDto> warehouses = await _warehouseService.SearchShortByName(model.GetNameFilter());

            if (model.Skip == 0)
            {
                SystemToSystemWarehouses = new ObservableRangeCollection<NameDto>(warehouses);
            }
            else
            {
                SystemToSystemWarehouses.AddRange(warehouses);
            }

            return warehouses.Any();
        }
        #endregion
        
        /// <summary>
        /// Injected through the constructor. Its Loaded event fills the billing fields through
        /// BillingAddressLoaded.
        /// </summary>
        public GoogleAddressSearchViewModel BillingAddressSearchViewModel { get; }

        /// <summary>
        /// Its Loaded event fills the shipping fields through ShippingAddressLoaded.
        /// </summary>
        public GoogleAddressSearchViewModel ShippingAddressSearchViewModel { get; }

        public bool EnableGoogleAddressSearch => _enableGoogleAddressSearch;
        
        

        public string UseVendorMainSettingsInPdfLabel => _useVendorMainSettingsInPdfLabel;

        /// <summary>
        /// Replaced on the first search page and appended to on later pages. AddPaymentTerm inserts
        /// a new term at index 0.
        /// </summary>
        public ObservableRangeCollection<PaymentTermDto> PaymentTerms
        {
            get => _paymentTerms;
            private set
            {
                _paymentTerms = value;
                RaisePropertyChanged(() => PaymentTerms);
            }
        }

        /// <summary>
        /// Filled by SearchVendorTypeName, with the same paging as the other lookups.
        /// </summary>
        public ObservableRangeCollection<NameDto> VendorTypes
        {
            get => _vendorTypes;
            private set
            {
                _vendorTypes = value;
                RaisePropertyChanged(() => VendorTypes);
            }
        }

        /// <summary>
        /// Explicit IIdModel implementation that forwards to the base Id, so a value written
        /// through the interface is the Id used by loading and the uniqueness checks.
        /// </summary>
        long? IIdModel.Id
        {
            get => Id;
            set => Id = value;
        }
    }
}
