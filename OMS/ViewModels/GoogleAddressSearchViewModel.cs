/*
 * Searches places for an address and turns a chosen place into an OrderAddressDto.
 * SearchPlacesCommand fills Places using the filter text, the typed query or the selected place's
 * name. Selecting a place fetches its full address, passes it to Loaded, and then clears the
 * selection and the query. InitAddress seeds the query from an existing address line.
 */
using MireDex.Client.Commands;
using MireDex.Client.Utils;
using OMS.Core.Base;
using OMS.Core.Providers;
using OMS.Domain.Models.Filter;
using OMS.Shared.Common;
using OMS.Shared.Common.Managers.Address;
using OMS.Shared.Common.Managers.Address.Models.Place;
using OMS.Shared.Common.Models.Address;
using OMS.Utils;
using OMS.Utils.Helpers.Messenger;
using OMS.ViewModels.Core;
using OMS.ViewModels.Core.Attributes;
using OMS.ViewModels.Core.Base;
using OMS.ViewModels.Core.Navigation;
using OMS.ViewModels.Core.Validation;

namespace OMS.ViewModels
{
    public class GoogleAddressSearchViewModel : ValidationViewModel
    {
        #region Readonly

        private readonly PlaceManager _placeManager;
        private readonly CompanySettingsProvider _companySettingsProvider;

        #endregion

        #region Properties

        private ObservableRangeCollection<PlaceListItem> _places;
        private PlaceListItem _selectedPlace;
        private string _searchQuery;

        #endregion

        #region Commands

        public AsyncDelegateCommand<SearchFilterModel> SearchPlacesCommand => GetAsyncCommand<AsyncDelegateCommand<SearchFilterModel>, SearchFilterModel>(() => SearchPlacesCommand, SearchPlaces);

        #endregion

        #region Private Methods

        /// <summary>
        /// Called from the SelectedPlace setter, which cannot await. A null selection does nothing.
        /// </summary>
        private async void SetAddress(PlaceListItem place)
        {
            if (place is null)
            {
                return;
            }

            await SetAddressAsync(place);
        }

        private async Task<bool> SetAddressAsync(PlaceListItem place)
        {
            var settings = await _companySettingsProvider.Get();

            var address = await _placeManager.Get(place.PlaceId, settings.MakeAddressCAPSed);
            // When no address comes back, the selection stays in place and Loaded is not raised.
            if (address is null)
            {
                return false;
            }

            Loaded?.Invoke(this, address);

            // Clearing the field directly rather than through SelectedPlace keeps the setter and
            // SetAddress from running again. RaisePropertiesChanged then refreshes the view for
            // both cleared values.
            _selectedPlace = null;
            SearchQuery = null;
            RaisePropertiesChanged();

            return true;
        }

        private async Task<bool> SearchPlaces(SearchFilterModel filter)
        {
            // The first non-null value is used: filter.Search, then SearchQuery, then the selected
            // place's name. An empty string counts as set.
            var places = await _placeManager.Search(filter.Search ?? SearchQuery ?? SelectedPlace?.Name);
            // The collection is refilled rather than replaced, because Places has no setter and
            // the view keeps the same instance.
            Places.Clear();
            Places.AddRange(places);
            return true;
        }

        #endregion

        #region Constructors

        public GoogleAddressSearchViewModel(
            IValidationManager validationManager,
            NavigationManager navigationManager,
            Messenger messenger,
            ViewParams viewParams,
            PlaceManager placeManager,
            CompanySettingsProvider companySettingsProvider)
            : base(validationManager, navigationManager, messenger, viewParams)
        {
            _placeManager = placeManager;
            _places = new ObservableRangeCollection<PlaceListItem>();
            _companySettingsProvider = companySettingsProvider;
        }

        #endregion

        #region Methods

        /// <summary>
        /// Puts the line into the search box without running a search; results appear only when
        /// SearchPlacesCommand executes.
        /// </summary>
        public void InitAddress(string addressLine)
        {
            SearchQuery = addressLine;
            Validate(() => SelectedPlace);
            RaisePropertyChanged(() => SelectedPlace, false);
        }

        #endregion

        #region Public Properties

        /// <summary>
        /// Stored wrapped in WeakReferenceEx; the getter yields null when it was never set.
        /// </summary>
        public IBaseViewModel ParentViewModel
        {
            get
            {
                return _parentViewModel?.Target;
            }

            set
            {
                _parentViewModel = new WeakReferenceEx<IBaseViewModel>(value);
            }
        }

        [StringLengthRule(41)]
        public string SearchQuery
        {
            get
            {
                return _searchQuery;
            }

            set => SetProperty(() => SearchQuery, ref _searchQuery, value);
        }

        public ObservableRangeCollection<PlaceListItem> Places
        {
            get
            {
                return _places;
            }
        }

        public PlaceListItem SelectedPlace
        {
            get
            {
                return _selectedPlace;
            }
            set
            {
                // A different place starts the address lookup at once, while assigning the same
                // place again does nothing.
                if (SetProperty(() => SelectedPlace, ref _selectedPlace, value))
                {
                    SetAddress(value);
                }
            }
        }

        #endregion

        #region Fields

        private WeakReferenceEx<IBaseViewModel> _parentViewModel;

        #endregion

        #region Delegates

        /// <summary>
        /// Invoked with the resolved address before the selection and query are cleared.
        /// </summary>
        public EventHandler<OrderAddressDto> Loaded;

        #endregion
    }
}
