/*
 * Edits one order address, billing or shipping, in a dialog. InitViewParamsInternal and InitModel
 * take the address, customer id and flags from the view parameters, and InitializeInternal loads
 * company settings to choose which required-field rules apply. Bound properties read and write
 * straight through to Model, and the overridden SetProperty marks HasChanges and asks the parent
 * view model to requery its commands. Picking a customer ship-to, pasting from the clipboard, a
 * Google search result or a zip code geocode lookup each overwrite parts of Model. Save may ask
 * whether to store the address on the customer, may persist it through AddressService and may
 * offer to push a changed zone to open ship orders, then closes the window with Model as its
 * result.
 */
using MireDex.Client.Commands;
using MireDex.Client.Utils;
using Microsoft.VisualStudio.Threading;
using OMS.Core.Managers;
using OMS.Core.Providers;
using OMS.Domain.Models;
using OMS.Domain.Models.Address;
using OMS.Domain.Models.Customer.ContactCards;
using OMS.Domain.Models.Filter;
using OMS.Domain.Models.GeoCode;
using OMS.Managers.Dictionaries;
using OMS.Managers.Dictionaries.Base;
using OMS.Models.Shared.Base;
using OMS.Models.Shared.Base.Filter;
using OMS.Models.Shared.Customer;
using OMS.Models.Shared.Dictionaries.Zones;
using OMS.Models.Shared.Filter.Dictionary;
using OMS.Models.Shared.OrderAddress;
using OMS.Models.Shared.Settings;
using OMS.Navigation;
using OMS.Remote.Mappers;
using OMS.Remote.Services;
using OMS.Remote.Services.Customer;
using OMS.Remote.Services.Dictionaries;
using OMS.Resources;
using OMS.Shared.Common;
using OMS.Shared.Common.Constants;
using OMS.Shared.Common.Enums;
using OMS.Shared.Common.Extensions;
using OMS.Shared.Common.Helpers;
using OMS.Shared.Common.Models.Address;
using OMS.UserControls.Address;
using OMS.ViewModels.Address.Models;
using OMS.ViewModels.Core.Attributes;
using OMS.ViewModels.Core.Base;
using OMS.ViewModels.Core.Helpers;
using OMS.ViewModels.Core.Helpers.Interfaces;
using OMS.ViewModels.Core.Locators;
using OMS.ViewModels.Core.Navigation;
using OMS.ViewModels.Core.Validation;
using OMS.ViewModels.Customer.CustomerEditViewModel.Contacts;
using OMS.View.Core.Controls.Dialog;
using OMS.View.Core.Models;
using OMS.View.Core.UserControls.Base;
using OMS.Utils;
using OMS.Utils.Helpers.Messenger;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using System.Windows;
using GoogleAddressSearchFieldType = OMS.Shared.Common.Enums.GoogleAddressSearchFieldType;

namespace OMS.ViewModels.Address
{
    using Dictionary = OMS.Resources.Dictionary;
    public partial class OrderAddressEditViewModel : EditViewModel<OrderAddressDto>, IContactCardEditViewModel
    {
        private readonly BusinessObjectType[] _vendorFlow = new[]
        {
            BusinessObjectType.PurchaseOrder,
            BusinessObjectType.Bill,
            BusinessObjectType.ItemReceipt,
            BusinessObjectType.VendorCredit,
            BusinessObjectType.VendorReturnAuthorization
        };
        private readonly GeoCodeManager _geoCodeManager;
        private readonly MessageDialog _messageDialog;
        private readonly CompanySettingsProvider _companySettingsProvider;
        private readonly CustomerService _customerService;
        private readonly NavigationExplorer _navigationExplorer;
        private readonly AddressMapper _addressMapper;
        private readonly ISendNotificationManager _sendNotificationManager;
        private readonly TruckTypeService _truckTypeService;
        private readonly AddTruckTypeProvider _truckTypeProvider;
        private readonly ZoneService _zoneService;
        private readonly AddressService _addressService;
        /// <summary>
        /// Save compares this with Model.ZoneId to decide whether to offer pushing the zone to open
        /// ship orders.
        /// </summary>
        private long? _initialShipToZoneId;
        private CustomerAddressDto _customerShipToMatch;
        /// <summary>
        /// Set by the Zip setter on a real change and cleared by LoadGeoCodeAsync after a lookup,
        /// so only an edited zip triggers a geocode. It stays true while zip prefill is disabled in
        /// company settings.
        /// </summary>
        private bool _zipChanged;
        private bool _hideCustomerName;
        private bool _enableGoogleAddressSearch;
        /// <summary>
        /// PasteCommand can execute only while this is true.
        /// </summary>
        private bool _hasDataToPaste;
        private bool _autoPrefillAddressByZipCode;
        private long? _customerId;
        private string _customerName;
        private string _nameLabel;
        private bool _vendorMode;
        private bool _useAddressLine1AsAddressName;
        /// <summary>
        /// Held weakly so that this editor does not keep its parent view model alive.
        /// </summary>
        private WeakReferenceEx<BaseViewModel> _parentViewModel;
        private ObservableRangeCollection<NameDto> _truckTypes;
        private NameDto _selectedTruckType;
        private ObservableRangeCollection<NameDto> _zones;
        private NameDto _selectedZone;
        private CustomerAddressDto _selectedShippingAddresses;
        private ObservableRangeCollection<CustomerAddressDto> _shippingAddresses;
        private GoogleAddressSearchFieldType _googleAddressSearchFieldType;
        private AddressType _addressType;
        private bool _askAboutSaveAddress;
        private ObservableRangeCollection<ContactCardItemViewModel> _contactCards;
        private ContactCardItemViewModel _selectedContactCard;
        private bool _displayContactDetails;
        private bool _requiredContactCard;
        private IList<ContactCardItemViewModel> _allContactCards;
        private bool _showDefaultAddressCheckbox;

