/*
 * Represents one row of the purchase order request list; a row can stand for several requests,
 * whose ids are held in RequestIds. SetModel fills the row from a list model, writing the vendor
 * and warehouse backing fields directly so that loading sends no updates. Later changes to
 * SelectedVendor or Warehouse, whether picked from a search or created in an editor dialog, are
 * saved at once for all of the row's requests through PurchaseOrderRequestService. The vendor and
 * warehouse lists are filled page by page by the search commands, and selection changes are
 * reported to the parent list view model.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using MireDex.Client.Commands;
using MireDex.Client.Utils;
using MireDex.Client.ViewModels;
using OMS.Domain.Models.Filter;
using OMS.Domain.Models.PurchaseOrders;
using OMS.Models.Shared.Base;
using OMS.Models.Shared.Base.Filter;
using OMS.Models.Shared.Dictionaries.Brand;
using OMS.Models.Shared.Filter.Vendor;
using OMS.Models.Shared.Vendor;
using OMS.Navigation;
using OMS.Remote.Services;
using OMS.Remote.Services.Dictionaries;
using OMS.Remote.Services.Orders.PurchaseOrder;
using OMS.Shared.Common;
using OMS.Shared.Common.Enums;
using OMS.Shared.Common.Enums.Item;
using OMS.Shared.Common.Enums.PurchaseOrder;
using OMS.Shared.Common.Models;
using OMS.Utils;

namespace OMS.ViewModels.PurchaseOrder.RequestsList;

public partial class PurchaseOrderRequestListItemViewModel : NotificationObject, IBaseListItemModel, ISelectableItemViewModel
{
    /// <summary>
    /// SetModel writes this field and _warehouse directly so loading sends no update. AddNewVendor
    /// also writes this field directly, but then calls UpdateRequestVendor itself.
    /// </summary>
    private VendorListDto _selectedVendor;
    private bool _selected;
    private ObservableRangeCollection<VendorListDto> _vendors;
    private readonly PurchaseOrderRequestService _orderRequestService;
    private readonly VendorService _vendorService;
    private readonly NavigationExplorer _explorer;
    private readonly ViewParams _viewParams;
    private readonly WarehouseService _warehouseService;

    private List<PurchaseOrderRequestSaleOrderInfoModel> _soModels;

    private NameDto _warehouse;

    private ObservableRangeCollection<NameDto> _warehouses;

    /// <summary>
    /// Backing store for Parent; it stays null until Parent is assigned.
    /// </summary>
    private WeakReferenceEx<PurchaseOrderRequestListViewModel> _parentViewModel;

    public PurchaseOrderRequestListItemViewModel(PurchaseOrderRequestService orderRequestService, VendorService vendorService, NavigationExplorer explorer,
        ViewParams viewParams, WarehouseService warehouseService)
    {
        _vendorService = vendorService;
        _explorer = explorer;
        _viewParams = viewParams;
        _warehouseService = warehouseService;
        _orderRequestService = orderRequestService;
    }

    /// <summary>
    /// Paged search: a Skip of 0 starts a new list, and later pages are appended to it.
    /// </summary>
    public AsyncDelegateCommand<SearchFilterModel> SearchVendorsByNameCommand =>
        GetAsyncCommand<AsyncDelegateCommand<SearchFilterModel>, SearchFilterModel>(() => SearchVendorsByNameCommand, SearchVendorsByName);

    public DelegateCommand AddNewVendorCommand => GetCommand<DelegateCommand, string>(() => AddNewVendorCommand, AddNewVendor);

    public AsyncDelegateCommand<SearchFilterModel> SearchWarehouseByNameCommand =>
        GetAsyncCommand<AsyncDelegateCommand<SearchFilterModel>, SearchFilterModel>(() => SearchWarehouseByNameCommand, SearchWarehouses);

    public DelegateCommand AddNewWarehouseCommand => GetCommand<DelegateCommand, string>(() => AddNewWarehouseCommand, AddNewWarehouse);

    public ObservableRangeCollection<VendorListDto> Vendors
    {
        get => _vendors;
        private set
        {
            _vendors = value;
            RaisePropertyChanged(() => Vendors);
        }
    }

    /// <summary>
    /// SetModel leaves this unset; updates address the row's requests through RequestIds.
    /// </summary>
    [Obsolete]
    public long? Id { get; set; }

    /// <summary>
    /// All request ids this row stands for. Every vendor and warehouse update is sent for the whole
    /// list.
    /// </summary>
    public IList<long> RequestIds { get; set; }

    public string RequestNumbers { get; set; }

    public string RequestType { get; set; }

    public PurchaseOrderRequestType? RequestTypeValue { get; set; }

    public DateTime? RequestDate { get; set; }

    public DateTime? PODate { get; set; }

    /// <summary>
    /// The date of the request.
    /// </summary>
    public DateTime? Date => RequestDate;

    /// <summary>
    /// The date the requested goods were promised for.
    /// </summary>
    public DateTime? PromisedDate { get; set; }

    public string ItemName { get; set; }

    public string GroupName { get; set; }

    public decimal Count { get; set; }

    public decimal ItemCost { get; set; }

    public decimal TotalCost { get; set; }

    public IList<NameDto> Customers { get; set; }

    public decimal SourceAmount { get; set; }

    public bool IsExpenseItem { get; set; }

    public long SOCount { get; set; }

    public string Description { get; set; }

    public long? TruckTypeId { get; set; }

    public long? SaleOrderId { get; set; }

    public long? SaleOrderItemId { get; set; }

    public bool IsSignleSO { get; set; }

    public string UnitOfMeasureName { get; set; }

    public long? UnitOfMeasureId { get; set; }

    public ItemType ItemType { get; set; }

    public IList<NameDto> Sources { get; set; }

    public NameDto FirstSourceOrder { get; set; }

    public List<Domain.Models.PurchaseOrders.PurchaseOrderRequestSaleOrderInfoModel> SoModels => _soModels;

    public List<NameDescriptionDto> Categories { get; set; }

    public List<BrandDto> Brands { get; set; }

    /// <summary>
    /// Each set notifies, then saves the vendor for all RequestIds without waiting; setting null
    /// sends a null vendor id.
    /// </summary>
    public VendorListDto SelectedVendor
    {
        get => _selectedVendor;
        set
        {
            _selectedVendor = value;
            RaisePropertyChanged(() => SelectedVendor);
            UpdateRequestVendor();
        }
    }

    public decimal QuantityOnPurchaseOrders { get; set; }

    public decimal TotalQuantityOnPurchaseOrders { get; set; }

    public bool IsDropShip { get; set; }

    /// <summary>
    /// The public setter also calls the parent's RaiseCanExecuteChanged, while SetSelection alone
    /// updates only this row. The interface setter goes through this setter.
    /// </summary>
    public bool Selected { get => _selected; set { SetSelection(value); Parent?.RaiseCanExecuteChanged(); } }
    bool ISelectableItemViewModel.Selected { get => _selected; set => Selected = value; }

    public string CreatedBy { get; set; }

    public long RowsCount { get; set; }

    /// <summary>
    /// Like SelectedVendor, each set saves the warehouse id, or null, for all RequestIds.
    /// </summary>
    public NameDto Warehouse
    {
        get => _warehouse;
        set
        {
            _warehouse = value;
            RaisePropertyChanged(() => Warehouse);
            UpdateRequestWarehouse(value);
        }
    }

    public IList<NameDto> CustomerPOs { get; set; }

    public ObservableRangeCollection<NameDto> Warehouses
    {
        get => _warehouses;
        private set
        {
            _warehouses = value;
            RaisePropertyChanged(() => Warehouses);
        }
    }

    public long? ItemId { get; set; }

    /// <summary>
    /// Read through _parentViewModel?.Target, so it is null until a parent is assigned; each set
    /// wraps the value in a new WeakReferenceEx.
    /// </summary>
    public PurchaseOrderRequestListViewModel Parent
    {
        get => _parentViewModel?.Target;
        set => _parentViewModel = new WeakReferenceEx<PurchaseOrderRequestListViewModel>(value);
    }

    /// <summary>
    /// Copies the model field by field and raises change notifications once at the end.
    /// model.RequestNumbers must not be null, because string.Join throws on a null collection.
    /// </summary>
    public void SetModel(PurchaseOrderRequestListItemModel model)
    {
        // Assigns the backing field rather than SelectedVendor, so loading the row sends no vendor
        // update; _warehouse below works the same way.
        _selectedVendor = model.Vendor;
        RequestIds = model.RequestIds;
        // Example: request numbers "R1" and "R2" become "R1, R2".
        RequestNumbers = string.Join(", ", model.RequestNumbers);
        RequestType = model.RequestType;
        RequestTypeValue = model.RequestTypeValue;
        RequestDate = model.RequestDate;
        PODate = model.PODate;
        PromisedDate = model.PromisedDate;
        ItemName = model.ItemName;
        Count = model.Count;
        ItemCost = model.ItemCost;
        TotalCost = model.TotalCost;
        Sources = model.Sources;
        // Null when Sources is null or empty.
        FirstSourceOrder = model.Sources?.FirstOrDefault();
        Customers = model.Customers;
        SourceAmount = model.SourceAmount;
        IsDropShip = model.IsDropShip;
        SOCount = model.SOCount;
        Description = model.Description;
        // True for at most one sale order: SOCount 0 or 1 gives true, and 2 gives false.
        IsSignleSO = SOCount <= 1;
        UnitOfMeasureName = model.UnitOfMeasureName;
        UnitOfMeasureId = model.UnitOfMeasureId;
        TruckTypeId = model.TruckTypeId;
        QuantityOnPurchaseOrders = model.QuantityOnPurchaseOrders;
        TotalQuantityOnPurchaseOrders = model.TotalQuantityOnPurchaseOrders;
        Brands = model.Brands;
        IsExpenseItem = model.IsExpenseItem;
        Categories = model.Categories;
        ItemType = model.ItemType;
        ItemId = model.ItemId;
        CreatedBy = model.CreatedBy;
        _warehouse = model.Warehouse;
        CustomerPOs = model.CustomerPOs;
        RowsCount = model.RowsCount;

        RaisePropertiesChanged();
    }

    public void SetSelection(bool value)
    {
        _selected = value;
        RaisePropertyChanged(() => Selected);
    }

    /// <summary>
    /// Opens the vendor editor with the typed name. A cancelled dialog changes nothing; a new vendor
    /// is put first in the list, selected and applied to the requests of this row.
    /// </summary>
    private void AddNewVendor(string vendorName)
    {
        // The typed name and a cleared Id are placed in the shared view params before the editor
        // opens.
        _viewParams["Id"] = null;
        _viewParams["AddNewSearch"] = vendorName;
        if (_explorer.ShowVendorEditDialog().GetOutputResult<OMS.Domain.Models.Vendor.VendorModel>() is not { } vendor)
        {
            return;
        }

        var newVendor = new VendorListDto
        {
            Id = vendor.Id,
            Name = vendor.DisplayName
        };

        // When the vendor has no payment term, the new entry keeps its default.
        if (vendor.PaymentTerm is not null)
        {
            newVendor.PaymentTerm = vendor.PaymentTerm;
        }

        // Vendors is still null if no search has run yet.
        Vendors ??= new ObservableRangeCollection<VendorListDto>();
        Vendors.Insert(0, newVendor);
        // Same effect as setting SelectedVendor: notify, then save for all RequestIds.
        _selectedVendor = newVendor;
        RaisePropertyChanged(() => SelectedVendor);
        UpdateRequestVendor();
    }

    /// <summary>
    /// async void, so callers continue without waiting. All RequestIds are sent together with the
    /// current vendor id, or null when no vendor is selected.
    /// </summary>
    private async void UpdateRequestVendor()
    {
        await _orderRequestService.UpdateRequestVendor(RequestIds, _selectedVendor?.Id);
    }

    /// <summary>
    /// Skip 0 replaces the list with a new collection; any other Skip appends to the existing one,
    /// which requires an earlier search or AddNewVendor to have created it. Returns whether this
    /// page had results, so an empty page returns false.
    /// </summary>
    private async Task<bool> SearchVendorsByName(SearchFilterModel filter)
    {
        var vendors = await _vendorService.SearchVendors(VendorBaseFilter.FromNameFilter(filter.GetNameFilter(), ActiveState.Active));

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
    /// Same paging as SearchVendorsByName, applied to warehouses; a Skip other than 0 requires
    /// Warehouses to exist already.
    /// </summary>
    private async Task<bool> SearchWarehouses(SearchFilterModel filter)
    {
        var models = await _warehouseService.SearchByName(filter.GetNameFilter(), false);

        if (filter.Skip == 0)
        {
            Warehouses = new ObservableRangeCollection<NameDto>(models);
        }
        else
        {
            Warehouses.AddRange(models);
        }

        return models.Any();
    }

    /// <summary>
    /// Unlike AddNewVendor, the result goes through the Warehouse setter, which notifies and saves
    /// it for all RequestIds. The new warehouse is not added to Warehouses.
    /// </summary>
    private void AddNewWarehouse(string name)
    {
        _viewParams["Id"] = null;
        _viewParams["AddNewSearch"] = name;

        var result = _explorer.ShowWarehouseEdit();

        // Only a confirmed dialog (Result true) that returned a WarehouseDto changes the row; a
        // dialog that is closed or cancelled does nothing.
        if (result.Result.HasValue)
        {
            if (result.Result.Value && result.HasOutputResult<OMS.Models.Shared.Warehouse.WarehouseDto>())
            {
                var warehouse = result.GetOutputResult<OMS.Models.Shared.Warehouse.WarehouseDto>();

                Warehouse = new NameDto()
                {
                    Id = warehouse.Id,
                    Name = warehouse.Name
                };
            }
        }
    }

    /// <summary>
    /// Sends the given warehouse's id, or null, for all RequestIds; the Warehouse setter does not
    /// wait for it.
    /// </summary>
    private async void UpdateRequestWarehouse(NameDto value)
    {
        await _orderRequestService.UpdateRequestWarehouse(RequestIds, value?.Id);
    }
}
