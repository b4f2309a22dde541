/*
 * Edits one customer address inside a quick-add customer step, wrapping the CustomerAddressDto
 * that the owning step also holds as its Value. Field setters write straight into that model. A
 * Zip change can prefill City, State and Country from a geocode lookup, and an optional Google
 * place search sends picked places back through its Loaded event. The truck type and zone pickers
 * run paged searches: the first page replaces the list and later pages append. Each picker also
 * has an add-new command that opens an edit dialog. Initialize and Open read the owning step and
 * its parent, so ParentViewModel must be set before either runs.
 */
using MireDex.Client.Commands;
using MireDex.Client.Utils;

using Microsoft.VisualStudio.Threading;

using OMS.Attributes;
using OMS.Core.Managers;
using OMS.Domain.Models.Filter;
using OMS.Domain.Models.GeoCode;
using OMS.Managers.Dictionaries;
using OMS.Models.Shared.Base;
using OMS.Models.Shared.Base.Filter;
using OMS.Models.Shared.Customer;
using OMS.Models.Shared.Dictionaries.Zones;
using OMS.Models.Shared.Enums;
using OMS.Models.Shared.Filter.Dictionary;
using OMS.Navigation;
using OMS.Remote.Services.Dictionaries;
using OMS.Shared.Common;
using OMS.Shared.Common.Enums;
using OMS.Shared.Common.Models.Address;
using OMS.Utils;
using OMS.Utils.Helpers.Messenger;
using OMS.ViewModels.Core.Attributes;
using OMS.ViewModels.Core.Base;
using OMS.ViewModels.Core.Locators;
using OMS.ViewModels.Core.Navigation;
using OMS.ViewModels.Core.Validation;

using System;
using System.ComponentModel.DataAnnotations;
using System.Linq;
using System.Linq.Expressions;
using System.Threading.Tasks;

namespace OMS.ViewModels.Customer.QuickAdd
{
    public class QuickAddCustomerStepAddressViewModel : EditViewModel<CustomerAddressDto>
    {
        private readonly GeoCodeManager _geoCodeManager;
        private readonly NavigationExplorer _navigationExplorer;
        private readonly TruckTypeService _truckTypeService;
        private readonly AddTruckTypeProvider _truckTypeProvider;
        private readonly ZoneService _zoneService;
        private bool _copyAddress;
        private bool _enableGoogleAddressSearch;
        private bool _hideCustomerName;
        private ObservableRangeCollection<NameDto> _truckTypes;
        private NameDto _selectedTruckType;
        private ObservableRangeCollection<NameDto> _zones;
        private NameDto _selectedZone;
        private WeakReferenceEx<QuickAddCustomerStepViewModel> _parentViewModel;

        public QuickAddCustomerStepAddressViewModel(IValidationManager validationManager, ViewParams viewParams, NavigationManager navigationManager,
                                                    Messenger messenger, GeoCodeManager geoCodeManager, GoogleAddressSearchViewModel googleAddressSearch,
                                                    NavigationExplorer navigationExplorer, TruckTypeService truckTypeService, AddTruckTypeProvider truckTypeProvider, ZoneService zoneService)
            : base(validationManager, viewParams, navigationManager, messenger)
        {
            _geoCodeManager = geoCodeManager;
            GoogleAddressSearch = googleAddressSearch;
            _navigationExplorer = navigationExplorer;
            _truckTypeService = truckTypeService;
            _truckTypeProvider = truckTypeProvider;
            // Gives the shared truck type provider this view's parameters and the truck type edit
            // dialog before AddNewTruckTypeCommand can call its Add.
            _truckTypeProvider.ViewParams = viewParams;
            _truckTypeProvider.ShowEditDialogFunc = navigationExplorer.ShowTruckTypeEditDialog;
            _zoneService = zoneService;
        }

        public AsyncDelegateCommand<SearchFilterModel> SearchZonesCommand
        {
            get { return GetAsyncCommand<AsyncDelegateCommand<SearchFilterModel>, SearchFilterModel>(() => SearchZonesCommand, SearchZones); }
        }

        /// <summary>
        /// The text typed in the zone picker is passed to AddZone as the proposed name.
        /// </summary>
        public DelegateCommand AddNewZoneCommand
        {
            get { return GetCommand<DelegateCommand, string>(() => AddNewZoneCommand, AddZone); }
        }

