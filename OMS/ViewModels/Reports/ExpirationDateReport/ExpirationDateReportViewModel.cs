/*
 * Backs a report screen that lists inventory by expiration date, with filters, export and
 * quick-view panels. The filter properties are bound to the screen; ApplySearchParams copies them
 * into the shared Filter, and ClearFilter resets them and refreshes the list. Result rows are
 * wrapped in per-row view models that point back to this screen, and SelectionChanged keeps the
 * SelectAll flag in step with their Selected state. Export sends the current Filter and the
 * checked columns to the report service and writes the returned stream to a file the user picks.
 * Source-document links open a bill or item-receipt side panel, or navigate to a transfer order.
 * The panels are initialized in InitializeInternal and destroyed in DestroyInternal.
 */
using System;
using System.IO;
using System.Linq;
using Microsoft.Win32;
using Microsoft.VisualStudio.Threading;
using OMS.Domain.Models.Filter;
using OMS.Models.Shared.Dictionaries;
using OMS.Models.Shared.Filter;
using OMS.Models.Shared.Filter.InventoryLocation;
using OMS.Models.Shared.Filter.Reports;
using OMS.Models.Shared.InventoryLocation;
using OMS.Models.Shared.Reports;
using OMS.Models.Shared.Warehouse;
using OMS.Remote.Services.Dictionaries;
using OMS.Reports.Client.Services;
using OMS.Utils;
using OMS.Utils.Helpers;
using OMS.Utils.Extensions;
using OMS.Utils.Helpers.Messenger;
using OMS.ViewModels.AdminVerification;
using OMS.ViewModels.Bill.QuickView;
using OMS.ViewModels.Core;
using OMS.ViewModels.Core.Base;
using OMS.ViewModels.Core.ColumnPicker;
using OMS.ViewModels.Core.Locators;
using OMS.ViewModels.Core.Navigation;
using OMS.ViewModels.Item;
using OMS.ViewModels.Item.DetailedPanels;
using OMS.ViewModels.ItemReceipt.Edit.DetailedPanels;
using MireDex.Client.Commands;
using MireDex.Client.Utils;
using System.Collections.Generic;
using System.Linq.Expressions;
using System.Threading.Tasks;
using OMS.Models.Shared.Base;
using OMS.Remote.Services.Interfaces;
using OMS.Shared.Common.Enums;

namespace OMS.ViewModels.Reports.ExpirationDateReport
{
    public class ExpirationDateReportViewModel : ListViewModel<ExpirationDateReportItemDto, ExpirationDateReportFilter, ExpirationDateReportItemViewModel>
    {
        /// <summary>
        /// Backing value for the read-only SelectAll property; only SelectionChanged and
        /// ClearFilter change it, and each raises the change notification itself.
        /// </summary>
        private bool _selectAll;

        private string _sku;
        private int? _daysToExpireFrom;
        private ObservableRangeCollection<InventoryLocationListDto> _inventoryLocations;
        private InventoryLocationListDto _selectedInventoryLocation;
        private ObservableRangeCollection<WarehouseDto> _warehouses;
        private ObservableRangeCollection<WarehouseDto> _selectedWarehouses;
        private readonly ReportDataSourceService _reportService;
        private readonly OMS.Remote.Services.InventoryLocationService _inventoryLocationService;
        private readonly OMS.Remote.Services.Dictionaries.WarehouseService _warehouseService;
        private readonly DialogHelper _dialogHelper;
        private readonly ICheckAdminVerificationManager _checkAdminVerificationManager;
        private readonly ITransactionNavigationHelper _transactionNavigationHelper;
        private int? _daysToExpireTo;
        private string _sourceNumber;
        private ExpirationDateReportStatus _status;
        private string _lotNumber;
        public ExpirationDateReportViewModel(ViewParams viewParams, ReportDataSourceService service,
            NavigationManager navigationManager, SearchItemViewModel searchItemViewModel, ListFilterDateRangeRequiredViewModel listFilterDateRange,
            Messenger messenger, ColumnSelectorViewModel columnSelector, 
            OMS.Remote.Services.InventoryLocationService inventoryLocationService,
            OMS.Remote.Services.Dictionaries.WarehouseService warehouseService,
            DialogHelper dialogHelper, ICheckAdminVerificationManager checkAdminVerificationManager,
            ItemQuickViewDetailedPanelViewModel itemQuickViewDetailedPanelViewModel,
            BillQuickViewDetailedPanelViewModel billQuickViewDetailedPanelViewModel,
            ItemReceiptQuickViewDetailedPanelViewModel itemReceiptQuickViewDetailedPanelViewModel,
            ITransactionNavigationHelper transactionNavigationHelper) : base(viewParams,
            service, navigationManager, messenger)
        {

            // Both child filter view models get this screen as their parent, so they are wired
            // before anything else in the constructor.
            SearchItemViewModel = searchItemViewModel;
            SearchItemViewModel.ParentViewModel = this;
            SearchItemViewModel.IsNotNeedRefresh = true;

            ListFilterDateRange = listFilterDateRange;
            // Validation of the date range is switched off here, so the range may be left empty
            // and the expiration dates in the filter then stay null.
            ListFilterDateRange.DisabledValidation = true;
            ListFilterDateRange.ParentViewModel = this;
            _reportService = service;
            _inventoryLocationService = inventoryLocationService;
            _warehouseService = warehouseService;
            _dialogHelper = dialogHelper;
            _checkAdminVerificationManager = checkAdminVerificationManager;
            _transactionNavigationHelper = transactionNavigationHelper;
            ColumnSelector = columnSelector;
            ItemQuickViewDetailedPanel = itemQuickViewDetailedPanelViewModel;
            BillQuickViewDetailedPanel = billQuickViewDetailedPanelViewModel;
            ItemReceiptQuickViewDetailedPanel = itemReceiptQuickViewDetailedPanelViewModel;
        }

