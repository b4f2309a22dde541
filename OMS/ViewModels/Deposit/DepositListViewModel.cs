/*
 * Drives the deposit list screen. It turns the search fields into the shared filter, pages results
 * into row view models, and after each page loads the sync statuses for just that page. It keeps
 * the filtered total in step and lets selected rows be deleted (admin only) or re-synced. It also
 * fills searchable account and export-port dropdowns page by page, and exports the filtered list
 * to an .xlsx file. The base list class calls the protected overrides; the commands are lazily
 * created through GetCommand/GetAsyncCommand and bound from the view.
 */
using MireDex.Client.Commands;
using MireDex.Client.Utils;
using OMS.Core.Base.Security;
using OMS.Core.Managers;
using OMS.Domain.Base;
using OMS.Domain.Base.Interfaces;
using OMS.Domain.Models.Filter;
using OMS.Models.Shared;
using OMS.Models.Shared.ChartOfAccount;
using OMS.Models.Shared.Deposit;
using OMS.Models.Shared.Enums.ChartOfAccounts;
using OMS.Models.Shared.Filter.ChartOfAccount;
using OMS.Models.Shared.Item.SellingItem;
using OMS.Navigation;
using OMS.Remote.Services.ChartOfAccount;
using OMS.Remote.Services.Dictionaries;
using OMS.Shared.Common.Enums;
using OMS.Shared.Common.Enums.Dictionaries;
using OMS.ViewModels.AdminVerification;
using OMS.ViewModels.Core.Base;
using OMS.ViewModels.Core.ColumnPicker;
using OMS.ViewModels.Core.Helpers;
using OMS.ViewModels.Core.Navigation;
using OMS.ViewModels.Deposit.QuickView;
using OMS.Utils.Helpers;
using OMS.Utils.Helpers.Messenger;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using OMS.Utils;
using OMS.Models.Shared.Dictionaries.Shipment;
using OMS.Shared.Common;
using DateRange = OMS.Shared.Common.DateRange;
using OMS.ViewModels.Core.Locators;
using Path = System.IO.Path;
using OMS.Models.Shared.Filter.Deposit;
using OMS.Models.Shared.Item.Filters;

namespace OMS.ViewModels.Deposit
{
    public partial class DepositListViewModel : SelectableListViewModel<DepositListItemModel, DepositFilterModel, DepositListItemViewModel>
    {
        /// <summary>
        /// Source of the export-port dropdown; results are narrowed to ASEAPort entries in
        /// SearchShipmentExportPort.
        /// </summary>
        private readonly ShipmentPortService _shipmentPortService;
        /// <summary>
        /// Opens deposit transactions for both new and existing records in EditModel and NewModel.
        /// </summary>
        private readonly ITransactionNavigationHelper _transactionNavigationHelper;
        /// <summary>
        /// Used for re-sync and Excel export; the same service type is also held in _depositService
        /// for totals and deletes.
        /// </summary>
        private readonly DepositService _service;
        private readonly NavigationExplorer _explorer;
        private readonly DialogHelper _dialogHelper;
        private readonly ChartOfAccountService _chartOfAccountService;
        private readonly MessageDialog _messageDialog;
        private readonly ICheckAdminVerificationManager _checkAdminVerificationManager;
        private readonly SyncEntityManager _syncEntityManager;
        /// <summary>
        /// Cached result of RefreshCounters, exposed read-only through TotalAmount.
        /// </summary>
        private decimal _totalAmount;

        #region Commands

        /// <summary>
        /// Searches the export ports by name
        /// </summary>
        public AsyncDelegateCommand<SearchFilterModel> SearchShipmentExportPortCommand =>
        GetAsyncCommand((() => SearchShipmentExportPortCommand), SearchShipmentExportPort);      

        /// <summary>
        /// Exports the listed transactions to an excel file
        /// </summary>
        public SimpleAsyncDelegateCommand ExportExcelCommand => GetAsyncCommand((() => ExportExcelCommand), ExportExcelAsync);

        /// <summary>
        /// Re-syncs the selected deposits
        /// </summary>
        public SimpleAsyncDelegateCommand ReSyncCommand => GetAsyncCommand((() => ReSyncCommand), ReSyncAsync);

        /// <summary>
        /// The command to show the deposit edit page.
        /// </summary>
        public DelegateCommand ShowEditDepositCommand => GetCommand((() => ShowEditDepositCommand),
            ShowEditDeposit);

