/*
 * Holds the filter state and status selections for a tabbed receiving screen and sends each search
 * to one of four child lists: open purchase orders, container load tracking, open transfer orders,
 * or item receipts of the receive or return type. The filter fields feed the Build*Filter methods,
 * which turn the current selections into request models. Search first reloads the tab counters
 * from one combined filter, then passes the tab's own filter to the list for SelectedTab, creating
 * that list on first use. InitializeInternal must run first: it creates the transfer list, builds
 * both status collections, applies the default warehouse and any preselected item, loads the
 * lookup dictionaries and then searches. Lookup commands fill the drop-down collections, and
 * ClearFilter restores the defaults before searching again.
 */
using OMS.Core.Providers;
using OMS.Domain.Models.Filter;
using OMS.Domain.Models.User;
using OMS.Locators;
using OMS.Navigation;
using OMS.Remote.Services.Dictionaries;
using OMS.Remote.Services.Item;
using OMS.Remote.Services.Orders.ItemReceipt;
using OMS.Remote.Services.Orders.PurchaseOrder;
using OMS.Remote.Services.User;
using OMS.Shared.Common.Enums;
using OMS.Shared.Common.Enums.Dictionaries;
using OMS.ViewModels.Item;
using OMS.ViewModels.ItemReceipt.OpenPoList;
using OMS.ViewModels.TransferOrder.List;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using MireDex.Client.Commands;
using MireDex.Client.Utils;
using OMS.Core.Base.Security;
using OMS.Models.Shared.Base;
using OMS.Models.Shared.ContainerLoadOrder;
using OMS.Models.Shared.Dictionaries.Brand;
using OMS.Models.Shared.Dictionaries.Shipment;
using OMS.Models.Shared.Enums.ItemReceipt;
using OMS.Models.Shared.Filter;
using OMS.Models.Shared.Filter.PurchaseOrder;
using OMS.Models.Shared.Item.SellingItem;
using OMS.Models.Shared.ItemReceipt;
using OMS.Models.Shared.Vendor;
using OMS.Remote.Services;
using OMS.Shared.Common.DateRange;
using OMS.Shared.Common.Enums.ContainerLoadOrder;
using OMS.Utils;
using OMS.Utils.Helpers.Messenger;
using OMS.Utils.Settings;
using OMS.ViewModels.Core.Base;
using OMS.ViewModels.Core.Base.Interfaces;
using OMS.ViewModels.Core.Navigation;
using Microsoft.VisualStudio.Threading;
using OMS.Models.Shared.Filter.Vendor;
using OMS.Models.Shared.Filter.DynamicDictionary;
using OMS.Shared.Common.Enums.TransferOrder;
using OMS.ViewModels.Core.Locators;
using OMS.Models.Shared;

namespace OMS.ViewModels.ItemReceipt
{
    /// <summary>
    /// The view model is handed to the child lists and status entries as their parent, through
    /// Parent or ParentViewModel, so they hold a reference back to this object's filter state.
    /// </summary>
    public class ItemReceiptTabListViewModel : BaseViewModel, IListViewModelWithStatuses
    {
        /// <summary>
        /// True when every container load status is selected or none is; in both cases
        /// GetSelectedContainerLoadOrderStatuses sends every listed status. Only CheckSelection,
        /// ClearContainerLoadFilter and InitializeInternal write it, so its read-only property has
        /// its change raised by hand.
        /// </summary>
        private bool _allShipmentLoadTrackingStatusesSelected;
        private ObservableRangeCollection<StatusViewModel> _shipmentLoadTrackingStatuses;
        private ObservableRangeCollection<VendorListDto> _shippers;
        private ObservableRangeCollection<SellingItemModel> _itemFilterList;
        private ObservableRangeCollection<ShipmentPortDto> _exportPorts;

        private ObservableRangeCollection<ShipmentPortDto> _importPorts;

        private string _cltNumber;

        private VendorListDto _selectedShipper;
        private string _bookingNumber;

        private string _containerSize;

        private string _containerNumber;

        private string _poNumber;

        private SellingItemModel _selectedItem;
        private ShipmentPortDto _selectedExportPort;
        private ShipmentPortDto _selectedImportPort;

        /// <summary>
        /// Each container DateRange is split into a From and a To value in
        /// BuildContainerLoadOrderFilter; a null range gives null for both ends.
        /// </summary>
        private DateRange _scheduledDeliveryDate;

        private DateRange _estimateDepartureDate;

        private DateRange _vesselArriveDate;
        private ObservableRangeCollection<VendorListDto> _forwarders;

        private VendorListDto _selectedForwarder;
        private DateRange _poDateRange;

        private DateRange _expectedDateRange;

        private string _vendorPoNumber;
        private string _number;

        private string _referenceNumber;
        private DateRange _receiptReturnDateRange;
        private DateRange _deliveryDateRange;
        /// <summary>
        /// Amount is sent to the item receipt filter as text through decimal.ToString(), which
        /// formats with the current culture.
        /// </summary>
        private decimal? _amount;

        /// <summary>
        /// Read by both the open purchase order filter and the item receipt filter; ClearFilter
        /// sets it back to false.
        /// </summary>
        private bool _showOnlyOrdersWithNotChangedPrice;

        /// <summary>
        /// Each lookup command calls a method that takes a SearchFilterModel carrying Search, Skip
        /// and Take, and that returns a bool. The shipper and forwarder lookups load only the first
        /// page, while the item and port lookups page.
        /// </summary>
        public AsyncDelegateCommand<SearchFilterModel> SearchShippersByNameCommand => GetAsyncCommand<AsyncDelegateCommand<SearchFilterModel>, SearchFilterModel>(() => SearchShippersByNameCommand, SearchShippersByName);

        public AsyncDelegateCommand<SearchFilterModel> SearchItemByNameCommand => GetAsyncCommand<AsyncDelegateCommand<SearchFilterModel>, SearchFilterModel>(() => SearchItemByNameCommand, SearchItems);

        public AsyncDelegateCommand<SearchFilterModel> SearchShipmentImportPortCommand => GetAsyncCommand<AsyncDelegateCommand<SearchFilterModel>, SearchFilterModel>(() => SearchShipmentImportPortCommand, SearchShipmentImportPort);

        public AsyncDelegateCommand<SearchFilterModel> SearchShipmentExportPortCommand => GetAsyncCommand<AsyncDelegateCommand<SearchFilterModel>, SearchFilterModel>(() => SearchShipmentExportPortCommand, SearchShipmentExportPort);

        public AsyncDelegateCommand<SearchFilterModel> SearchForwardersByNameCommand => GetAsyncCommand<AsyncDelegateCommand<SearchFilterModel>, SearchFilterModel>(() => SearchForwardersByNameCommand, SearchForwardersByName);

        /// <summary>
        /// Entries are StatusViewModel&lt;ContainerLoadOrderStatus&gt; objects built in
        /// InitShipmentLoadTrackingStatuses. GetSelectedContainerLoadOrderStatuses and
        /// MapContainerLoadCounters read them through that generic type.
        /// </summary>
        public ObservableRangeCollection<StatusViewModel> ShipmentLoadTrackingStatuses { get => _shipmentLoadTrackingStatuses; set { _shipmentLoadTrackingStatuses = value; RaisePropertyChanged(() => ShipmentLoadTrackingStatuses); } }

        public ObservableRangeCollection<VendorListDto> Shippers { get => _shippers; set { _shippers = value; RaisePropertyChanged(() => Shippers); } }