        /// <summary>
        /// Wires GoogleAddressSearch.Loaded to AddressLoaded, and DestroyInternal unhooks it again.
        /// It also makes this instance the parent of the search and contact card children, and
        /// gives the truck type provider the view params and the dialog it opens to create a truck
        /// type.
        /// </summary>
        public OrderAddressEditViewModel(IValidationManager validationManager,
            ViewParams viewParams,
            NavigationManager navigationManager,
            Messenger messenger,
            GeoCodeManager geoCodeManager,
            MessageDialog messageDialog,
            CompanySettingsProvider companySettingsProvider,
            ISendNotificationManager sendNotificationManager,
            CustomerService customerService,
            NavigationExplorer navigationExplorer,
            AddressMapper addressMapper,
            GoogleAddressSearchViewModel googleAddressSearch,
            TruckTypeService truckTypeService,
            AddTruckTypeProvider truckTypeProvider,
            ZoneService zoneService,
            ContactCardSelectionViewModel contactCardSelection,
            AddressService addressService) : base(validationManager, viewParams, navigationManager, messenger)
        {
            _geoCodeManager = geoCodeManager;
            _messageDialog = messageDialog;
            _companySettingsProvider = companySettingsProvider;
            _customerService = customerService;
            _navigationExplorer = navigationExplorer;
            GoogleAddressSearch = googleAddressSearch;
            _addressMapper = addressMapper;
            _sendNotificationManager = sendNotificationManager;
            _zipChanged = false;

            GoogleAddressSearch.ParentViewModel = this;
            GoogleAddressSearch.Loaded += AddressLoaded;
            _addressMapper = addressMapper;
            _truckTypeService = truckTypeService;
            _truckTypeProvider = truckTypeProvider;
            _truckTypeProvider.ViewParams = viewParams;
            _truckTypeProvider.ShowEditDialogFunc = navigationExplorer.ShowTruckTypeEditDialog;
            _zoneService = zoneService;
            ContactCardSelection = contactCardSelection;
            _addressService = addressService;
            ContactCardSelection.ParentViewModel = this;
        }

        /// <summary>
        /// Paged search over the current customer's ship-tos; a pick goes through
        /// SelectedShippingAddress and copies its fields into Model.
        /// </summary>
        public AsyncDelegateCommand<SearchFilterModel> SearchCustomerShippingAddressCommand => GetAsyncCommand(() => SearchCustomerShippingAddressCommand,
            SearchCustomerShippingAddressAsync);

        public AsyncDelegateCommand<string> AddNewCustomerShippingAddressCommand => GetAsyncCommand(() => AddNewCustomerShippingAddressCommand,
            AddNewCustomerShippingAddressAsync);
        public AsyncDelegateCommand<SearchFilterModel> SearchZonesCommand => GetAsyncCommand(() => SearchZonesCommand,
            SearchZones);
        public DelegateCommand AddNewZoneCommand => GetCommand(() => AddNewZoneCommand,
            AddZone);
        public AsyncDelegateCommand<SearchFilterModel> SearchTruckTypesByNameCommand => GetAsyncCommand(() => SearchTruckTypesByNameCommand,
            SearchTruckTypesByName);
        /// <summary>
        /// The provider creates a truck type from the typed name. The callback puts it at the top
        /// of the list and selects it, and the SelectedTruckType setter then writes its id and name
        /// into Model.
        /// </summary>
        public DelegateCommand AddNewTruckTypeCommand => GetCommand(() => AddNewTruckTypeCommand,
        (string name) => _truckTypeProvider.Add(name, (model) =>
        {
            TruckTypes.Insert(0, model);
            SelectedTruckType = model;
        }));

        /// <summary>
        /// Does nothing unless the zip changed since the last lookup and the company setting for
        /// zip prefill is on.
        /// </summary>
        public SimpleAsyncDelegateCommand LoadGeoCodeCommand => GetAsyncCommand(() => LoadGeoCodeCommand, LoadGeoCodeAsync);

        public DelegateCommand CopyCommand => GetCommand(() => CopyCommand, Copy);

        public DelegateCommand PasteCommand => GetCommand(() => PasteCommand, Paste, () => _hasDataToPaste);

        public AsyncDelegateCommand<SearchFilterModel> SearchContactCardsCommand => GetAsyncCommand(() => SearchContactCardsCommand,
            SearchContactCards);

        public AddressValidationSettingsRuleDto AddressRules { get; set; }

        public ObservableRangeCollection<ContactCardItemViewModel> ContactCards { get => _contactCards; set { _contactCards = value; RaisePropertyChanged(() => ContactCards); } }

        /// <summary>
        /// The required rule is active only while RequiredContactCard is true.
        /// </summary>
        [RequiredRule(Order = 0, IsEnableValidationProperty = nameof(RequiredContactCard))]
        public ContactCardItemViewModel SelectedContactCard { get => _selectedContactCard; set => SetProperty(() => SelectedContactCard, ref _selectedContactCard, value); }
        public ContactCardSelectionViewModel ContactCardSelection { get; private set; }


