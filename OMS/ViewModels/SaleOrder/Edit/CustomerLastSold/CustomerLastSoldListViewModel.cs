/*
 * Drives the list of items a customer has bought before: it builds the search filter from the
 * customer, sold count and date range, turns the results into row view models, and handles
 * select-all, opening a transaction and exporting the selected rows to Excel. The default sold
 * count and date range come from company settings and are loaded before base initialization. Each
 * row gets this list as its parent and reports its selection changes back through
 * SelectionChanged. Wait requests are passed on to the detailed panel view model that owns this
 * list.
 */
using MireDex.Client.Commands;
using MireDex.Client.Utils;
using Microsoft.VisualStudio.Threading;
using Microsoft.Win32;
using MoreLinq;
using OMS.Domain.Models.Customer;
using OMS.Models.Shared.Base;
using OMS.Models.Shared.Customer;
using OMS.Models.Shared.Filter;
using OMS.Models.Shared.Filter.Customer;
using OMS.Reports.Client.Services;
using OMS.Remote.Services.Customer;
using OMS.Shared.Common;
using OMS.Shared.Common.DateRange;
using OMS.Shared.Common.Enums;
using OMS.Shared.Common.Extensions;
using OMS.Utils;
using OMS.Utils.Helpers;
using OMS.Utils.Helpers.Messenger;
using OMS.ViewModels.Core.Base;
using OMS.ViewModels.Core.Locators;
using OMS.ViewModels.Core.Navigation;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Linq.Expressions;
using System.Threading.Tasks;
using System.Windows;
using OMS.Core.Providers;

namespace OMS.ViewModels.SaleOrder.Edit.CustomerLastSold;

public class CustomerLastSoldListViewModel : ListViewModel<CustomerLastSoldModel, CustomerLastSoldFilter, CustomerLastSoldListItemViewModel>
{
    private readonly ReportDataSourceService _reportDataSourceService;
    private readonly ITransactionNavigationHelper _transactionNavigationHelper;
    private readonly CompanySettingsProvider _companySettingsProvider;
    private readonly DialogHelper _dialogHelper;
    private WeakReferenceEx<CustomerLastSoldDetailedPanelViewModel> _parentViewModel;

    private bool _selectedAll;
    private CustomerShortDto _customer;
    private bool _isNotGrouped;
    private string _name;
    private SoldCount _soldCount;
    private DateRange _dateRange;
    private bool _viewSaleOrders;

    public CustomerLastSoldListViewModel(ViewParams viewParams, CustomerService service,
        NavigationManager navigationManager, Messenger messenger, ITransactionNavigationHelper transactionNavigationHelper,
        CompanySettingsProvider companySettingsProvider, DialogHelper dialogHelper, ReportDataSourceService reportDataSourceService) : base(viewParams, service, navigationManager, messenger)
    {
        _reportDataSourceService = reportDataSourceService;
        _transactionNavigationHelper = transactionNavigationHelper;
        _companySettingsProvider = companySettingsProvider;
        _dialogHelper = dialogHelper;
    }

    public DelegateCommand OpenTransactionCommand =>
        GetCommand<DelegateCommand, NameDto>(() => OpenTransactionCommand, OpenTransaction);

    public DelegateCommand SavePopularItemsExcelReportCommand =>
        GetCommand<DelegateCommand>(() => SavePopularItemsExcelReportCommand, SavePopularItemsExcelReport);

    public DelegateCommand SelectAllCommand =>
        GetCommand<DelegateCommand>(() => SelectAllCommand, SelectAll);

    public CustomerLastSoldDetailedPanelViewModel ParentViewModel
    {
        get => _parentViewModel?.Target;
        set => _parentViewModel = new WeakReferenceEx<CustomerLastSoldDetailedPanelViewModel>(value);
    }

    public CustomerShortDto Customer { get => _customer; set { _customer = value; RaisePropertyChanged(() => Customer); } }
    public bool IsNotGrouped { get => _isNotGrouped; set { _isNotGrouped = value; RaisePropertyChanged(() => IsNotGrouped); } }

    public bool SelectedAll { get => _selectedAll; set { _selectedAll = value; RaisePropertyChanged(() => SelectedAll); } }
    public string Name => _name;
    public DateRange DateRange => _dateRange;
    public SoldCount SoldCount => _soldCount;
    public bool ViewSaleOrders => _viewSaleOrders;

    public async Task RefreshFilters()
    {
        var companySettings = await _companySettingsProvider.Get();
        
        // A company default of Unknown is treated as All.
        _soldCount = companySettings.PopularItemsPanelDefaultSoldCount == SoldCount.Unknown
            ? SoldCount.All
            : companySettings.PopularItemsPanelDefaultSoldCount;
        // Both ends of the range come from the configured date-range option.
        var dateFrom = companySettings.PopularItemsPanelDefaultDateRangeOption.GetDateFrom();
        var dateTo = companySettings.PopularItemsPanelDefaultDateRangeOption.GetDateTo();
        _dateRange = new DateRange(dateFrom, dateTo);
        RaisePropertyChanged(() => DateRange);
        RaisePropertyChanged(() => SoldCount);
    }
    