        public ObservableRangeCollection<SellingItemModel> ItemFilterList { get => _itemFilterList; set { _itemFilterList = value; RaisePropertyChanged(() => ItemFilterList); } }

        public ObservableRangeCollection<ShipmentPortDto> ExportPorts { get => _exportPorts; set { _exportPorts = value; RaisePropertyChanged(() => ExportPorts); } }

        public ObservableRangeCollection<VendorListDto> Forwarders { get => _forwarders; set { _forwarders = value; RaisePropertyChanged(() => Forwarders); } }

        public ObservableRangeCollection<ShipmentPortDto> ImportPorts { get => _importPorts; set { _importPorts = value; RaisePropertyChanged(() => ImportPorts); } }

        /// <summary>
        /// True as soon as one status is selected; it has no setter, so CheckSelection raises its
        /// change.
        /// </summary>
        public bool CanUnselectAllShipmentLoadTrackingStatuses => ShipmentLoadTrackingStatuses.Any(x => x.Selected);

        public bool AllShipmentLoadTrackingStatusesSelected => _allShipmentLoadTrackingStatusesSelected;

        public string CltNumber { get => _cltNumber; set { _cltNumber = value; RaisePropertyChanged(() => CltNumber); } }

        public VendorListDto SelectedShipper { get => _selectedShipper; set { _selectedShipper = value; RaisePropertyChanged(() => SelectedShipper); } }

        public string BookingNumber { get => _bookingNumber; set { _bookingNumber = value; RaisePropertyChanged(() => BookingNumber); } }

        public string ContainerSize { get => _containerSize; set { _containerSize = value; RaisePropertyChanged(() => ContainerSize); } }

        public string ContainerNumber { get => _containerNumber; set { _containerNumber = value; RaisePropertyChanged(() => ContainerNumber); } }

        public string PONumber { get => _poNumber; set { _poNumber = value; RaisePropertyChanged(() => PONumber); } }

        /// <summary>
        /// Shared by the container, open purchase order and item receipt filters. It can be preset
        /// from the "InputModel" view param, and ClearContainerLoadFilter clears it for all three
        /// filters.
        /// </summary>
        public SellingItemModel SelectedItem { get => _selectedItem; set { _selectedItem = value; RaisePropertyChanged(() => SelectedItem); } }

        public DateRange PODateRange { get => _poDateRange; set { _poDateRange = value; RaisePropertyChanged(() => PODateRange); } }

        public DateRange ExpectedDateRange { get => _expectedDateRange; set { _expectedDateRange = value; RaisePropertyChanged(() => ExpectedDateRange); } }

        public string VendorPONumber { get => _vendorPoNumber; set { _vendorPoNumber = value; RaisePropertyChanged(() => VendorPONumber); } }
        /// <summary>
        /// Sent as CreatedBy in the open purchase order filter. For users with the
        /// VendorAcknowledgment role it starts as the current user, and ClearFilter restores that
        /// user; for everyone else it resets to null.
        /// </summary>
        public OMS.Domain.Models.User.UserModel SelectedUser { get => _selectedUser; set { _selectedUser = value; RaisePropertyChanged(() => SelectedUser); } }
        public ObservableRangeCollection<OMS.Domain.Models.User.UserModel> Users { get => _users; set { _users = value; RaisePropertyChanged(() => Users); } }

        public VendorListDto SelectedForwarder { get => _selectedForwarder; set { _selectedForwarder = value; RaisePropertyChanged(() => SelectedForwarder); } }

        public ShipmentPortDto SelectedExportPort { get => _selectedExportPort; set { _selectedExportPort = value; RaisePropertyChanged(() => SelectedExportPort); } }

        public ShipmentPortDto SelectedImportPort { get => _selectedImportPort; set { _selectedImportPort = value; RaisePropertyChanged(() => SelectedImportPort); } }

        public DateRange ScheduledDeliveryDate { get => _scheduledDeliveryDate; set { _scheduledDeliveryDate = value; RaisePropertyChanged(() => ScheduledDeliveryDate); } }

        public DateRange EstimateDepartureDate { get => _estimateDepartureDate; set { _estimateDepartureDate = value; RaisePropertyChanged(() => EstimateDepartureDate); } }

        public DateRange VesselArriveDate { get => _vesselArriveDate; set { _vesselArriveDate = value; RaisePropertyChanged(() => VesselArriveDate); } }

        /// <summary>
        /// The shipper lookup loads only the first page. A request whose Skip is not 0 returns
        /// false without calling the service. The first page replaces Shippers and returns true
        /// even when it is empty. The query is the same active-vendor search used for forwarders
        /// and vendors.
        /// </summary>
        private async Task<bool> SearchShippersByName(SearchFilterModel filter)
        {
            if (filter.Skip != 0)
            {
                return false;
            }

            var shippers = await _vendorService.SearchVendors(
                VendorBaseFilter.FromNameFilter(filter.GetNameFilter(), activeState: ActiveState.Active));

            Shippers = new ObservableRangeCollection<VendorListDto>(shippers);

            return true;
        }

        /// <summary>
        /// The item lookup pages. Skip 0 starts a new ItemFilterList, any later page is appended,
        /// and the result tells whether this page returned any item. Example with Take 20: Skip 0
        /// yields 20 items and true, Skip 20 appends 5 and returns true, Skip 40 yields none and
        /// returns false.
        /// </summary>
        private async Task<bool> SearchItems(SearchFilterModel filter)
        {
            var items = await _itemService.Search(new SellingItemFilter(filter.Search, filter.Skip, filter.Take));

            if (filter.Skip == 0)
            {
                ItemFilterList = new ObservableRangeCollection<SellingItemModel>(items);
            }
            else
            {
                ItemFilterList.AddRange(items);
            }

            return items.Any();
        }

        /// <summary>
        /// Skip and Take are applied by the service to ports of every type, and only ImportPort
        /// entries are kept afterwards, so a page may hold fewer than Take rows. Example: a page of
        /// 20 ports with 12 import and 8 export adds 12 entries. The method returns false when the
        /// page held no import port, even if it held other ports.
        /// </summary>
        private async Task<bool> SearchShipmentImportPort(SearchFilterModel filter)
        {
            // The port search takes the name and the page. Filtering by type happens on the client.
            var ports = (await _shipmentPortService.Search(new ShipmentPortFilter
                {
                    Name = filter.Search,
                    Skip = filter.Skip,
                    Take = filter.Take
                }))
                .Where(x => x.Type == ShipmentPortType.ImportPort);

            if (filter.Skip == 0)
            {
                ImportPorts = new ObservableRangeCollection<ShipmentPortDto>(ports);
            }
            else
            {
                ImportPorts.AddRange(ports);
            }

            return ports.Any();
        }

        /// <summary>
        /// Works the same way as the import port lookup, but keeps ExportPort entries and fills
        /// ExportPorts.
        /// </summary>
        private async Task<bool> SearchShipmentExportPort(SearchFilterModel filter)
        {
            var ports = (await _shipmentPortService.Search(new ShipmentPortFilter
                {
                    Name = filter.Search,
                    Skip = filter.Skip,
                    Take = filter.Take
                }))
                .Where(x => x.Type == ShipmentPortType.ExportPort);

            if (filter.Skip == 0)
            {
                ExportPorts = new ObservableRangeCollection<ShipmentPortDto>(ports);
            }
            else
            {
                ExportPorts.AddRange(ports);
            }

            return ports.Any();
        }