        /// <summary>
        /// Поле для Google поиска адреса
        /// </summary>
        public GoogleAddressSearchFieldType GoogleAddressSearchFieldType => _googleAddressSearchFieldType;
        public AddressType SelectedAddressType => _addressType;
        public OrderAddressEditModel InputParameter { get; set; }
        public bool DisableRequiredValidation { get; set; }
        public GoogleAddressSearchViewModel GoogleAddressSearch { get; set; }
        public ObservableRangeCollection<CustomerAddressDto> ShippingAddresses { get => _shippingAddresses; set { _shippingAddresses = value; RaisePropertyChanged(() => ShippingAddresses); } }

        /// <summary>
        /// Returns null if no parent was ever set or the parent has already been collected.
        /// </summary>
        public BaseViewModel ParentViewModel
        {
            get
            {
                return _parentViewModel?.Target;
            }
            set
            {
                _parentViewModel = new WeakReferenceEx<BaseViewModel>(value);
            }
        }

        /// <summary>
        /// Set by every SetProperty call, by a ship-to pick, by Paste and by a Google search
        /// result. Save reads it to decide whether to ask about saving the address to the customer.
        /// </summary>
        public bool HasChanges { get; set; }

        public CustomerAddressDto SelectedShippingAddress
        {
            get => _selectedShippingAddresses;
            set
            {
                // A null pick only clears the selection, and Model keeps its current fields.
                _selectedShippingAddresses = value;

                // As Paste does: the picked ship-to's fields replace the model's, which keeps this editor's id, type and entity; the ship-to it names is the one picked.
                if (value != null)
                {
                    var address = _addressMapper.Map(value);
                    address.Id = Model.Id;
                    address.CustomerAddressId = value.Id;
                    address.AddressType = Model.AddressType;
                    address.EntityType = Model.EntityType;
                    address.EntityId = Model.EntityId;
                    Model = address;
                    // The new Model carries its own zone and truck type, so the boxes must be
                    // refilled or they would still show the previous address's values.
                    FillZoneAndTruckType();
                    HasChanges = true;
                }

                // Model may have been replaced as a whole, so every bound property is refreshed.
                RaisePropertiesChanged();
            }
        }

        /// <summary>
        /// The Zone and Truck type boxes show the model's own.
        /// </summary>
        private void FillZoneAndTruckType()
        {
            // Writes the backing fields rather than the properties, so Model is not written back
            // and no change is marked. A null Model or a null id leaves the box empty.
            _selectedZone = Model?.ZoneId == null ? null : new NameDto { Id = Model.ZoneId, Name = Model.ZoneName };
            _selectedTruckType = Model?.TruckTypeId == null ? null : new NameDto { Id = Model.TruckTypeId, Name = Model.TruckTypeName };
        }

        /// <summary>
        /// When the customer name is shown (any non-billing address), Address1 holds the address
        /// name and Address2 the street, so the company's line-1 rule lands on Address2. For
        /// example, a shipping address with RequiredShipToLine1 set and the name shown requires
        /// Address2. Like every rule switch here, it reads AddressRules, so SetRules must have run
        /// first.
        /// </summary>
        public bool EnableAddress2RequireValidation => AddressRules.RequiredShipToLine1
                                       && Model.AddressType == AddressType.ShippingAddress
                                       && !HideCustomerName;
        /// <summary>
        /// Requires Address1 for shipping addresses only. With the name hidden, Address1 is the
        /// street and follows RequiredShipToLine1. With the name shown, it is the address name line
        /// and follows RequiredShipToAddressName.
        /// </summary>
        public bool EnableAddress1RequireValidation => (Model.AddressType == AddressType.ShippingAddress && AddressRules.RequiredShipToLine1 && HideCustomerName)
                                         || (Model.AddressType == AddressType.ShippingAddress && AddressRules.RequiredShipToAddressName && !HideCustomerName);