        public AsyncDelegateCommand<SearchFilterModel> SearchTruckTypesByNameCommand
        {
            get { return GetAsyncCommand<AsyncDelegateCommand<SearchFilterModel>, SearchFilterModel>(() => SearchTruckTypesByNameCommand, SearchTruckTypesByName); }
        }

        public DelegateCommand AddNewTruckTypeCommand
        {
            get
            {
                // The callback gets the created truck type, puts it at the head of the list and
                // selects it, so the picker shows it without running a new search.
                return GetCommand<DelegateCommand, string>(() => AddNewTruckTypeCommand, name =>
                {
                    _truckTypeProvider.Add(name, model =>
                    {
                        TruckTypes.Insert(0, model);
                        SelectedTruckType = model;
                    });
                });
            }
        }

        /// <summary>
        /// Set by Open to the first earlier address step. It has no change notification of its own,
        /// so Open raises it by hand.
        /// </summary>
        public QuickAddCustomerStepAddressViewModel PreviousAddress { get; set; }

        /// <summary>
        /// Owning step, or null if never assigned. LoadAddress, Open and the GetAddressLine methods
        /// use it without a null check.
        /// </summary>
        public QuickAddCustomerStepViewModel ParentViewModel { get => _parentViewModel?.Target; set => _parentViewModel = new WeakReferenceEx<QuickAddCustomerStepViewModel>(value); }

        public GoogleAddressSearchViewModel GoogleAddressSearch { get; set; }

        public bool EnableGoogleAddressSearch
        {
            get
            {
                return _enableGoogleAddressSearch;
            }
            set => SetProperty(() => EnableGoogleAddressSearch, ref _enableGoogleAddressSearch, value);
        }

        public bool HideCustomerName
        {
            get
            {
                return _hideCustomerName;
            }
            set => SetProperty(() => HideCustomerName, ref _hideCustomerName, value);
        }

        public bool CopyAddress
        {
            get
            {
                return _copyAddress;
            }
        }

        /// <summary>
        /// These fields read and write the shared model directly, so edits appear in the step's
        /// Value without any copying.
        /// </summary>
        [StringLengthRule(41, Order = 1)]
        public string Address { get => Model.Address; set => SetProperty(() => Address, () => Model.Address, Model, value); }

        [StringLengthRule(41, Order = 1)]
        public string Address2 { get => Model.Address2; set => SetProperty(() => Address2, () => Model.Address2, Model, value); }

        [StringLengthRule(41, Order = 1)]
        public string Address3 { get => Model.Address3; set => SetProperty(() => Address3, () => Model.Address3, Model, value); }

        [StringLengthRule(31, Order = 2)]
        public string City { get => Model.City; set => SetProperty(() => City, () => Model.City, Model, value); }

        [StringLengthRule(21, Order = 2)]
        public string State { get => Model.State; set => SetProperty(() => State, () => Model.State, Model, value); }

        [StringLengthRule(100, Order = 1)]
        public string Phone { get => Model.Phone; set => SetProperty(() => Phone, () => Model.Phone, Model, value); }

        [StringLengthRule(100, Order = 1)]
        public string Phone2 { get => Model.Phone2; private set => SetProperty(() => Phone2, () => Model.Phone2, Model, value); }

        /// <summary>
        /// Every Zip change starts LoadAddress without awaiting it. This includes changes from
        /// MapCustomerAddress and from a Google place. City, State and Country may therefore change
        /// after the setter has returned.
        /// </summary>
        [StringLengthRule(13, Order = 2)]
        public string Zip { get => Model.Zip; set { SetProperty(() => Zip, () => Model.Zip, Model, value); LoadAddress().Forget(); } }

        [StringLengthRule(31, Order = 2)]
        public string Country { get => Model.Country; set => SetProperty(() => Country, () => Model.Country, Model, value); }
        public ObservableRangeCollection<NameDto> TruckTypes
        {
            get
            {
                return _truckTypes;
            }
            set => SetProperty(() => TruckTypes, ref _truckTypes, value);
        }

        public NameDto SelectedTruckType
        {
            get
            {
                return _selectedTruckType;
            }
            set => SetProperty(() => SelectedTruckType, ref _selectedTruckType, value);
        }