        /// <summary>
        /// Deletes the bank deposits selected from the list.
        /// </summary>
        public SimpleAsyncDelegateCommand DeleteDepositsCommand =>
            GetAsyncCommand((() => DeleteDepositsCommand), DeleteDepositsAsync, CanDeleteDeposits);

        /// <summary>
        /// The command to show the Make Deposit page.
        /// </summary>
        public DelegateCommand ShowMakeDepositCommand => GetCommand((() => ShowMakeDepositCommand), () =>
        {
            // Goes straight to the make-deposit page through the explorer rather than through the
            // transaction helper used by NewModel.
            _explorer.ShowMakeDepositEdit();
        });

        #endregion

        #region AsyncCommands

        /// <summary>
        /// Search chart of account by name
        /// </summary>
        public AsyncDelegateCommand<SearchFilterModel> SearchChartOfAccountByNameCommand =>
            GetAsyncCommand((() => SearchChartOfAccountByNameCommand), SearchChartOfAccountByName);

        #endregion

        /// <summary>
        /// Passes service on to the base list for searching. The depositService argument is stored
        /// separately and is the one used for totals and deletion.
        /// </summary>
        public DepositListViewModel(
            ViewParams viewParams,
            DepositService service,
            NavigationExplorer explorer,
            Messenger messenger,
            ColumnSelectorViewModel columnSelector,
            NavigationManager navigationManager,
            ShipmentPortService shipmentPortService,
            DepositEditViewPanelViewModel depositEditViewPanelViewModel,
            ITransactionNavigationHelper transactionNavigationHelper,
            DialogHelper dialogHelper,
            ChartOfAccountService chartOfAccountService,
            DepositService depositService,
            MessageDialog messageDialog,
            SecurityManager securityManager,
            ICheckAdminVerificationManager checkAdminVerificationManager,
            SyncEntityManager syncEntityManager) 
            : base(viewParams, service, navigationManager, messenger)
        {
            _service = service;
            _explorer = explorer;
            ColumnSelector = columnSelector; 
            _shipmentPortService = shipmentPortService;
            _transactionNavigationHelper = transactionNavigationHelper;
            _dialogHelper = dialogHelper;
            _chartOfAccountService = chartOfAccountService;
            _depositService = depositService;
            _messageDialog = messageDialog;         
            _checkAdminVerificationManager = checkAdminVerificationManager;
            _syncEntityManager = syncEntityManager;
            DepositEditViewPanel = depositEditViewPanelViewModel;
        }

        /// <summary>
        /// Gets the <see cref="DepositEditViewPanelViewModel"/>.
        /// </summary>
        public DepositEditViewPanelViewModel DepositEditViewPanel { get; set; }

        /// <summary>
        /// Backs RefreshCounters and DeleteDepositsAsync.
        /// </summary>
        private readonly DepositService _depositService;

        /// <summary>
        /// Gets the ChartOfAccounts.
        /// </summary>
        public ObservableRangeCollection<ChartOfAccountShortInfoDto> ChartOfAccounts { get => _chartOfAccounts; set => _chartOfAccounts = value; }
        /// <summary>
        /// Replaced on a first-page account search and appended on later pages; the setter raises
        /// no change notification, so the search method raises it itself.
        /// </summary>
        private ObservableRangeCollection<ChartOfAccountShortInfoDto> _chartOfAccounts;

        /// <summary>
        /// Gets the SelectedChartOfAccount.
        /// </summary>
        public ChartOfAccountShortInfoDto SelectedChartOfAccount { get => _selectedChartOfAccount; set { _selectedChartOfAccount = value; RaisePropertyChanged(() => SelectedChartOfAccount); } }
        private ChartOfAccountShortInfoDto _selectedChartOfAccount;

        /// <summary>
        /// The total amount
        /// </summary>
        public decimal TotalAmount => _totalAmount;

        /// <summary>
        /// The deposit number
        /// </summary>
        public string DepositNumber { get => _depositNumber; set { _depositNumber = value; RaisePropertyChanged(() => DepositNumber); } }
        private string _depositNumber;

        /// <summary>
        /// Indicates if only the not synced deposits must be considered in the search
        /// </summary>
        public bool NotSynced { get => _notSynced; set { _notSynced = value; RaisePropertyChanged(() => NotSynced); } }
        /// <summary>
        /// Copied into Filter.NotSynced by ApplySearchParams; reset to false by ClearFilter.
        /// </summary>
        private bool _notSynced;
        #region public properties