        /// <summary>
        /// True only for billing addresses, as set in InitializeInternal. The street line then
        /// lives in Address1.
        /// </summary>
        public bool HideCustomerName => _hideCustomerName;
        [StringLengthRule(41, null)]
        [RequiredRule(Order = 0, IsEnableValidationProperty = "AddressRules.RequiredShipToAddressName")]
        public string Name { get => Model.Name; set => SetProperty(() => Name, () => Model.Name, Model, value); }
        [StringLengthRule(41, null)]
        [RequiredRule(Order = 0, IsEnableValidationProperty = nameof(EnableAddress1RequireValidation))]
        public string Address1 { get => Model.Address1; set => SetProperty(() => Address1, () => Model.Address1, Model, value); }
        [StringLengthRule(41, null)]
        [RequiredRule(Order = 0, IsEnableValidationProperty = nameof(EnableAddress2RequireValidation))]
        public string Address2 { get => Model.Address2; set => SetProperty(() => Address2, () => Model.Address2, Model, value); }
        [StringLengthRule(41, null)]
        public string Address3 { get => Model.Address3; set => SetProperty(() => Address3, () => Model.Address3, Model, value); }
        /// <summary>
        /// The enabling switch is a dotted path into AddressRules, so these required rules follow
        /// the company settings picked in SetRules.
        /// </summary>
        [RequiredRule(Order = 0, IsEnableValidationProperty = "AddressRules.RequiredShipToCity")]
        [StringLengthRule(31, null)]
        public string City { get => Model.City; set => SetProperty(() => City, () => Model.City, Model, value); }
        [RequiredRule(Order = 0, IsEnableValidationProperty = "AddressRules.RequiredShipToState")]
        [StringLengthRule(21, null)]
        public string State { get => Model.State; set => SetProperty(() => State, () => Model.State, Model, value); }
        /// <summary>
        /// The zip format rule runs only on a non-blank zip, so an empty zip can fail only the
        /// required rule, and only when the company requires a zip.
        /// </summary>
        public bool ValidateZipCode => !String.IsNullOrWhiteSpace(Zip);
        [RequiredRule(Order = 0, IsEnableValidationProperty = "AddressRules.RequiredShipToZip")]
        [ZipCodeRule(Order = 1, IsEnableValidationProperty = nameof(ValidateZipCode))]
        public string Zip
        {
            get => Model.Zip;
            set
            {
                // Only a real change counts, because SetProperty returns false when the value is
                // unchanged. The zone lookup is started without awaiting, so the setter returns at
                // once and the zone box updates when the lookup finishes.
                if (SetProperty(() => Zip, () => Model.Zip, Model, value))
                {
                    _zipChanged = true;
                    TrySetZone().Forget();
                }
            }
        }
        [RequiredRule(Order = 0, IsEnableValidationProperty = "AddressRules.RequiredShipToCountry")]
        [StringLengthRule(31, null)]
        public string Country { get => Model.Country; set => SetProperty(() => Country, () => Model.Country, Model, value); }
        [RequiredRule(Order = 0, IsEnableValidationProperty = "AddressRules.RequiredShipToPhone")]
        public string Phone { get => Model.Phone; set => SetProperty(() => Phone, () => Model.Phone, Model, value); }
        public string Phone2 => Model.Phone2;
        [StringLengthRule(200, null)]
        public string Notes { get => Model.Notes; set => SetProperty(() => Notes, () => Model.Notes, Model, value); }
        public AddressClassificationType ClassificationType => Model.ClassificationType;

        public string NameLabel => _nameLabel;

        public AddressType AddressType => Model.AddressType;

        public bool MakeAddressCAPSed { get; set; }

        public ObservableRangeCollection<NameDto> TruckTypes { get => _truckTypes; set { _truckTypes = value; RaisePropertyChanged(() => TruckTypes); } }
        /// <summary>
        /// Writes straight into Model without going through SetProperty, so choosing a truck type
        /// does not itself set HasChanges. A null value clears both the id and the name.
        /// </summary>
        public NameDto SelectedTruckType { get => _selectedTruckType; set { _selectedTruckType = value; Model.TruckTypeId = value?.Id; Model.TruckTypeName = value?.Name; RaisePropertyChanged(() => SelectedTruckType); } }
        public ObservableRangeCollection<NameDto> Zones { get => _zones; set { _zones = value; RaisePropertyChanged(() => Zones); } }
        public bool SaveAsDefault => Model.SaveAsDefault;
        /// <summary>
        /// Required only when the company rule asks for a zone. The setter writes Model first, and
        /// a null value clears the zone id and name.
        /// </summary>
        [RequiredRule(Order = 0, IsEnableValidationProperty = "AddressRules.RequiredShipToZone")]
        public NameDto SelectedZone
        {
            get => _selectedZone;
            set
            {
                Model.ZoneId = value?.Id;
                Model.ZoneName = value?.Name;
                SetProperty(() => SelectedZone, ref _selectedZone, value);
            }
        }
        public bool DisplayContactDetails => _displayContactDetails;
        public bool RequiredContactCard => _requiredContactCard;
        public bool ShareContactCardsBetweenCustomers { get; private set; }
        public bool ShowDefaultAddressCheckbox => _showDefaultAddressCheckbox;

        private void Copy()
        {
            // Stored under a custom clipboard format name that Paste reads back, so the two names
            // must match.
            Clipboard.SetData("ClipboardAddressDto", _addressMapper.MapToClipboard(Model));
            _sendNotificationManager.Info(Dictionary.m_AddressCopied);
        }

        private void Paste()
        {
            if (Clipboard.ContainsData("ClipboardAddressDto"))
            {
                var oldAddress = Clipboard.GetData("ClipboardAddressDto") as ClipboardAddressDto;
                // The pasted fields replace Model, but this editor's address type and entity are
                // kept, so an address copied from one document can be pasted into another.
                Model = _addressMapper.MapFromClipboard(oldAddress, Model.AddressType, Model.EntityType, Model.EntityId);

                if (_enableGoogleAddressSearch)
                {
                    // Refills the search box with the street line: Address1 when the name is
                    // hidden (billing), Address2 otherwise.
                    GoogleAddressSearch.InitAddress(HideCustomerName
                        ? Model.Address1
                        : Model.Address2);
                }
                RaisePropertiesChanged();

                HasChanges = true;
            }

        }