        public ObservableRangeCollection<NameDto> Zones
        {
            get
            {
                return _zones;
            }
            set => SetProperty(() => Zones, ref _zones, value);
        }

        public NameDto SelectedZone
        {
            get
            {
                return _selectedZone;
            }
            set => SetProperty(() => SelectedZone, ref _selectedZone, value);
        }

        /// <summary>
        /// When the customer name is hidden and this is not the billing step, Address is the first
        /// street line. Otherwise Address carries the customer name, so each printed line shifts
        /// down one field. Example: name shown, Address = name, Address2 = street gives line1 =
        /// street, line2 = Address3, line3 = empty.
        /// </summary>
        public string GetAddressLine1()
        {
            if (HideCustomerName && ParentViewModel.Type != AddCustomerFieldType.BillingAddress)
            {
                return Address;
            }

            return Address2;
        }

        public string GetAddressLine2()
        {
            if (HideCustomerName && ParentViewModel.Type != AddCustomerFieldType.BillingAddress)
            {
                return Address2;
            }

            return Address3;
        }

        public string GetAddressLine3()
        {
            if (HideCustomerName && ParentViewModel.Type != AddCustomerFieldType.BillingAddress)
            {
                return Address3;
            }

            return string.Empty;
        }

        /// <summary>
        /// Runs only when the top-level quick-add view enables ZIP prefill. If any of City, Country
        /// or State in the result is non-empty, all three are replaced together, including with
        /// empty values. An all-empty result keeps the user's values. Either way, the top-level
        /// command state is refreshed after the lookup.
        /// </summary>
        private async Task LoadAddress()
        {
            if (!ParentViewModel.ParentViewModel.AutoPrefillAddressByZipCode)
            {
                return;
            }

            GeoCodeModel geoCode = await _geoCodeManager.LoadGeoCode(Zip);
            if (!string.IsNullOrEmpty(geoCode.City) || !string.IsNullOrEmpty(geoCode.Country) || !string.IsNullOrEmpty(geoCode.State))
            {
                City = geoCode.City;
                Country = geoCode.Country;
                State = geoCode.State;
            }

            ParentViewModel.ParentViewModel.RaiseCanExecuteChanged();
        }

        /// <summary>
        /// A picked place puts its street into Address when the name is hidden, and into Address2
        /// otherwise so that Address keeps the name. Zip is set last, and its prefill may then
        /// overwrite the City, State and Country copied from the place.
        /// </summary>
        private void Loaded(object sender, OrderAddressDto address)
        {
            if (HideCustomerName)
            {
                Address = address.Address2;
            }
            else
            {
                Address2 = address.Address2;
            }

            City = address.City;
            State = address.State;
            Country = address.Country;
            Zip = address.Zip;
        }

        /// <summary>
        /// The setting comes from the top-level view and falls back to false while the parent chain
        /// is unset. The search's Initialize is not awaited. The search is seeded with the current
        /// Address.
        /// </summary>
        protected override async Task<bool> InitializeInternal()
        {
            await base.InitializeInternal();

            EnableGoogleAddressSearch = ParentViewModel?.ParentViewModel?.EnableGoogleAddressSearch ?? false;
            if (EnableGoogleAddressSearch)
            {
                GoogleAddressSearch.Initialize().Forget();
                GoogleAddressSearch.Loaded += Loaded;
                GoogleAddressSearch.InitAddress(Address);
            }

            return true;
        }

        /// <summary>
        /// Loaded is unsubscribed before Destroy, so the destroyed search can no longer call back
        /// into this view. Setting the search to null turns a later destroy into a no-op here.
        /// </summary>
        protected override void DestroyInternal()
        {
            base.DestroyInternal();

            if (GoogleAddressSearch != null)
            {
                GoogleAddressSearch.Loaded -= Loaded;
                GoogleAddressSearch.Destroy();
                GoogleAddressSearch = null;
            }
        }

