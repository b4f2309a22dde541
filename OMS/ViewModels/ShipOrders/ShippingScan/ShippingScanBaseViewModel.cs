/*
 * Shared base for shipping scan screens that turns a scanned barcode or a typed name into a
 * selling item. A scan goes through SearchItem to a barcode-only search. Exactly one hit is handed
 * to the overridable SetItem, several hits list their names in FoundMoreThanOneItemText, and no
 * hit puts the scanned value in NotFoundBarcode with a warning sound on Windows. A separate paged
 * name search fills Items, and a selection from that list also reaches SetItem. Initialization
 * loads the company settings, and their DontAutomaticallyAllocateFromStorageLocation flag is
 * passed to each item search as ExcludeStorageLocations.
 */
using MireDex.Client.Commands;
using MireDex.Client.Utils;
using MireDex.Client.ViewModels;
using Microsoft.VisualStudio.Threading;
using OMS.Core.Providers;
using OMS.Domain.Models.Filter;
using OMS.Models.Shared.Filter;
using OMS.Models.Shared.Item.SellingItem;
using OMS.Models.Shared.Settings;
using OMS.Remote.Services.Item;
using OMS.Shared.Common.Enums;
using OMS.UnitOfMeasure.Models.Enums;
using OMS.Utils;
using OMS.Utils.Helpers.Messenger;
using OMS.ViewModels.Core.Base;
using OMS.ViewModels.Core.Navigation;
using System.Media;

namespace OMS.ViewModels.ShipOrders.ShippingScan
{
    public class ShippingScanBaseViewModel : BaseViewModel
    {
        private readonly ItemService _itemService;
        private readonly ITransactionNavigationHelper _transactionNavigationHelper;
        private readonly CompanySettingsProvider _companySettingsProvider;
        private string _searchQuery;
        private string _notFoundBarcode;
        private bool _hasUom;
        private bool _searchQueryFocused;
        private string _foundMoreThanOneItemText;
        /// <summary>
        /// Stays null until the first name search with Skip 0 has run.
        /// </summary>
        private ObservableRangeCollection<SellingItemModel> _items = null;
        private SellingItemModel _selectedItem;

        public ShippingScanBaseViewModel(
            NavigationManager navigationManager,
            Messenger messenger,
            ViewParams viewParams,
            ItemService itemService,
            ITransactionNavigationHelper transactionNavigationHelper,
            CompanySettingsProvider settingsProvider
            ) : base(navigationManager, messenger, viewParams)
        {
            _itemService = itemService;
            _transactionNavigationHelper = transactionNavigationHelper;
            _companySettingsProvider = settingsProvider;
        }

        public AsyncDelegateCommand<SearchFilterModel> SearchItemsByNameCommand => GetAsyncCommand(() => SearchItemsByNameCommand, SearchItemsByNameAsync);

        public DelegateCommand OpenShipOrderCommand => GetCommand<DelegateCommand, long>(() => OpenShipOrderCommand, OpenShipOrder);
        /// <summary>
        /// The scan box runs the lookup on Enter, with what it holds.
        /// </summary>
        public DelegateCommand SearchItemCommand => GetCommand<DelegateCommand, string>(() => SearchItemCommand, SearchItem);

        public ObservableRangeCollection<SellingItemModel> Items
        {
            get => _items;
            private set
            {
                _items = value;
                RaisePropertyChanged(() => Items);
            }
        }

        public string FoundMoreThanOneItemText
        {
            get => _foundMoreThanOneItemText;
            private set
            {
                _foundMoreThanOneItemText = value;
                RaisePropertyChanged(() => FoundMoreThanOneItemText);
            }
        }

        public string SearchQuery
        {
            get => _searchQuery;
            set
            {
                _searchQuery = value;
                RaisePropertyChanged(() => SearchQuery);
            }
        }

        public string NotFoundBarcode
        {
            get => _notFoundBarcode;
            private set
            {
                _notFoundBarcode = value;
                RaisePropertyChanged(() => NotFoundBarcode);
            }
        }

        /// <summary>
        /// Only derived classes can set this; this class never changes it.
        /// </summary>
        public bool HasUom
        {
            get => _hasUom;
            protected set
            {
                _hasUom = value;
                RaisePropertyChanged(() => HasUom);
            }
        }

        public bool SearchQueryFocused { get => _searchQueryFocused; set { _searchQueryFocused = value; RaisePropertyChanged(() => SearchQueryFocused); } }

        public SellingItemModel SelectedItem
        {
            get => _selectedItem;
            set
            {
                _selectedItem = value;
                RaisePropertyChanged(() => SelectedItem);
                // Every assignment, including null, is passed straight on to SetItem.
                SetItem(value);
            }
        }