        /// <summary>
        /// Looks up city, state and country for the current zip. Example: if the zip changes to one
        /// whose city differs from the current City, Address1 becomes the returned address line and
        /// Address2 and Address3 are cleared; if the city matches, the street lines are kept. The
        /// fields are set through their properties, so they are validated and mark HasChanges.
        /// </summary>
        private async Task LoadGeoCodeAsync()
        {
            if (_zipChanged && _autoPrefillAddressByZipCode)
            {
                Wait(true);

                var result = await _geoCodeManager.LoadGeoCode(Model.Zip);

                if (result != null)
                {
                    if (City != result.City)
                    {
                        Address1 = result.AddressLine;
                        Address2 = string.Empty;
                        Address3 = string.Empty;
                    }
                    if (_enableGoogleAddressSearch)
                    {
                        GoogleAddressSearch.InitAddress(result.AddressLine);
                    }
                    City = result.City;
                    State = result.State;
                    Country = result.Country;
                    RaisePropertyChanged(() => Model);
                }
                // Cleared even when nothing was found, so the same zip is not looked up again
                // until it changes.
                _zipChanged = false;

                Wait(false);
            }
        }

        /// <summary>
        /// Billing addresses hide the customer name and keep the street in Address1; other types
        /// keep it in Address2.
        /// </summary>
        private GoogleAddressSearchFieldType SelectGoogleSearchFieldType()
        {
            return HideCustomerName ? GoogleAddressSearchFieldType.AddressLine1 : GoogleAddressSearchFieldType.AddressLine2;
        }

        /// <summary>
        /// Reads the opener's "InputParameter" and an optional "CustomerId". When InputParameter is
        /// present, InitModel also assigns _customerId from it.
        /// </summary>
        protected override void InitViewParamsInternal()
        {
            InputParameter = ViewParams.Get<OrderAddressEditModel>("InputParameter");

            if (ViewParams.HasValue<long?>("CustomerId"))
            {
                _customerId = ViewParams.Get<long?>("CustomerId");
            }
        }

        /// <summary>
        /// The opener hands the address, its customer and the ask-to-save flag in InputParameter;
        /// with no address, a blank one of the handed type and entity is edited.
        /// </summary>
        protected override void InitModel()
        {
            if (InputParameter != null)
            {
                _customerId = InputParameter.CustomerId;
                _askAboutSaveAddress = InputParameter.AskAboutSaveAddress;
                // Sets the backing field rather than the property, so the preselected ship-to is
                // shown without its fields being copied over the handed address.
                _selectedShippingAddresses = InputParameter.SelectedAddress;
                Model = InputParameter.Address ?? new OrderAddressDto { AddressType = InputParameter.AddressType, EntityType = InputParameter.EntityType, EntityId = InputParameter.EntityId };
            }

            base.InitModel();
            // Runs after Model is final so that the zone and truck type boxes match it.
            FillZoneAndTruckType();
        }

        /// <summary>
        /// HasChanges is set before the base call, so it becomes true even when the value was
        /// unchanged and the base returns false. The parent is asked to requery its commands only
        /// on a real change that the caller did not mark to skip.
        /// </summary>
        protected override bool SetProperty(Expression<Func<object>> firstExpression, Expression<Func<object>> secondExpression, object obj, object value, bool skipPropertyRaise = false, bool skipCanExecuteRaise = false)
        {
            HasChanges = true;

            var result = base.SetProperty(firstExpression, secondExpression, obj, value, skipPropertyRaise, skipCanExecuteRaise);
            if (result && !skipCanExecuteRaise)
            {
                ParentViewModel?.RaiseCanExecuteChanged();
            }

            return result;
        }

        protected override async Task<bool> InitializeInternal()
        {
            // Загружаем настройки компании
            var settings = await _companySettingsProvider.Get();

            await base.InitializeInternal();

            // Инициализириуем объекты до их использования в OnPropertyChanged()
            _autoPrefillAddressByZipCode = settings.AutoPrefillAddressByZipCode;

            // Выбираем правила валидации
            SetRules(settings);

            // Выбираем GoogleSeacrh поле
            _googleAddressSearchFieldType = SelectGoogleSearchFieldType();

            // Billing addresses hide the customer name; HideCustomerName and the Google field
            // choice read this flag.
            _hideCustomerName = Model.AddressType == AddressType.Billing;

            return true;
        }

        /// <summary>
        /// Only shipping addresses with required validation enabled get a rule set chosen by entity
        /// type. For example, a purchase order ship-to uses PurchaseOrderShipToSettings, and an
        /// entity type not listed falls to SaleOrderShipToSettings. Other addresses keep any
        /// AddressRules already assigned, or get an empty rule object. Replacing null with an empty
        /// object keeps the validation switches from reading a null AddressRules.
        /// </summary>
        private void SetRules(CompanySettingsDto settings)
        {
            if (Model.AddressType == AddressType.ShippingAddress && !DisableRequiredValidation)
            {
                switch(Model.EntityType)
                {
                    case BusinessObjectType.UpdateShippingAddress:
                        AddressRules = settings.InvoiceShipToSettings;
                        break;
                    case BusinessObjectType.PurchaseOrder:
                        AddressRules = settings.PurchaseOrderShipToSettings;
                        break;
                    case BusinessObjectType.CustomerCredit:
                        AddressRules = settings.CustomerCreditShipToSettings;
                        break;
                    case BusinessObjectType.VendorCredit:
                        AddressRules = settings.VendorCreditShipToSettings;
                        break;
                    case BusinessObjectType.ItemReceipt:
                        AddressRules = settings.ItemReceiptShipToSettings;
                    break;
                    default:
                        AddressRules = settings.SaleOrderShipToSettings;
                    break;
                }

                if(AddressRules == null)
                {
                    AddressRules = new AddressValidationSettingsRuleDto();
                }
            }

            if (AddressRules == null)
            {
                AddressRules = new AddressValidationSettingsRuleDto();
            }
        }