        public DelegateCommand OpenItemQuickViewCommand
        {
            get
            {
                // The parameter is a nullable item id; OpenItemQuickView ignores a null id.
                return GetCommand<DelegateCommand, long?>(() => OpenItemQuickViewCommand, OpenItemQuickView);
            }
        }

        public DelegateCommand OpenSourceDocumentCommand
        {
            get
            {
                // The parameter carries both the document id and its BusinessObjectType, which
                // OpenSourceDocument switches on.
                return GetCommand<DelegateCommand, NameDto>(() => OpenSourceDocumentCommand, OpenSourceDocument);
            }
        }
        
        public SimpleAsyncDelegateCommand ExportExcelCommand
        {
            get
            {
                // The Excel and PDF commands differ only in the default name and extension offered
                // in the save dialog; the format actually produced follows the extension of the
                // file the user chooses.
                return GetAsyncCommand<SimpleAsyncDelegateCommand>(() => ExportExcelCommand, async () => await Export(false));
            }
        }
        
        public SimpleAsyncDelegateCommand ExportPdfCommand
        {
            get
            {
                return GetAsyncCommand<SimpleAsyncDelegateCommand>(() => ExportPdfCommand, async () => await Export(true));
            }
        }

        public AsyncDelegateCommand<SearchFilterModel> SearchInventoryLocationsByNameCommand
        {
            get
            {
                // Backs a paged inventory-location lookup: each call passes Skip and name text in
                // a SearchFilterModel.
                return GetAsyncCommand<AsyncDelegateCommand<SearchFilterModel>, SearchFilterModel>(() => SearchInventoryLocationsByNameCommand, SearchInventoryLocationsByName);
            }
        }

        private SearchItemViewModel _searchItemViewModel;
        public SearchItemViewModel SearchItemViewModel { get => _searchItemViewModel; set { _searchItemViewModel = value; RaisePropertyChanged(() => SearchItemViewModel); } }

        public ItemQuickViewDetailedPanelViewModel ItemQuickViewDetailedPanel { get; private set; }

        public BillQuickViewDetailedPanelViewModel BillQuickViewDetailedPanel { get; private set; }

        public ItemReceiptQuickViewDetailedPanelViewModel ItemReceiptQuickViewDetailedPanel { get; private set; }

        private ListFilterDateRangeRequiredViewModel _listFilterDateRange;
        public ListFilterDateRangeRequiredViewModel ListFilterDateRange { get => _listFilterDateRange; set { _listFilterDateRange = value; RaisePropertyChanged(() => ListFilterDateRange); } }

        public string Sku { get => _sku; set { _sku = value; RaisePropertyChanged(() => Sku); } }
        
        public int? DaysToExpireFrom { get => _daysToExpireFrom; set { _daysToExpireFrom = value; RaisePropertyChanged(() => DaysToExpireFrom); } }
        
        public int? DaysToExpireTo { get => _daysToExpireTo; set { _daysToExpireTo = value; RaisePropertyChanged(() => DaysToExpireTo); } }

        public string SourceNumber { get => _sourceNumber; set { _sourceNumber = value; RaisePropertyChanged(() => SourceNumber); } }

        public string LotNumber { get => _lotNumber; set { _lotNumber = value; RaisePropertyChanged(() => LotNumber); } }