    protected override async Task<bool> InitializeInternal()
    {
        // Filters are loaded first so they are in place before the base initialization runs.
        await RefreshFilters();
        await base.InitializeInternal();
        return true;
    }

    protected override IEnumerable<CustomerLastSoldListItemViewModel> MapSearchResultToItems(
        IEnumerable<CustomerLastSoldModel> items)
    {
        // Select is lazy, so every enumeration of the result creates new row view models.
        return items.Select(x =>
        {
            var viewModel = DependencyLocatorBase.Resolve<CustomerLastSoldListItemViewModel>();
            // The parent is assigned before Initialize because a row may read the parent's filter
            // customer while loading price levels.
            viewModel.ParentViewModel = this;
            viewModel.Model = x;
            viewModel.Initialize().Forget();
            return viewModel;
        });
    }

    private void OpenTransaction(NameDto item)
    {
        _transactionNavigationHelper.OpenTransaction(item.BusinessObjectType, item.Id, null, null);
    }

    protected override void ApplySearchParams()
    {
        // A customer with an Id must be set before searching; ClearFilter sets Customer to null.
        Filter.CustomerId = Customer.Id.Value;
        Filter.ViewSaleOrders = ViewSaleOrders;
        // The SoldCount enum value is passed as its integer in Times.
        Filter.Times = (int)SoldCount;
        Filter.DateFrom = DateRange?.StartDate;
        Filter.DateTo = DateRange?.EndDate;
        Filter.Name = Name;
        Filter.IsNotGrouped = IsNotGrouped;
    }

    /// <summary>
    /// Resets the fields to Unknown or null; RefreshFilters is what restores the company defaults.
    /// </summary>
    protected override Task ClearFilter()
    {
        Customer = null;
        _viewSaleOrders = false;
        RaisePropertyChanged(() => ViewSaleOrders);
        _soldCount = SoldCount.Unknown;
        RaisePropertyChanged(() => SoldCount);
        _dateRange = null;
        RaisePropertyChanged(() => DateRange);
        _name = null;
        RaisePropertyChanged(() => Name);
        _selectedAll = false;
        RaisePropertyChanged(nameof(SelectedAll));
        return Task.CompletedTask;
    }

    public override void Wait(bool state)
    {
        // Forwards to the owning panel, which must still be set and alive.
        ParentViewModel.Wait(state);
    }

    private async void DelayedRefresh()
    {
        await RefreshData();
    }

    private async void SavePopularItemsExcelReport()
    {
        // Only ticked rows are exported; with none ticked an error growl is shown and nothing else
        // happens.
        var models = Items.Where(x => x.Selected).ToList();
        if (models.Count == 0)
        {
            _dialogHelper.ShowGrowlDialogAsync(Resources.Dictionary.t_Error,
                Resources.Dictionary.e_NoItemsSelected);
            return;
        }

        var saveFileDialog = new SaveFileDialog
        {
            Filter = "Excel files|*.xlsx"
        };

        var result = saveFileDialog.ShowDialog();
        // ShowDialog returns a nullable bool, so cancel and null both abort.
        if (result != true)
        {
            return;
        }
        
        // The report uses the current filter plus data taken from the selected rows, not a new
        // search.
        var stream = await _reportDataSourceService.BuildPopularItemsExcelReport(new OMS.Models.Shared.Item.Filters.PopularItemsReportFilter
        {
            ObjectFilter = Filter,
            ReportType = OMS.Models.Shared.Item.Filters.ReportExportType.Excel,
            ExportOnlySelected = true,
            Items = MapToDataSources(models),
            CustomerName = Customer?.Name
        });
        // FileMode.Create overwrites an existing file; the using declaration closes it when the
        // method ends, after the copy.
        using var fileStream = new FileStream(saveFileDialog.FileName, FileMode.Create, FileAccess.Write);
        await stream.CopyToAsync(fileStream);
    }

    private List<CustomerPopularItemReportModel> MapToDataSources(List<CustomerLastSoldListItemViewModel> models)
    {
        var result = new List<CustomerPopularItemReportModel>();
        foreach (var item in models)
        {
            CustomerPopularItemReportModel model = new CustomerPopularItemReportModel
            {
                Id = item.Model.Item?.Id,
                Area = item.DynamicDictionaryArea,
                Name = item.Name,
                Description = item.Description,
                OrderedQty = item.QtyToOrder ?? item.SoldQty,
                Rate = item.Rate,
                Orders = item.Model.Orders.Cast<NameDateDto>().ToList(),
                UomAbbreviation = item.UnitOfMeasure?.Abbreviation,
            };
            result.Add(model);
        }

        return result;
    }

    private void SelectAll()
    {
        // Toggles on the current flag: when SelectedAll is true every row is cleared, otherwise
        // every row is ticked.
        var selected = !SelectedAll;
        Items.ForEach(x => { x.SetSelection(selected); });
    }

    public void SelectionChanged()
    {
        // All returns true for an empty list, so an empty list reports SelectedAll as true.
        _selectedAll = Items.All(x => x.Selected);
        RaisePropertyChanged(() => SelectedAll);
    }
}