        /// <summary>
        /// Date filter
        /// </summary>
        public DateRange.DateRange Date { get => _date; set { _date = value; RaisePropertyChanged(() => Date); } }
        /// <summary>
        /// A null range leaves both date bounds of the filter null.
        /// </summary>
        private DateRange.DateRange _date;

        /// <summary>
        /// Export port
        /// </summary>
        public ShipmentPortDto SelectedExportPort => _selectedExportPort;
        private ShipmentPortDto _selectedExportPort;

        public ObservableRangeCollection<SellingItemModel> ItemFilterList => _itemFilterList;
        private ObservableRangeCollection<SellingItemModel> _itemFilterList;

        /// <summary>
        /// List of ExportPorts
        /// </summary>
        public ObservableRangeCollection<ShipmentPortDto> ExportPorts { get => _exportPorts; set => _exportPorts = value; }
        /// <summary>
        /// Replaced on a first-page port search and appended on later pages; notification is raised
        /// by the search method, not the setter.
        /// </summary>
        private ObservableRangeCollection<ShipmentPortDto> _exportPorts;

        #endregion

        /// <summary>
        /// Registers four columns in display order under the layout key "Deposit List", the same
        /// key ListTypeName sends with the export request.
        /// </summary>
        protected override async Task<bool> InitColumnPicker()
        {
            var columns = new List<ColumnSelectorItemViewModel>();

            var numberColumn = DependencyLocatorBase.DependencyContainer.Resolve<ColumnSelectorItemViewModel>();
            numberColumn.Map("Deposit #", true);
            columns.Add(numberColumn);

            var depleteDateColumn = DependencyLocatorBase.DependencyContainer.Resolve<ColumnSelectorItemViewModel>();
            depleteDateColumn.Map("Date", true);
            columns.Add(depleteDateColumn);

            var totalAmountColumn = DependencyLocatorBase.DependencyContainer.Resolve<ColumnSelectorItemViewModel>();
            totalAmountColumn.Map("Total Amount", true);
            columns.Add(totalAmountColumn);

            var accountToColumn = DependencyLocatorBase.DependencyContainer.Resolve<ColumnSelectorItemViewModel>();
            accountToColumn.Map("Account To", true);
            columns.Add(accountToColumn);

            return await ColumnSelector.Init(columns, "Deposit List", true);
        }

        /// <summary>
        /// The projection is deferred: one container-resolved row view model is created per model
        /// each time the result is enumerated. Each row is linked back to this list through
        /// ParentViewModel.
        /// </summary>
        protected override IEnumerable<DepositListItemViewModel> MapSearchResultToItems(
            IEnumerable<DepositListItemModel> items)
        {
            return items.Select(x =>
            {
                var viewModel = DependencyLocatorBase.DependencyContainer.Resolve<DepositListItemViewModel>();
                viewModel.Model = x;
                viewModel.ParentViewModel = this;

                return viewModel;
            });
        }

        /// <summary>
        /// With no selection the id passed is null, and the transaction helper receives no record
        /// to open.
        /// </summary>
        protected override void EditModel()
        {
            _transactionNavigationHelper.OpenTransaction(BusinessObjectType.Deposit, SelectedModel?.Id);
        }

        /// <summary>
        /// Opens a blank deposit and completes at once, since nothing is awaited.
        /// </summary>
        protected override Task NewModel()
        {
            _transactionNavigationHelper.OpenTransaction(BusinessObjectType.Deposit);
            return Task.CompletedTask;
        }

        /// <summary>
        /// Only the page just fetched is checked, using the filter's paging window. For example,
        /// Skip 50 and Take 25 loads statuses for rows 50 to 74. Rows not implementing
        /// ISyncEntityViewModel are dropped by OfType.
        /// </summary>
        protected override async Task ActionAfterLoad(bool concat)
        {
            var items = Items.Skip((int)Filter.Skip).Take((int)Filter.Take).OfType<ISyncEntityViewModel>().ToList();
            await _syncEntityManager.LoadStatuses(items);
        }

        protected override async Task RefreshCounters()
        {
            // The total comes from the service for the whole current filter, not from the rows
            // loaded so far.
            _totalAmount = await _depositService.LoadDepositListTotal(Filter);
            // TotalAmount has no setter, so the change has to be announced here for the bound view
            // to update.
            RaisePropertyChanged(() => TotalAmount);
        }