        public ExpirationDateReportStatus Status { get => _status; set { _status = value; RaisePropertyChanged(() => Status); } }

        public ObservableRangeCollection<InventoryLocationListDto> InventoryLocations { get => _inventoryLocations; set { _inventoryLocations = value; RaisePropertyChanged(() => InventoryLocations); } }

        public InventoryLocationListDto SelectedInventoryLocation { get => _selectedInventoryLocation; set { _selectedInventoryLocation = value; RaisePropertyChanged(() => SelectedInventoryLocation); } }

        public ObservableRangeCollection<WarehouseDto> Warehouses { get => _warehouses; set { _warehouses = value; RaisePropertyChanged(() => Warehouses); } }

        public ObservableRangeCollection<WarehouseDto> SelectedWarehouses { get => _selectedWarehouses; set { _selectedWarehouses = value; RaisePropertyChanged(() => SelectedWarehouses); } }

        /// <summary>
        /// Read-only for binding; set through SelectionChanged rather than a setter.
        /// </summary>
        public bool SelectAll => _selectAll;

        public void SelectionChanged()
        {
            // Enumerable.All returns true for an empty sequence, so with no rows loaded SelectAll
            // becomes true.
            _selectAll = Items.All(x => x.Selected);
            RaisePropertyChanged(() => SelectAll);
            // Commands whose availability depends on row selection are asked to re-query their
            // can-execute state.
            this.RaiseCanExecuteChanged();
        }
        
        protected override IEnumerable<ExpirationDateReportItemViewModel> MapSearchResultToItems(
            IEnumerable<ExpirationDateReportItemDto> items)
        {
            var list = new List<ExpirationDateReportItemViewModel>();
            // A fresh row view model is resolved from the container for every DTO, so rows never
            // share state.
            foreach (ExpirationDateReportItemDto model in items)
            {
                ExpirationDateReportItemViewModel viewModel = DependencyLocatorBase.DependencyContainer.Resolve<ExpirationDateReportItemViewModel>();
                viewModel.ParentViewModel = this;
                viewModel.Model = model;                
                list.Add(viewModel);
            }
            return list;
        }

        protected override async Task<bool> InitializeInternal()
        {
            // Warehouses are loaded before anything else, so the warehouse list is filled when the
            // screen first shows.
            var warehouses = await _warehouseService.GetAll(true);
            Warehouses = new ObservableRangeCollection<WarehouseDto>(warehouses);

            // The child panels are initialized one after another, and the base initialization runs
            // last; its result is the result of this method.
            await ListFilterDateRange.Initialize();
            await ItemQuickViewDetailedPanel.Initialize();
            await BillQuickViewDetailedPanel.Initialize();
            await ItemReceiptQuickViewDetailedPanel.Initialize();
            return await base.InitializeInternal();
        }
        protected override void ApplySearchParams()
        {
            // The base parameters are applied first, and the report-specific fields below are set
            // on top of them.
            base.ApplySearchParams();
            // With no date range chosen, both expiration bounds are null rather than defaults.
            Filter.ExpirationDateFrom = ListFilterDateRange?.DateRange?.StartDate;
            Filter.ExpirationDateTo = ListFilterDateRange?.DateRange?.EndDate;
            Filter.ItemId = SearchItemViewModel?.SelectedItem?.Id;
            Filter.Sku = Sku;
            Filter.DaysToExpireFrom = DaysToExpireFrom;
            Filter.DaysToExpireTo = DaysToExpireTo;
            Filter.SourceNumber = SourceNumber;
            Filter.LotNumber = LotNumber;
            Filter.Status = Status;
            Filter.InventoryLocationId = SelectedInventoryLocation?.Id;
            // Warehouses without an Id are dropped: a selection with ids 3, none and 7 gives [3,
            // 7]. A null selection gives null, while an empty selection gives an empty list.
            Filter.WarehouseIds = SelectedWarehouses?.Where(x => x.Id.HasValue).Select(x => x.Id.Value).ToList();
        }

        protected override async Task ClearFilter()
        {
            // Every filter input is reset before the refresh, so the reload uses the cleared
            // values.
            SearchItemViewModel.Clear();
            Sku = null;
            ListFilterDateRange.Clear();
            DaysToExpireFrom = null;
            DaysToExpireTo = null;
            SourceNumber = null;
            LotNumber = null;
            // Status goes back to the enum's default value, not to a chosen "all" member.
            Status = default(ExpirationDateReportStatus);
            SelectedInventoryLocation = null;
            // An empty collection is used instead of null, so after clearing, ApplySearchParams
            // sends an empty warehouse list rather than null.
            SelectedWarehouses = new ObservableRangeCollection<WarehouseDto>();
     
            // SelectAll is reset directly, without checking the rows, because RefreshData follows
            // and reloads them.
            _selectAll = false;
            RaisePropertyChanged(() => SelectAll);
            await RefreshData();
        }

