/*
 * Drives an item receipt detail report: it turns the user's date range, vendor, order number,
 * order type and warehouse choices into an ItemReceiptDetailFilter and shows the matching rows,
 * their total and an Excel export. An optional input filter and vendor from the view params are
 * stored first. InitializeInternal then applies them to the date range and warehouse selections
 * before base initialization. ApplySearchParams copies the on-screen choices into Filter, and
 * RefreshCounters and ExportExcel pass that same Filter to the report service. Row selection
 * drives two quick view panels, and DestroyInternal tears these panels and the column selector
 * down.
 */
using MireDex.Client.Commands;
using System.Threading.Tasks;
using MireDex.Client.Utils;
using OMS.Domain.Models.Filter;
using OMS.Models.Shared.Filter.Reports.Vendor;
using OMS.Models.Shared.Reports.Vendor;
using OMS.Models.Shared.Vendor;
using OMS.Remote.Services;
using OMS.Shared.Common.Enums;
using OMS.Utils;
using OMS.Utils.Helpers.Messenger;
using OMS.ViewModels.Core.ColumnPicker;
using OMS.ViewModels.Core.Navigation;
using OMS.ViewModels.ItemReceipt.Edit.DetailedPanels;
using OMS.ViewModels.VendorCredit.QuickView;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using OMS.Models.Shared.Warehouse;
using OMS.Remote.Services.Dictionaries;
using OMS.Reports.Client.Services;
using OMS.Shared.Common.DateRange;
using OMS.Shared.Common.Extensions;
using OMS.Utils.Helpers;
using OMS.ViewModels.AdminVerification;
using OMS.ViewModels.Core.Base;
using static OMS.ViewModels.Core.Locators.DependencyLocatorBase;
using OMS.Models.Shared.Filter.Vendor;

