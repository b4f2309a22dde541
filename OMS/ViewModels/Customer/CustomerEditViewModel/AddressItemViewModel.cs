/*
 * Edits one customer address as a view model over a CustomerAddressDto, for a parent that holds
 * addresses (the customer edit screen or the point-of-sale customer dialog). Changing the zip
 * validates it, may fill city, country and state from a geocode lookup, looks up the zone by zip
 * and asks the parent to recheck shipping addresses. An address picked in the Google search is
 * written into the address lines according to the parent's HideCustomerNameOnShipTo flag.
 * Non-main, non-billing addresses also wire up a contact card selection whose changes write card
 * ids into the model. ParentViewModel must be set before InitializeInternal runs, and
 * DestroyInternal unhooks the handlers that InitializeInternal adds.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using System.Threading.Tasks;
using MireDex.Client;
using MireDex.Client.Commands;
using MireDex.Client.Utils;
using Microsoft.VisualStudio.Threading;
using OMS.Attributes;
using OMS.Core.Managers;
using OMS.Domain.Models.Filter;
using OMS.Domain.Models.GeoCode;
using OMS.Models.Shared.Base;
using OMS.Models.Shared.Base.Filter;
using OMS.Models.Shared.Customer;
using OMS.Models.Shared.Dictionaries.Zones;
using OMS.Models.Shared.Filter.Dictionary;
using OMS.Navigation;
using OMS.Remote.Services.Dictionaries;
using OMS.Resources;
using OMS.Shared.Common;
using OMS.Shared.Common.Enums;
using OMS.Shared.Common.Models.Address;
using OMS.Utils;
using OMS.Utils.Helpers.Messenger;
using OMS.View.Core.Models;
using OMS.ViewModels.Core.Address;
using OMS.ViewModels.Core.Attributes;
using OMS.ViewModels.Core.Base;
using OMS.ViewModels.Core.Locators;
using OMS.ViewModels.Core.Navigation;
using OMS.ViewModels.Core.Validation;
using OMS.ViewModels.Customer.CustomerEditViewModel.Contacts;
using OMS.ViewModels.Customer.CustomerEditViewModel.Contacts.Models;
using OMS.ViewModels.Customer.Managers;
using OMS.ViewModels.SaleOrder.PointOfSale.Dialogs.CustomerEditDialog;
using DictionaryResource = OMS.Resources.Dictionary;

namespace OMS.ViewModels.Customer.CustomerEditViewModel
{
    public class AddressItemViewModel : EditViewModel<CustomerAddressDto>
    {
        private readonly GeoCodeManager _geoCodeManager;
        private readonly ZoneService _zoneService;
        private readonly NavigationExplorer _navigationExplorer;
        private readonly CustomerManager _customerManager;
        private ContactCardItemViewModel _selectedContactCard;
        private IList<ContactCardItemViewModel> _contactCards;
        private ObservableRangeCollection<NameDto> _zones;
        private bool _enableGoogleAddressSearch;
        /// <summary>
        /// The parent is held through WeakReferenceEx and read via its Target, so the getter yields
        /// null when no parent was ever set.
        /// </summary>
        private WeakReferenceEx<IContainsAddressesViewModel> _parentViewModel;
        /// <summary>
        /// Starts false; InitializeInternal sets it true for main and billing addresses, otherwise
        /// ValidateUniqueName sets it from the parent's check.
        /// </summary>
        private bool _isAddressNameUnique;
        /// <summary>
        /// Both phone flags start true and change only when the matching check command runs.
        /// </summary>
        private bool _isPhoneNumber1Unique = true;
        private bool _isPhoneNumber2Unique = true;

        public AddressItemViewModel(IValidationManager validationManager, ViewParams viewParams, GeoCodeManager geoCodeManager,
            NavigationManager navigationManager, Messenger messenger, ZoneService zoneService,
            NavigationExplorer navigationExplorer, GoogleAddressSearchViewModel googleAddressSearch,
            CustomerManager customerManager) : base(validationManager, viewParams, navigationManager, messenger)
        {
            _geoCodeManager = geoCodeManager;
            _zoneService = zoneService;
            _navigationExplorer = navigationExplorer;
            GoogleAddressSearch = googleAddressSearch;
            _customerManager = customerManager;
            // Resolved from the locator, not injected; it is initialized only for addresses that
            // are neither main nor billing.
            ContactCardSelection = DependencyLocatorBase.Resolve<ContactCardSelectionViewModel>();
        }

        public IContainsAddressesViewModel ParentViewModel
        {
            get => _parentViewModel?.Target;
            set => _parentViewModel = new WeakReferenceEx<IContainsAddressesViewModel>(value);
        }

        public AsyncDelegateCommand<SearchFilterModel> SearchZonesCommand => GetAsyncCommand(() => SearchZonesCommand, SearchZones);
        public DelegateCommand AddNewZoneCommand => GetCommand(() => AddNewZoneCommand, AddZone);
        public AsyncDelegateCommand<SearchFilterModel> SearchContactCardsCommand => GetAsyncCommand(() => SearchContactCardsCommand, SearchContactCards);
        public SimpleAsyncDelegateCommand CheckIfPhoneNumber1IsUniqueCommand => GetAsyncCommand(() => CheckIfPhoneNumber1IsUniqueCommand, CheckIfPhoneNumber1IsUnique);
        public SimpleAsyncDelegateCommand CheckIfPhoneNumber2IsUniqueCommand => GetAsyncCommand(() => CheckIfPhoneNumber2IsUniqueCommand, CheckIfPhoneNumber2IsUnique);

        public ObservableRangeCollection<NameDto> Zones { get => _zones; set => _zones = value; }
        /// <summary>
        /// In the point of sale's customer dialog, a default ticked here clears the others (UpdateIsDefault).
        /// </summary>
        public bool IsDefault
        {
            get => Model?.IsDefault ?? false;
            set
            {
                // Unlike the getter, the setter needs Model to be set. Only a point-of-sale dialog
                // parent is told about the change; for any other parent the cast gives null and
                // nothing more happens.
                Model.IsDefault = value;
                RaisePropertyChanged(() => IsDefault);
                (ParentViewModel as PointOfSaleCustomerEditDialogViewModel)?.UpdateIsDefault(this);
            }
        }
        public AddressType AddressType { get; set; }
        public bool EnableGoogleAddressSearch { get => _enableGoogleAddressSearch; set => _enableGoogleAddressSearch = value; }
        public bool AutoPrefillAddressByZipCode { get; set; }
        public bool IsAddressNameUnique { get => _isAddressNameUnique; set => _isAddressNameUnique = value; }
        public GoogleAddressSearchViewModel GoogleAddressSearch { get; set; }
        public string NameIsNotUnique => DictionaryResource.v_NameIsNotUnique;
        /// <summary>
        /// Returns the same value as Name, but without Name's validation attributes.
        /// </summary>
        public string NoValidatedName => Name;

        /// <summary>
        /// The name is limited to 100 characters. The uniqueness rule reads IsAddressNameUnique and
        /// takes its message from NameIsNotUnique.
        /// </summary>
        [StringLengthRule(100, Order = 1)]
        [ServerUniqueRule(IsUniqueProperty = nameof(IsAddressNameUnique), ErrorMessageProperty = nameof(NameIsNotUnique))]
        public string Name
        {
            get => Model?.Name;
            set
            {
                SetProperty(() => Name, () => Model.Name, Model, value);
                // Every set re-runs the uniqueness check through the parent, including sets made
                // by TryUseAddressLine1AsAddressName.
                ValidateUniqueName();
            }
        }

        [StringLengthRule(31, Order = 1)]
        public string Country { get => Model?.Country; set => SetProperty(() => Country, () => Model.Country, Model, value); }

        [StringLengthRule(21, Order = 1)]
        public string State { get => Model?.State; set => SetProperty(() => State, () => Model.State, Model, value); }

        [StringLengthRule(31, Order = 1)]
        public string City { get => Model?.City; set => SetProperty(() => City, () => Model.City, Model, value); }

        [StringLengthRule(41, Order = 1)]
        public string Address { get => Model?.Address; set => SetProperty(() => Address, () => Model.Address, Model, value); }

        [StringLengthRule(41, Order = 1)]
        public string Address2 { get => Model?.Address2; set => SetProperty(() => Address2, () => Model.Address2, Model, value); }

        [StringLengthRule(41, Order = 1)]
        public string Address3 { get => Model?.Address3; set => SetProperty(() => Address3, () => Model.Address3, Model, value); }

        /// <summary>
        /// ZipCodeRule has Order 0 and the 13-character limit has Order 1. Each set starts
        /// SetZipCode without awaiting it, so the zone and the geocode fill arrive later.
        /// </summary>
        [StringLengthRule(13, Order = 1)]
        [ZipCodeRule(Order = 0)]
        public string Zip { get => Model?.Zip; set { SetProperty(() => Zip, () => Model.Zip, Model, value); SetZipCode().Forget(); } }

        /// <summary>
        /// The geocode fill runs only when Zip has no validation errors. The zone lookup always
        /// runs, and TrySetZone itself clears the zone for an empty or invalid zip. For example,
        /// clearing the zip sets Zone to null and then still asks the parent to recheck shipping
        /// addresses.
        /// </summary>
        private async Task SetZipCode()
        {
            if (!ValidationManager.CheckErrors(nameof(Zip)))
            {
                await LoadAddress();
            }

            await TrySetZone();
            ParentViewModel.CheckShippingAddresses();
            ParentViewModel.RaiseCanExecuteChanged();
        }

        /// <summary>
        /// Note and both phones write straight to Model, with no change notification and no
        /// validation.
        /// </summary>
        public string Note { get => Model?.Note; set => Model.Note = value; }
        public string Phone { get => Model?.Phone; set => Model.Phone = value; }
        public string Phone2 { get => Model?.Phone2; set => Model.Phone2 = value; }

        /// <summary>
        /// A shipping address whose contact card selection has errors fails at once, without
        /// running the base rules. All other address types go straight to base validation.
        /// </summary>
        public override ValidationResult Validate() =>
            AddressType == AddressType.ShippingAddress && ContactCardSelection.HasValidationError()
                ? ValidationResult.Fail
                : base.Validate();

        public ContactCardSelectionViewModel ContactCardSelection { get; private set; }
        public ContactCardItemViewModel SelectedContactCard
        {
            get => _selectedContactCard;
            set
            {
                // The contact card ids are rewritten only when SetProperty reports an actual
                // change, so picking the same card again does nothing.
                if (SetProperty(() => SelectedContactCard, ref _selectedContactCard, value))
                    UpdateContactCardData(value);
            }
        }
        public IList<ContactCardItemViewModel> ContactCards { get => _contactCards; set => _contactCards = value; }
        public NameDto Zone { get => Model?.Zone; set => SetProperty(() => Zone, () => Model.Zone, Model, value); }

        /// <summary>
        /// Only a CustomerEditViewModel parent supplies contact cards, and empty cards are dropped.
        /// For other parents ContactCards keeps its previous value, and no change notification is
        /// raised here.
        /// </summary>
        public void RefreshContactCards()
        {
            if (ParentViewModel is CustomerEditViewModel customerEditViewModel)
            {
                ContactCards = customerEditViewModel.ContactCardModels.Where(x => !x.IsEmpty()).ToList();
            }
        }

        public bool IsPhoneNumber1Unique { get => _isPhoneNumber1Unique; set => _isPhoneNumber1Unique = value; }
        public bool IsPhoneNumber2Unique { get => _isPhoneNumber2Unique; set => _isPhoneNumber2Unique = value; }

        /// <summary>
        /// Only replaces Model; no property notifications are raised for the new values.
        /// </summary>
        public void Map(CustomerAddressDto model)
        {
            Model = model;
        }

        /// <summary>
        /// Combines this item's own errors with the contact card selection's errors. It must be
        /// called before DestroyInternal, which sets the selection to null.
        /// </summary>
        public bool HasValidationError()
        {
            return HasErrors || ContactCardSelection.HasValidationError();
        }

        /// <summary>
        /// Falls back in this order: Name, then Address, then the base text.
        /// </summary>
        public override string ToString()
        {
            if (!String.IsNullOrEmpty(Name))
            {
                return Name;
            }

            if (!String.IsNullOrEmpty(Address))
            {
                return Address;
            }

            return base.ToString();
        }

        /// <summary>
        /// When the parent hides the customer name on ship-to, Address holds the first street line.
        /// Otherwise Address carries the customer name (see SetCustomerName) and the street starts
        /// in Address2.
        /// </summary>
        public string GetAddressLine1()
        {
            if (ParentViewModel.HideCustomerNameOnShipTo)
            {
                return Address;
            }

            return Address2;
        }

        /// <summary>
        /// Passes this item and its name to the parent's check. Any other parent, or a null parent,
        /// leaves IsAddressNameUnique unchanged and skips the Name validation.
        /// </summary>
        public void ValidateUniqueName()
        {
            switch (ParentViewModel)
            {
                case CustomerEditViewModel customerEditViewModel:
                    IsAddressNameUnique = customerEditViewModel.IsNameUnique(this, Name);
                    Validate(() => Name);
                    customerEditViewModel.RaiseCanExecuteChanged();
                    break;
                case PointOfSaleCustomerEditDialogViewModel pointOfSaleCustomerEditDialogViewModel:
                    IsAddressNameUnique = pointOfSaleCustomerEditDialogViewModel.IsNameUnique(this, Name);
                    Validate(() => Name);
                    pointOfSaleCustomerEditDialogViewModel.RaiseCanExecuteChanged();
                    break;
            }
        }

        /// <summary>
        /// Writes the customer name into the Address line only when the parent shows it, which
        /// matches the line layout GetAddressLine1 reads.
        /// </summary>
        public void SetCustomerName(string customerName)
        {
            if (ParentViewModel.HideCustomerNameOnShipTo)
            {
                return;
            }

            Address = customerName;
        }

        /// <summary>
        /// Unhooks the Loaded and Changed handlers before destroying the children, then nulls both
        /// references so a second call skips them.
        /// </summary>
        protected override void DestroyInternal()
        {
            if (GoogleAddressSearch != null)
            {
                GoogleAddressSearch.Loaded -= AddressLoaded;
                GoogleAddressSearch.Destroy();
                GoogleAddressSearch = null;
            }

            if (ContactCardSelection != null)
            {
                ContactCardSelection.Changed.Remove(CurrentContactCardChanged);
                ContactCardSelection.Destroy();
                ContactCardSelection = null;
            }

            base.DestroyInternal();
        }

        /// <summary>
        /// Runs base initialization first. Main and billing addresses are simply marked as having a
        /// unique name. Other types initialize the contact card selection, give its current card
        /// the parent and the parent's Id, subscribe to changes and validate once.
        /// </summary>
        protected override async Task<bool> InitializeInternal()
        {
            var result = await base.InitializeInternal();

            if (AddressType is AddressType.MainAddress or AddressType.Billing)
            {
                IsAddressNameUnique = true;
            }
            else
            {
                await ContactCardSelection.Initialize();
                ContactCardSelection.CurrentContactCard.ParentViewModel = ParentViewModel;
                ContactCardSelection.CurrentContactCard.CustomerId = ParentViewModel.Id;
                ContactCardSelection.Changed.Add(CurrentContactCardChanged);
                ContactCardSelection.Validate();
            }

            // For every address type, the Google search is seeded with Address2, whatever the
            // HideCustomerNameOnShipTo flag says.
            GoogleAddressSearch.InitAddress(Address2);
            GoogleAddressSearch.Loaded += AddressLoaded;

            RefreshContactCards();

            return result;
        }

        private void CurrentContactCardChanged(object sender, CustomerContactCardModelEventArg e)
        {
            UpdateContactCardData(e.Data);
        }

        private void UpdateContactCardData(ContactCardItemViewModel value)
        {
            // Both ids come from the card and become null when the card is null, which unlinks the
            // contact.
            Model.CustomerContactCardIdForSave = value?.IdsForSave;
            Model.CustomerContactCardId = value?.Id;
            ParentViewModel.RaiseCanExecuteChanged();
        }

        /// <summary>
        /// Runs only when AutoPrefillAddressByZipCode is set. If any one of the three geocode
        /// fields is non-empty, all three are copied: a geocode with only a city also overwrites
        /// the existing country and state with empty values.
        /// </summary>
        private async Task LoadAddress()
        {
            if (!AutoPrefillAddressByZipCode)
            {
                return;
            }

            GeoCodeModel geoCode = await _geoCodeManager.LoadGeoCode(Zip);

            if (!String.IsNullOrEmpty(geoCode.City) || !String.IsNullOrEmpty(geoCode.Country) || !String.IsNullOrEmpty(geoCode.State))
            {
                City = geoCode.City;
                Country = geoCode.Country;
                State = geoCode.State;
            }
        }

        /// <summary>
        /// Passes a null Id and the typed text to the zone dialog through ViewParams. The zone
        /// changes only when the dialog returns true with an active zone; a cancel, no result or an
        /// inactive zone keeps the current one.
        /// </summary>
        private void AddZone(string name)
        {
            ViewParams["Id"] = null;
            ViewParams["AddNewSearch"] = name;

            DialogResult result = _navigationExplorer.ShowZoneEditDialog();
            if (result.Result.HasValue)
            {
                if (result.Result.Value)
                {
                    ZoneDto selectedZone = result.GetOutputResult<ZoneDto>();
                    if (selectedZone.Inactive)
                    {
                        return;
                    }

                    Zone = new NameDto {
                        Id = selectedZone.Id,
                        Name = selectedZone.Name
                    };
                }
            }
        }

        /// <summary>
        /// A filter with Skip 0 replaces the collection and raises the change notification; later
        /// pages append to it, so the first page must load before any later one. Returns whether
        /// this page had any results, so an empty page gives false.
        /// </summary>
        private async Task<bool> SearchZones(SearchFilterModel filter)
        {
            IList<NameDto> result = await _zoneService.SearchByName(new ZoneFilter(filter.GetNameFilter()));

            if (filter.Skip == 0)
            {
                Zones = new ObservableRangeCollection<NameDto>(result);
                RaisePropertyChanged(() => Zones);
            }
            else
            {
                Zones.AddRange(result);
            }

            return result.Any();
        }

        private void AddressLoaded(object sender, OrderAddressDto address)
        {
            if (!ParentViewModel.HideCustomerNameOnShipTo)
            {
                Model.Address2 = address.Address2;
                Model.Address3 = address.Address3;
            }
            else
            {
                Model.Address = address.Address2;
                Model.Address2 = address.Address3;
                Model.Address3 = null;
            }

            Model.City = address.City;
            Model.Country = address.Country;
            Model.State = address.State;
            Model.Zip = address.Zip;

            TryUseAddressLine1AsAddressName();

            // The zone lookup is started but not awaited.
            TrySetZone().Forget();

            RaisePropertiesChanged();
        }

        /// <summary>
        /// Checks the number against the parent's Id and stores the result in the flag without
        /// raising a change notification.
        /// </summary>
        private async Task CheckIfPhoneNumber1IsUnique()
        {
            IsPhoneNumber1Unique = await _customerManager.CheckPhoneNumberUnique(Phone, ParentViewModel.Id);
        }

        private async Task CheckIfPhoneNumber2IsUnique()
        {
            IsPhoneNumber2Unique = await _customerManager.CheckPhoneNumberUnique(Phone2, ParentViewModel.Id);
        }

        /// <summary>
        /// Uses the same choice of first street line as GetAddressLine1. Assigning Name also
        /// re-runs the uniqueness check.
        /// </summary>
        private void TryUseAddressLine1AsAddressName()
        {
            if (!ParentViewModel.UseAddressLine1AsAddressName)
            {
                return;
            }

            string address1 = ParentViewModel.HideCustomerNameOnShipTo ? Address : Address2;
            Name = address1;
        }

        /// <summary>
        /// An empty or invalid zip clears the zone; otherwise the zone is fetched from the service
        /// by zip.
        /// </summary>
        private async Task TrySetZone()
        {
            if (String.IsNullOrEmpty(Zip) || !IsValid(() => Zip))
            {
                Zone = null;
                return;
            }

            Zone = await _zoneService.GetByZip(Zip);
        }

        private void RaiseError()
        {
            RaisePropertyChanged(() => HasErrors, false, true);
        }

        /// <summary>
        /// Filters non-empty cards that match the search text and returns a completed true even
        /// when nothing matches. Parents other than CustomerEditViewModel leave the list unchanged.
        /// </summary>
        private Task<bool> SearchContactCards(SearchFilterModel filter)
        {
            if (ParentViewModel is CustomerEditViewModel customerEditViewModel)
            {
                ContactCards = customerEditViewModel.ContactCardModels.Where(x => !x.IsEmpty() && x.Match(filter.Search)).ToList();
                RaisePropertyChanged(() => ContactCards);
            }

            return Task.FromResult(true);
        }
    }
}
