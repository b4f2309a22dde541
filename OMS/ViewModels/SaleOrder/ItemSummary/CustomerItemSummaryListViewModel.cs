/*
 * Shows one customer's item sales summary list. Filter inputs held on this view model are copied
 * into the shared Filter by ApplySearchParams, both before each search and before the Excel
 * export. Each result row is wrapped in a container-resolved row view model that points back here.
 * Selected rows with a quantity to order above zero go to the weakly held parent through
 * SaveItemsAsync, either in bulk or one at a time. The detail report commands write an input model
 * to ViewParams under "InputModel" before opening their dialog, so that write has to come first.
 */
using MireDex.Client.Commands;
using MireDex.Client.Utils;
using Microsoft.VisualStudio.Threading;
using OMS.Models.Schedule.Common;
using OMS.Models.Shared.Base;
using OMS.Models.Shared.Customer;
using OMS.Models.Shared.Filter.Reports.Item;
using OMS.Models.Shared.Reports.Item;
using OMS.Models.Shared.Reports.SalesByReports;
using OMS.Navigation;
using OMS.Reports.Client.Services;
using OMS.Remote.Services.Customer;
using OMS.Remote.Services.Interfaces;
using OMS.Resources;
using OMS.Shared.Common;
using OMS.Shared.Common.Enums;
using OMS.UserControls.Orders.SaleOrder.PointOfSale.Dialogs;
using OMS.Utils.Helpers;
using OMS.Utils.Helpers.Messenger;
using OMS.ViewModels.Core.Base;
using OMS.ViewModels.Core.Locators;
using OMS.ViewModels.Core.Navigation;
using OMS.ViewModels.Core.Validation;
using OMS.ViewModels.Reports;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace OMS.ViewModels.SaleOrder.ItemSummary
{
    public partial class CustomerItemSummaryListViewModel : ListViewModel<SalesByItemSummaryListItemDto, SalesByItemSummaryFilter, CustomerItemSummaryListItemViewModel>
    {
        #region Fields

        private readonly ITransactionNavigationHelper _transactionNavigationHelper;
        private readonly NavigationExplorer _navigationExplorer;
        private readonly CustomerService _customerService;
        private readonly DialogHelper _dialogHelper;
        private readonly ReportDataSourceService _reportDataSourceService;

        private string _itemName;
        private decimal? _avgAmountFrom;
        private decimal? _avgAmountTo;
        private bool _includeSO;
        /// <summary>
        /// Cached answer to whether every row is selected. CheckSelection and SelectAll keep it
        /// current, and SelectedAll exposes it read-only.
        /// </summary>
        private bool _selectedAll;

        private string _shipTo;

        #endregion Fields

        #region Constructor

        /// <summary>
        /// The date range filter gets this view model as its parent, with validation disabled and
        /// NeedRefresh set. The base list gets service, and reportDataSourceService is kept for the
        /// Excel export.
        /// </summary>
        public CustomerItemSummaryListViewModel(ViewParams viewParams,
            ReportDataSourceService service,
            NavigationManager navigationManager,
            Messenger messenger,
            ListFilterDateRangeRequiredViewModel listFilterDateRange,
            ITransactionNavigationHelper transactionNavigationHelper,
            NavigationExplorer navigationExplorer,
            CustomerService customerService,
            DialogHelper dialogHelper,
            ReportDataSourceService reportDataSourceService)
            : base(viewParams, service, navigationManager, messenger)
        {
            ListFilterDateRange = listFilterDateRange;
            ListFilterDateRange.ParentViewModel = this;
            ListFilterDateRange.DisabledValidation = true;
            ListFilterDateRange.NeedRefresh = true;

            _transactionNavigationHelper = transactionNavigationHelper;
            _navigationExplorer = navigationExplorer;
            _customerService = customerService;

            _dialogHelper = dialogHelper;
            _reportDataSourceService = reportDataSourceService;
        }

        #endregion Constructor

        #region Commands

        /// <summary>
        /// The command is enabled only when every row validates successfully (see CanSave).
        /// </summary>
        public SimpleAsyncDelegateCommand SaveCommand => GetAsyncCommand(() => SaveCommand, SaveAsync, CanSave);

        public AsyncDelegateCommand<NameDto> OpenTransactionCommand => GetAsyncCommand<NameDto>(() => OpenTransactionCommand, OpenTransaction);

        public DelegateCommand SelectAllCommand => GetCommand(() => SelectAllCommand, SelectAll);

        public DelegateCommand OpenDetailReportCommand => GetCommand(() => OpenDetailReportCommand, OpenDetailReport);

        public SimpleAsyncDelegateCommand OpenPosDetailReportCommand => GetAsyncCommand(() => OpenPosDetailReportCommand, OpenPosDetailReportAsync);

        public SimpleAsyncDelegateCommand ExcelReportCommand => GetAsyncCommand(() => ExcelReportCommand, ExcelReport);

        #endregion Commands

        #region Properties

        /// <summary>
        /// The parent is held through a weak reference, and the getter yields null while none has
        /// been set.
        /// </summary>
        public ICustomerItemsViewModel ParentViewModel
        {
            get => _parentViewModel?.Target;
            set => _parentViewModel = new WeakReferenceEx<ICustomerItemsViewModel>(value);
        }

        /// <summary>
        /// Initialization does not search; the owning panel calls RefreshData to load rows.
        /// </summary>
        public override bool AutoLoadOnInit => false;

        public ListFilterDateRangeRequiredViewModel ListFilterDateRange { get; set; }

        public bool SearchOnChange { get; set; }

        public bool SelectedAll => _selectedAll;

        public SimpleAsyncDelegateCommand SaveOneItemCommand => GetAsyncCommand(() => SaveOneItemCommand, SaveOneItemAsync);

        public string ItemName { get => _itemName; set => _itemName = value; }

        public decimal? AvgAmountFrom { get => _avgAmountFrom; set => _avgAmountFrom = value; }

        public decimal? AvgAmountTo { get => _avgAmountTo; set => _avgAmountTo = value; }

        public string ShipTo { get => _shipTo; set => _shipTo = value; }

        public bool IncludeSO { get => _includeSO; set => _includeSO = value; }

        public long? CustomerId { get; set; }

        private WeakReferenceEx<ICustomerItemsViewModel> _parentViewModel;

        #endregion Properties

        #region Methods

        /// <summary>
        /// Recomputes the flag from the rows. With no rows, All returns true, so SelectedAll
        /// becomes true.
        /// </summary>
        public void CheckSelection()
        {
            _selectedAll = Items.All(item => item.Selected);

            RaisePropertyChanged(() => SelectedAll);
        }

        protected override void ApplySearchParams()
        {
            // When there is no date range, both dates become null.
            Filter.DateFrom = ListFilterDateRange.DateRange?.StartDate;
            Filter.DateTo = ListFilterDateRange.DateRange?.EndDate;

            Filter.AvgAmountFrom = AvgAmountFrom;
            Filter.AvgAmountTo = AvgAmountTo;
            Filter.IncludeSO = IncludeSO;
            Filter.ItemName = ItemName;

            // The possibly null customer id is passed to SetCustomer as it is.
            Filter.SetCustomer(CustomerId);
            // These switches are set the same way on every search, whatever the user has entered.
            Filter.LoadOrders = true;

            Filter.IgnoreDates = true;
            Filter.SkipReturns = true;
            Filter.ShipTo = ShipTo;
            Filter.GroupByArea = true;
            Filter.ExcludeProforma = true;
        }

        protected override async Task ClearFilter()
        {
            // Backing fields are cleared directly and changes are raised by hand, because the
            // setters raise nothing.
            ListFilterDateRange?.Clear();

            _avgAmountFrom = null;
            _avgAmountTo = null;
            _includeSO = false;
            _itemName = null;
            _shipTo = null;

            RaisePropertyChanged(() => AvgAmountFrom);
            RaisePropertyChanged(() => AvgAmountTo);
            RaisePropertyChanged(() => IncludeSO);
            RaisePropertyChanged(() => ItemName);
            RaisePropertyChanged(() => ShipTo);

            // Search(true) reloads the list with the cleared filter.
            await Search(true);
        }

        protected override async Task<bool> InitializeInternal()
        {
            // The date range filter finishes initializing before the base initialization runs.
            await ListFilterDateRange.Initialize();

            return await base.InitializeInternal();
        }

        /// <summary>
        /// Rows are produced lazily. Each one resolves a fresh view model, links back here and
        /// starts Initialize without awaiting it, so a row can still be initializing when it is
        /// shown.
        /// </summary>
        protected override IEnumerable<CustomerItemSummaryListItemViewModel> MapSearchResultToItems(IEnumerable<SalesByItemSummaryListItemDto> items)
        {
            return items.Select(item =>
            {
                var viewModel = DependencyLocatorBase.DependencyContainer.Resolve<CustomerItemSummaryListItemViewModel>();
                viewModel.ParentViewModel = this;
                viewModel.Model = item;
                viewModel.Initialize().Forget();

                return viewModel;
            });
        }

        /// <summary>
        /// Reports true once the navigation call completes.
        /// </summary>
        private async Task<bool> OpenTransaction(NameDto item)
        {
            await _transactionNavigationHelper.OpenTransaction(item.BusinessObjectType, item.Id);

            return true;
        }

        private void SelectAll()
        {
            // Toggles selection for all rows. For example, with 3 of 5 rows selected SelectedAll
            // is false, so all 5 become selected; with all 5 selected, all 5 are cleared.
            var selectAll = !SelectedAll;
            foreach (var item in Items)
            {
                item.Selected = selectAll;
            }

            _selectedAll = selectAll;
            RaisePropertyChanged(() => SelectedAll);
        }

        private Task SaveAsync()
        {
            // Only selected rows with QtyToOrder above zero are passed, so a selected row with
            // quantity 0 is left out. A fresh list is built on every call.
            return ParentViewModel.SaveItemsAsync(Items.Where(x => x.Selected && x.QtyToOrder > 0).ToList());
        }

        private bool CanSave()
        {
            // A null Items yields false; an empty list yields true, since All over no rows is
            // true.
            return Items?.All(x => x.Validate() == ValidationResult.Successful) == true;
        }

        private async Task SaveOneItemAsync()
        {
            // Returns when no row is selected or its quantity is null, zero or negative. With a
            // null SelectedModel, the lifted comparison is false, so the first test already
            // returns.
            if (!(SelectedModel?.QtyToOrder > 0) || SelectedModel == null)
            {
                return;
            }

            await ParentViewModel.SaveItemsAsync(new List<CustomerItemSummaryListItemViewModel>() { SelectedModel });
        }

        private async Task OpenPosDetailReportAsync()
        {
            if (SelectedModel == null)
            {
                return;
            }

            // Stays null without a CustomerId, and the dialog's CustomerName is then null too.
            CustomerShortDto customer = null;

            if (CustomerId.HasValue)
            {
                customer = await _customerService.LoadById(CustomerId.Value, false);
            }

            // OrderNumber joins, with commas, the non-empty names of the row's orders that are not
            // proforma. For example, orders named "A1", "" and proforma "P2" give "A1". This model
            // carries the customer's name, while OpenDetailReport passes CustomerId instead.
            ViewParams["InputModel"] = new SalesByItemDetailReportInitModel()
            {
                DateFrom = ListFilterDateRange?.DateRange?.StartDate,
                DateTo = ListFilterDateRange?.DateRange?.EndDate,
                CustomerName = customer?.Name,
                OrderNumber = string.Join(",", SelectedModel.Orders.Where(x => !string.IsNullOrEmpty(x.Name) && x.BusinessObjectType != BusinessObjectType.Proforma).Select(x => x.Name)),
                IgnoreDates = true,
                ItemId = SelectedModel.ItemId,
            };

            // The dialog opens after ViewParams holds the input model, and its title comes from
            // the resource dictionary.
            await _navigationExplorer.ShowDialogControl<object, object, PosSalesItemDetailDialog>(null, Resources.Dictionary.t_SalesByOrderDetails, null, null, true, false);
        }

        /// <summary>
        /// Saves the server's Excel export of the item summary for the current Filter to a file the
        /// user picks. Nothing is requested when the dialog is cancelled.
        /// </summary>
        private async Task ExcelReport()
        {
            var saveDialog = new Microsoft.Win32.SaveFileDialog()
            {
                FileName = "Sales By Item Summary Report",
                DefaultExt = ".xlsx",
                Filter = "Excel files|*.xlsx"
            };

            if (saveDialog.ShowDialog() != true)
            {
                return;
            }

            // Filter is rebuilt from the current inputs first, so the export reflects the inputs
            // as they are now rather than as they were at the last search.
            ApplySearchParams();
            // Both streams are disposed once copying ends; FileMode.Create overwrites any existing
            // file of that name.
            await using (var stream = await _reportDataSourceService.BuildSalesByItemSummaryExcelReport(Filter))
            await using (var fs = new System.IO.FileStream(saveDialog.FileName, System.IO.FileMode.Create, System.IO.FileAccess.Write))
            {
                await stream.CopyToAsync(fs);
            }
        }

        private void OpenDetailReport()
        {
            if (SelectedModel == null)
            {
                return;
            }

            ViewParams["InputModel"] = new SalesByItemDetailReportInitModel()
            {
                DateFrom = ListFilterDateRange?.DateRange?.StartDate,
                DateTo = ListFilterDateRange?.DateRange?.EndDate,
                CustomerId = CustomerId,
                OrderNumber = string.Join(",", SelectedModel.Orders.Where(x => !string.IsNullOrEmpty(x.Name) && x.BusinessObjectType != BusinessObjectType.Proforma).Select(x => x.Name)),
                IgnoreDates = true,
                ItemId = SelectedModel.ItemId,
            };

            // Commission info is turned off for this detail view.
            ViewParams["NeedCommissionInfo"] = false;
            _navigationExplorer.ShowSalesByOrderDetails(false);
        }

        /// <summary>
        /// Pairs each selected row's item id with its unit of measure id, which is null when the
        /// row's model has none. Rows without an ItemId are skipped.
        /// </summary>
        private IList<KeyValuePair<long, long?>> GetSelectedItems()
        {
            return Items.Where(x => x.Selected && x.ItemId.HasValue)
                .Select(x => new KeyValuePair<long, long?>(x.ItemId.Value, x.Model.UnitOfMeasure?.Id))
                .ToList();
        }

        #endregion Methods
    }
}