        private void SetAddressLine1(string value)
        {
            if (HideCustomerName)
            {
                Model.Address1 = value;
            }
            else
            {
                Model.Address2 = value;
            }
        }

        /// <summary>
        /// The search result carries its street line in Address2. For the Address1 field type, it
        /// goes to Address1 and Address2 is cleared; for Address2, only Address2 is replaced and
        /// the name line in Address1 stays.
        /// </summary>
        private void AddressLoaded(object sender, OrderAddressDto address)
        {
            if (GoogleAddressSearchFieldType == GoogleAddressSearchFieldType.AddressLine1)
            {
                Model.Address1 = address.Address2;
                Model.Address2 = null;
            }
            else if (GoogleAddressSearchFieldType == GoogleAddressSearchFieldType.AddressLine2)
            {
                Model.Address2 = address.Address2;
            }

            Model.Address3 = address.Address3;
            Model.City = address.City;
            Model.Country = address.Country;
            Model.State = address.State;
            // Writing Model directly bypasses the Zip setter, so a search result neither marks the
            // zip as changed nor starts a zone lookup.
            Model.Zip = address.Zip;

            // Fields were written on Model directly, so the change flag, the property refresh and
            // the parent requery are done here by hand.
            HasChanges = true;
            UseAddressLine1AsAddressName();

            RaisePropertiesChanged();
            ParentViewModel?.RaiseCanExecuteChanged();
        }

        /// <summary>
        /// Saves in a fixed order. It sets the contact, defaults the country, formats the address
        /// and asks about saving to the customer. It then saves the customer address before the
        /// order address, so the order address carries the new CustomerAddressId. Last come the
        /// zone push and the close.
        /// </summary>
        protected override async Task<bool> Save(BaseChildControl window)
        {
            Wait(true);

            if (_customerId != null)
            {
                // The ship contact is built from the chosen contact card for this customer; with
                // no customer it is left as is.
                Model.ShipContact = ContactCardSelection.CurrentContactCard.GetShipContact(_customerId.Value);
            }

            // A blank country becomes "US" before formatting, so the formatted text and the saved
            // address include it.
            if (string.IsNullOrWhiteSpace(Model.Country))
            {
                Model.Country = "US";
            }

            var dialog = new DialogControl<AskAboutSaveAddressResultModel>(typeof(SaveCustomerAddressDialog));
            // Built before the dialogs so the same formatted text is saved to the customer and to
            // the order.
            Model.FormattedAddress = AddressHelper.FormatOrderAddressEx(Model,
                HideCustomerName, false);

            // Asks only for customer-flow shipping addresses that were edited, and only when the
            // opener requested it. This dialog also lets the user make the address the customer's
            // default.
            if (Model.EntityType.IsCustomerFlow() && Model.AddressType == AddressType.ShippingAddress &&
                HasChanges &&
                _askAboutSaveAddress)
            {
                var results = await dialog.ShowDialog(new AskAboutSaveAddressInputModel
                {
                    AskAboutSaveDefaultAddress = true,
                    SaveAsDefault = SaveAsDefault
                }, "SquidERP", Dictionary.m_SaveShippingAddressToCustomer);

                SetSaveShippingAddressResult(results);
            }
            else if(Model.EntityType == BusinessObjectType.Invoice && Model.AddressType == AddressType.Billing && HasChanges && _askAboutSaveAddress)
            {
                var results = await dialog.ShowDialog(new AskAboutSaveAddressInputModel
                {
                    AskAboutSaveDefaultAddress = false
                }, "SquidERP", Dictionary.m_SaveBillingAddressToCustomer);

                Model.NeedAddToCustomer = results.NeedAddToCustomer;
            }

            // The id returned by the save links this address to the customer's stored copy.
            if (_customerId != null && Model.NeedAddToCustomer)
            {
                Model.CustomerAddressId = await _addressService.SaveCustomerAddress(Model, _customerId.Value);
            }

            // The order address is persisted here only for an existing customer-flow entity
            // (EntityId not zero). Otherwise Model goes back to the caller through the close
            // result unsaved.
            if (Model.EntityId != 0
                && Model.EntityType.IsCustomerFlow())
            {
                Model.Id = await _addressService.SaveOrderAddress(Model);
            }

            Wait(false);

            // Example: a ship order's shipping address linked to ship-to 15 whose zone changed
            // from 3 to 4 prompts the user. Answering Yes applies zone 4 to the open ship orders
            // of ship-to 15.
            var shipToForZone = _customerShipToMatch?.Id ?? Model.CustomerAddressId;

            if (Model.EntityType == BusinessObjectType.ShipOrder
                && Model.AddressType == AddressType.ShippingAddress
                && shipToForZone.HasValue
                && Model.ZoneId != _initialShipToZoneId)
            {
                var message = _messageDialog.Show(Dictionary.m_ApplyShipToZoneToOpenShipOrders, MessageType.Question, MessageBoxButton.YesNo);

                if (message == MessageBoxResult.Yes)
                {
                    await _addressService.ApplyShipToZoneToOpenShipOrders(shipToForZone.Value, Model.ZoneId);
                }
            }

            // The caller reads the edited address from the close result.
            NavigationManager.CloseWindow(window, new CloseParameter { Result = Model });

            return true;
        }

