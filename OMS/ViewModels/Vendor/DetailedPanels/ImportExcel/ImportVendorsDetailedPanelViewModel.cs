/*
 * Shows vendor rows read from an Excel file in a filterable, selectable list and creates the
 * chosen vendors. Rows arrive either from the navigation parameter or from a new upload, and both
 * paths go through AddItemsAsync. AddItemsAsync sends the rows to the vendor service and wraps
 * each result in an item view model. It then rebuilds Items and the filtered ItemsView over them.
 * Commands and selection checks read only the rows the filter lets through. Creating vendors
 * writes a result workbook and calls Save once no rows remain.
 */
using System.IO;
using System.ComponentModel;
using System.Linq.Expressions;
using System.Windows.Data;
using MireDex.Client.Commands;
using MireDex.Client.Utils;
using OMS.Helpers.Excel;
using OMS.Models.Shared;
using OMS.Models.Shared.ExcelModels;
using OMS.Reports.Client.Services;
using OMS.Shared.Common.Models.ExcelModels;
using OMS.Navigation;
using OMS.Remote.Services;
using OMS.Resources;
using OMS.Schedule.Common.ViewModels.Interfaces;
using OMS.Shared.Common.Enums;
using OMS.Utils;
using OMS.Utils.Helpers.Excel;
using OMS.Utils.Helpers.Messenger;
using OMS.ViewModels.Core.Base;
using OMS.ViewModels.Core.Locators;
using OMS.ViewModels.Core.Navigation;
using OMS.ViewModels.Core.Validation;

namespace OMS.ViewModels.Vendor.DetailedPanels.ImportExcel;
using Dictionary = OMS.Resources.Dictionary;

public class ImportVendorsDetailedPanelViewModel : DetailedPanelViewModel<List<VendorExcelInfoDto>>, ISelectableListViewModel
{
    #region Fields

    private readonly VendorService _vendorService;

    private readonly IExcelHelper _excelHelper;

    private readonly NavigationExplorer _navigationExplorer;

    private readonly ReportDataSourceService _reportDataSourceService;
    
    /// <summary>
    /// Kept by SelectionChanged; true only when every row is selected, which includes an empty
    /// list.
    /// </summary>
    private bool _selectAll;
    
    private ObservableRangeCollection<ImportVendorItemViewModel> _items;
    /// <summary>
    /// Filtered view over _items; it stays null until the first load, which GetItems allows for.
    /// </summary>
    private ICollectionView _itemsViewView;
    
    private string? _searchQuery;
    
    private bool _showShippingAddress;

    private bool _showBillingAddress;

    private bool _showOnlyNotCreated;

    #endregion

    #region Constructors

    public ImportVendorsDetailedPanelViewModel(IValidationManager validationManager, ViewParams viewParams, NavigationManager navigationManager, Messenger messenger,  
        VendorService vendorService, IExcelHelper excelHelper, NavigationExplorer navigationExplorer, ReportDataSourceService reportDataSourceService)
        : base(validationManager, viewParams, navigationManager, messenger)
    {
        _vendorService = vendorService;
        _excelHelper = excelHelper;
        // Starts empty so Items is never null before the first load.
        _items = new ObservableRangeCollection<ImportVendorItemViewModel>();
        _navigationExplorer = navigationExplorer;
        _reportDataSourceService = reportDataSourceService;
    }

    #endregion

    #region Properties

    public SimpleAsyncDelegateCommand CreateCommand => GetAsyncCommand<SimpleAsyncDelegateCommand>(() => CreateCommand, CreateAsync, CanCreate);

    public SimpleAsyncDelegateCommand UploadFileCommand => GetAsyncCommand<SimpleAsyncDelegateCommand>(() => UploadFileCommand, UploadFileAsync);

    public DelegateCommand ClearFilterCommand => GetCommand<DelegateCommand>(() => ClearFilterCommand, ClearFilter);

    public DelegateCommand RemoveCommand => GetCommand<DelegateCommand>(() => RemoveCommand, Remove, CanRemove);

    public ObservableRangeCollection<ImportVendorItemViewModel> Items
    {
        get => _items;
    }

    public ICollectionView ItemsView
    {
        get => _itemsViewView;
    }