        /// <summary>
        /// Follows the first-page-only pattern of the shipper lookup: pages after the first return
        /// false, and the first page replaces Forwarders with active vendors.
        /// </summary>
        private async Task<bool> SearchForwardersByName(SearchFilterModel filter)
        {
            if (filter.Skip != 0)
            {
                return false;
            }

            var forwarders = await _vendorService.SearchVendors(
                VendorBaseFilter.FromNameFilter(filter.GetNameFilter(), activeState: ActiveState.Active));

            Forwarders = new ObservableRangeCollection<VendorListDto>(forwarders);

            return true;
        }

        /// <summary>
        /// Builds one selected entry for each ContainerLoadOrderStatus value except Deleted, in the
        /// order Enum.GetValues returns them, and adds them in a single AddRange. Together with the
        /// all-selected flag set in InitializeInternal, the container filter starts with every
        /// listed status.
        /// </summary>
        private void InitShipmentLoadTrackingStatuses()
        {
            ShipmentLoadTrackingStatuses = new ObservableRangeCollection<StatusViewModel>();

            var statuses = Enum.GetValues(typeof(ContainerLoadOrderStatus))
                .Cast<ContainerLoadOrderStatus>()
                .ToList();

            var statusList = new List<StatusViewModel>();
            foreach (var status in statuses)
            {
                // Deleted never enters the list, so it is never shown and never sent by
                // GetSelectedContainerLoadOrderStatuses.
                if (status == ContainerLoadOrderStatus.Deleted)
                {
                    continue;
                }

                var statusModel = new StatusViewModel<ContainerLoadOrderStatus> { ParentViewModel = this, Value = status };
                statusModel.SetSelection(true);

                statusList.Add(statusModel);
            }

            ShipmentLoadTrackingStatuses.AddRange(statusList);
        }

        /// <summary>
        /// Maps the container tab's fields into one ContainerLoadOrderFilterModel; each null
        /// selection or range becomes a null id or date. VendorId and WarehouseId come from the
        /// vendor and warehouse shared with the other tabs. ItemId comes from SelectedItem, which
        /// may be preset by the view params.
        /// </summary>
        private ContainerLoadOrderFilterModel BuildContainerLoadOrderFilter()
        {
            var containerLoadOrderFilter = new ContainerLoadOrderFilterModel
            {
                CltNumber = CltNumber,
                VendorId = SelectedVendor?.Id,
                ForwarderId = SelectedForwarder?.Id,
                ShipperId = SelectedShipper?.Id,
                BookingNumber = BookingNumber,
                ItemId = SelectedItem?.Id,
                PONumber = PONumber,
                ContainerSize = ContainerSize,
                ContainerNumber = ContainerNumber,
                ScheduledDeliveryDateFrom = ScheduledDeliveryDate?.StartDate,
                ScheduledDeliveryDateTo = ScheduledDeliveryDate?.EndDate,
                EstimateDepartureDateFrom = EstimateDepartureDate?.StartDate,
                EstimateDepartureDateTo = EstimateDepartureDate?.EndDate,
                VesselArriveDateFrom = VesselArriveDate?.StartDate,
                VesselArriveDateTo = VesselArriveDate?.EndDate,
                ShipmentExportPortId = SelectedExportPort?.Id,
                ShipmentImportPortId = SelectedImportPort?.Id,
                Statuses = GetSelectedContainerLoadOrderStatuses(),
                WarehouseId = Warehouse?.Id
        };

            return containerLoadOrderFilter;
        }

        /// <summary>
        /// Returns the container statuses to send. When the all-selected flag is set, every listed
        /// status is returned, so selecting all and selecting none give the same list. Otherwise
        /// only the selected ones are returned. The Cast relies on every entry being the generic
        /// container type, which InitShipmentLoadTrackingStatuses guarantees. Example: with Draft
        /// and Open selected and others not, the result is [Draft, Open].
        /// </summary>
        private List<ContainerLoadOrderStatus> GetSelectedContainerLoadOrderStatuses()
        {
            if (AllShipmentLoadTrackingStatusesSelected)
            {
                return ShipmentLoadTrackingStatuses
                    .Cast<StatusViewModel<ContainerLoadOrderStatus>>()
                    .Select(x => x.Value)
                    .ToList();
            }

            var selectedStatuses = ShipmentLoadTrackingStatuses
                .Where(x => x is StatusViewModel<ContainerLoadOrderStatus> && (AllShipmentLoadTrackingStatusesSelected || x.Selected))
                .Cast<StatusViewModel<ContainerLoadOrderStatus>>()
                .Select(x => x.Value)
                .ToList();

            // If no selected entry remains, every listed status is sent instead of an empty list.
            if (!selectedStatuses.Any())
            {
                selectedStatuses = ShipmentLoadTrackingStatuses
                .Cast<StatusViewModel<ContainerLoadOrderStatus>>()
                .Select(x => x.Value)
                .ToList();
            }

            return selectedStatuses;
        }

        /// <summary>
        /// Resets the container tab's fields and status selection. The flag is set to true and then
        /// every status is unselected. That state, with none selected and the flag true, still
        /// makes GetSelectedContainerLoadOrderStatuses return every status, matching what
        /// CheckSelection would compute. SelectedItem is cleared here, which also affects the item
        /// and open purchase order filters.
        /// </summary>
        private void ClearContainerLoadFilter()
        {
            _allShipmentLoadTrackingStatusesSelected = true;
            RaisePropertyChanged(() => AllShipmentLoadTrackingStatusesSelected, true);

            CltNumber = null;
            SelectedExportPort = null;
            SelectedImportPort = null;
            SelectedShipper = null;
            SelectedForwarder = null;
            PONumber = null;
            BookingNumber = null;
            ContainerSize = null;
			ContainerNumber = null;
            ScheduledDeliveryDate = null;
            VesselArriveDate = null;
            EstimateDepartureDate = null;
            SelectedItem = null;

            foreach (var status in ShipmentLoadTrackingStatuses)
            {
                status.SetSelection(false);
            }
        }

        /// <summary>
        /// Copies the container counts onto the matching status entries. A null counter leaves the
        /// existing counts unchanged. Entries that are not the generic container type are skipped.
        /// Open takes OpenPOCount and FollowUp takes FollowUpNeededCount. Deleted and any unlisted
        /// value keep their current counter.
        /// </summary>
        public void MapContainerLoadCounters(ContainerLoadTrackingCounters counter)
        {
            if (counter == null)
            {
                return;
            }

            foreach (var trackingStatus in ShipmentLoadTrackingStatuses)
            {
                if (!(trackingStatus is StatusViewModel<ContainerLoadOrderStatus> statusViewModel))
                {
                    continue;
                }

                switch (statusViewModel.Value)
                {
                    case ContainerLoadOrderStatus.Draft:
                        statusViewModel.Counter = counter.DraftCount;
                        break;
                    case ContainerLoadOrderStatus.Open:
                        statusViewModel.Counter = counter.OpenPOCount;
                        break;
                    case ContainerLoadOrderStatus.Arrived:
                        statusViewModel.Counter = counter.ArrivedCount;
                        break;
                    case ContainerLoadOrderStatus.FollowUp:
                        statusViewModel.Counter = counter.FollowUpNeededCount;
                        break;
                    case ContainerLoadOrderStatus.Received:
                        statusViewModel.Counter = counter.ReceivedCount;
                        break;
                    case ContainerLoadOrderStatus.Deleted:
                        break;
                    default:
                        continue;
                }
            }
        }