        protected override bool CanSave(BaseChildControl window)
        {
            // Contact card errors block saving only for shipping addresses.
            var contactCardIsValid = Model.AddressType != AddressType.ShippingAddress || !ContactCardSelection.HasValidationError();

            return base.CanSave(window)
                   && GoogleAddressSearch?.Validate() == ValidationResult.Successful
                   && contactCardIsValid;
        }

        protected override void DestroyInternal()
        {
            if (GoogleAddressSearch != null)
            {
                // Unhooked before Destroy so no later Loaded event reaches this instance.
                GoogleAddressSearch.Loaded -= AddressLoaded;
                GoogleAddressSearch.Destroy();
                GoogleAddressSearch = null;
            }

            if (ContactCardSelection != null)
            {
                ContactCardSelection.Destroy();
                ContactCardSelection = null;
            }


            base.DestroyInternal();
        }

        /// <summary>
        /// A null result leaves the flags untouched. SaveAsDefault changes only when the user chose
        /// to add the address, so declining keeps its earlier value.
        /// </summary>
        private void SetSaveShippingAddressResult(AskAboutSaveAddressResultModel model)
        {
            if (model == null) return;

            Model.NeedAddToCustomer = model.NeedAddToCustomer;
            if (model.NeedAddToCustomer)
            {
                Model.SaveAsDefault = model.SaveAsDefault;
            }
        }

        /// <summary>
        /// A first page (Skip 0) replaces the list, and later pages are appended. The result tells
        /// whether the page had any items. With no customer, the list is emptied and false is
        /// returned.
        /// </summary>
        private async Task<bool> SearchCustomerShippingAddressAsync(SearchFilterModel filter)
        {
            if(_customerId == null)
            {
                ShippingAddresses = new ObservableRangeCollection<CustomerAddressDto>();

                return false;
            }

            var result = await _customerService.SearchExtendedShippingAddresses(_customerId.Value, filter);

            if (filter.Skip == 0)
            {
                ShippingAddresses = new ObservableRangeCollection<CustomerAddressDto>(result);
            }
            else
            {
                ShippingAddresses.AddRange(result);
            }

            return result.Any();
        }

        private async Task<CustomerAddressDto> ResolveCustomerShipToByNameAsync(string name)
        {
            if (_customerId == null || string.IsNullOrWhiteSpace(name))
            {
                return null;
            }

            var addresses = await _customerService.SearchExtendedShippingAddresses(
                _customerId.Value,
                new SearchFilterModel { Skip = 0, Take = int.MaxValue });

            var match = addresses?.FirstOrDefault(a =>
                !string.IsNullOrEmpty(a.Name)
                && a.Name.Trim().Equals(name.Trim(), StringComparison.InvariantCultureIgnoreCase));

            if (match?.Id != null)
            {
                return await _customerService.LoadCustomerAddress(match.Id.Value) ?? match;
            }

            return match;
        }

        /// <summary>
        /// Opens the ship-to dialog prefilled with the typed name, handing its input through the
        /// shared ViewParams under "InputParameter". A ship-to returned with a name is saved to the
        /// customer at once. The dialog's bool output decides whether the editor's Name takes the
        /// ship-to's name. Returns true even when the dialog is cancelled.
        /// </summary>
        private async Task<bool> AddNewCustomerShippingAddressAsync(string name)
        {
            if (_customerId == null)
            {
                return false;
            }

            var customer = await _customerService.LoadById(_customerId.Value);

            ViewParams["InputParameter"] = new ShippingAddressCreateModel
            {
                ParentName = customer.Name,
                DisableCopy = true,
                Name = name,
                CustomerId = _customerId,
                UseCustomerAddresses = customer.UseCustomerAddresses.GetValueOrDefault()
            };

            var result = _navigationExplorer.ShowEditShippingAddressDialog();
            var newItem = result.GetOutputResult<CustomerAddressDto>();
            if (newItem?.Name != null)
            {
                if (_customerId != null)
                {
                    newItem.CustomerId = _customerId;
                    newItem.Id = await _addressService.SaveCustomerAddress(_addressMapper.Map(newItem), _customerId.Value);
                    if (result.GetOutputResult<bool>())
                    {
                        Name = newItem.Name;
                    }
                }

                // Selecting the new ship-to copies its fields into Model, just as a pick from the
                // list does.
                NewShippingAddressAdded(newItem);
            }
            return true;
        }

        /// <summary>
        /// Adds the new ship-to to the list and selects it.
        /// </summary>
        private void NewShippingAddressAdded(CustomerAddressDto address)
        {
            // The list is still null until a first search runs, so it is created here.
            ShippingAddresses ??= new ObservableRangeCollection<CustomerAddressDto>();
            ShippingAddresses.Add(address);

            SelectedShippingAddress = address;
        }

        /// <summary>
        /// When the option is on, copies the street line (Address1 for billing, Address2 otherwise)
        /// into Name through its setter, which also marks HasChanges.
        /// </summary>
        private void UseAddressLine1AsAddressName()
        {
            if (!_useAddressLine1AsAddressName)
                return;

            var newAddressName = HideCustomerName ? Address1 : Address2;

            Name = newAddressName;
        }

