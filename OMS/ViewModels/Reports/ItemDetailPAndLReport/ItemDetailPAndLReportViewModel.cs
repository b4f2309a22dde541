/*
 * Drives the item detail P&L report list: the user picks a required date range, an optional item
 * and an in-review exclusion, and ApplySearchParams copies those into Filter before each search.
 * Navigation can preset the date range and item; InitViewParamsInternal captures them and
 * InitializeInternal applies them once the child panels are initialized. RefreshCounters loads
 * report totals with the same Filter, ExportExcel writes an Excel build of it to a chosen file,
 * and the selected row can be opened or previewed in an invoice or customer-credit quick view.
 * DestroyInternal tears the child panels down.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using MireDex.Client.Commands;
using MireDex.Client.Utils;
using Microsoft.Win32;
using OMS.Models.Shared.Filter.Reports.SalesByReports;
using OMS.Models.Shared.Reports.SalesByReports;
using OMS.Reports.Client.Services;
using OMS.Shared.Common.DateRange;
using OMS.ViewModels.AdminVerification;
using OMS.ViewModels.Core.Base;
using OMS.ViewModels.Core.ColumnPicker;
using OMS.ViewModels.Core.Locators;
using OMS.ViewModels.Core.Navigation;
using OMS.ViewModels.CustomerCredit.QuickView;
using OMS.ViewModels.Invoice.QuickView;
using OMS.ViewModels.Item;
using OMS.Utils.Helpers;
using OMS.Models.Shared.Item.SellingItem;

namespace OMS.ViewModels.Reports.ItemDetailPAndLReport;

public class ItemDetailPAndLReportViewModel : ListViewModel<CustomerSalesRepItemDetailListItemDto,
    CustomerSalesRepItemDetailFilter, ItemDetailPAndLReportItemViewModel>
{
    private readonly ReportDataSourceService _reportService;
    private readonly ICheckAdminVerificationManager _checkAdminVerificationManager;
    private readonly DialogHelper _dialogHelper;
    private readonly ITransactionNavigationHelper _transactionNavigationHelper;

    private bool _excludeInReview;
    private decimal _totalSales;
    private decimal _totalDiscount;
    private decimal _totalSoldAmount;
    private DateRange _initDateRange;
    private SellingItemModel _initItemModel;
    private bool _selectAll;



    public ItemDetailPAndLReportViewModel(ViewParams viewParams,
        ReportDataSourceService service,
        NavigationManager navigationManager,
        OMS.Utils.Helpers.Messenger.Messenger messenger,
        DialogHelper dialogHelper,
        ListFilterDateRangeRequiredViewModel listFilterDateRangeRequiredViewModel,
        SearchItemViewModel searchItemViewModel,
        ColumnSelectorViewModel columnSelector,
        ITransactionNavigationHelper transactionNavigationHelper,
        InvoiceQuickViewPanelViewModel invoiceQuickViewPanelViewModel,
        CustomerCreditQuickViewPanelViewModel customerCreditQuickViewPanelViewModel,
        ICheckAdminVerificationManager checkAdminVerificationManager) : base(viewParams, service, navigationManager, messenger)
    {
        _dialogHelper = dialogHelper;
        _transactionNavigationHelper = transactionNavigationHelper;
        _checkAdminVerificationManager = checkAdminVerificationManager;
        _reportService = service;

        // Both child filter view models get this instance as their parent; the item search also
        // has IsNotNeedRefresh and SearchInactiveItem switched on.
        ListFilterDateRange = listFilterDateRangeRequiredViewModel;
        ListFilterDateRange.ParentViewModel = this;

        SearchItemViewModel = searchItemViewModel;
        SearchItemViewModel.ParentViewModel = this;
        SearchItemViewModel.IsNotNeedRefresh = true;
        SearchItemViewModel.SearchInactiveItem = true;

        ColumnSelector = columnSelector;

        InvoiceQuickViewDetailedPanel = invoiceQuickViewPanelViewModel;
        CustomerCreditQuickViewDetailedPanel = customerCreditQuickViewPanelViewModel;
    }

    public SimpleAsyncDelegateCommand ExportExcelCommand
    {
        get { return GetAsyncCommand(() => ExportExcelCommand, ExportExcel); }
    }

    public DelegateCommand OpenCommand
    {
        get { return GetCommand(() => OpenCommand, OpenSelectedItem); }
    }
    
    public DelegateCommand ShowQuickViewCommand
    {
        get { return GetCommand(() => ShowQuickViewCommand, ShowQuickView); }
    }


    public InvoiceQuickViewPanelViewModel InvoiceQuickViewDetailedPanel { get; set; }
    public CustomerCreditQuickViewPanelViewModel CustomerCreditQuickViewDetailedPanel { get; set; }
    

    public ListFilterDateRangeRequiredViewModel ListFilterDateRange { get; set; }
    public SearchItemViewModel SearchItemViewModel { get; set; }
    
    public bool ExcludeInReview
    {
        get => _excludeInReview;
        set
        {
            _excludeInReview = value;
            RaisePropertyChanged(() => ExcludeInReview);
        }
    }

    public decimal TotalSales
    {
        get => _totalSales;
        set
        {
            _totalSales = value;
            RaisePropertyChanged(() => TotalSales);
        }
    }

    public decimal TotalDiscount
    {
        get => _totalDiscount;
        set
        {
            _totalDiscount = value;
            RaisePropertyChanged(() => TotalDiscount);
        }
    }

    public decimal TotalSoldAmount
    {
        get => _totalSoldAmount;
        set
        {
            _totalSoldAmount = value;
            RaisePropertyChanged(() => TotalSoldAmount);
        }
    }

    public bool SelectAll => _selectAll;
    
    public void SelectionChanged()
    {
        // On an empty list All returns true, so SelectAll becomes true; the command refresh lets
        // selection-dependent commands re-evaluate.
        _selectAll = Items.All(x => x.Selected);
        RaisePropertyChanged(() => SelectAll);
        RaiseCanExecuteChanged();
    }
    

    public override object GetHashId(ViewParams viewParams)
    {
        // A fresh Guid on every call means no two instances of this view share a hash id, even
        // when their ViewParams are identical.
        return Guid.NewGuid();
    }

    protected override void InitViewParamsInternal()
    {
        base.InitViewParamsInternal();
        // Presets apply only when the caller passed an InputFilterParams filter. Only its DateFrom
        // and DateTo are kept, along with the InputModel item, and both wait in fields until
        // InitializeInternal runs.
        if (ViewParams.HasValue<CustomerSalesRepItemDetailFilter>("InputFilterParams"))
        {
            var initFilter = ViewParams.Get<CustomerSalesRepItemDetailFilter>("InputFilterParams");
            var initItemModel = ViewParams.Get<SellingItemModel>("InputModel");
            _initDateRange = new DateRange
            {
                StartDate = initFilter.DateFrom,
                EndDate = initFilter.DateTo,
            };
            _initItemModel = initItemModel;
        }
    }

    protected override async Task<bool> InitializeInternal()
    {
        await ListFilterDateRange.Initialize();
        await InvoiceQuickViewDetailedPanel.Initialize();
        await CustomerCreditQuickViewDetailedPanel.Initialize();
        
        // Presets are assigned after the child panels finish initializing, and base initialization
        // runs last, once the presets are in place.
        if (_initDateRange != null)
        {
            ListFilterDateRange.DateRange = _initDateRange;
        }
        if (_initItemModel != null)
        {
            SearchItemViewModel.SelectedItem = _initItemModel;
        }
        return await base.InitializeInternal();
    }

    protected override IEnumerable<ItemDetailPAndLReportItemViewModel> MapSearchResultToItems(
        IEnumerable<CustomerSalesRepItemDetailListItemDto> items)
    {
        // Select is lazy, so each enumeration of the result resolves fresh row view models from
        // the container; each row gets this list as its parent and the DTO as its Model.
        return items.Select(x =>
        {
            var result = DependencyContainer.Resolve<ItemDetailPAndLReportItemViewModel>();
            result.ParentViewModel = this;
            result.Model = x;

            return result;
        });
    }

    protected override void ApplySearchParams()
    {
        base.ApplySearchParams();
        // The null-conditionals turn a missing date range or an unselected item into null filter
        // values instead of an exception.
        Filter.DateFrom = ListFilterDateRange?.DateRange?.StartDate;
        Filter.DateTo = ListFilterDateRange?.DateRange?.EndDate;
        Filter.ItemId = SearchItemViewModel?.SelectedItem?.Id;
        Filter.ExcludeInReview = ExcludeInReview;
    }

    protected override async Task ClearFilter()
    {
        // Every filter input and the select-all flag are reset before reloading, so the refreshed
        // list matches the blank filter.
        ExcludeInReview = false;
        ListFilterDateRange?.Clear();
        SearchItemViewModel.Clear();
        _selectAll = false;
        RaisePropertyChanged(nameof(SelectAll));
        await RefreshData();
    }

    protected override async Task RefreshCounters()
    {
        // Totals come from a separate service call that uses the same Filter the row search was
        // built from.
        var report = await _reportService.LoadSalesByCustomerSalesRepItemDetailTotals(Filter);
        // A null totals result leaves the previous totals on screen unchanged.
        if (report is null) return;

        TotalSales = report.AmountTotals;
        TotalDiscount = report.TotalDiscount;
        TotalSoldAmount = report.TotalSoldAmount;
    }

    protected override async Task<bool> InitColumnPicker()
    {
        var columnPickerList = new List<ColumnSelectorItemViewModel>();

        // Each header becomes a newly resolved column view model mapped with true, in the display
        // order listed below.
        void AddColumn(string header)
        {
            var column = DependencyContainer.Resolve<ColumnSelectorItemViewModel>();
            column.Map(header, true);
            columnPickerList.Add(column);
        }

        AddColumn("Order Type");
        AddColumn("Order Date");
        AddColumn("Order Number");
        AddColumn("Item Name");
        AddColumn("Item Description");
        AddColumn("Item Qty");
        AddColumn("Qty Returned");
        AddColumn("Item Price");
        AddColumn("Total Sales");
        AddColumn("Discount");
        AddColumn("Item Total Sold Amount");
        AddColumn("COGS");
        AddColumn("Gross Margin");
        AddColumn("Gross Margin %");
        AddColumn("Customer");
        AddColumn("Store");

        // Hands the sixteen headers to the column selector together with the
        // SalesByItemDetailReportColumns key and true.
        return await ColumnSelector.Init(columnPickerList, "SalesByItemDetailReportColumns", true);
    }

    protected override void DestroyInternal()
    {
        base.DestroyInternal();
        // Clears the item search's parent link and destroys the owned panels, nulling the
        // quick-view references so later null checks see them as gone.
        SearchItemViewModel.ParentViewModel = null;
        ColumnSelector?.Destroy();
        if (InvoiceQuickViewDetailedPanel != null)
        {
            InvoiceQuickViewDetailedPanel.Destroy();
            InvoiceQuickViewDetailedPanel = null;
        }
        if (CustomerCreditQuickViewDetailedPanel != null)
        {
            CustomerCreditQuickViewDetailedPanel.Destroy();
            CustomerCreditQuickViewDetailedPanel = null;
        }
    }

    private bool CanSearch()
    {
        // Searching depends only on the date range filter; without that child view model the
        // answer is false.
        return ListFilterDateRange?.CanSearch() ?? false;
    }

    private async Task ExportExcel()
    {
        var saveFileDialog = new SaveFileDialog
        {
            Filter = "Excel files (*.xlsx)|*.xlsx", FileName = "ItemDetailPAndLReport", DefaultExt = ".xlsx",
        };
        // Cancelling the save dialog returns before any report is requested.
        if (saveFileDialog.ShowDialog() != true) return;

        // The report stream is buffered into memory and rewound to position 0 so the second copy
        // starts at the first byte; FileMode.Create replaces any existing file of that name.
        await using var reportTask = await _reportService.BuildItemDetailByPAndLExcelReport(Filter);
        var memoryStream = new MemoryStream();
        await reportTask.CopyToAsync(memoryStream);
        memoryStream.Position = 0;
        await using var streamWriter = new FileStream(saveFileDialog.FileName, FileMode.Create);
        await memoryStream.CopyToAsync(streamWriter);
    }

    protected void OpenSelectedItem()
    {
        // Does nothing when no row is selected; otherwise the row's OrderType and Id decide which
        // transaction screen opens.
        if (SelectedModel == null) return;
        _transactionNavigationHelper.OpenTransaction(SelectedModel.OrderType, SelectedModel.Id);
    }

    /// <summary>
    /// Invoices and customer credits each open their own quick-view panel and hide the other, so only
    /// one panel shows at a time; other row types have no quick view.
    /// </summary>
    private void ShowQuickView()
    {
        // With no selection, neither panel changes, so any quick view that is already open stays
        // as it is.
        if (SelectedModel == null) return;

        if (SelectedModel.OrderType == OMS.Shared.Common.Enums.BusinessObjectType.Invoice)
        {
            InvoiceQuickViewDetailedPanel.Show(SelectedModel.Id);
            CustomerCreditQuickViewDetailedPanel.IsVisiblePanel = false;
        }

        if (SelectedModel.OrderType == OMS.Shared.Common.Enums.BusinessObjectType.CustomerCredit)
        {
            CustomerCreditQuickViewDetailedPanel.Show(SelectedModel.Id);
            InvoiceQuickViewDetailedPanel.IsVisiblePanel = false;
        }
    }
}
