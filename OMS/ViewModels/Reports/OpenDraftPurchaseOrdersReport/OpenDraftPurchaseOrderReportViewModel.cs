/*
 * Runs the open and draft purchase order report screen on top of the generic list base.
 * ApplySearchParams copies the on-screen filters into Filter: the date range, vendor, order number
 * and warehouses. The base search returns DTOs, and MapSearchResultToItems turns them into row
 * view models that point back here. RefreshCounters loads the amount, payment and open-balance
 * totals for the same Filter. InitializeInternal prepares the date range, the warehouse list and
 * the quick view panel before base initialization runs. Commands cover paged vendor lookup, Excel
 * export of the filtered report, and opening or quick-viewing the selected order.
 */
using System.IO;
using System.Linq.Expressions;
using System.Windows;
using MireDex.Client.Commands;
using MireDex.Client.Utils;
using Flurl.Http;
using Microsoft.Win32;
using OMS.Domain.Models.Filter;
using OMS.Models.Shared.Filter.Reports.PurchaseOrder;
using OMS.Models.Shared.Filter.Vendor;
using OMS.Models.Shared.Reports.PurchaseOrder;
using OMS.Models.Shared.Vendor;
using OMS.Models.Shared.Warehouse;
using OMS.Remote.Services;
using OMS.Remote.Services.Dictionaries;
using OMS.Reports.Client.Services;
using OMS.Shared.Common.Enums;
using OMS.Shared.Common.Models;
using OMS.Utils;
using OMS.Utils.Helpers;
using OMS.Utils.Helpers.Messenger;
using OMS.ViewModels.Core.Base;
using OMS.ViewModels.Core.ColumnPicker;
using OMS.ViewModels.Core.Locators;
using OMS.ViewModels.Core.Navigation;
using OMS.ViewModels.PurchaseOrder.QuickView;
using OMS.ViewModels.AdminVerification;

namespace OMS.ViewModels.Reports.OpenDraftPurchaseOrdersReport;