        public bool DontAutomaticallyAllocateFromStorageLocation { get; set; }

        /// <summary>
        /// The two error texts are kept mutually exclusive by the helpers below: showing one clears
        /// the other, and ClearErrors resets both after a unique match.
        /// </summary>
        protected void ClearErrors()
        {
            NotFoundBarcode = null;
            FoundMoreThanOneItemText = null;
        }

        protected void ShowFindMoreThanOneItem(IEnumerable<string> names)
        {
            FoundMoreThanOneItemText = string.Join('\n', names);
            NotFoundBarcode = null;
        }

        protected void ShowNotFoundBarcode(string itemName)
        {
            FoundMoreThanOneItemText = null;
            NotFoundBarcode = itemName;
        }

        protected void ClearSearchField()
        {
            // Writes the backing fields directly so that clearing the selection does not call
            // SetItem with null, then raises both notifications so the view still updates.
            _searchQuery = null;
            _selectedItem = null;
            RaisePropertyChanged(() => SearchQuery);
            RaisePropertyChanged(() => SelectedItem);
        }

        /// <summary>
        /// Hook for derived screens, called with a unique barcode match and with each SelectedItem
        /// assignment; it does nothing here.
        /// </summary>
        protected virtual void SetItem(SellingItemModel item)
        {
        }

        protected override async Task<bool> InitializeInternal()
        {
            await base.InitializeInternal();
            CompanySettingsDto companySettingsDto = await _companySettingsProvider.Get();
            // Until this runs, DontAutomaticallyAllocateFromStorageLocation keeps its default of
            // false.
            DontAutomaticallyAllocateFromStorageLocation = companySettingsDto.DontAutomaticallyAllocateFromStorageLocation;
            return true;
        }

        private void OpenShipOrder(long id)
        {
            // The navigation task is started with Forget, so this command returns at once and does
            // not wait for the ship order to open.
            _transactionNavigationHelper.OpenTransaction(BusinessObjectType.ShipOrder, id).Forget();
        }

        private async Task<bool> SearchItemsByNameAsync(SearchFilterModel model)
        {
            // Unlike the scan lookup, this search does not set SearchOnlyByBarcode and uses the
            // caller's paging instead of fetching everything.
            var filter = new SellingItemFilter
            {
                Name = model.Search,
                UomType = UnitOfMeasureBusinessObjectType.None,
                ExcludeStorageLocations = DontAutomaticallyAllocateFromStorageLocation,
                Skip = model.Skip,
                Take = model.Take
            };

            var items = await _itemService.Search(filter);

            // A Skip of 0 replaces Items with a new collection, and later pages append to it; the
            // returned flag tells whether this page held any items.
            if (filter.Skip == 0)
            {
                Items = new ObservableRangeCollection<SellingItemModel>(items);
            }
            else
            {
                Items.AddRange(items);
            }

            return items.Any();
        }

        private async void SearchItem(string value)
        {
            // SearchItemsAsync also returns true when nothing is found, because it has already played a
            // sound itself, so the sound is played here only when it returns false.
            if (!await SearchItemsAsync(value.StartsWith('A') ? value.Remove(0, 1) : value) && System.OperatingSystem.IsWindows())
                SystemSounds.Exclamation.Play();
        }

        private async Task<bool> SearchItemsAsync(string name)
        {
            // An empty or null value searches nothing and returns false, so the caller plays the
            // warning sound.
            if (string.IsNullOrEmpty(name))
            {
                return false;
            }

            var filter = new SellingItemFilter
            {
                Name = name,
                UomType = UnitOfMeasureBusinessObjectType.None,
                ExcludeStorageLocations = DontAutomaticallyAllocateFromStorageLocation,
                SearchOnlyByBarcode = true,
                Skip = 0,
                Take = int.MaxValue
            };

            var items = await _itemService.Search(filter);
            if (items.Count() == 1)
            {
                ClearErrors();
                SetItem(items.First());
                return true;
            }

            if (items.Count() > 1)
            {
                // With several matches, their names are listed one per line and the scan box is
                // emptied for the next scan, but no item is set, and returning false lets the
                // caller sound the warning.
                ShowFindMoreThanOneItem(items.Select(x => x.Name));
                _searchQuery = null;
                RaisePropertyChanged(() => SearchQuery);

                return false;
            }

            // With no match, the scanned value is shown as not found and the scan box is emptied.
            ShowNotFoundBarcode(name);
            _searchQuery = null;
            if (System.OperatingSystem.IsWindows())
                SystemSounds.Exclamation.Play();
            RaisePropertyChanged(() => SearchQuery);

            return true;
        }
    }
}