        protected override async Task<bool> InitColumnPicker()
        {
            // Builds the thirteen report columns, each one checked by default, in the order they
            // are added here.
            var columnItems = new List<ColumnSelectorItemViewModel>();

            var colName = DependencyLocatorBase.DependencyContainer.Resolve<ColumnSelectorItemViewModel>();
            colName.Map("Item Name", true);
            columnItems.Add(colName);
            colName = DependencyLocatorBase.DependencyContainer.Resolve<ColumnSelectorItemViewModel>();
            colName.Map("SKU", true);
            columnItems.Add(colName);
            colName = DependencyLocatorBase.DependencyContainer.Resolve<ColumnSelectorItemViewModel>();
            colName.Map("Description", true);
            columnItems.Add(colName);
            colName = DependencyLocatorBase.DependencyContainer.Resolve<ColumnSelectorItemViewModel>();
            colName.Map("Qty", true);
            columnItems.Add(colName);            
            colName = DependencyLocatorBase.DependencyContainer.Resolve<ColumnSelectorItemViewModel>();
            colName.Map("Allocated Qty", true);
            columnItems.Add(colName);
            colName = DependencyLocatorBase.DependencyContainer.Resolve<ColumnSelectorItemViewModel>();
            colName.Map("Available Qty", true);
            columnItems.Add(colName);
            colName = DependencyLocatorBase.DependencyContainer.Resolve<ColumnSelectorItemViewModel>();
            colName.Map("Source #", true);
            columnItems.Add(colName);
            colName = DependencyLocatorBase.DependencyContainer.Resolve<ColumnSelectorItemViewModel>();
            colName.Map("Expiration Date", true);
            columnItems.Add(colName);
            colName = DependencyLocatorBase.DependencyContainer.Resolve<ColumnSelectorItemViewModel>();
            colName.Map("Days To Expire", true);
            columnItems.Add(colName);
            colName = DependencyLocatorBase.DependencyContainer.Resolve<ColumnSelectorItemViewModel>();
            colName.Map("Store", true);
            columnItems.Add(colName);
            colName = DependencyLocatorBase.DependencyContainer.Resolve<ColumnSelectorItemViewModel>();
            colName.Map("Location", true);
            columnItems.Add(colName);
            colName = DependencyLocatorBase.DependencyContainer.Resolve<ColumnSelectorItemViewModel>();
            colName.Map("Lot #", true);
            columnItems.Add(colName);
            colName = DependencyLocatorBase.DependencyContainer.Resolve<ColumnSelectorItemViewModel>();
            colName.Map("Status", true);
            columnItems.Add(colName);

            // The column items are handed to the shared selector under the key
            // "ExpirationDateReportColumns"; Export later reads this selector's checked items.
            return await ColumnSelector.Init(columnItems, "ExpirationDateReportColumns", true);
        }

        /// <summary>
        /// Default file names offered in the save dialog for the two export formats.
        /// </summary>
        private const string ExpirationDateReportPdfName = "ExpirationDateReport.pdf";
        private const string ExpirationDateReportExcelName = "ExpirationDateReport.xlsx";

        /// <summary>
        /// Opens the file with the program the system associates with its type.
        /// </summary>
        private void OpenFileWithAssociatedApp(string fileName)
        {
            _dialogHelper.OpenFile(fileName);
        }

