/*
 * Drives a report of items with not-reserved quantities, filtered by UPC, description, a picked
 * item, a customer and a set of warehouses on top of the base report's filter. InitializeInternal
 * loads the eCommerce warehouse list. ApplySearchParams copies the current inputs onto the shared
 * Filter. MapSearchResultToItems wraps each returned DTO in a row view model, and RefreshCounters
 * asks the report service for totals using that same Filter. ClearFilter resets every input and
 * then reloads. The customer list is filled page by page through SearchCustomersByName, and
 * SelectAll follows row selection through SelectionChanged.
 */
using MireDex.Client.Commands;
using MireDex.Client.Utils;
using OMS.Domain.Models.Filter;
using OMS.Models.Shared.Customer;
using OMS.Models.Shared.Filter.Reports.Item;
using OMS.Models.Shared.Reports.Item;
using OMS.Models.Shared.Warehouse;
using OMS.Navigation;
using OMS.Remote.Services.Customer;
using OMS.Remote.Services.Dictionaries;
using OMS.Reports.Client.Services;
using OMS.Utils;
using OMS.Utils.Helpers;
using OMS.Utils.Helpers.Messenger;
using OMS.ViewModels.AdminVerification;
using OMS.ViewModels.Core.Attributes;
using OMS.ViewModels.Core.Base;
using OMS.ViewModels.Core.Base.Interfaces;
using OMS.ViewModels.Core.ColumnPicker;
using OMS.ViewModels.Core.Locators;
using OMS.ViewModels.Core.Navigation;
using OMS.ViewModels.Core.Validation;
using OMS.ViewModels.Item;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace OMS.ViewModels.Reports;

public partial class ItemNotReservedQtyViewModel : BaseReportViewModel<ItemNotReservedQtyDto, ItemNotReservedQtyFilter, ItemNotReservedQtyItemViewModel>
{
    private readonly CustomerService _customerService;
    private readonly WarehouseService _warehouseService;
    /// <summary>
    /// Used directly only for the totals query; an instance of the same service type is also handed
    /// to the base class as its data source.
    /// </summary>
    private readonly ReportDataSourceService _reportService;
    private readonly DialogHelper _dialogHelper;
    private readonly ICheckAdminVerificationManager _checkAdminVerificationManager;

    private bool _selectAll;
    private CustomerShortDto _selectedCustomer;
    private ObservableRangeCollection<WarehouseDto> _selectedWarehouses;
    private string _upc;
    private string _description;

    public ItemNotReservedQtyViewModel(
        ViewParams viewParams,
        ReportDataSourceService service,
        NavigationManager navigationManager,
        Messenger messenger,
        SearchItemViewModel searchItemViewModel,
        CustomerService customerService,
        WarehouseService warehouseService,
        ReportDataSourceService reportService,
        ColumnSelectorViewModel columnSelector,
        DialogHelper dialogHelper,
        ICheckAdminVerificationManager checkAdminVerificationManager, 
        DynamicDictionaryService dynamicDictionaryService, 
        ListFilterDateRangeRequiredViewModel listFilterDateRangeRequiredViewModel,
        NavigationExplorer navigationExplorer
    ) : base(viewParams, service, navigationManager, messenger, dynamicDictionaryService, listFilterDateRangeRequiredViewModel, navigationExplorer)
    {
        _customerService = customerService;
        _warehouseService = warehouseService;
        _reportService = reportService;
        _dialogHelper = dialogHelper;
        _checkAdminVerificationManager = checkAdminVerificationManager;
        // The item picker gets a back reference to this report and its search options before use;
        // DestroyInternal clears the back reference again.
        SearchItemViewModel = searchItemViewModel;
        SearchItemViewModel.ParentViewModel = this;
        SearchItemViewModel.IsNotNeedRefresh = true;
        SearchItemViewModel.SearchInactiveItem = true;
        ColumnSelector = columnSelector;
    }

    #region Commands

    /// <summary>
    /// Runs SearchCustomersByName; each call loads one page described by the SearchFilterModel.
    /// </summary>
    public AsyncDelegateCommand<SearchFilterModel> SearchCustomersByNameCommand => GetAsyncCommand(() => SearchCustomersByNameCommand, SearchCustomersByName);

    public SimpleAsyncDelegateCommand ExportExcelCommand => GetAsyncCommand(() => ExportExcelCommand, ExportExcel);

    #endregion

    #region Props

    public SearchItemViewModel SearchItemViewModel { get; }

    public ObservableRangeCollection<CustomerShortDto> Customers { get; private set; }

    public CustomerShortDto SelectedCustomer { get => _selectedCustomer; set { _selectedCustomer = value; RaisePropertyChanged(() => SelectedCustomer); } }

    public ObservableRangeCollection<WarehouseDto> Warehouses { get; private set; }

    public ObservableRangeCollection<WarehouseDto> SelectedWarehouses { get => _selectedWarehouses; set { _selectedWarehouses = value; RaisePropertyChanged(() => SelectedWarehouses); } }

    /// <summary>
    /// Read-only; SelectionChanged recomputes it and ClearFilter resets it to false.
    /// </summary>
    public bool SelectAll => _selectAll;

    public string Upc { get => _upc; set => SetProperty(() => Upc, ref _upc, value); }
    
    public string Description { get => _description; set => SetProperty(() => Description, ref _description, value); }