        /// <summary>
        /// Copies the UI fields into the shared Filter that searches, totals and export all read;
        /// an unselected account gives a null account id.
        /// </summary>
        protected override void ApplySearchParams()
        {
            Filter.DepositNumber = DepositNumber;
            Filter.ToChartOfAccountId = SelectedChartOfAccount?.Id;
            Filter.NotSynced = NotSynced;
            Filter.DateFrom = Date?.StartDate;
            Filter.DateTo = Date?.EndDate;
        }

        /// <summary>
        /// Resets every search field and the select-all flag, then searches again with the cleared
        /// filter.
        /// </summary>
        protected override async Task ClearFilter()
        {
            DepositNumber = null;
            Date = null;
            SelectedChartOfAccount = null;
            NotSynced = false;
            // The backing field is written directly and the notification raised separately
            // afterwards.
            _selectAll = false;
            RaisePropertyChanged(nameof(SelectAll), false, true);

            await Search(true);
        }

        /// <summary>
        /// Searches the export ports
        /// </summary>
        /// <param name="filter">The filter</param>
        private async Task<bool> SearchShipmentExportPort(SearchFilterModel filter)
        {
            var searchPort = await _shipmentPortService.Search(new ShipmentPortFilter
            {
                Name = filter.Search,
                Skip = filter.Skip,
                Take = filter.Take
            });

            // Ports are narrowed after the service has paged them, so a page can hold fewer
            // entries than Take. For example, 20 returned ports of which 5 are ASEAPort yield 5
            // entries.
            var data = searchPort.Where(x => x.Type == ShipmentPortType.ASEAPort);
            // A zero Skip starts a fresh search and replaces the list; any other Skip appends the
            // next page to the existing list.
            if (filter.Skip == 0)
            {
                ExportPorts = new ObservableRangeCollection<ShipmentPortDto>(data);
                RaisePropertyChanged(() => ExportPorts);
            }
            else
            {
                ExportPorts.AddRange(data);
            }

            // True when the filtered page held at least one port.
            return data.Any();
        }

        /// <summary>
        /// Deletes the list of selected deposits
        /// </summary>
        private async Task DeleteDepositsAsync()
        {
            // Nothing happens unless the admin check passes; the actual delete runs only from the
            // confirmation callback.
            if (!await _checkAdminVerificationManager.IsAdmin(null)) return;
            _dialogHelper.ShowDeleteConfirmation(async () =>
            {
                var selectedRecords = Items.Where(x => x.Selected).ToList();
                // Rows without an id are left out of the request sent to the service.
                var selectedIds = selectedRecords.Where(x => x.Id.HasValue).Select(x => x.Id.Value).ToList();
                var result = await _depositService.Delete(selectedIds);

                // A non-null error message means the delete failed and the list is left unchanged.
                if (result.ErrorMessage != null)
                {
                    _dialogHelper.ShowMessage(result.ErrorMessage);
                }
                else
                {
                    // On success the selected rows are removed from the loaded list directly
                    // instead of searching again.
                    selectedRecords.ForEach(x => Items.Remove(x));
                    _dialogHelper.ShowMessage(string.Format(Labels.ProperNameWasSuccessfullyDeleted, Labels.Deposits));
                }
            });
        }

        /// <summary>
        /// Checks if any deposit is selected
        /// </summary>
        private bool CanDeleteDeposits()
        {
            // Keeps the delete command disabled until at least one row is selected; an empty list
            // gives false.
            return Items.Any(x => x.Selected);
        }

        /// <summary>
        /// Re-syncs the selected transactions
        /// </summary>
        private async Task ReSyncAsync()
        {
            // Only selected rows that have an id are sent for re-sync.
            var selectedItems = Items.Where(x => x.Selected && x.Id.HasValue)
                .Select(x => x.Id.Value).ToList();
            // The noun is plural when more than one deposit is selected, otherwise the lower-cased
            // singular, so zero or one selection reads as singular.
            _dialogHelper.ShowConfirmation(
                string.Format(Labels.ReSyncQuestion, selectedItems.Count > 1 ? Labels.Deposits : Labels.Deposit.ToLower(),
                    (selectedItems.Count > 1 ? Labels.Deposits : Labels.Deposit.ToLower()).ToLower()),
                string.Empty,
                async () =>
                {
                    // The batch runs only after the user confirms. An empty FailedSyncErrors is
                    // treated as full success; otherwise the error text is shown as it is.
                    var result = await _service.ReSyncBatch(selectedItems);
                    _messageDialog.ShowMessageWindow(string.IsNullOrEmpty(result.FailedSyncErrors)
                        ? string.Format(Labels.ReSyncSuccessMessage,
                            selectedItems.Count > 1 ? Labels.Deposits : Labels.Deposit.ToLower())
                        : result.FailedSyncErrors);
                });
        }