        /// <summary>
        /// The isPdf argument only sets the dialog's default name and extension; the user's final
        /// file name decides the format sent to the service.
        /// </summary>
        private async Task Export(bool isPdf)
        {
            var saveFileDialog = new SaveFileDialog();
            saveFileDialog.DefaultExt = isPdf ? ".pdf" : ".xlsx";
            saveFileDialog.FileName = isPdf ? ExpirationDateReportPdfName : ExpirationDateReportExcelName;
            // The filter lists XLSX first, whichever command started the export.
            saveFileDialog.Filter = "XLSX documents (.XLSX)|*.xlsx|PDF documents (.PDF)|*.pdf";
            // ShowDialog returns a nullable bool, so cancelling (false) or closing (null) both
            // skip the export.
            if (saveFileDialog.ShowDialog() == true)
            {
                string extension = Path.GetExtension(saveFileDialog.FileName);
                // The match ignores case: "report.PDF" gives a PDF, while ".xlsx" or any other
                // extension gives Excel.
                bool isExportPdf = !string.IsNullOrWhiteSpace(extension) &&
                                   extension.Equals(".pdf", StringComparison.OrdinalIgnoreCase);
                // The request uses the Filter object as it stands, so filter values reach the
                // export only after ApplySearchParams has copied them in. The column list is the
                // names of the checked selector items, in selector order.
                var downloadedData = await _reportService.ExportExpirationDateReportToDocument(ViewParams.JwtToken, Filter,
                    isExportPdf, ColumnSelector.Items.Where(x => x.IsChecked).Select(y => y.ColumnName).ToList());
                // Both the downloaded stream and the file are disposed before the file is opened,
                // so the file handle is closed when the associated program starts.
                using (downloadedData)
                using (FileStream fileStream = File.Create(saveFileDialog.FileName))
                {
                    await downloadedData.CopyToAsync(fileStream);
                }
                OpenFileWithAssociatedApp(saveFileDialog.FileName);
            }
        }

        private void OpenItemQuickView(long? id)
        {
            // Rows with no item id do nothing when clicked.
            if (!id.HasValue)
                return;
            ItemQuickViewDetailedPanel.Show(id.Value);
        }
        
        private void OpenSourceDocument(NameDto model)
        {
            // A missing model or a missing id ends the call, so Value below is only read when an
            // id exists.
            if (model?.Id == null)
                return;
            // Only one source panel is shown at a time: opening one hides the other. Types not
            // listed here do nothing.
            switch (model.BusinessObjectType)
            {
                case BusinessObjectType.PurchaseBill:
                    ItemReceiptQuickViewDetailedPanel.IsVisiblePanel = false;
                    BillQuickViewDetailedPanel.Show(model.Id.Value);
                    break;
                case BusinessObjectType.ItemReceipt:
                    BillQuickViewDetailedPanel.IsVisiblePanel = false;
                    ItemReceiptQuickViewDetailedPanel.Show(model.Id.Value);
                    break;
                case BusinessObjectType.TransferOrder:
                    // Transfer orders have no side panel here, so both panels are hidden before
                    // navigating away.
                    BillQuickViewDetailedPanel.IsVisiblePanel = false;
                    ItemReceiptQuickViewDetailedPanel.IsVisiblePanel = false;
                    _transactionNavigationHelper.OpenTransaction(BusinessObjectType.TransferOrder,
                        model.Id,
                        null, null).Forget();
                    break;
            }
        }
        
        private async Task<bool> SearchInventoryLocationsByName(OMS.Domain.Models.Filter.SearchFilterModel filter)
        {
            // Builds an inventory-location filter from the name text and paging values in the
            // lookup request.
            var model = filter.GetNameFilter<InventoryLocationFilter>();

            // The search is limited to the warehouses currently selected; with no selection,
            // WarehouseIds stays null.
            model.WarehouseIds = SelectedWarehouses?.Where(x => x.Id.HasValue).Select(x => x.Id.Value).ToList();

            var models = await _inventoryLocationService.Search(model);
            // Skip 0 marks a new search, which replaces the list; a later page is appended to what
            // is already loaded.
            if (filter.Skip == 0)
            {
                // A new collection is assigned, so the change notification fires and bindings pick
                // up the fresh list.
                InventoryLocations = new ObservableRangeCollection<InventoryLocationListDto>(models);
            }
            else
            {
                InventoryLocations.AddRange(models);
            }
            // The method returns true after every search that completes.
            return true;
        }

        protected override void DestroyInternal()
        {
            // The base is torn down first, and then the child view models created for this screen
            // are released.
            base.DestroyInternal();
            SearchItemViewModel = null;
            ListFilterDateRange = null;
            // Each panel is checked for null and set to null after Destroy, so a second call skips
            // panels already destroyed.
            if (ItemQuickViewDetailedPanel != null)
            {
                ItemQuickViewDetailedPanel.Destroy();
                ItemQuickViewDetailedPanel = null;
            }

            if (BillQuickViewDetailedPanel != null)
            {
                BillQuickViewDetailedPanel.Destroy();
                BillQuickViewDetailedPanel = null;
            }
            
            if (ItemReceiptQuickViewDetailedPanel != null)
            {
                ItemReceiptQuickViewDetailedPanel.Destroy();
                ItemReceiptQuickViewDetailedPanel = null;
            }
        }

        private bool CanExecuteSearchCommand()
        {
            // Searching is allowed only while the date-range filter reports no validation errors.
            return !ListFilterDateRange.HasErrors;
        }
    }
}