        /// <summary>
        /// Takes the first shipping or billing step placed before this view's own step and copies
        /// its Google place when search is enabled. Example: with steps [CustomerName,
        /// BillingAddress, ShippingAddress], the shipping step has start = 2, skips index 0, and
        /// gets PreviousAddress from index 1. The billing step has start = 1, finds no match, and
        /// leaves PreviousAddress unchanged.
        /// </summary>
        public void Open()
        {
            int start = ParentViewModel.ParentViewModel.Steps.IndexOf(ParentViewModel);
            for (int i = 0; i < start; i++)
            {
                QuickAddCustomerStepViewModel stepViewModel = ParentViewModel.ParentViewModel.Steps[i];
                if (stepViewModel.Type == AddCustomerFieldType.ShippingAddress || stepViewModel.Type == AddCustomerFieldType.BillingAddress)
                {
                    PreviousAddress = stepViewModel.AddressViewModel;
                    if (EnableGoogleAddressSearch)
                    {
                        GoogleAddressSearch.SelectedPlace = stepViewModel.AddressViewModel.GoogleAddressSearch.SelectedPlace;
                    }

                    RaisePropertyChanged(() => PreviousAddress);
                    break;
                }
            }
        }

        /// <summary>
        /// Only writes the name while the name is shown. When the name is hidden, Address is a
        /// street line and is left alone.
        /// </summary>
        public void SetCustomerName(string customerName)
        {
            if (!HideCustomerName)
            {
                Address = customerName;
            }
        }

        /// <summary>
        /// A null address leaves every field as it is. Zip is assigned after City, State and
        /// Country, so with ZIP prefill on, its lookup may replace those three. The zone and truck
        /// type are selected directly, without searching.
        /// </summary>
        public void MapCustomerAddress(CustomerAddressDto customerAddress)
        {
            if (customerAddress == null)
            {
                return;
            }

            Address = customerAddress.Address;
            Address2 = customerAddress.Address2;
            Address3 = customerAddress.Address3;
            Country = customerAddress.Country;
            State = customerAddress.State;
            City = customerAddress.City;
            Zip = customerAddress.Zip;
            Phone = customerAddress.Phone;
            Phone2 = customerAddress.Phone2;
            SelectedZone = customerAddress.Zone;
            SelectedTruckType = customerAddress.TruckType;
        }

        /// <summary>
        /// A Skip of 0 starts a fresh list. Any other Skip appends to the list from earlier pages,
        /// which must already exist. The result is materialized once, and the method returns false
        /// on an empty page.
        /// </summary>
        private async Task<bool> SearchTruckTypesByName(SearchFilterModel filter)
        {
            var result = await _truckTypeService.Search(filter.GetNameFilter());
            var list = result as NameDto[] ?? result.ToArray();
            if (filter.Skip == 0)
            {
                TruckTypes = new ObservableRangeCollection<NameDto>(list);
            }
            else
            {
                TruckTypes.AddRange(list);
            }

            return list.Any();
        }

        /// <summary>
        /// Follows the same paging rule as the truck type search, but only over active zones.
        /// </summary>
        private async Task<bool> SearchZones(SearchFilterModel filter)
        {
            var list = await _zoneService.SearchByName(new ZoneFilter(filter.GetNameFilter(), ActiveState.Active));
            if (filter.Skip == 0)
            {
                Zones = new ObservableRangeCollection<NameDto>(list);
            }
            else
            {
                Zones.AddRange(list);
            }

            return list.Any();
        }

        /// <summary>
        /// Hands the typed name to the zone dialog through ViewParams, with a null Id for a new
        /// zone. A zone is used only when the dialog returns true, and an inactive one is ignored.
        /// The accepted zone is selected but not added to Zones.
        /// </summary>
        private void AddZone(string name)
        {
            ViewParams["Id"] = null;
            ViewParams["AddNewSearch"] = name;
            var result = _navigationExplorer.ShowZoneEditDialog();
            if (result.Result.HasValue && result.Result.Value)
            {
                var zone = result.GetOutputResult<ZoneDto>();
                if (zone.Inactive)
                {
                    return;
                }

                var dto = new NameDto
                {
                    Id = zone.Id,
                    Name = zone.Name
                };

                SelectedZone = dto;
            }
        }

        /// <summary>
        /// An empty ZIP keeps the current zone. Otherwise whatever the ZIP lookup returns replaces
        /// the selection.
        /// </summary>
        private async Task TrySetZone()
        {
            if (string.IsNullOrEmpty(Zip))
            {
                return;
            }

            SelectedZone = await _zoneService.GetByZip(Zip);
        }
    }
}