        /// <summary>
        /// Exports the deposits to an excel file
        /// </summary>
        private async Task ExportExcelAsync()
        {
            // The suggested file name carries the current date as yyyyMMdd, and the filter offers
            // .xlsx or any file.
            Microsoft.Win32.SaveFileDialog saveFileDialog = new Microsoft.Win32.SaveFileDialog()
            {
                FileName = $"Deposits_{DateTime.Now:yyyyMMdd}.xlsx",
                Filter = "Excel files (*.xlsx)|*.xlsx|All files (*.*)|*.*",
            };
            // ShowDialog returns a nullable bool, so only an explicit false (cancel) stops the
            // export here.
            if (saveFileDialog.ShowDialog() == false) return;

            Stream excelStream;
            // The report is built on the server from the current filter, the keys of the visible
            // columns and the list's layout key, so the file matches what the grid shows.
            await using (excelStream = await _service.CreateDepositsListExcelReport(new DepositReportFilter { ObjectFilter = Filter, ReportType = ReportExportType.Excel, VisibleColumns = GetColumnOptions(), TableKey = ListTypeName }))
            await using (var fileStream = new FileStream(saveFileDialog.FileName, FileMode.Create))
            {
                // The report stream is copied into the new file in chunks of
                // ExportConstants.BufferSize, then flushed before the user is asked what to open.
                await excelStream.CopyToAsync(fileStream, ExportConstants.BufferSize);
                await fileStream.FlushAsync();
                excelStream.Close();

                // Yes opens the exported file itself through Explorer; the other choice opens its
                // folder with the file selected via the /select switch.
                if (_dialogHelper.ShowTwoButtonConfirmation(
                        string.Format(StringExportLocalizer.ExportLabels.ExportedToQuestion, ExportConstants.ExportFileTitle, ".xlsx", saveFileDialog.FileName), 
                        StringExportLocalizer.ExportLabels.ExportOpenFile, 
                        StringExportLocalizer.ExportLabels.ExportOpenFolder) == MessageBoxResult.Yes)
                {
                    // Starting Explorer inside Task.Run keeps the process launch off the calling
                    // thread.
                    await Task.Run(() => { System.Diagnostics.Process.Start("explorer.exe", saveFileDialog.FileName); });
                }
                else
                {
                    await Task.Run(() => { System.Diagnostics.Process.Start("explorer.exe", "/select, " + saveFileDialog.FileName); });
                }
            }
        }

        /// <summary>
        /// Opens the selected deposit for editing.
        /// </summary>
        private void ShowEditDeposit() => EditModel();

        /// <summary>
        /// Key of the list's column layout, as registered in InitColumnPicker.
        /// </summary>
        private string ListTypeName => "Deposit List";

        /// <summary>
        /// Keys of the columns currently shown in the list.
        /// </summary>
        private List<string> GetColumnOptions() => ColumnSelector.Columns.Where(x => x.Show).Select(x => x.ColumnKey).ToList();

        /// <summary>
        /// Search the chart of account by name
        /// </summary>
        /// <param name="accountName">Parameter account name</param>
        /// <returns>Chart of accounts by name</returns>
        private async Task<bool> SearchChartOfAccountByName(SearchFilterModel accountName)
        {
            // Limits the search to Deposit-type accounts and carries the caller's paging through
            // as it is.
            var filter = new ChartOfAccountFilter()
            {
                ChartOfAccountTypes = new List<DefaultChartOfAccountTypes>
                        {
                            DefaultChartOfAccountTypes.Deposit
                        },
                Name = accountName.Search,
                Skip = accountName.Skip,
                Take = accountName.Take
            };
            var chartOfAccounts = await _chartOfAccountService.SearchByNameWithoutTypeAsync(filter);

            // Same paging rule as the port search: a zero Skip replaces the list and raises the
            // change, and later pages are appended.
            if (filter.Skip == 0)
            {
                ChartOfAccounts = new ObservableRangeCollection<ChartOfAccountShortInfoDto>(chartOfAccounts);
                RaisePropertyChanged(() => ChartOfAccounts);
            }
            else
            {
                ChartOfAccounts.AddRange(chartOfAccounts);
            }

            // True when this page returned at least one account.
            return chartOfAccounts.Any();
        }
    }
}