    public bool ShowShippingAddress
    {
        get => _showShippingAddress;
    }

    public bool ShowBillingAddress
    {
        get => _showBillingAddress;
    }

    public bool SelectAll
    {
        get => _selectAll;
    }

    public string? SearchQuery
    {
        get => _searchQuery;
    }

    public bool ShowOnlyNotCreated
    {
        get => _showOnlyNotCreated;
    }

    #endregion
    
    #region Public Methods

    public void SelectionChanged()
    {
        // All returns true for an empty list, so removing every row leaves SelectAll on.
        _selectAll = Items.All(x => x.Selected);
        
        RaisePropertyChanged(() => SelectAll, false, true);
        // Refreshes the enabled state of Create and Remove, which both depend on the selection.
        RaiseCanExecuteChanged();
    }

    #endregion

    #region Protected Methods

    protected override async Task InitData(object? param)
    {
        // The list parses the chosen file and hands the rows over; a file that failed the checks
        // never reaches the panel, so no rows are built for it.
        if (param is IList<VendorExcelInfoDto> vendors)
        {
            await AddItemsAsync(vendors);
        }
    }

    protected override void ClearDataInternal()
    {
        // Drops the rows and the search text, but only SearchQuery is raised here.
        _items = null;
        _searchQuery = null;
        RaisePropertyChanged(nameof(SearchQuery), false, true);
    }
    
    #endregion

    #region Private Methods

    private async Task AddItemsAsync(IList<VendorExcelInfoDto> vendors)
    {
        // A row with Error still goes on to processing; the dialog only warns and lists the whole
        // import.
        if (vendors.Any(x => x.Error))
        {
            ViewParams["InputModel"] = new OMS.Models.Shared.Dictionaries.ImportMessage.ImportMessageModel
            {
                Type = ExcelUploadObjectType.Vendor,
                ErrorMessage = Dictionary.m_VendorsImportWarningMessageYouNeedToFillColumns,
                BaseErrorMessage = Dictionary.m_BaseVendorsImportWarningMessageYouNeedToFillColumns,
                ImportResult = vendors
            };
            
            _navigationExplorer.ShowImportMessageDialog();
        }

        var results = await _vendorService.ProcessVendorImportAsync(vendors);

        // True when at least one processed row has a non-blank shipping address; billing is
        // checked the same way below.
        _showShippingAddress = results.Any(x => !string.IsNullOrWhiteSpace(x.ShippingAddress));
        _showBillingAddress = results.Any(x => !string.IsNullOrWhiteSpace(x.BillingAddress));

        var vendorViewModels = new List<ImportVendorItemViewModel>();

        foreach (var resultItem in results)
        {
            // Each row gets its own view model from the container, is linked back to this panel,
            // and is initialized in turn before the next one.
            var vm = DependencyLocatorBase.DependencyContainer.Resolve<ImportVendorItemViewModel>();
            vm.Model = resultItem;
            vm.ParentViewModel = this;
            await vm.Initialize();
            
            vendorViewModels.Add(vm);
        }
        
        // Replaces the whole list, so rows from an earlier load are dropped. The default view and
        // its filter are then taken from the new collection.
        _items = new ObservableRangeCollection<ImportVendorItemViewModel>(vendorViewModels);
        _itemsViewView = CollectionViewSource.GetDefaultView(Items);
        ItemsView.Filter = ItemsFilter;
        RaisePropertyChanged(() => Items, false, true);
    }

    private async Task UploadFileAsync()
    {
        var inputModel = new OMS.Models.Shared.Dictionaries.ImportMessage.ImportMessageModel
        {
            Type = ExcelUploadObjectType.Vendor,
            ErrorMessage = Dictionary.m_VendorsImportFileUploadingWarning,
            BaseErrorMessage = Dictionary.m_BaseVendorsImportFileUploadingWarning
        };

        var result = await _excelHelper.UploadFile<VendorExcelInfoDto>(ExcelUploadObjectType.Vendor, warningMassage: inputModel.ErrorMessage);
        // A cancelled upload or a file that failed the checks stops the import and the current
        // list stays as it is.
        if (result?.Result == null)
        {
            return;
        }
        await AddItemsAsync(result.Result);
    }
    