        /// <inheritdoc />
        public ItemReceiptTabListViewModel(NavigationManager navigationManager, ItemReceiptService itemReceiptService, Messenger messenger, ViewParams viewParams, VendorService vendorService, UserSettings userSettings, PurchaseOrderService purchaseOrderService, BrandService brandService, CategoryService categoryService, CompanySettingsProvider companySettingsProvider, ItemService itemService, ShipmentPortService shipmentPortService, WarehouseService warehouseService, UserService userService, SecurityManager securityManager, NavigationExplorer navigationExplorer
            , ItemClassService itemClassService, DepartmentService departmentService, DynamicDictionaryService dynamicDictionaryService) : base(navigationManager, messenger, viewParams)
        {
            // The constructor only stores the services; InitializeInternal does all the loading.
            _itemReceiptService = itemReceiptService;
            _vendorService = vendorService;
            _userSettings = userSettings;
            _purchaseOrderService = purchaseOrderService;
            _brandService = brandService;
            _categoryService = categoryService;
            _companySettingsProvider = companySettingsProvider;
            _itemService = itemService;
            _shipmentPortService = shipmentPortService;
            _warehouseService = warehouseService;
            _userService = userService;
            _securityManager = securityManager;
            _navigationExplorer = navigationExplorer;
            _itemClassService = itemClassService;
            _departmentService = departmentService;
            _dynamicDictionaryService = dynamicDictionaryService;
        }

        public DelegateCommand ClearFilterCommand => GetCommand<DelegateCommand>(() => ClearFilterCommand, ClearFilter);

        /// <summary>
        /// Opens the order search dialog for item receipts.
        /// </summary>
        public DelegateCommand OpenSearchOrderCommand => GetCommand<DelegateCommand>(() => OpenSearchOrderCommand, OpenSearchOrder);

        /// <summary>
        /// Unlike the shipper lookup, the vendor, PO number, warehouse and user lookups page: Skip
        /// 0 replaces the list and later pages append.
        /// </summary>
        public AsyncDelegateCommand<SearchFilterModel> SearchVendorsByNameCommand => GetAsyncCommand<AsyncDelegateCommand<SearchFilterModel>, SearchFilterModel>(() => SearchVendorsByNameCommand, SearchVendorsByName);

        public AsyncDelegateCommand<SearchFilterModel> SearchPONumberByNameCommand => GetAsyncCommand<AsyncDelegateCommand<SearchFilterModel>, SearchFilterModel>(() => SearchPONumberByNameCommand, SearchPONumberByName);

        public AsyncDelegateCommand<SearchFilterModel> SearchWarehouseByNameCommand => GetAsyncCommand<AsyncDelegateCommand<SearchFilterModel>, SearchFilterModel>(() => SearchWarehouseByNameCommand, SearchWarehouses);

        public AsyncDelegateCommand<SearchFilterModel> SearchUsersByNameCommand => GetAsyncCommand<AsyncDelegateCommand<SearchFilterModel>, SearchFilterModel>(() => SearchUsersByNameCommand, SearchUsersByName);

        public string Number { get => _number; set { _number = value; RaisePropertyChanged(() => Number); } }
        public string ShipOrderNumber { get => _shipOrderNumber; set { _shipOrderNumber = value; RaisePropertyChanged(() => ShipOrderNumber); } }
        public string ReferenceNumber { get => _referenceNumber; set { _referenceNumber = value; RaisePropertyChanged(() => ReferenceNumber); } }
        public DateRange ReceiptReturnDateRange { get => _receiptReturnDateRange; set { _receiptReturnDateRange = value; RaisePropertyChanged(() => ReceiptReturnDateRange); } }
        public DateRange DeliveryDateRange { get => _deliveryDateRange; set { _deliveryDateRange = value; RaisePropertyChanged(() => DeliveryDateRange); } }
        public decimal? Amount { get => _amount; set { _amount = value; RaisePropertyChanged(() => Amount); } }
        public ObservableRangeCollection<VendorListDto> Vendors { get => _vendors; set { _vendors = value; RaisePropertyChanged(() => Vendors); } }
        public VendorListDto SelectedVendor { get => _selectedVendor; set { _selectedVendor = value; RaisePropertyChanged(() => SelectedVendor); } }
        /// <summary>
        /// A tab change starts a new search without awaiting it, through Forget from
        /// Microsoft.VisualStudio.Threading. The search starts only when SetProperty reports a
        /// change, so setting the same tab again does nothing. InitViewParamsInternal writes the
        /// field directly, which picks the start tab without starting this search.
        /// </summary>
        public ItemReceiptTabType SelectedTab { get => _selectedTab; set { if (SetProperty(() => SelectedTab, ref _selectedTab, value)) Search().Forget(); } }

        /// <summary>
        /// Replaced by RefreshCounters on every search and every refresh.
        /// </summary>
        public ItemReceiptCounters Counters { get => _counters; set { _counters = value; RaisePropertyChanged(() => Counters); } }

        /// <summary>
        /// Reads and writes ViewAll on the user settings object instead of a field. Changes raised
        /// by that object reach UserSettings_PropertyChanged, which raises ViewAll again and
        /// searches.
        /// </summary>
        public bool ViewAll
        {
            get => _userSettings.ViewAll;
            set
            {
                SetProperty(
                    () => ViewAll,
                    () => _userSettings.ViewAll,
                    _userSettings,
                    value);
            }
        }

        /// <summary>
        /// Sent only in the open purchase order filter; ClearFilter sets it to false.
        /// </summary>
        public bool ViewVendorAcknowledgement { get => _viewVendorAcknowledgement; set { _viewVendorAcknowledgement = value; RaisePropertyChanged(() => ViewVendorAcknowledgement); } }

        public ObservableRangeCollection<NameDto> PoNumbers { get => _poNumbers; set { _poNumbers = value; RaisePropertyChanged(() => PoNumbers); } }
        public bool ShowOnlyOrdersWithNotChangedPrice { get => _showOnlyOrdersWithNotChangedPrice; set { _showOnlyOrdersWithNotChangedPrice = value; RaisePropertyChanged(() => ShowOnlyOrdersWithNotChangedPrice); } }
        public NameDto SelectedPoNumber { get => _selectedPoNumber; set { _selectedPoNumber = value; RaisePropertyChanged(() => SelectedPoNumber); } }

        public ObservableCollection<BrandDto> Brands { get => _brands; set { _brands = value; RaisePropertyChanged(() => Brands); } }

        public ObservableCollection<NameDescriptionDto> Categories { get => _categories; set { _categories = value; RaisePropertyChanged(() => Categories); } }

        public ObservableCollection<BrandDto> SelectedBrands { get => _selectedBrands; set { _selectedBrands = value; RaisePropertyChanged(() => SelectedBrands); } }

        public ObservableCollection<NameDescriptionDto> SelectedCategories { get => _selectedCategories; set { _selectedCategories = value; RaisePropertyChanged(() => SelectedCategories); } }

        public ObservableRangeCollection<NameDescriptionDto> ItemClasses { get => _itemClasses; set { _itemClasses = value; RaisePropertyChanged(() => ItemClasses); } }

        public ObservableRangeCollection<NameDescriptionDto> SelectedItemClasses { get => _selectedItemClasses; set { _selectedItemClasses = value; RaisePropertyChanged(() => SelectedItemClasses); } }

        public ObservableRangeCollection<NameDto> Departments { get => _departments; set { _departments = value; RaisePropertyChanged(() => Departments); } }

