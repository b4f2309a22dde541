/*
 * Lists purchase order items in pages, filtered by vendor, item, purchase order number,
 * description, container number, the CtlNumber field and date range. ApplySearchParams copies the
 * bound filter fields into Filter before each search. MapSearchResultToItems wraps each result in
 * a row view model that points back to this list. Vendor and purchase order lookups page their
 * results by Skip. Messenger events for updated or deleted purchase orders reload the data. A
 * parent view model can be set to get a can-execute notice after each load, and rows pass it ticks
 * through this list.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using MireDex.Client.Commands;
using MireDex.Client.Utils;
using Microsoft.VisualStudio.Threading;
using OMS.Domain.Models.Filter;
using OMS.Models.Shared.Base;
using OMS.Models.Shared.Filter.PurchaseOrder;
using OMS.Models.Shared.Filter.Vendor;
using OMS.Models.Shared.PurchaseOrder;
using OMS.Remote.Services.Interfaces;
using OMS.Remote.Services.Orders.PurchaseOrder;
using OMS.Remote.Services;
using OMS.Resources;
using OMS.Shared.Common;
using OMS.Shared.Common.Enums;
using OMS.Shared.Common.Enums.Item;
using OMS.Shared.Common.Enums.PurchaseOrder;
using OMS.Shared.Common.Helpers;
using OMS.Utils;
using OMS.Utils.Helpers.Messenger;
using OMS.ViewModels.Core.Base;
using OMS.ViewModels.Core.Locators;
using OMS.ViewModels.Core.Navigation;
using OMS.ViewModels.Item;
using OMS.Shared.Common.DateRange;
using OMS.Models.Shared.Vendor;

namespace OMS.ViewModels.PurchaseOrder.List;
using Dictionary = OMS.Resources.Dictionary;

public class PurchaseOrderItemListViewModel : ListViewModel<PurchaseOrderItemListItemDto,
    PurchaseOrderItemFilter, PurchaseOrderItemListItemViewModel>
{
    private readonly VendorService _vendorService;
    private readonly PurchaseOrderService _purchaseOrderService;
    private WeakReferenceEx<BaseViewModel> _parentViewModel;
    private bool _selectAll;
    private NameDto _selectedPoNumber;
    private ObservableRangeCollection<NameDto> _poNumbers;
    private string _ctlNumber;
    private string _containerNumber;
    private string _itemDescription;
    private DateRange _purchaseOrderDateRange;
    private VendorListDto _selectedVendor;
    private ObservableRangeCollection<VendorListDto> _vendors;

    public PurchaseOrderItemListViewModel(PurchaseOrderItemService purchaseOrderItemService,
        NavigationManager navigationManager, VendorService vendorService,
        Messenger messenger, ViewParams viewParams, SearchItemViewModel searchItemViewModel, PurchaseOrderService purchaseOrderService) : base(viewParams,
        purchaseOrderItemService, navigationManager, messenger)
    {
        _vendorService = vendorService;
        SearchItemViewModel = searchItemViewModel;
        _purchaseOrderService = purchaseOrderService;

        // The item search box is given this list as its parent and is not refreshed by itself.
        // DestroyInternal clears the parent again.
        SearchItemViewModel.ParentViewModel = this;
        SearchItemViewModel.IsNotNeedRefresh = true;

        // Starting empty means ApplySearchParams leaves Filter.Statuses and Filter.ItemTypes
        // unchanged until a caller fills these lists.
        ExternalItemTypes = new List<ItemType>();
        ExternalStatuses = new List<PurchaseOrderStatus>();
    }

    public AsyncDelegateCommand<SearchFilterModel> SearchVendorsByNameCommand =>
        GetAsyncCommand<AsyncDelegateCommand<SearchFilterModel>, SearchFilterModel>(() => SearchVendorsByNameCommand, SearchVendorsByName);

    public AsyncDelegateCommand<SearchFilterModel> SearchPONumberByNameCommand =>
        GetAsyncCommand<AsyncDelegateCommand<SearchFilterModel>, SearchFilterModel>(() => SearchPONumberByNameCommand, SearchPONumberByName);

    public BaseViewModel ParentViewModel
    {
        get { return _parentViewModel?.Target; }
        set { _parentViewModel = new WeakReferenceEx<BaseViewModel>(value); }
    }

    /// <summary> Limits item types in search params with external (own) limits </summary>
    public IList<ItemType> ExternalItemTypes { get; set; }
    /// <summary> Limits statuses in search params with external (own) statuses </summary>
    public IList<PurchaseOrderStatus> ExternalStatuses { get; set; }
    /// <summary> Excludes items that do not need landed cost from the search </summary>
    public bool ExcludeNotLandedCostItems { get; set; }

    public bool SelectAll => _selectAll;

    public SearchItemViewModel SearchItemViewModel { get; }
    public NameDto SelectedPoNumber { get => _selectedPoNumber; set { _selectedPoNumber = value; RaisePropertyChanged(() => SelectedPoNumber); } }
    public ObservableRangeCollection<NameDto> PoNumbers { get => _poNumbers; set { _poNumbers = value; RaisePropertyChanged(() => PoNumbers); } }
    public string CtlNumber { get => _ctlNumber; set { _ctlNumber = value; RaisePropertyChanged(() => CtlNumber); } }
    public string ContainerNumber { get => _containerNumber; set { _containerNumber = value; RaisePropertyChanged(() => ContainerNumber); } }
    public string ItemDescription { get => _itemDescription; set { _itemDescription = value; RaisePropertyChanged(() => ItemDescription); } }
    public DateRange PurchaseOrderDateRange { get => _purchaseOrderDateRange; set { _purchaseOrderDateRange = value; RaisePropertyChanged(() => PurchaseOrderDateRange); } }
    public VendorListDto SelectedVendor { get => _selectedVendor; set { _selectedVendor = value; RaisePropertyChanged(() => SelectedVendor); } }
    public ObservableRangeCollection<VendorListDto> Vendors { get => _vendors; set { _vendors = value; RaisePropertyChanged(() => Vendors); } }

    public override string NoItemsMessage => Dictionary.l_poItemsNotFound;

    /// <summary>
    /// Page size for each search request.
    /// </summary>
    protected override long Take => 100;

    protected override IEnumerable<PurchaseOrderItemListItemViewModel> MapSearchResultToItems(
        IEnumerable<PurchaseOrderItemListItemDto> items)
    {
        // Select is deferred, so the row view models are created, and their Initialize started
        // without awaiting, each time the result is enumerated.
        return items.Select(x =>
        {
            var itemViewModel = DependencyLocatorBase.DependencyContainer.Resolve<PurchaseOrderItemListItemViewModel>();
            itemViewModel.ParentViewModel = this;
            itemViewModel.Model = x;

            itemViewModel.Initialize().Forget();

            return itemViewModel;
        });
    }

    protected override void ApplySearchParams()
    {
        base.ApplySearchParams();

        Filter.VendorId = SelectedVendor?.Id;
        Filter.ItemId = SearchItemViewModel.SelectedItem?.Id;
        Filter.ItemDescription = ItemDescription;
        Filter.PurchaseOrderId = SelectedPoNumber?.Id;
        Filter.CtlNumber = CtlNumber;
        Filter.ContainerNumber = ContainerNumber;
        Filter.ExcludeNotLandedCostItems = ExcludeNotLandedCostItems;

        // External limits replace the filter values only when they hold at least one entry.
        // Otherwise the values set by the base remain.
        if (ExternalStatuses != null && ExternalStatuses.Count > 0)
            Filter.Statuses = ExternalStatuses;

        if (ExternalItemTypes != null && ExternalItemTypes.Count > 0)
            Filter.ItemTypes = ExternalItemTypes;

        // A null or empty range clears both dates, so dates from an earlier search are not carried
        // over.
        if (PurchaseOrderDateRange != null && !PurchaseOrderDateRange.IsEmpty)
        {
            Filter.PoDateFrom = PurchaseOrderDateRange.StartDate;
            Filter.PoDateTo = PurchaseOrderDateRange.EndDate;
        }
        else
            Filter.PoDateTo = Filter.PoDateFrom = null;
    }

    /// <summary>
    /// Resets only the fields the user edits. ExternalStatuses, ExternalItemTypes and
    /// ExcludeNotLandedCostItems are kept, so the caller's own limits still apply after clearing.
    /// </summary>
    protected override async Task ClearFilter()
    {
        SearchItemViewModel.Clear();
        SelectedVendor = null;
        ItemDescription = null;
        SelectedPoNumber = null;
        PurchaseOrderDateRange = null;
        CtlNumber = null;
        ContainerNumber = null;

        _selectAll = false;
        RaisePropertyChanged(nameof(SelectAll), false, true);

        await Search(true);
    }

    protected override Task<bool> InitColumnPicker()
    {
        return Task.FromResult(true);
    }

    protected override void AttachEvents()
    {
        base.AttachEvents();

        // The same event key is registered for a single id and for a list of ids. Every handler
        // reloads the whole list, whatever the ids.
        Messenger.Register<long?>(EventMessageTypes.PurchaseOrderListItemUpdated, UpdatePurchaseOrder, this);
        Messenger.Register<IList<long>>(EventMessageTypes.PurchaseOrderListItemUpdated, UpdatePurchaseOrder, this);
        Messenger.Register<long?>(EventMessageTypes.PurchaseOrderListItemDeleted, UpdatePurchaseOrder, this);
    }

    protected override void DestroyInternal()
    {
        SearchItemViewModel.ParentViewModel = null;

        base.DestroyInternal();
    }

    protected override async Task ActionAfterLoad(bool concat)
    {
        await base.ActionAfterLoad(concat);

        // Recomputed only on a fresh load, not when a further page is appended.
        if (!concat)
        {
            // All returns true on an empty list, so the Count check keeps SelectAll false when no
            // rows come back. For example, 3 rows with all ticked gives true, and 0 rows gives
            // false.
            _selectAll = Items.All(x => x.Selected) && Items.Count > 0;
            RaisePropertyChanged(() => SelectAll, false, true);
        }

        ParentViewModel?.RaiseCanExecuteChanged();
    }

    private async Task<bool> SearchVendorsByName(SearchFilterModel filter)
    {
        var response = await _vendorService.SearchVendors(VendorBaseFilter.FromNameFilter(
            filter.GetNameFilter(), ActiveState.Yes));

        // Skip 0 starts a new lookup and replaces the list. Any other Skip is a further page and
        // is appended. The return value tells whether this page had any results.
        if (filter.Skip == 0)
            Vendors = new ObservableRangeCollection<VendorListDto>(response);
        else
            Vendors.AddRange(response);

        return response.Any();
    }

    private void UpdatePurchaseOrder(long? id)
    {
        RefreshData().Forget();
    }

    private void UpdatePurchaseOrder(IList<long> ids)
    {
        RefreshData().Forget();
    }

    private async Task<bool> SearchPONumberByName(SearchFilterModel filter)
    {
        // Uses the same paging rule as the vendor lookup: replace the list on the first page,
        // append on later ones.
        var response = await _purchaseOrderService.SearchPurchaseOrdersByName(filter.GetNameFilter());

        if (filter.Skip == 0)
            PoNumbers = new ObservableRangeCollection<NameDto>(response);
        else
            PoNumbers.AddRange(response);

        return response.Any();
    }
}