        private OrderAddressDto ConvertCAPSed(OrderAddressDto dto)
        {
            dto.Name = dto.Name?.ToUpper();
            dto.Address1 = dto.Address1?.ToUpper();
            dto.Address2 = dto.Address2?.ToUpper();
            dto.Address3 = dto.Address3?.ToUpper();
            dto.Zip = dto.Zip?.ToUpper();
            dto.City = dto.City?.ToUpper();
            dto.State = dto.State?.ToUpper();
            dto.Phone = dto.Phone?.ToUpper();
            dto.Phone2 = dto.Phone2?.ToUpper();
            dto.Country = dto.Country?.ToUpper();
            dto.Notes = dto.Notes?.ToUpper();
            dto.FormattedAddress = dto.FormattedAddress?.ToUpper();

            return dto;
        }

        /// <summary>
        /// Counts the customer's other ship-tos with the same name, ignoring case but not trimming;
        /// the name is unique when the count is zero. For example, with "Main" stored as id 5,
        /// checking id 5 with "main" excludes itself and is unique, while a new id with "MAIN"
        /// finds one match. A customer id must be present.
        /// </summary>
        public async Task<bool> IsNameUniqueAsync(long? id, string name)
        {
            var matches = (await _customerService.SearchExtendedShippingAddresses(
                _customerId.Value,
                new SearchFilterModel { Skip = 0, Take = int.MaxValue })).Count(x => x.Id != id && !string.IsNullOrEmpty(x.Name) && x.Name.Equals(name, StringComparison.InvariantCultureIgnoreCase));
            return matches == 0;
        }

        private async Task<bool> SearchTruckTypesByName(SearchFilterModel filter)
        {
            var result = await _truckTypeService.Search(filter.GetNameFilter());
            // Materialised once so the list building and the Any check do not enumerate the search
            // result twice.
            var items = result as NameDto[] ?? result.ToArray();

            if (filter.Skip == 0)
            {
                TruckTypes = new ObservableRangeCollection<NameDto>(items);
            }
            else
            {
                TruckTypes.AddRange(items);
            }

            return items.Any();
        }

        private async Task<bool> SearchZones(SearchFilterModel filter)
        {
            // The search includes inactive zones as well as active ones.
            var result = await _zoneService.SearchByName(new ZoneFilter(filter.GetNameFilter(), ActiveState.All));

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

        /// <summary>
        /// Opens the zone editor in create mode (no Id) prefilled with the typed text. The new zone
        /// is selected, which writes it to Model, only when the dialog returns true and the zone is
        /// active.
        /// </summary>
        private void AddZone(string name)
        {
            ViewParams["Id"] = null;
            ViewParams["AddNewSearch"] = name;

            var result = _navigationExplorer.ShowZoneEditDialog();

            if (result.Result != null)
            {
                if (result.Result.Value)
                {
                    var newItem = result.GetOutputResult<ZoneDto>();

                    if (newItem.Inactive)
                    {
                        return;
                    }

                    SelectedZone = new NameDto
                    {
                        Id = newItem.Id,
                        Name = newItem.Name,
                    };
                }
            }
        }

        /// <summary>
        /// Runs from the Zip setter. An empty or invalid zip clears the zone. Otherwise the zone
        /// found for the zip replaces the selection, including a null result when no zone matches.
        /// </summary>
        private async Task TrySetZone()
        {
            if (string.IsNullOrEmpty(Zip)
                || !IsValid(() => Zip))
            {
                SelectedZone = null;

                return;
            }

            SelectedZone = await _zoneService.GetByZip(Zip);
        }

        /// <summary>
        /// Loads the customer's contact groups for the dialog, saves a returned card to the
        /// customer, stores the new id on it, then adds and selects it. Returns false only when
        /// there is no customer.
        /// </summary>
        public async Task<bool> AddNewContactCard(string name)
        {
            if (!_customerId.HasValue)
            {
                return false;
            }

            var contactGroups = await _customerService.LoadContactGroups(_customerId.Value);

            ViewParams["InputParameter"] = new CustomerCreateContactCardModel()
            {
                Groups = contactGroups
            };

            var result = _navigationExplorer.ShowEditContactDialog();
            var newItem = result.GetOutputResult<CustomerContactCardEditResult>();
            if (newItem?.ContactCard is not null)
            {
                if (_customerId != null)
                {
                    newItem.ContactCard.CustomerId = _customerId;

                    var newId = await _customerService.SaveContactCard(newItem.ContactCard);
                    newItem.ContactCard.Id = newId;
                }

                NewContactCardAdded(newItem.ContactCard);
            }

            return true;
        }

        /// <summary>
        /// The item view model comes from the locator, and its Initialize is not awaited.
        /// ContactCards must already exist for the Add to work.
        /// </summary>
        private void NewContactCardAdded(CustomerContactCardModel data)
        {
            var contactCardItem = DependencyLocatorBase.Resolve<ContactCardItemViewModel>();
            contactCardItem.Model = data;
            contactCardItem.ParentViewModel = this;

            contactCardItem.Initialize().Forget();

            ContactCards.Add(contactCardItem);
            SelectedContactCard = contactCardItem;
        }

        /// <summary>
        /// Filters in memory over all of the customer's cards and skips empty ones. Paging values
        /// are ignored, and the task always reports true.
        /// </summary>
        private Task<bool> SearchContactCards(SearchFilterModel filter)
        {
            ContactCards = new ObservableRangeCollection<ContactCardItemViewModel>(_allContactCards.Where(x => !x.IsEmpty() && x.Match(filter.Search)));

            return Task.FromResult(true);
        }
    }
}