        public ObservableRangeCollection<NameDto> SelectedDepartments { get => _selectedDepartments; set { _selectedDepartments = value; RaisePropertyChanged(() => SelectedDepartments); } }

        public ObservableCollection<NameDescriptionDto> Colors { get => _colors; set { _colors = value; RaisePropertyChanged(() => Colors); } }

        public ObservableRangeCollection<NameDescriptionDto> SelectedColors { get => _selectedColors; set { _selectedColors = value; RaisePropertyChanged(() => SelectedColors); } }

        public ObservableCollection<NameDescriptionDto> Sizes { get => _sizes; set { _sizes = value; RaisePropertyChanged(() => Sizes); } }

        public ObservableRangeCollection<NameDescriptionDto> SelectedSizes { get => _selectedSizes; set { _selectedSizes = value; RaisePropertyChanged(() => SelectedSizes); } }

        public ObservableRangeCollection<NameDto> Warehouses { get => _warehouses; set { _warehouses = value; RaisePropertyChanged(() => Warehouses); } }
        /// <summary>
        /// Shared by all three built filters. It starts as the user's default warehouse, and
        /// ClearFilter sets it to null rather than back to that default.
        /// </summary>
        public NameDto Warehouse { get => _warehouse; set { _warehouse = value; RaisePropertyChanged(() => Warehouse); } }
        /// <summary>
        /// Set from the company settings in InitializeInternal; when it is false, the brand list is
        /// never loaded.
        /// </summary>
        public bool UseBrands { get; set; }
        public bool UseCategories { get; set; }

        /// <summary>
        /// ItemReceiptList and OpenPOList come from DependencyLocator, and ContainerLoadList comes
        /// from DependencyLocatorBase.Initialize; Search creates all three on first use.
        /// TransferOrderList is created in InitializeInternal because counters and ClearFilter use
        /// it on every tab.
        /// </summary>
        public ItemReceiptListViewModel ItemReceiptList { get => _itemReceiptList; set { _itemReceiptList = value; RaisePropertyChanged(() => ItemReceiptList); } }
        public OpenPOListViewModel OpenPOList { get => _openPoList; set { _openPoList = value; RaisePropertyChanged(() => OpenPOList); } }
        public ContainerLoadListViewModel ContainerLoadList { get => _containerLoadList; set { _containerLoadList = value; RaisePropertyChanged(() => ContainerLoadList); } }
        public TransferOrderListViewModel TransferOrderList { get => _transferOrderList; set { _transferOrderList = value; RaisePropertyChanged(() => TransferOrderList); } }
        /// <summary>
        /// Reloads the counters, then searches only the list for SelectedTab. Counters come first
        /// and are built from the full combined filter, so they match the current filter even for
        /// tabs whose list was never opened. Each list is created and given this view model as
        /// parent before its first search.
        /// </summary>
        public async Task Search()
        {
            await RefreshCounters();

            if (SelectedTab == ItemReceiptTabType.OpenPO)
            {
                if (OpenPOList == null)
                {
                    OpenPOList = DependencyLocator.OpenPOList;
                    OpenPOList.Parent = this;
                }

                await OpenPOList.Search(BuildOpenPOFilter());
            }
            else if (SelectedTab == ItemReceiptTabType.ContainerLoadTracking)
            {
                if (ContainerLoadList == null)
                {
                    ContainerLoadList = DependencyLocatorBase.Initialize<ContainerLoadListViewModel>();
                    ContainerLoadList.Parent = this;
                }

                await ContainerLoadList.Search(BuildContainerLoadOrderFilter());
            }
            else if (SelectedTab == ItemReceiptTabType.OpenTransfers)
            {
                // On its first visit the transfer list runs Initialize; on later visits it
                // searches with the flag set to true. Its filter lives in the list itself and is
                // not built here.
                if (TransferOrderList.IsInitialized)
                {
                    await TransferOrderList.Search(true);
                }
                else
                {
                    await TransferOrderList.Initialize();
                }
            }
            else
            {
                // Receive, Return and any other tab value land here and share one ItemReceiptList;
                // BuildItemReceiptFilter sets the receipt type from SelectedTab.
                if (ItemReceiptList == null)
                {
                    ItemReceiptList = DependencyLocator.ItemReceiptList;
                    ItemReceiptList.Parent = this;
                }

                // Initialize runs once, before the first search; IsInitialized guards every later
                // call.
                if (!ItemReceiptList.IsInitialized)
                {
                    await ItemReceiptList.Initialize();
                }

                await ItemReceiptList.Search(BuildItemReceiptFilter());
            }
        }

        /// <inheritdoc />
        public override object GetHashId(ViewParams viewParams)
        {
            // Both overloads return the same id for every instance, whatever view params are
            // passed.
            return string.Empty;
        }

        /// <inheritdoc />
        public override object GetHashId()
        {
            return string.Empty;
        }

        /// <summary>
        /// Reads the start values from the view params straight into fields, so no property change
        /// and no tab search fire before initialization. "InputModel" is removed after it is read,
        /// so the preselected item is applied once; "SelectedTab" stays in the params.
        /// </summary>
        protected override void InitViewParamsInternal()
        {
            if (ViewParams.HasValue<ItemReceiptTabType>("SelectedTab"))
            {
                _selectedTab = ViewParams.Get<ItemReceiptTabType>("SelectedTab");
            }

            if (ViewParams.HasValue<SellingItemModel>("InputModel"))
            {
                _selectedItem = ViewParams.Get<SellingItemModel>("InputModel");
                ViewParams.RemoveParams("InputModel");
            }
        }

        /// <summary>
        /// The steps run in an order later steps depend on. The transfer list comes first, because
        /// counters read its filter. Both status lists come before CheckSelection, which reads
        /// them. Then come the default warehouse, base initialization, empty lookup lists, the
        /// settings subscription, the company flags and the dictionaries. The first search runs
        /// last.
        /// </summary>
        protected override async Task<bool> InitializeInternal()
        {
            TransferOrderList = DependencyLocatorBase.Initialize<TransferOrderListViewModel>();
            TransferOrderList.SetStatus(TransferOrderStatus.PartiallyInReceived);
            TransferOrderList.ParentViewModel = this;

            _allShipmentLoadTrackingStatusesSelected = true;

            InitShipmentLoadTrackingStatuses();
            InitItemReceiptStatuses();

            // When an item was passed in, only Open receipts are selected. CheckSelection then
            // clears the all-selected flag, so the first receipt search sends [Open] instead of
            // all three statuses.
            if (_selectedItem != null)
            {
                foreach (var status in ItemReceiptStatuses.OfType<StatusViewModel<ItemReceiptStatus>>())
                {
                    status.SetSelection(status.Value == ItemReceiptStatus.Open);
                }
            }

            // Users with the VendorAcknowledgment role start filtered to themselves: the current
            // user is fetched, kept as the default that ClearFilter restores, and selected.
            if (_securityManager.CurrentUser.Roles.Contains(UserRoles.VendorAcknowledgment))
            {
                var currentUser = await _userService.Get(_securityManager?.CurrentUser?.Id);

                _defaultUser = currentUser;
                _selectedUser = _defaultUser;

                RaisePropertyChanged(() => SelectedUser, true);
            }

            CheckSelection();
            // Assigned to the field, so no Warehouse change is raised here; the default warehouse
            // id then goes into every filter built afterwards.
            _warehouse = await _warehouseService.GetDefaultByUser();
            await base.InitializeInternal();

            Vendors = new ObservableRangeCollection<VendorListDto>();
            PoNumbers = new ObservableRangeCollection<NameDto>();
            Counters = new ItemReceiptCounters();

            // Weak subscription with an empty property name, so the handler runs when any property
            // of the settings object changes; DestroyInternal removes it.
            System.ComponentModel.PropertyChangedEventManager.AddHandler(_userSettings, UserSettings_PropertyChanged, string.Empty);
            var companySettings = await _companySettingsProvider.Get();
            UseBrands = companySettings.VendorUseBrands;
            RaisePropertyChanged(() => UseBrands, true);
            UseCategories = companySettings.VendorUseCategories;
            RaisePropertyChanged(() => UseCategories, true);

            // Brands and categories load only when the company settings turn them on; otherwise
            // Brands and Categories stay null.
            if (UseBrands)
            {
                var brands = await _brandService.GetAll();
                Brands = new ObservableCollection<BrandDto>(brands);
            }

            if (UseCategories)
            {
                var categories = await _categoryService.GetAll();
                Categories = new ObservableCollection<NameDescriptionDto>(categories);
            }

            // Item classes and departments are always loaded in full; colors and sizes come from
            // the dynamic dictionary service.
            var itemClasses = (await _itemClassService.GetAll()).ToList();
            ItemClasses = new ObservableRangeCollection<NameDescriptionDto>(itemClasses);
            var departments = await _departmentService.GetAll();
            Departments = new ObservableRangeCollection<NameDto>(departments);

            Colors = await LoadDictionaryItems(DynamicDictionaryType.Color);
            Sizes = await LoadDictionaryItems(DynamicDictionaryType.Size);

            // The first search runs after every lookup has loaded, using the tab and item taken
            // from the view params.
            await Search();
            return true;
        }

