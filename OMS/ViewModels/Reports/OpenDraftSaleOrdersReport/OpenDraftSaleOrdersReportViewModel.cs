/*
 * Drives a report of draft and open sale orders. On start it captures any filter passed in through
 * view params, loads warehouses and sales reps, and restores the captured filter values onto the
 * screen's fields. Before each search it copies those fields into the report filter, and it wraps
 * every returned row in an item view model that points back to this report. Totals come from a
 * separate service call rather than from the rows. Export writes an Excel workbook to a file
 * picked in a save dialog. InitViewParamsInternal must run before InitializeInternal, which calls
 * the base initialization last.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using MireDex.Client.Commands;
using MireDex.Client.Utils;
using Microsoft.Win32;
using OMS.Core.Base.Security;
using OMS.Domain.Models.Filter;
using OMS.Models.Shared.Base;
using OMS.Models.Shared.Customer;
using OMS.Models.Shared.Dictionaries.SaleRep;
using OMS.Models.Shared.Filter;
using OMS.Models.Shared.Filter.Reports.SaleOrder;
using OMS.Models.Shared.Reports.SaleOrder;
using OMS.Models.Shared.Warehouse;
using OMS.Navigation;
using OMS.Reports.Client.Services;
using OMS.Remote.Services.Customer;
using OMS.Remote.Services.Dictionaries;
using OMS.Remote.Services.ECommerce;
using OMS.Remote.Services.User;
using OMS.ViewModels.AdminVerification;
using OMS.ViewModels.Core;
using OMS.ViewModels.Core.Base;
using OMS.ViewModels.Core.ColumnPicker;
using OMS.ViewModels.Core.Locators;
using OMS.ViewModels.Core.Navigation;
using OMS.ViewModels.SaleOrder.QuickView;
using OMS.Shared.Common;
using OMS.Shared.Common.DateRange;
using OMS.Shared.Common.Enums;
using OMS.Shared.Common.Extensions;
using OMS.Utils;
using OMS.Utils.Helpers;
using OMS.Utils.Helpers.Messenger;
using System.Runtime.CompilerServices;
using MireDex.Client.ViewModels;
using OMS.Models.Shared.Base.Filter;
using OMS.Shared.Common.Models;

namespace OMS.ViewModels.Reports.OpenDraftSaleOrdersReport;

/// <summary>
/// One grid row over a report DTO. The values are read straight from Model, and only Id can be
/// written back. The selection flag lives here, not on the DTO.
/// </summary>
public class OpenDraftSaleOrdersReportItemViewModel : NotificationObject<DraftOpenSOReportListItemDto>, IBaseListItemModel, ISelectableItemViewModel
{
    /// <summary>
    /// Held through WeakReferenceEx. The getter yields null when that wrapper is null or has no
    /// Target, and each set replaces the wrapper.
    /// </summary>
    private WeakReferenceEx<OpenDraftSaleOrdersReportViewModel> _parentViewModel;

    public OpenDraftSaleOrdersReportViewModel ParentViewModel
    {
        get => _parentViewModel?.Target;
        set => _parentViewModel = new WeakReferenceEx<OpenDraftSaleOrdersReportViewModel>(value);
    }

    /// <summary>
    /// The only row property that writes into Model, going through SetProperty so a change
    /// notification is raised.
    /// </summary>
    public long? Id { get => Model.Id; set => SetProperty(() => Id, () => Model.Id, Model, value); }

    public DateTime? OrderDate => Model.Date;

    public string OrderNumber => Model.Number;

    public string CustomerName => Model.CustomerName;

    public string WarehouseName => Model.WarehouseName;

    public decimal? OrderAmount => Model.Amount;

    public decimal? Discount => Model.DiscountAmount;

    public decimal? OrderTotalAmount => Model.TotalAmount;

    public decimal? OrderPayment => Model.Payments;

    public decimal? OpenBalance => Model.OpenBalance;

    private bool _selected;

    public bool Selected => _selected;

    /// <summary>
    /// Stores the flag and raises Selected's change. It does not update the parent, so callers that
    /// need SelectAll kept in step also call the parent's SelectionChanged.
    /// </summary>
    public void SetSelection(bool value)
    {
        _selected = value;
        RaisePropertyChanged(() => Selected, false, true);
    }

    /// <summary>
    /// The explicit interface member routes writes through SetSelection, so the notification is
    /// raised whichever way the selection is set.
    /// </summary>
    bool ISelectableItemViewModel.Selected { get => Selected; set => SetSelection(value); }
}

public partial class OpenDraftSaleOrdersReportViewModel : BaseSalesRepReportViewModel<DraftOpenSOReportListItemDto, DraftOpenSOReportFilter, OpenDraftSaleOrdersReportItemViewModel>
{
    private readonly CustomerService _customerService;
    private readonly WarehouseService _warehouseService;
    private readonly ReportDataSourceService _reportService;
    private readonly DialogHelper _dialogHelper;
    private readonly ITransactionNavigationHelper _transactionNavigationHelper;
    private readonly ICheckAdminVerificationManager _checkAdminVerificationManager;

    /// <summary>
    /// Serves the customer picker in pages; see SearchCustomersByName for how pages are merged.
    /// </summary>
    public AsyncDelegateCommand<SearchFilterModel> SearchCustomersByNameCommand => GetAsyncCommand(() => SearchCustomersByNameCommand, SearchCustomersByName);

    public SimpleAsyncDelegateCommand ExportExcelCommand => GetAsyncCommand(() => ExportExcelCommand, ExportExcel);
    public DelegateCommand OpenCommand => GetCommand(() => OpenCommand, OpenSelectedItem);

    public DelegateCommand ShowQuickViewCommand => GetCommand(() => ShowQuickViewCommand, ShowQuickView);

    /// <summary>
    /// Settable so DestroyInternal can release the panel by setting it to null.
    /// </summary>
    public SaleOrderQuickViewPanelViewModel SaleOrderQuickViewDetailedPanel { get; set; }

    // Properties

    private ObservableRangeCollection<CustomerShortDto> _customers;

    /// <summary>
    /// Holds the customer picker's results. It is replaced on a first page and appended to on later
    /// pages.
    /// </summary>
    public ObservableRangeCollection<CustomerShortDto> Customers
    {
        get => _customers;
        set
        {
            _customers = value;
            RaisePropertyChanged(() => Customers, false, true);
        }
    }

    private CustomerShortDto _selectedCustomer;

    public CustomerShortDto SelectedCustomer
    {
        get => _selectedCustomer;
        set
        {
            _selectedCustomer = value;
            RaisePropertyChanged(() => SelectedCustomer, false, true);
        }
    }


    /// <summary>
    /// Copied into Filter.Number on each search.
    /// </summary>
    private string _orderNumber;

    public string OrderNumber
    {
        get => _orderNumber;
        set
        {
            _orderNumber = value;
            RaisePropertyChanged(() => OrderNumber, false, true);
        }
    }


    private ObservableRangeCollection<WarehouseDto> _warehouses;

    public ObservableRangeCollection<WarehouseDto> Warehouses
    {
        get => _warehouses;
        set
        {
            _warehouses = value;
            RaisePropertyChanged(() => Warehouses, false, true);
        }
    }


    /// <summary>
    /// ApplySearchParams accepts null here and then sends null WarehouseIds. ClearFilter sets it to
    /// an empty collection instead.
    /// </summary>
    private ObservableRangeCollection<WarehouseDto> _selectedWarehouses;

    public ObservableRangeCollection<WarehouseDto> SelectedWarehouses
    {
        get => _selectedWarehouses;
        set
        {
            _selectedWarehouses = value;
            RaisePropertyChanged(() => SelectedWarehouses, false, true);
        }
    }


    /// <summary>
    /// The backing field starts false. InitializeInternal and ClearFilter set it to true when there
    /// is no incoming filter.
    /// </summary>
    private bool _includeDraft;

    public bool IncludeDraft
    {
        get => _includeDraft;
        set
        {
            _includeDraft = value;
            RaisePropertyChanged(() => IncludeDraft, false, true);
        }
    }


    private bool _includeOpen;

    public bool IncludeOpen
    {
        get => _includeOpen;
        set
        {
            _includeOpen = value;
            RaisePropertyChanged(() => IncludeOpen, false, true);
        }
    }

    /// <summary>
    /// Stored the other way round in Filter.ExcludeProformaInvoices. It defaults to false, so
    /// proforma invoices are left out unless the user opts in.
    /// </summary>
    private bool _includeProformaInvoices;

    public bool IncludeProformaInvoices
    {
        get => _includeProformaInvoices;
        set
        {
            _includeProformaInvoices = value;
            RaisePropertyChanged(() => IncludeProformaInvoices, false, true);
        }
    }

    private bool _includeInReviewInvoices;

    public bool IncludeInReviewInvoices
    {
        get => _includeInReviewInvoices;
        set
        {
            _includeInReviewInvoices = value;
            RaisePropertyChanged(() => IncludeInReviewInvoices, false, true);
        }
    }

    /// <summary>
    /// Filled by RefreshCounters from the server's totals, not summed from Items.
    /// </summary>
    private decimal _totalAmount;

    public decimal TotalAmount
    {
        get => _totalAmount;
        set
        {
            _totalAmount = value;
            RaisePropertyChanged(() => TotalAmount, false, true);
        }
    }

    private decimal _totalDiscounts;

    public decimal TotalDiscounts
    {
        get => _totalDiscounts;
        set
        {
            _totalDiscounts = value;
            RaisePropertyChanged(() => TotalDiscounts, false, true);
        }
    }

    private decimal _totalOrderAmount;

    public decimal TotalOrderAmount
    {
        get => _totalOrderAmount;
        set
        {
            _totalOrderAmount = value;
            RaisePropertyChanged(() => TotalOrderAmount, false, true);
        }
    }

    private decimal _totalPayments;

    public decimal TotalPayments
    {
        get => _totalPayments;
        set
        {
            _totalPayments = value;
            RaisePropertyChanged(() => TotalPayments, false, true);
        }
    }

    private decimal _totalOpenBalance;

    public decimal TotalOpenBalance
    {
        get => _totalOpenBalance;
        set
        {
            _totalOpenBalance = value;
            RaisePropertyChanged(() => TotalOpenBalance, false, true);
        }
    }


    private bool _selectAll;

    /// <summary>
    /// The setter only stores and notifies; it does not change any row's selection.
    /// </summary>
    public bool SelectAll
    {
        get => _selectAll;
        set
        {
            _selectAll = value;
            RaisePropertyChanged(() => SelectAll, false, true);
        }
    }

    /// <summary>
    /// True only when every row is selected. All returns true for an empty Items, so an empty grid
    /// shows SelectAll checked. Commands are then re-evaluated because the selection changed.
    /// </summary>
    public void SelectionChanged()
    {
        _selectAll = Items.All(x => x.Selected);
        RaisePropertyChanged(() => SelectAll, false, true);

        RaiseCanExecuteChanged();
    }

    /// <summary>
    /// The filter passed in under "InputFilterParams", or null when none was given. It is read once
    /// here and applied in InitializeInternal.
    /// </summary>
    private DraftOpenSOReportFilter _initFilter;

    public OpenDraftSaleOrdersReportViewModel
    (
        ViewParams viewParams,
        ReportDataSourceService service,
        NavigationManager navigationManager,
        Messenger messenger,
        SalesRepresentativeService salesRepService,
        SecurityManager securityManager,
        CustomerService customerService,
        WarehouseService warehouseService,
        DialogHelper dialogHelper,
        ColumnSelectorViewModel columnSelector,
        ListFilterDateRangeRequiredViewModel listFilterDateRangeRequiredViewModel,
        ITransactionNavigationHelper transactionNavigationHelper,
        SaleOrderQuickViewPanelViewModel saleOrderQuickViewPanelViewModel,
        ECommerceChannelService eCommerceChannelService,
        ICheckAdminVerificationManager checkAdminVerificationManager,
        DynamicDictionaryService dynamicDictionaryService,
        UserService userService,
        NavigationExplorer navigationExplorer
    ) : base(viewParams, service, navigationManager, messenger, salesRepService, securityManager, eCommerceChannelService,
        dynamicDictionaryService, listFilterDateRangeRequiredViewModel, userService, navigationExplorer)
    {
        _reportService = service;
        _customerService = customerService;
        _warehouseService = warehouseService;
        _dialogHelper = dialogHelper;
        _transactionNavigationHelper = transactionNavigationHelper;
        _checkAdminVerificationManager = checkAdminVerificationManager;

        ColumnSelector = columnSelector;

        SaleOrderQuickViewDetailedPanel = saleOrderQuickViewPanelViewModel;
    }

    /// <summary>
    /// Each call returns a fresh Guid, so no two calls give the same id, even for equal view
    /// params.
    /// </summary>
    public override object GetHashId(ViewParams viewParams)
    {
        return Guid.NewGuid();
    }

    protected override void InitViewParamsInternal()
    {
        base.InitViewParamsInternal();

        if (ViewParams.HasValue<DraftOpenSOReportFilter>("InputFilterParams"))
        {
            _initFilter = ViewParams.Get<DraftOpenSOReportFilter>("InputFilterParams");
        }

        // The default range has no start and ends at the last second of today. For a day D it is
        // D+1 at midnight minus one second, which is D at 23:59:59.
        InitDateRange = new DateRange()
        {
            StartDate = null,
            EndDate = DateTime.Today.AddDays(1).AddSeconds(-1)
        };
    }

    protected override async Task<bool> InitializeInternal()
    {
        // The quick view panel is initialized before any data loads, so ShowQuickView can use it.
        await SaleOrderQuickViewDetailedPanel.Initialize();

        await InitializeSalesRepsInternal();

        // Warehouses are loaded before the incoming filter is applied, because its WarehouseIds
        // are matched by Id against this list.
        var warehouses = await _warehouseService.GetAll(true);
        Warehouses = new ObservableRangeCollection<WarehouseDto>(warehouses);

        if (_initFilter != null)
        {
            // A captured filter replaces the default range from InitViewParamsInternal with its
            // own start and end dates.
            InitDateRange = new DateRange()
            {
                StartDate = _initFilter.DateFrom,
                EndDate = _initFilter.DateTo
            };

            IncludeDraft = _initFilter.IncludeDraft;
            IncludeOpen = _initFilter.IncludeOpen;

            if (_initFilter.WarehouseIds?.Count > 0)
            {
                // Selects the loaded warehouses whose Id appears in the incoming WarehouseIds,
                // comparing with the predicate given to WhereInBy.
                var selectedWarehouses = Warehouses.WhereInBy(_initFilter.WarehouseIds, (warehouse, id) => warehouse.Id == id)
                    .ToList();
                SelectedWarehouses = new ObservableRangeCollection<WarehouseDto>(selectedWarehouses);
            }

            // This branch sets the selection to the matched subset of SalesReps. The second
            // InitializeSalesRepsInternal call below keeps a selection already made for admins,
            // but sets a user without OMAdminApp back to their own rep.
            if (_initFilter.SalesRepIds?.Count > 0)
            {
                var selectedSalesReps = SalesReps.WhereInBy(_initFilter.SalesRepIds, (salesRep, id) => salesRep.Id == id)
                    .ToList();
                SelectedSalesReps = new ObservableRangeCollection<SalesRepresentativeDto>(selectedSalesReps);
            }
        }
        else
        {
            // With no incoming filter, drafts and open orders are both included; proforma and
            // in-review stay excluded.
            IncludeDraft = true;
            IncludeOpen = true;
        }

        await InitializeSalesRepsInternal();

        return await base.InitializeInternal();
    }

    protected override IEnumerable<OpenDraftSaleOrdersReportItemViewModel> MapSearchResultToItems
        (IEnumerable<DraftOpenSOReportListItemDto> items)
    {
        // Select is lazy, so a new row view model is resolved from the container each time the
        // result is enumerated. Enumerating it twice gives two sets of instances.
        return items.Select(x =>
        {
            var openDraftSaleOrdersReportItemViewModel = DependencyLocatorBase.DependencyContainer.Resolve<OpenDraftSaleOrdersReportItemViewModel>();
            // The parent is set before Model so the row is fully linked once its data arrives.
            openDraftSaleOrdersReportItemViewModel.ParentViewModel = this;
            openDraftSaleOrdersReportItemViewModel.Model = x;
            return openDraftSaleOrdersReportItemViewModel;
        });
    }

    /// <summary>
    /// The base parameters are applied first, then this report's fields are laid over Filter.
    /// Entries with a null Id are skipped, and a null selection gives a null id list rather than an
    /// empty one.
    /// </summary>
    protected override void ApplySearchParams()
    {
        base.ApplySearchParams();

        Filter.SetCustomer(SelectedCustomer?.Id);
        Filter.SalesRepIds = SelectedSalesReps?.Where(x => x.Id is not null).Select(x => x.Id.Value).ToList();
        Filter.Number = OrderNumber;
        Filter.WarehouseIds = SelectedWarehouses?.Where(x => x.Id is not null).Select(x => x.Id.Value).ToList();

        Filter.IncludeDraft = IncludeDraft;
        Filter.IncludeOpen = IncludeOpen;
        Filter.AltSalesRepIds = SelectedAltSalesReps?.Where(x => x.Id is not null).Select(x => x.Id.Value).ToList();
        
        // Both flags are inverted: an unchecked IncludeProformaInvoices sends
        // ExcludeProformaInvoices = true.
        Filter.ExcludeProformaInvoices = !IncludeProformaInvoices;
        Filter.ExcludeInReviewInvoices = !IncludeInReviewInvoices;
    }

    /// <summary>
    /// Resets the fields to the same defaults as a fresh open with no incoming filter, then
    /// reloads.
    /// </summary>
    protected override async Task ClearFilter()
    {
        await base.ClearFilter();

        SelectedCustomer = null;
        OrderNumber = null;
        SelectedWarehouses = new ObservableRangeCollection<WarehouseDto>();
        // Written through the field plus a named notification. The effect matches the setter,
        // which also raises the same property change.
        _includeDraft = true;
        RaisePropertyChanged(nameof(IncludeDraft), false, true);
        IncludeOpen = true;
        _includeProformaInvoices = false;
        RaisePropertyChanged(nameof(IncludeProformaInvoices), false, true);
        IncludeInReviewInvoices = false;
        // Cleared without touching rows, because RefreshData below reloads them.
        _selectAll = false;
        RaisePropertyChanged(nameof(SelectAll), false, true);

        await RefreshData();
    }

    /// <summary>
    /// When the service returns null, the totals already shown are left as they are.
    /// </summary>
    protected override async Task RefreshCounters()
    {
        // Uses Filter as last applied, so the totals match the search that filled the grid.
        var totals = await _reportService.LoadDraftOpenSOReportTotals(Filter);
        if (totals is null)
            return;

        TotalAmount = totals.TotalAmounts;
        TotalDiscounts = totals.TotalDiscounts;
        TotalOrderAmount = totals.TotalOrderAmounts;
        TotalPayments = totals.TotalPayments;
        TotalOpenBalance = totals.TotalOpenBalances;
    }

    /// <summary>
    /// Builds the report's nine columns in grid order and hands them to the column selector under
    /// the key "OpenDraftSaleOrdersReportColumns". Export later sends
    /// ColumnSelector.GetSelectedColumns().
    /// </summary>
    protected override async Task<bool> InitColumnPicker()
    {
        var cols = new List<ColumnSelectorItemViewModel>();

        var col = DependencyLocatorBase.DependencyContainer.Resolve<ColumnSelectorItemViewModel>();
        col.Map("Order Date", true);
        cols.Add(col);

        col = DependencyLocatorBase.DependencyContainer.Resolve<ColumnSelectorItemViewModel>();
        col.Map("Order Number", true);
        cols.Add(col);

        col = DependencyLocatorBase.DependencyContainer.Resolve<ColumnSelectorItemViewModel>();
        col.Map("Customer", true);
        cols.Add(col);

        col = DependencyLocatorBase.DependencyContainer.Resolve<ColumnSelectorItemViewModel>();
        col.Map("Store", true);
        cols.Add(col);

        col = DependencyLocatorBase.DependencyContainer.Resolve<ColumnSelectorItemViewModel>();
        col.Map("Order Amount", true);
        cols.Add(col);

        col = DependencyLocatorBase.DependencyContainer.Resolve<ColumnSelectorItemViewModel>();
        col.Map("Discount", true);
        cols.Add(col);

        col = DependencyLocatorBase.DependencyContainer.Resolve<ColumnSelectorItemViewModel>();
        col.Map("Order Total", true);
        cols.Add(col);

        col = DependencyLocatorBase.DependencyContainer.Resolve<ColumnSelectorItemViewModel>();
        col.Map("Order Payment", true);
        cols.Add(col);

        col = DependencyLocatorBase.DependencyContainer.Resolve<ColumnSelectorItemViewModel>();
        col.Map("Open Balance", true);
        cols.Add(col);

        return await ColumnSelector.Init(cols, "OpenDraftSaleOrdersReportColumns", true);
    }

    /// <summary>
    /// The base is torn down first, then the column selector and the quick view panel. The panel is
    /// set to null, so a repeated call skips it.
    /// </summary>
    protected override void DestroyInternal()
    {
        base.DestroyInternal();

        (ColumnSelector as BaseViewModel)?.Destroy();

        if (SaleOrderQuickViewDetailedPanel is not null)
        {
            SaleOrderQuickViewDetailedPanel.Destroy();
            SaleOrderQuickViewDetailedPanel = null;
        }
    }

    /// <summary>
    /// A Skip of 0 marks a first page, which replaces the list; later pages are appended. It
    /// returns whether the page had data. For example, Skip 0 returning 20 customers fills the list
    /// with 20 and returns true, and a later page returning none adds nothing and returns false.
    /// </summary>
    private async Task<bool> SearchCustomersByName(SearchFilterModel filter)
    {
        var data = await _customerService.SearchCustomersByName(filter, ignorePotential: true);

        if (filter.Skip == 0)
        {
            Customers = new ObservableRangeCollection<CustomerShortDto>(data);
        }
        else
        {
            Customers.AddRange(data);
        }

        return data.Any();
    }

    /// <summary>
    /// Returns false when there is no date range view model; otherwise the date range decides.
    /// </summary>
    private bool CanSearch()
    {
        return ListFilterDateRange?.CanSearch() ?? false;
    }

    /// <summary>
    /// True by default, so an export includes the order rows unless this is turned off.
    /// </summary>
    private bool _includeData = true;

    /// <summary>
    /// Whether the exported workbook holds the order rows as well as the totals.
    /// </summary>
    public bool IncludeData { get => _includeData; set { _includeData = value; RaisePropertyChanged(() => IncludeData); } }

    /// <summary>
    /// Shows the screen as busy with the given message until the returned handle is disposed.
    /// </summary>
    private IDisposable SetStatus(string message)
    {
        // The busy state starts before the message is set. BusyStatus.Dispose undoes both, in the
        // reverse order.
        Wait(true);
        SetProgressMessage(message);
        return new BusyStatus(this);
    }

    /// <summary>
    /// Dispose clears the owner reference, so a second Dispose does nothing.
    /// </summary>
    private sealed class BusyStatus : IDisposable
    {
        private OpenDraftSaleOrdersReportViewModel _owner;

        public BusyStatus(OpenDraftSaleOrdersReportViewModel owner)
        {
            _owner = owner;
        }

        public void Dispose()
        {
            _owner?.SetProgressMessage(null);
            _owner?.Wait(false);
            _owner = null;
        }
    }

    /// <summary>
    /// Opens the sale order quick view of the selected row; with no row it does nothing.
    /// </summary>
    private void ShowQuickView()
    {
        // Checks the Id as well as the row, so a row with a null Id is ignored too.
        if (SelectedModel?.Id == null)
            return;

        SaleOrderQuickViewDetailedPanel.Show(SelectedModel.Id);
    }

    /// <summary>
    /// Nothing happens when the dialog returns false. The busy status starts only after a file is
    /// chosen. Using declarations are disposed in reverse order, so the file stream closes first
    /// and the busy status is cleared after the export has finished.
    /// </summary>
    private async Task ExportExcel()
    {
        var saveFileDialog = new SaveFileDialog()
        {
            FileName = $"Draft-Open Sales Orders"
        };

        if (saveFileDialog.ShowDialog() == false)
            return;

        using var _ = SetStatus("Exporting to Excel");

        await using var stream = saveFileDialog.OpenFile();

        // Sends Filter as it stands; ApplySearchParams is not called here, so edits made since the
        // last search are not part of the export.
        await _reportService.GetDraftOpenSORExcel(Filter, IncludeData, stream, ColumnSelector.GetSelectedColumns());
    }

    /// <summary>
    /// Opens the selected row as a sale order transaction through the navigation helper; with no
    /// row selected it does nothing.
    /// </summary>
    protected void OpenSelectedItem()
    {
        if (SelectedModel == null)
            return;

        _transactionNavigationHelper.OpenTransaction(BusinessObjectType.SaleOrder, SelectedModel.Id);
    }
}