namespace OMS.ViewModels.Reports.ItemReceiptsDetailReport 
{
    public partial class ItemReceiptsDetailReportViewModel : ListViewModel<ItemReceiptDetailListItemDto, ItemReceiptDetailFilter, 
        ItemReceiptsDetailReportItemViewModel>
    {
        private readonly VendorService _vendorService;
        private readonly WarehouseService _warehouseService;
        /// <summary>
        /// The same instance the base class receives as its service, kept here with its concrete
        /// type so totals and the Excel export can be requested.
        /// </summary>
        private readonly ReportDataSourceService _reportService;
        private readonly DialogHelper _dialogHelper;
        private readonly ITransactionNavigationHelper _transactionNavigationHelper;
        private readonly ICheckAdminVerificationManager _checkAdminVerificationManager;
        /// <summary>
        /// Vendor lookup results. SearchVendorsByName replaces them for a first page and appends to
        /// them for later pages.
        /// </summary>
        private ObservableRangeCollection<VendorListDto> _vendors;
        private VendorListDto _selectedVendor;
        private string _orderNumber;
        private BusinessObjectType? _selectedOrderType;
        private ObservableRangeCollection<WarehouseDto> _warehouses;
        /// <summary>
        /// Null until an input filter or the view sets it. ClearFilter sets it to an empty
        /// collection, not null, so the two states reach ApplySearchParams differently.
        /// </summary>
        private ObservableRangeCollection<WarehouseDto> _selectedWarehouses;
        private decimal _total;
        /// <summary>
        /// Has no setter on the property; only SelectionChanged and ClearFilter change it.
        /// </summary>
        private bool _selectAll;
        
        public ItemReceiptsDetailReportViewModel(ViewParams viewParams, 
            ReportDataSourceService service, 
            NavigationManager navigationManager, 
            Messenger messenger,
            VendorService vendorService,
            WarehouseService warehouseService,
            DialogHelper dialogHelper,
            ColumnSelectorViewModel columnSelector,
            ListFilterDateRangeRequiredViewModel listFilterDateRangeRequiredViewModel,
            ITransactionNavigationHelper transactionNavigationHelper,
            ItemReceiptQuickViewDetailedPanelViewModel itemReceiptQuickViewDetailedPanelViewModel,
            VendorCreditQuickViewDetailedPanelViewModel vendorCreditQuickViewDetailedPanelViewModel,
            ICheckAdminVerificationManager checkAdminVerificationManager)
            : base(viewParams, service, navigationManager, messenger)
        {
            _reportService = service;
            _vendorService = vendorService;
            _warehouseService = warehouseService;
            _dialogHelper = dialogHelper;
            _transactionNavigationHelper = transactionNavigationHelper;
            _checkAdminVerificationManager = checkAdminVerificationManager;

            ColumnSelector = columnSelector;
            
            ItemReceiptQuickViewDetailedPanel = itemReceiptQuickViewDetailedPanelViewModel;
            VendorCreditQuickViewDetailedPanel = vendorCreditQuickViewDetailedPanelViewModel;
            ListFilterDateRange = listFilterDateRangeRequiredViewModel;
            // Links the date range child back to this report after it has been injected.
            ListFilterDateRange.ParentViewModel = this;
        }

        #region Commands

        /// <summary>
        /// Vendor search is paged through SearchFilterModel.Skip, so the same command both starts
        /// and extends the list.
        /// </summary>
        public AsyncDelegateCommand<SearchFilterModel> SearchVendorsByNameCommand => GetAsyncCommand(() => SearchVendorsByNameCommand, SearchVendorsByName);
        
        public SimpleAsyncDelegateCommand ExportExcelCommand => GetAsyncCommand(() => ExportExcelCommand, ExportExcel);
        
        /// <summary>
        /// Opening and quick view both act on SelectedModel and do nothing when no usable row is
        /// selected.
        /// </summary>
        public DelegateCommand OpenCommand => this.GetCommand(() => OpenCommand, OpenSelectedItem);

        public DelegateCommand ShowQuickViewCommand => this.GetCommand(() => ShowQuickViewCommand, ShowQuickView);

        #endregion

        #region Data Sources

        public ItemReceiptQuickViewDetailedPanelViewModel ItemReceiptQuickViewDetailedPanel { get; set; }
        public VendorCreditQuickViewDetailedPanelViewModel VendorCreditQuickViewDetailedPanel { get; set; }
        public ListFilterDateRangeRequiredViewModel ListFilterDateRange { get; set; }

        public ObservableRangeCollection<VendorListDto> Vendors
        {
            get => _vendors;
            private set
            {
                _vendors = value;
                RaisePropertyChanged(() => Vendors);
            }
        }

        public VendorListDto SelectedVendor
        {
            get => _selectedVendor;
            set
            {
                _selectedVendor = value;
                RaisePropertyChanged(() => SelectedVendor);
            }
        }

        public string OrderNumber
        {
            get => _orderNumber;
            set
            {
                _orderNumber = value;
                RaisePropertyChanged(() => OrderNumber);
            }
        }

        public BusinessObjectType? SelectedOrderType
        {
            get => _selectedOrderType;
            set
            {
                _selectedOrderType = value;
                RaisePropertyChanged(() => SelectedOrderType);
            }
        }

        public ObservableRangeCollection<WarehouseDto> Warehouses
        {
            get => _warehouses;
            private set
            {
                _warehouses = value;
                RaisePropertyChanged(() => Warehouses);
            }
        }

        public ObservableRangeCollection<WarehouseDto> SelectedWarehouses
        {
            get => _selectedWarehouses;
            set
            {
                _selectedWarehouses = value;
                RaisePropertyChanged(() => SelectedWarehouses);
            }
        }

        public decimal Total
        {
            get => _total;
            private set
            {
                _total = value;
                RaisePropertyChanged(() => Total);
            }
        }

        public bool SelectAll => _selectAll;

        public void SelectionChanged()
        {
            // All returns true on an empty sequence, so an empty list reports SelectAll as true.
            // RaiseCanExecuteChanged then lets commands re-check their state against the new
            // selection.
            _selectAll = Items.All(x => x.Selected);
            RaisePropertyChanged(() => SelectAll);
            RaiseCanExecuteChanged();
        }
        #endregion

        #region GetHashId

        public override object GetHashId(ViewParams viewParams)
        {
            // A fresh Guid on each call means no two calls ever return the same hash id.
            return Guid.NewGuid();
        }

        #endregion

        #region InitViewParams

        private ItemReceiptDetailFilter _initFilter;
        
        protected override void InitViewParamsInternal()
        {
            base.InitViewParamsInternal();
            // The vendor is read only when an input filter is present. It is written to the
            // backing field, so no change notification is raised at this point.
            if (ViewParams.HasValue<ItemReceiptDetailFilter>("InputFilterParams"))
            {
                _initFilter = ViewParams.Get<ItemReceiptDetailFilter>("InputFilterParams");

                var vendor = ViewParams.Get<Domain.Models.Vendor.VendorModel>("InputModel");
                // The vendor model is reduced to the list item shape, with CompanyName used as the
                // display Name.
                if (vendor != null)
                    _selectedVendor = new() { Id = vendor.Id, Name = vendor.CompanyName };
            }
        }
        
        #endregion

        #region Initialize

        protected override async Task<bool> InitializeInternal()
        {
            // The date range child is initialized before its DateRange is assigned below, so the
            // value set here is the one it keeps.
            await ListFilterDateRange.Initialize();
            await ItemReceiptQuickViewDetailedPanel.Initialize();
            await VendorCreditQuickViewDetailedPanel.Initialize();

            // Either bound alone is enough to use the input dates. For example, DateFrom set with
            // DateTo null gives a range with an open end. With no input filter, or no dates in it,
            // the ThisWeek preset is used.
            if (_initFilter is { DateFrom: not null } || _initFilter is { DateTo: not null })
            {
                ListFilterDateRange.DateRange = new DateRange()
                {
                    StartDate = _initFilter.DateFrom,
                    EndDate = _initFilter.DateTo
                };
            }
            else
                ListFilterDateRange.DateRange = DateRangePresetHelper.GetDateRangeByPreset(DateRangePreset.ThisWeek);

            var warehouses = await _warehouseService.GetAll(true);
            Warehouses = new ObservableRangeCollection<WarehouseDto>(warehouses);
            
            // The null-conditional chain makes a missing filter or a null id list compare as
            // false. Selected warehouses are taken from the freshly loaded list, matched by Id, so
            // the selection holds the same objects the list shows.
            if (_initFilter?.WarehouseIds?.Count > 0)
            {
                var whList = Warehouses.WhereInBy(_initFilter.WarehouseIds, (warehouse, id) => warehouse.Id == id).ToList();
                SelectedWarehouses = new ObservableRangeCollection<WarehouseDto>(whList);
            }

            // Base initialization runs last, after the date range, warehouses and vendor are in
            // place.
            return await base.InitializeInternal();
        }

        #endregion
        
        protected override IEnumerable<ItemReceiptsDetailReportItemViewModel> MapSearchResultToItems(IEnumerable<ItemReceiptDetailListItemDto> items)
        {
            // Select is lazy, so each enumeration of the result resolves new item view models.
            // Each one gets this report as parent and one row as its model.
            return items.Select(x =>
            {
                var vm = DependencyContainer.Resolve<ItemReceiptsDetailReportItemViewModel>();
                vm.ParentViewModel = this;
                vm.Model = x;
                return vm;
            });
        }

        #region Apply Search Params

        protected override void ApplySearchParams()
        {
            base.ApplySearchParams();
            
            // A missing date range child or range leaves both dates null instead of throwing.
            Filter.DateFrom = ListFilterDateRange?.DateRange?.StartDate;
            Filter.DateTo = ListFilterDateRange?.DateRange?.EndDate;
            Filter.VendorId = SelectedVendor?.Id;
            Filter.Number = OrderNumber;
            Filter.OrderType = SelectedOrderType;

            // Warehouses without an Id are skipped. A null selection gives a null WarehouseIds,
            // and an empty selection gives an empty list.
            Filter.WarehouseIds = SelectedWarehouses?
                .Where(x => x.Id.HasValue)
                .Select(x => x.Id.Value)
                .ToList();
        }
        
        #endregion

        #region ClearFilter

        protected override async Task ClearFilter()
        {
            SelectedVendor = null;
            OrderNumber = null;
            SelectedOrderType = null;
            SelectedWarehouses = new ObservableRangeCollection<WarehouseDto>();
            ListFilterDateRange?.Clear();

            // The field is reset directly and then announced, because SelectAll has no setter.
            _selectAll = false;
            RaisePropertyChanged(() => SelectAll);

            // Reloads data after the selections and date range have been cleared.
            await RefreshData();
        }
        
        #endregion
        
        protected override async Task RefreshCounters()
        {
           // Uses the same Filter as the row search, so the total matches the filter last applied.
           Total = await _reportService.LoadItemReceiptsDetailReportTotals(Filter);
        }
        
        #region Column Picker Initialize
        
        /// <summary>
        /// Columns are added in display order. The list is handed to the selector under a fixed
        /// key, so saved column settings for this report go through that name.
        /// </summary>
        protected override async Task<bool> InitColumnPicker()
        {
            var list = new List<ColumnSelectorItemViewModel>();

            var column = DependencyContainer.Resolve<ColumnSelectorItemViewModel>();
            column.Map("Order Type");
            list.Add(column);

            column = DependencyContainer.Resolve<ColumnSelectorItemViewModel>();
            column.Map("Order Date");
            list.Add(column);

            column = DependencyContainer.Resolve<ColumnSelectorItemViewModel>();
            column.Map("Order Number");
            list.Add(column);

            column = DependencyContainer.Resolve<ColumnSelectorItemViewModel>();
            column.Map("Vendor");
            list.Add(column);

            column = DependencyContainer.Resolve<ColumnSelectorItemViewModel>();
            column.Map("Order Total");
            list.Add(column);

            column = DependencyContainer.Resolve<ColumnSelectorItemViewModel>();
            column.Map("Store");
            list.Add(column);
            
            return await ColumnSelector.Init(list, "ItemReceiptsDetailReportColumns");
        }

        #endregion
        
        #region Search

        private async Task<bool> SearchVendorsByName(SearchFilterModel filter)
        {
            // The search itself uses only the name part of the filter; Skip decides whether the
            // results start a new list or extend the current one.
            var vendors = await _vendorService.SearchVendors(VendorBaseFilter.FromNameFilter(filter.GetNameFilter()));

            if (filter.Skip == 0)
            {
                Vendors = new ObservableRangeCollection<VendorListDto>(vendors);
            }
            else
            {
                Vendors.AddRange(vendors);
            }

            // Returns false when the page came back empty, so the caller can tell that no more
            // vendors were found.
            return vendors.Any();
        }
        
        private bool CanSearch()
        {
            // Reports false when the date range child is missing, and otherwise defers to its own
            // check.
            return ListFilterDateRange?.CanSearch() ?? false;
        }

        #endregion
        
        #region Export
        
        private async Task ExportExcel()
        {
            var dialog = new Microsoft.Win32.SaveFileDialog()
            {
                FileName = "Item receipt detail",
                DefaultExt = ".xlsx",
                Filter = "Excel Files (*.xlsx)|*.xlsx",
            };

            // ShowDialog returns a nullable bool, and both cancel (false) and null end the export
            // before any report is requested.
            if (dialog.ShowDialog() != true)
                return;

            // The report is built only after a file name is chosen. Both streams are disposed
            // asynchronously when the method ends, after the copy has finished.
            await using var stream = await _reportService.BuildItemReceiptsDetailExcelReport(Filter);
            
            // File.Create overwrites an existing file at the chosen path.
            await using var fileStream = File.Create(dialog.FileName);
            await stream.CopyToAsync(fileStream);
        }

        #endregion
        
        #region Quick view

        protected override void OnSelectedModelChanged()
        {
            base.OnSelectedModelChanged();
            
            // Only follows the new selection when one of the panels is already open, so merely
            // selecting a row opens nothing.
            if (ItemReceiptQuickViewDetailedPanel.IsVisiblePanel || VendorCreditQuickViewDetailedPanel.IsVisiblePanel)
                ShowQuickView();
        }

        /// <summary>
        /// Opens the quick view of the selected row's document (item receipt or vendor credit) and
        /// hides the other panel; rows without a document id or of another type open nothing.
        /// </summary>
        private void ShowQuickView()
        {
            // Covers both no selection and a row without a document id.
            if (SelectedModel?.Id == null)
            {
                return;
            }

            switch (SelectedModel.OrderType)
            {
                case BusinessObjectType.ItemReceipt:
                    ItemReceiptQuickViewDetailedPanel.Show(SelectedModel.Id);
                    VendorCreditQuickViewDetailedPanel.IsVisiblePanel = false;
                    break;

                case BusinessObjectType.VendorCredit:
                    VendorCreditQuickViewDetailedPanel.Show(SelectedModel.Id);
                    ItemReceiptQuickViewDetailedPanel.IsVisiblePanel = false;
                    break;
            }
        }
        #endregion
        
        #region Open current item

        protected void OpenSelectedItem()
        {
            // The property pattern returns early when there is no selected row or its OrderType is
            // null.
            if (SelectedModel is not { OrderType: not null }) return;
            _transactionNavigationHelper.OpenTransaction(SelectedModel.OrderType.Value, SelectedModel.Id);
        }

        #endregion

        protected override void DestroyInternal()
        {
            // Base teardown runs first, then the column selector and both panels.
            base.DestroyInternal();
            ColumnSelector?.Destroy();

            if (ItemReceiptQuickViewDetailedPanel != null)
            {
                ItemReceiptQuickViewDetailedPanel.Destroy();
                // Nulling the panels after Destroy means a second DestroyInternal call skips them.
                ItemReceiptQuickViewDetailedPanel = null;
            }

            if (VendorCreditQuickViewDetailedPanel != null)
            {
                VendorCreditQuickViewDetailedPanel.Destroy();
                VendorCreditQuickViewDetailedPanel = null;
            }
        }
    }
}