    private bool ItemsFilter(object obj)
    {
        if (obj is ImportVendorItemViewModel vendor)
        {
            // Case-insensitive substring match, so the query "acme" keeps "ACME Ltd"; a blank
            // query keeps every row.
            var filterByVendorName = string.IsNullOrWhiteSpace(SearchQuery) || vendor.VendorName.Contains(SearchQuery, StringComparison.InvariantCultureIgnoreCase);
            // With ShowOnlyNotCreated on, rows that already have an ExistingId are hidden.
            var filterByShowOnlyNotCreated = !ShowOnlyNotCreated || !vendor.ExistingId.HasValue;
            return filterByVendorName && filterByShowOnlyNotCreated;
        }

        // Any object that is not a row item is filtered out.
        return false;
    }

    private async Task CreateAsync()
    {
        // Snapshot of the rows visible through the filter, so hidden selected rows are neither
        // created nor reported.
        var items = GetItems();
        
        var models = items.Where(x => x.Selected && !x.ExistingId.HasValue).ToList().Select(x => x.Model).ToList();
        
        // Rows marked with Error are left out even when they are selected.
        var validModels = models.Where(x => !x.Error).ToList();

        var models1 = await _vendorService.CreateByInfoAsync(validModels);

        // Rows are matched to the returned vendors by company name. When two rows share a name,
        // each returned model goes to the first of them.
        var updatedVms = items.Where(x => models1.Any(a => a.CompanyName == x.Model.CompanyName)).ToList();
        foreach (var resultItem in models1)
        {
            var vm = updatedVms.FirstOrDefault(x => x.VendorName == resultItem.CompanyName);
            if (vm != null)
            {
                vm.Model = resultItem;
                vm.SetSelection(false);
            }
        }
        
        // Only rows that have an ExistingId and are still selected are removed. Rows without an
        // ExistingId stay in the list.
        Items.RemoveRange(items.Where(x => x.ExistingId.HasValue && x.Selected));
        
        // Column headers for the result workbook come from the vendor Excel property types,
        // copying name, required, warning and default value.
        var headers = ExcelUploadObjectType.Vendor.GetPropertyTypes(null)
            .Select(x => new BuildExcelPropertyModel { HeaderName = x.HeaderName, IsRequired = x.IsRequired, IsWarning = x.IsWarning, DefaultValue = x.DefaultValue })
            .ToList();
        await using (var report = await _reportDataSourceService.BuildExcelResultAfterImportReport(new BuildExcelResultAfterImportModel
                     {
                         Headers = headers,
                         ImportResult = items.OfType<ImportVendorItemViewModel>().Select(x => x.Model).ToList(),
                         ExcelType = ExcelUploadObjectType.Vendor
                     }))
        {
            // Uses the same file name in the temp folder on every run; the report stream is
            // disposed after saving.
            await _excelHelper.SaveToFileAndOpen(report, Path.Combine(Path.GetTempPath(), "Import_Vendors_Result.xlsx"));
        }

        // The panel stays open while any row is left and calls the base Save only when the list is
        // empty.
        if (Items.Any())
        {
            return;
        }
        
        await Save();
    }

    private bool CanCreate()
    {
        // Create is enabled only when a visible row is selected and has no ExistingId.
        return GetItems().Any(x => x.Selected && !x.ExistingId.HasValue);
    }

    private void ClearFilter()
    {
        // Resets only the search text; ShowOnlyNotCreated keeps its value.
        _searchQuery = null; 
        RaisePropertyChanged(nameof(SearchQuery), false, true);
        
        // Re-applies ItemsFilter so rows hidden by the old query show again.
        ItemsView.Refresh();
    }

    private bool CanRemove()
    {
        return GetItems().Any(x => x.Selected);
    }

    private void Remove()
    {
        // Only selected rows that the filter currently shows are removed.
        var items = GetItems().Where(x => x.Selected).ToList();
        Items.RemoveRange(items);
    }
    
    private IList<ImportVendorItemViewModel> GetItems()
    {
        // Returns an empty list before the first load, when the view is still null.
        return ItemsView?.OfType<ImportVendorItemViewModel>().ToList() ?? new List<ImportVendorItemViewModel>();
    }

    #endregion
}