        /// <summary>
        /// Removes the settings handler and destroys the open purchase order and item receipt lists
        /// when they were created, before base teardown.
        /// </summary>
        protected override void DestroyInternal()
        {
            System.ComponentModel.PropertyChangedEventManager.RemoveHandler(_userSettings, UserSettings_PropertyChanged, string.Empty);
            _openPoList?.Destroy();
            _itemReceiptList?.Destroy();
            base.DestroyInternal();
        }

        /// <summary>
        /// Refreshes only the current tab and then the counters, the reverse of the order in
        /// Search. It uses OpenPOList, ContainerLoadList and ItemReceiptList without creating them,
        /// so it relies on Search having already created the list for the current tab. Any tab
        /// value not listed throws ArgumentOutOfRangeException.
        /// </summary>
        protected override async Task RefreshDataInternal(bool externalRefresh = false)
        {
            switch (SelectedTab)
            {
                case ItemReceiptTabType.OpenPO:
                    // The open PO list gets a freshly built filter before it refreshes; its
                    // VendorId is cleared only after the refresh completes.
                    OpenPOList.Filter = BuildOpenPOFilter();
                    await OpenPOList.RefreshData();
                    OpenPOList.VendorId = null;
                    break;
                case ItemReceiptTabType.ContainerLoadTracking:
                    ContainerLoadList.Filter = BuildContainerLoadOrderFilter();
                    await ContainerLoadList.RefreshData();
                    break;

                case ItemReceiptTabType.Receive:
                case ItemReceiptTabType.Return:
                    await ItemReceiptList.Search(BuildItemReceiptFilter());
                    break;
                case ItemReceiptTabType.OpenTransfers:
                    // The status is set back to PartiallyInReceived before each transfer refresh,
                    // the same status set in InitializeInternal and ClearFilter.
                    TransferOrderList.SetStatus(TransferOrderStatus.PartiallyInReceived);
                    await TransferOrderList.RefreshData();
                    break;
                default:
                    throw new ArgumentOutOfRangeException();
            }

            await RefreshCounters();
        }

        /// <summary>
        /// Builds one item receipt filter and attaches the container, open PO and transfer filters
        /// to it, so one LoadCounters call returns counts for every tab. The receipt Type is set
        /// only on the Receive and Return tabs, so on other tabs the receipt part carries no type.
        /// </summary>
        private async Task RefreshCounters()
        {
            var filter = BuildItemReceiptFilter();
            filter.ContainerLoadOrderFilter = BuildContainerLoadOrderFilter();
            filter.OpenPurchaseOrderFilter = BuildOpenPOFilter();
            filter.TransferOrderFilter = TransferOrderList.GetFilter();

            Counters = await _itemReceiptService.LoadCounters(filter);
        }

        /// <summary>
        /// Searches active vendors with paging: Skip 0 replaces Vendors and later pages append.
        /// Returns whether this page had any vendor.
        /// </summary>
        private async Task<bool> SearchVendorsByName(SearchFilterModel filter)
        {
            var vendors = await _vendorService.SearchVendors(
                VendorBaseFilter.FromNameFilter(filter.GetNameFilter(), activeState: ActiveState.Active));

            if (filter.Skip == 0)
            {
                Vendors = new ObservableRangeCollection<VendorListDto>(vendors);
            }
            else
            {
                Vendors.AddRange(vendors);
            }

            return vendors.Any();
        }

        /// <summary>
        /// Runs on any settings change: raises ViewAll again and starts a search without awaiting
        /// it.
        /// </summary>
        private void UserSettings_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            RaisePropertyChanged(() => ViewAll, true);
            Search().Forget();
        }

        /// <summary>
        /// Passes false as the second argument of the purchase order name search and pages in the
        /// same way as the vendor lookup.
        /// </summary>
        private async Task<bool> SearchPONumberByName(SearchFilterModel filter)
        {
            var poNumbers = await _purchaseOrderService.SearchPurchaseOrdersByName(filter.GetNameFilter(), false);

            if (filter.Skip == 0)
            {
                PoNumbers = new ObservableRangeCollection<NameDto>(poNumbers);
            }
            else
            {
                PoNumbers.AddRange(poNumbers);
            }

            return poNumbers.Any();
        }

        /// <summary>
        /// Maps the open PO fields into a filter. Brand and category ids skip entries without an Id
        /// and stay null when the selection itself is null. Example: brands with ids 3, null and 7
        /// give [3, 7]. CreatedBy comes from SelectedUser, and ViewAll comes from the user
        /// settings.
        /// </summary>
        private OpenPurchaseOrderFilter BuildOpenPOFilter()
        {
            var purchaseOrderFilter = new OpenPurchaseOrderFilter
            {
                PurchaseOrderId = SelectedPoNumber?.Id,
                VendorId = SelectedVendor?.Id,
                BrandIds = SelectedBrands?.Where(x=> x.Id.HasValue).Select(x => x.Id.Value).ToList(),
                CategoryIds = SelectedCategories?.Where(x=> x.Id.HasValue).Select(x => x.Id.Value).ToList(),
                ItemId = SelectedItem?.Id,
                VendorPoNumber = VendorPONumber,
                PODateFrom = PODateRange?.StartDate,
                PODateTo = PODateRange?.EndDate,
                ExpectedDateFrom = ExpectedDateRange?.StartDate,
                ExpectedDateTo = ExpectedDateRange?.EndDate,
                CreatedBy = SelectedUser?.Id,
                ViewAll = ViewAll,
                ViewVendorAcknowledgement = ViewVendorAcknowledgement,
                ShowOnlyOrdersWithNotChangedPrice = ShowOnlyOrdersWithNotChangedPrice,
                WarehouseId = Warehouse?.Id
            };

            return purchaseOrderFilter;
        }