    /// <summary>
    /// These totals are set only by RefreshCounters and raise no change notification here; they
    /// keep their previous values when the totals call returns null.
    /// </summary>
    public decimal TotalSales { get; private set; }

    public decimal TotalDiscount { get; private set; }
    
    public decimal TotalNotReservedQty { get; private set; }
    
    public decimal TotalIncomingPO { get; private set; }
    
    public decimal TotalInTransitQty { get; private set; }
    
    public decimal TotalAvailableInStock { get; private set; }

    #endregion

    #region Methods

    public void SelectionChanged()
    {
        // All returns true on an empty sequence, so with no rows loaded SelectAll becomes true.
        _selectAll = Items.All(x => x.Selected);
        RaisePropertyChanged(() => SelectAll, false, true);
        // Re-evaluates command availability, since it may depend on the selection.
        RaiseCanExecuteChanged();
    }

    #endregion

    #region Overrides

    protected override IEnumerable<ItemNotReservedQtyItemViewModel> MapSearchResultToItems(IEnumerable<ItemNotReservedQtyDto> items)
    {
        // Iterated lazily, so each row view model is resolved and linked to this report only when
        // the result is enumerated.
        foreach (var item in items)
        {
            var itemViewModel = DependencyLocatorBase.DependencyContainer.Resolve<ItemNotReservedQtyItemViewModel>();
            itemViewModel.ParentViewModel = this;
            itemViewModel.Model = item;

            yield return itemViewModel;
        }
    }
    protected override async Task<bool> InitColumnPicker()
    {
        // Every column is mapped as mandatory; the string key passed to Init identifies this
        // report's column settings.
        var columnNames = new[]
        {
            "UPC",
            "Name",
            "MPN",
            "Description",
            "Not Reserved Qty",
            "Incoming PO Qty",
            "In Transit Qty",
            "Available In Stock",
            "Item Price",
            "Total Sales",
            "Discount",
            "Amount",
            "Customer",
            "Store"
        };

        var columnSelectorItems = new List<ColumnSelectorItemViewModel>();
        foreach (var columnName in columnNames)
        {
            var columnSelectorItem = DependencyLocatorBase.DependencyContainer.Resolve<ColumnSelectorItemViewModel>();
            columnSelectorItem.Map(columnName, mandatory: true);
            columnSelectorItems.Add(columnSelectorItem);
        }

        return await ColumnSelector.Init(columnSelectorItems, "ItemNotReservedReportColumns", initialApplyOverSourcePredicate: true);
    }

    protected override async Task RefreshCounters()
    {
        // Uses the Filter filled by ApplySearchParams, so totals match the list only when the
        // filter has been applied first.
        var totals = await _reportService.LoadItemNotReservedQtyTotals(Filter);
        if (totals == null)
            return;

        TotalSales = totals.TotalSales;
        TotalDiscount = totals.TotalDiscountAmount;
        TotalNotReservedQty = totals.TotalNotReservedQty;
        TotalIncomingPO = totals.TotalIncomingPO;
        TotalInTransitQty = totals.TotalInTransitQty;
        TotalAvailableInStock = totals.TotalAvailableInStock;
    }

    protected override void DestroyInternal()
    {
        base.DestroyInternal();

        SearchItemViewModel.ParentViewModel = null;
        // ColumnSelector is null-checked because destruction may run without it having been set.
        ColumnSelector?.Destroy();
    }

    protected override async Task<bool> InitializeInternal()
    {
        await base.InitializeInternal();

        // Only eCommerce warehouses are offered as choices.
        var whs = await _warehouseService.GetAll(eCommerceOnly: true);
        Warehouses = new ObservableRangeCollection<WarehouseDto>(whs);
        RaisePropertyChanged(() => Warehouses, false, true);
        return true;
    }

    protected override void ApplySearchParams()
    {
        base.ApplySearchParams();

        Filter.UPC = Upc;
        Filter.ItemId = SearchItemViewModel.SelectedItem?.Id;
        Filter.Description = Description;
        // Warehouses without an Id are dropped, for example Ids 3, null and 7 give [3, 7]; a null
        // selection sends null, while an empty selection sends an empty list.
        Filter.WarehouseIds = SelectedWarehouses?.Where(x => x.Id.HasValue).Select(x => x.Id.Value).ToList();
        Filter.CustomerId = SelectedCustomer?.Id;
    }

    protected override async Task ClearFilter()
    {
        await base.ClearFilter();
        
        Upc = null;
        Description = null;
        SelectedCustomer = null;
        // Reset to an empty collection rather than null, so the next filter carries an empty
        // warehouse list.
        SelectedWarehouses = new ObservableRangeCollection<WarehouseDto>();

        SearchItemViewModel.Clear();
        _selectAll = false;
        RaisePropertyChanged(() => SelectAll, false, true);

        // Reloads straight away so the grid reflects the cleared filter.
        await RefreshData();
    }

    #endregion

    #region Private Methods

    private async Task<bool> SearchCustomersByName(SearchFilterModel filter)
    {
        var customers = await _customerService.SearchCustomersByName(filter, eCommerceOnly: true);

        // Skip of 0 means a new search: the list is replaced and change is raised. Later pages are
        // appended to the existing collection.
        if (filter.Skip == 0)
        {
            Customers = new ObservableRangeCollection<CustomerShortDto>(customers);
            RaisePropertyChanged(() => Customers);
        }
        else
        {
            Customers.AddRange(customers);
        }

        // False when this page came back empty.
        return customers.Any();
    }

    #endregion
}