public partial class OpenDraftPurchaseOrderReportViewModel : ListViewModel<DraftOpenPOReportListItemDto, DraftOpenPOReportFilter,
    OpenDraftPurchaseOrderReportItemViewModel>
{
    private readonly VendorService _vendorService;
    private readonly WarehouseService _warehouseService;
    private readonly ReportDataSourceService _reportService;
    private readonly DialogHelper _dialogHelper;
    private readonly ITransactionNavigationHelper _transactionNavigationHelper;
    private readonly ICheckAdminVerificationManager _checkAdminVerificationManager;
    
    public OpenDraftPurchaseOrderReportViewModel(ViewParams viewParams, ReportDataSourceService service,
        NavigationManager navigationManager, Messenger messenger,
        VendorService vendorService, WarehouseService warehouseService, DialogHelper dialogHelper,
        ColumnSelectorViewModel columnSelector, ListFilterDateRangeRequiredViewModel listFilterDateRangeRequiredViewModel,
        ITransactionNavigationHelper transactionNavigationHelper,
        PurchaseOrderQuickViewPanelViewModel purchaseOrderQuickViewPanelViewModel,
        ICheckAdminVerificationManager checkAdminVerificationManager) :
        base(viewParams, service, navigationManager, messenger)
    {
        _reportService = service;
        _vendorService = vendorService;
        _warehouseService = warehouseService;
        _dialogHelper = dialogHelper;
        _transactionNavigationHelper = transactionNavigationHelper;
        _checkAdminVerificationManager = checkAdminVerificationManager;
        ColumnSelector = columnSelector;
        ListFilterDateRange = listFilterDateRangeRequiredViewModel;
        // Gives the date range control a back reference to this report.
        ListFilterDateRange.ParentViewModel = this;
        PurchaseOrderQuickViewDetailedPanel = purchaseOrderQuickViewPanelViewModel;
    }

    /// <summary>
    /// Backs a paged vendor lookup; each request runs SearchVendorsByName with the control's paging
    /// and name filter.
    /// </summary>
    public AsyncDelegateCommand<SearchFilterModel> SearchVendorsByNameCommand =>
        GetAsyncCommand(() => SearchVendorsByNameCommand, SearchVendorsByName);

    public SimpleAsyncDelegateCommand ExportExcelCommand => GetAsyncCommand(() => ExportExcelCommand, ExportExcel);
    public DelegateCommand OpenCommand => GetCommand(() => OpenCommand, OpenSelectedItem);
    public DelegateCommand ShowQuickViewCommand => GetCommand(() => ShowQuickViewCommand, ShowQuickView);

    #region Properties

    public PurchaseOrderQuickViewPanelViewModel PurchaseOrderQuickViewDetailedPanel { get; set; }

    public ListFilterDateRangeRequiredViewModel ListFilterDateRange { get; set; }
    
    private ObservableRangeCollection<VendorListDto> _vendors;
    public ObservableRangeCollection<VendorListDto> Vendors
    {
        get => _vendors;
        set
        {
            _vendors = value;
            RaisePropertyChanged(() => Vendors);
        }
    }

    private VendorListDto _selectedVendor;
    public VendorListDto SelectedVendor
    {
        get => _selectedVendor;
        set
        {
            _selectedVendor = value;
            RaisePropertyChanged(() => SelectedVendor);
        }
    }
    
    private string _orderNumber;
    public string OrderNumber
    {
        get => _orderNumber;
        set
        {
            _orderNumber = value;
            RaisePropertyChanged(() => OrderNumber);
        }
    }
    
    private ObservableRangeCollection<WarehouseDto> _warehouses;
    public ObservableRangeCollection<WarehouseDto> Warehouses
    {
        get => _warehouses;
        set
        {
            _warehouses = value;
            RaisePropertyChanged(() => Warehouses);
        }
    }
    
    private ObservableRangeCollection<WarehouseDto> _selectedWarehouses;
    public ObservableRangeCollection<WarehouseDto> SelectedWarehouses
    {
        get => _selectedWarehouses;
        set
        {
            _selectedWarehouses = value;
            RaisePropertyChanged(() => SelectedWarehouses);
        }
    }
    
    #endregion

    #region Totals
    
    private decimal _totalAmount;
    public decimal TotalAmount
    {
        get => _totalAmount;
        set
        {
            _totalAmount = value;
            RaisePropertyChanged(() => TotalAmount);
        }
    }
    
    private decimal _totalPayments;
    public decimal TotalPayments
    {
        get => _totalPayments;
        set
        {
            _totalPayments = value;
            RaisePropertyChanged(() => TotalPayments);
        }
    }
    
    private decimal _totalOpenBalance;
    public decimal TotalOpenBalance
    {
        get => _totalOpenBalance;
        set
        {
            _totalOpenBalance = value;
            RaisePropertyChanged(() => TotalOpenBalance);
        }
    }
    
    #endregion
    
    #region Selection
    
    private bool _selectAll;
    public bool SelectAll => _selectAll;

    public void SelectionChanged()
    {
        // SelectAll is true only when every row is selected; with no rows, All returns true.
        // RaiseCanExecuteChanged lets bound commands re-check their state after the change.
        _selectAll = Items.All(x => x.Selected);
        RaisePropertyChanged(() => SelectAll);
        RaiseCanExecuteChanged();
    }

    #endregion

    protected override IEnumerable<OpenDraftPurchaseOrderReportItemViewModel> MapSearchResultToItems(
        IEnumerable<DraftOpenPOReportListItemDto> items)
    {
        // Select is deferred, so the rows are resolved from the container only when the caller
        // enumerates the result.
        return items.Select(x =>
        {
            var itemVM = DependencyLocatorBase.DependencyContainer.Resolve<OpenDraftPurchaseOrderReportItemViewModel>();
            // ParentViewModel is set before Model, so each row can reach this report as soon as it
            // holds data.
            itemVM.ParentViewModel = this;
            itemVM.Model = x;
            return itemVM;
        });
    }

    protected override void ApplySearchParams()
    {
        // The base parameters are applied first, and the report's own filter fields are then
        // written on top.
        base.ApplySearchParams();
        Filter.DateFrom = ListFilterDateRange?.DateRange?.StartDate;
        Filter.DateTo = ListFilterDateRange?.DateRange?.EndDate;
        Filter.VendorId = SelectedVendor?.Id;
        Filter.Number = OrderNumber;
        // Warehouses without an Id are dropped, so selecting warehouses with Ids 3, null and 7
        // sends [3, 7]. When nothing was ever assigned, WarehouseIds becomes null.
        Filter.WarehouseIds = SelectedWarehouses?.Where(x => x.Id.HasValue).Select(x => x.Id!.Value).ToList();
    }

    protected override async Task<bool> InitializeInternal()
    {
        
        // The date range, the warehouse list and the quick view panel are all prepared before base
        // initialization runs.
        await ListFilterDateRange.Initialize();
        
        var warehouses = await _warehouseService.GetAll(true);
        Warehouses = new ObservableRangeCollection<WarehouseDto>(warehouses);
        
        await PurchaseOrderQuickViewDetailedPanel.Initialize();
        
        return await base.InitializeInternal();
    }

    protected override async Task ClearFilter()
    {
        SelectedVendor = null;
        OrderNumber = null;
        
        // Uses an empty collection rather than null, so the next ApplySearchParams sends an empty
        // warehouse list.
        SelectedWarehouses = new ObservableRangeCollection<WarehouseDto>();
        
        ListFilterDateRange?.Clear();
        
        // The field is reset directly because SelectAll has no setter; the notification updates
        // the header checkbox.
        _selectAll = false;
        RaisePropertyChanged(nameof(SelectAll));
        
        // Reloads the list after every filter input has been cleared.
        await RefreshData();
    }

    private async Task<bool> SearchVendorsByName(SearchFilterModel filter)
    {
        var searchResult = await _vendorService.SearchVendors(VendorBaseFilter.FromNameFilter(filter.GetNameFilter(),ActiveState.All,default));
        // Skip of 0 marks a new lookup, which replaces the list; any later page is appended to it.
        if (filter.Skip == 0)
        {
            Vendors = new ObservableRangeCollection<VendorListDto>(searchResult);
        }
        else
        {
            Vendors.AddRange(searchResult);
        }

        // Returns false when this page came back empty.
        return searchResult.Any();
    }

    private bool CanSearch()
    {
        // Gives false when there is no date range control or when that control reports it cannot
        // search.
        return ListFilterDateRange?.CanSearch() == true;
    }
    
    protected override async Task RefreshCounters()
    {
        var totals = await _reportService.LoadDraftOpenPOReportTotals(Filter);
        
        // A null response leaves the previous totals shown unchanged.
        if(totals == null)
            return;
        
        TotalAmount = totals.TotalAmount;
        TotalPayments = totals.TotalPayments;
        TotalOpenBalance = totals.TotalOpenBalance;
    }

    protected override async Task<bool> InitColumnPicker()
    {
        var items = new List<ColumnSelectorItemViewModel>();
        // Builds one selector entry for each of the seven grid columns, in display order, and
        // passes them to ColumnSelector under a fixed key.
        foreach (var columnName in new[]
                 {
                     "Vendor", "Order Date", "Order Number", "Store", "Order Amount", "Order Payment", "Open Balance"
                 })
        {
            var item = DependencyLocatorBase.DependencyContainer.Resolve<ColumnSelectorItemViewModel>();
            item.Map(columnName, true);
            items.Add(item);
        }
        
        return await ColumnSelector.Init(items, "OpenDraftPurchaseOrdersReportColumns",true);
    }

    private async Task ExportExcel()
    {
        // The suggested file name carries the current UTC date in yyyy-MM-dd form.
        SaveFileDialog sfd = new()
        {
            Filter = "Spreadsheet Files (*.xlxs)|*.xlsx",
            FileName = $"Open_Draft_Purchase_Orders_{DateTime.UtcNow:yyyy-MM-dd}"
        };

        if (sfd.ShowDialog() == true)
        {
            try
            {
                // The server builds the workbook from Filter as last applied, not from edits made
                // since then. The stream is then copied into the chosen file.
                var request = await _reportService.BuildDraftOpenPOExcelReport(Filter);
                var fileStream = new FileStream(sfd.FileName, FileMode.Create);
                var inStream = request;
                await inStream.CopyToAsync(fileStream);
                fileStream.Close();
            }
            catch (Exception ex)
            {
                // Any failure while building or writing shows the exception message and returns
                // before the open prompt appears.
                await _dialogHelper.ShowDialogWindow(ex.Message);
                return;
            }

            // Offers to open the file only after it was written without error.
            if (await
                _dialogHelper.ShowQuestion("Excel exported. Do you want to open generated Excel?",
                    buttons: MessageBoxButton.YesNo) ==
                MessageBoxResult.Yes)
            {
                FileHelperEx.OpenFile(sfd.FileName);
            }
        }
    }
    
    protected void OpenSelectedItem()
    {
        // Does nothing when no row is selected.
        if(SelectedModel == null)
            return;
        
        // Opens the full purchase order for the selected row's Id.
        _transactionNavigationHelper.OpenTransaction(BusinessObjectType.PurchaseOrder, SelectedModel.Id);
    }

    /// <summary>
    /// Opens the purchase order quick view of the selected row; nothing opens when no row or id is
    /// selected.
    /// </summary>
    private void ShowQuickView()
    {
        if (SelectedModel?.Id == null)
        {
            return;
        }

        PurchaseOrderQuickViewDetailedPanel.Show(SelectedModel.Id);
    }
    
    protected override void DestroyInternal()
    {
        // Base cleanup runs first; then the column selector is destroyed, and the quick view panel
        // is destroyed and cleared so it is not torn down twice.
        base.DestroyInternal();

        ColumnSelector?.Destroy();

        if (PurchaseOrderQuickViewDetailedPanel != null)
        {
            PurchaseOrderQuickViewDetailedPanel.Destroy();
            PurchaseOrderQuickViewDetailedPanel = null;
        }
    }
}