        /// <summary>
        /// Resets the filters to their defaults and starts a search without waiting. For
        /// VendorAcknowledgment users, SelectedUser goes back to the default user rather than null.
        /// Selection collections are replaced with new empty ones. Receipt statuses go back to Open
        /// and Closed, and ClearContainerLoadFilter clears the container fields. The transfer list
        /// clears its own filter and gets PartiallyInReceived again. ViewAll is left as it is.
        /// </summary>
        private void ClearFilter()
        {
            Number = null;
            ShipOrderNumber = null;
            ReferenceNumber = null;
            SelectedPoNumber = null;
            SelectedVendor = null;
            Amount = null;
            ReceiptReturnDateRange = null;
            SelectedBrands = new ObservableCollection<BrandDto>();
            SelectedCategories = new ObservableCollection<NameDescriptionDto>();
            SelectedItemClasses = new ObservableRangeCollection<NameDescriptionDto>();
            SelectedDepartments = new ObservableRangeCollection<NameDto>();
            SelectedColors = new ObservableRangeCollection<NameDescriptionDto>();
            SelectedSizes = new ObservableRangeCollection<NameDescriptionDto>();
            Warehouse = null;
            VendorPONumber = null;
            PODateRange = new DateRange();
            SelectedUser = _defaultUser;
            ExpectedDateRange = new DateRange();
            DeliveryDateRange = new DateRange();
            ViewVendorAcknowledgement = false;
            ShowOnlyOrdersWithNotChangedPrice = false;

            SetDefaultItemReceiptStatusesSelection();
            ClearContainerLoadFilter();
            // The null-conditional skips the call when the transfer list exposes no clear command.
            TransferOrderList.ClearFilterCommand?.Execute();
            TransferOrderList.SetStatus(TransferOrderStatus.PartiallyInReceived);
            Search().Forget();
        }

        /// <summary>
        /// Runs the same search as the parameterless overload.
        /// </summary>
        public async Task Search(bool forceLoader)
        {
            await Search();
        }

        /// <summary>
        /// Recomputes both all-selected flags: each is true when every entry in its list is
        /// selected or none is. Example: with Open and Closed selected and Deleted not, the receipt
        /// flag is false and [Open, Closed] is sent. With none selected, the flag is true and all
        /// three are sent. Both status lists must exist before this runs.
        /// </summary>
        public void CheckSelection()
        {
            _allShipmentLoadTrackingStatusesSelected = ShipmentLoadTrackingStatuses.All(x => x.Selected) ||
                                                       ShipmentLoadTrackingStatuses.Count(x => x.Selected) == 0;

            RaisePropertyChanged(() => AllShipmentLoadTrackingStatusesSelected, true);
            RaisePropertyChanged(() => CanUnselectAllShipmentLoadTrackingStatuses, true);

            _allItemReceiptStatusesSelected = ItemReceiptStatuses.All(x => x.Selected) ||
                                            ItemReceiptStatuses.Count(x => x.Selected) == 0;
            RaisePropertyChanged(() => AllItemReceiptStatusesSelected, true);
            RaisePropertyChanged(() => CanUnselectAllItemReceiptStatuses, true);
        }

        /// <summary>
        /// Passes true as the second argument of the warehouse name search and pages in the same
        /// way as the vendor lookup.
        /// </summary>
        private async Task<bool> SearchWarehouses(SearchFilterModel filter)
        {
            var warehouses = await _warehouseService.SearchByName(filter.GetNameFilter(), true);

            if (filter.Skip == 0)
            {
                Warehouses = new ObservableRangeCollection<NameDto>(warehouses);
            }
            else
            {
                Warehouses.AddRange(warehouses);
            }

            return warehouses.Any();
        }

        /// <summary>
        /// Admin users who have a warehouse see only users of that warehouse; everyone else
        /// searches without a warehouse limit. Skip and Take come from the name filter.
        /// </summary>
        private async Task<bool> SearchUsersByName(SearchFilterModel filter)
        {
            var nameFilter = filter.GetNameFilter();
            var userFilter = new UserFilter() { Name = nameFilter.Name, Skip = nameFilter.Skip, Take = nameFilter.Take };

            if (_securityManager.CurrentUser.Roles.Contains(UserRoles.Admin))
            {
                if (_securityManager.CurrentUser?.WarehouseId is { } warehouseId)
                {
                    userFilter.WarehouseId = warehouseId;
                }
            }

            var users = await _userService.Search(userFilter);

            if (filter.Skip == 0)
            {
                Users = new ObservableRangeCollection<OMS.Domain.Models.User.UserModel>(users);
            }
            else
            {
                Users.AddRange(users);
            }

            return users.Any();
        }

        /// <summary>
        /// Stores the item receipt order type in the shared view params before asking the
        /// navigation explorer to show the search dialog.
        /// </summary>
        private void OpenSearchOrder()
        {
            ViewParams["OrderType"] = BusinessObjectType.ItemReceipt;
            _navigationExplorer.ShowSearchOrderDialog();
        }

        /// <summary>
        /// Loads every entry of one dynamic dictionary type without setting paging fields, mapping
        /// Value to Name and keeping Id and Description. Both colors and sizes are loaded through
        /// it.
        /// </summary>
        private async Task<ObservableCollection<NameDescriptionDto>> LoadDictionaryItems(DynamicDictionaryType type)
        {
            var colors = await _dynamicDictionaryService.SearchItems(new DynamicDictionaryItemFilter
            {
                DictionaryType = type,
            });

            var collection = new ObservableCollection<NameDescriptionDto>(
                colors.Select(x => new NameDescriptionDto
                {
                    Id = x.Id,
                    Name = x.Value,
                    Description = x.Description,
                })
                .ToList());

            return collection;
        }

        /// <summary>
        /// Entries are StatusViewModel&lt;ItemReceiptStatus&gt; objects for Open, Closed and
        /// Deleted, built by InitItemReceiptStatuses.
        /// </summary>
        public ObservableRangeCollection<StatusViewModel> ItemReceiptStatuses { get => _itemReceiptStatuses; set { _itemReceiptStatuses = value; RaisePropertyChanged(() => ItemReceiptStatuses); } }

        public bool CanUnselectAllItemReceiptStatuses => ItemReceiptStatuses.Any(x => x.Selected);

        public bool AllItemReceiptStatusesSelected => _allItemReceiptStatusesSelected;

        /// <summary>
        /// Builds the item receipt filter from the shared and receipt fields, including
        /// ContainerNumber from the container tab. Type is set to Receive or Return only on those
        /// tabs and is left unset elsewhere. RefreshCounters also starts from this filter and
        /// attaches the other tabs' filters to it.
        /// </summary>
        public ItemReceiptFilter BuildItemReceiptFilter()
        {
            var model = new ItemReceiptFilter
            {
                Number = Number,
                ShipOrderNumber = ShipOrderNumber,
                ReferenceNumber = ReferenceNumber,
				ContainerNumber = ContainerNumber,
                VendorId = SelectedVendor?.Id,
                ReceiptReturnDateFrom = ReceiptReturnDateRange?.StartDate,
                ReceiptReturnDateTo = ReceiptReturnDateRange?.EndDate,
                DeliveryDateFrom = DeliveryDateRange?.StartDate,
                DeliveryDateTo = DeliveryDateRange?.EndDate,
                Amount = Amount?.ToString(),
                PurchaseOrderId = SelectedPoNumber?.Id,
                ViewAll = ViewAll,
                Statuses = GetSelectedItemReceiptOrderStatuses(),
                BrandIds = SelectedBrands?.Where(x => x.Id.HasValue).Select(x => x.Id.Value).ToList(),
                CategoryIds = SelectedCategories?.Where(x => x.Id.HasValue).Select(x => x.Id.Value).ToList(),
                ItemClassIds = SelectedItemClasses?.Where(x => x.Id.HasValue).Select(x => x.Id.Value).ToList(),
                DepartmentIds = SelectedDepartments?.Where(x => x.Id.HasValue).Select(x => x.Id.Value).ToList(),
                ColorIds = SelectedColors?.Where(x => x.Id.HasValue).Select(x => x.Id.Value).ToList(),
                SizeIds = SelectedSizes?.Where(x => x.Id.HasValue).Select(x => x.Id.Value).ToList(),
                WarehouseId = Warehouse?.Id,
                ItemId = SelectedItem?.Id,
                VendorPONumber = VendorPONumber,
                ShowOnlyOrdersWithNotChangedPrice = ShowOnlyOrdersWithNotChangedPrice
            };

            if (SelectedTab == ItemReceiptTabType.Receive)
            {
                model.Type = ItemReceiptType.Receive;
            }
            else if (SelectedTab == ItemReceiptTabType.Return)
            {
                model.Type = ItemReceiptType.Return;
            }

            return model;
        }

        /// <summary>
        /// Follows the same rule as the container version. When the all-selected flag is set, all
        /// three statuses are returned, including Deleted. Otherwise the selected ones are
        /// returned, falling back to all three when none is selected. Example: the default
        /// selection gives [Open, Closed]; an empty selection gives [Open, Closed, Deleted].
        /// </summary>
        private List<ItemReceiptStatus> GetSelectedItemReceiptOrderStatuses()
        {
            if (AllItemReceiptStatusesSelected)
            {
                return ItemReceiptStatuses
                    .Cast<StatusViewModel<ItemReceiptStatus>>()
                    .Select(x => x.Value)
                    .ToList();
            }

            var selectedStatuses = ItemReceiptStatuses
                .Where(x => x is StatusViewModel<ItemReceiptStatus> && (AllItemReceiptStatusesSelected || x.Selected))
                .Cast<StatusViewModel<ItemReceiptStatus>>()
                .Select(x => x.Value)
                .ToList();

            if (!selectedStatuses.Any())
            {
                selectedStatuses = ItemReceiptStatuses
                .Cast<StatusViewModel<ItemReceiptStatus>>()
                .Select(x => x.Value)
                .ToList();
            }

            return selectedStatuses;
        }

        /// <summary>
        /// Builds the three receipt statuses in a fixed order, with Open and Closed selected and
        /// Deleted not, so deleted receipts are left out by default.
        /// </summary>
        private void InitItemReceiptStatuses()
        {
            ItemReceiptStatuses = new ObservableRangeCollection<StatusViewModel>();

            var statuses = new List<ItemReceiptStatus> { ItemReceiptStatus.Open, ItemReceiptStatus.Closed, ItemReceiptStatus.Deleted };

            var statusList = new List<StatusViewModel>();
            foreach (var status in statuses)
            {
                var statusModel = new StatusViewModel<ItemReceiptStatus> { ParentViewModel = this, Value = status };
                if (status != ItemReceiptStatus.Deleted)
                {
                    statusModel.SetSelection(true);
                }

                statusList.Add(statusModel);
            }

            ItemReceiptStatuses.AddRange(statusList);
        }

        /// <summary>
        /// Restores that default selection on the existing entries through the Selected property,
        /// without rebuilding the list.
        /// </summary>
        private void SetDefaultItemReceiptStatusesSelection()
        {
            foreach (var status in ItemReceiptStatuses)
            {
                if (status is StatusViewModel<ItemReceiptStatus> statusViewModel)
                {
                    switch (statusViewModel.Value)
                    {
                        case ItemReceiptStatus.Open:
                        case ItemReceiptStatus.Closed:
                            statusViewModel.Selected = true;
                            break;
                        case ItemReceiptStatus.Deleted:
                            statusViewModel.Selected = false;
                            break;
                    }
                }
            }
        }
        /// <summary>
        /// The services are assigned once, in the constructor.
        /// </summary>
        private readonly ItemReceiptService _itemReceiptService;
        private readonly VendorService _vendorService;
        private readonly UserSettings _userSettings;
        private readonly PurchaseOrderService _purchaseOrderService;
        private readonly BrandService _brandService;

        private readonly CategoryService _categoryService;

        private readonly CompanySettingsProvider _companySettingsProvider;
        private readonly ItemService _itemService;
        private readonly ShipmentPortService _shipmentPortService;
        private readonly WarehouseService _warehouseService;
        private readonly UserService _userService;
        private readonly SecurityManager _securityManager;
        private readonly NavigationExplorer _navigationExplorer;
        private readonly ItemClassService _itemClassService;
        private readonly DepartmentService _departmentService;
        private readonly DynamicDictionaryService _dynamicDictionaryService;
        /// <summary>
        /// Written directly by InitViewParamsInternal; the SelectedTab setter starts a search on
        /// change.
        /// </summary>
        private ItemReceiptTabType _selectedTab;
        private ItemReceiptCounters _counters;
        private ObservableRangeCollection<VendorListDto> _vendors;
        private VendorListDto _selectedVendor;
        private ObservableRangeCollection<NameDto> _poNumbers;
        private NameDto _selectedPoNumber;
        private OpenPOListViewModel _openPoList;
        private ItemReceiptListViewModel _itemReceiptList;
        private ObservableCollection<BrandDto> _brands;
        private ObservableCollection<NameDescriptionDto> _categories;
        private ObservableCollection<BrandDto> _selectedBrands;
        private ObservableCollection<NameDescriptionDto> _selectedCategories;
        private ContainerLoadListViewModel _containerLoadList;
        private ObservableRangeCollection<NameDto> _warehouses;
        private NameDto _warehouse;
        private bool _allItemReceiptStatusesSelected;
        private ObservableRangeCollection<StatusViewModel> _itemReceiptStatuses;
        private ObservableRangeCollection<NameDescriptionDto> _itemClasses;
        private ObservableRangeCollection<NameDescriptionDto> _selectedItemClasses;
        private ObservableRangeCollection<NameDto> _departments;
        private ObservableRangeCollection<NameDto> _selectedDepartments;
        private ObservableCollection<NameDescriptionDto> _colors;
        private ObservableCollection<NameDescriptionDto> _sizes;
        private ObservableRangeCollection<NameDescriptionDto> _selectedColors;
        private ObservableRangeCollection<NameDescriptionDto> _selectedSizes;
        private string _shipOrderNumber;
        /// <summary>
        /// Null unless the current user has the VendorAcknowledgment role; ClearFilter copies it
        /// into SelectedUser.
        /// </summary>
        private OMS.Domain.Models.User.UserModel _defaultUser;
        private OMS.Domain.Models.User.UserModel _selectedUser;
        private ObservableRangeCollection<OMS.Domain.Models.User.UserModel> _users;
        /// <summary>
        /// Created in InitializeInternal; Search, RefreshCounters and ClearFilter use it directly,
        /// so initialization must run before them.
        /// </summary>
        private TransferOrderListViewModel _transferOrderList;
        private bool _viewVendorAcknowledgement;
    }
}
