/*
 * Backs a landed-cost journal report screen: it lists documents with their expected, actual and
 * difference landed-cost figures, and lets the user open a document, run fixes, clean orphans or
 * export to Excel. Search input comes from the date range, document type, number, status and
 * synced flags, which ApplySearchParams copies into Filter before each load. Loaded pages set
 * TotalCount from the RowsCount of their first row, and LoadMore uses that count to decide when
 * paging stops. FixSelected and CleanOrphans work the same way: they group the selected rows by
 * document type, send one service call per group, show any failures, and always reload the list in
 * their finally block.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using MireDex.Client.Commands;
using MireDex.Client.Utils;
using Microsoft.Win32;
using OMS.Core.Providers;
using OMS.Models.Shared.Filter.Reports.QuickBooks;
using OMS.Models.Shared.Reports.QuickBooks;
using OMS.Models.Shared.Settings;
using OMS.Shared.Common;
using OMS.Shared.Common.Enums;
using OMS.Shared.Common.Enums.JournalEntry;
using OMS.Remote.Services.Interfaces;
using OMS.Reports.Client;
using OMS.Reports.Client.Services;
using OMS.Reports.Core;
using OMS.Utils;
using OMS.Utils.Helpers;
using OMS.Utils.Helpers.Messenger;
using OMS.ViewModels.Core.Base;
using OMS.ViewModels.Core.ColumnPicker;
using OMS.ViewModels.Core.Locators;
using OMS.ViewModels.Core.Navigation;
using System.Threading;
using OMS.Models.Shared.Base.Filter;

namespace OMS.ViewModels.Reports.QbReports.LandedCostJournal
{
    public class LandedCostJournalReportListViewModel : ListViewModel<LandedCostJournalItemDto, LandedCostJournalReportFilter, LandedCostJournalReportItemViewModel>
    {
        #region Injected

        /// <summary>
        /// The same data source service object the base list receives. It is kept here for the fix,
        /// clean, warning and download calls.
        /// </summary>
        private readonly ReportDataSourceService _reportService;
        private readonly CompanySettingsProvider _companySettingsProvider;
        private readonly DialogHelper _dialogHelper;
        private readonly ITransactionNavigationHelper _transactionNavigationHelper;

        #endregion

        #region Private fields

        /// <summary>
        /// Text returned by the service during initialization and exposed through
        /// MissingSyncServiceWarning.
        /// </summary>
        private string _missingSyncServiceWarning;
        
        /// <summary>
        /// Set only by SelectionChanged and ClearFilter. The public SelectAll property is
        /// read-only.
        /// </summary>
        private bool _selectAll;

        private System.Nullable<BusinessObjectType> _documentType;
        private string _number;
        private bool _includeSynced;
        /// <summary>
        /// Starts as an empty collection so ApplySearchParams has statuses to copy even before the
        /// user picks any.
        /// </summary>
        private ObservableRangeCollection<LandedCostJournalStatus> _selectedStatuses;
        private long _totalCount;

        #endregion

        #region Constructors

        public LandedCostJournalReportListViewModel(
            ViewParams viewParams,
            ReportDataSourceService service,
            NavigationManager navigationManager,
            ListFilterDateRangeRequiredViewModel listFilterDateRangeRequiredViewModel,
            Messenger messenger,
            ColumnSelectorViewModel columnSelector,
            CompanySettingsProvider companySettingsProvider,
            DialogHelper dialogHelper,
            ITransactionNavigationHelper transactionNavigationHelper) : base(viewParams, service, navigationManager, messenger)
        {
            ColumnSelector = columnSelector;
            // The required date-range filter is linked back to this list with its validation
            // switched on.
            ListFilterDateRange    = listFilterDateRangeRequiredViewModel;
            _reportService         = service;
            _companySettingsProvider = companySettingsProvider;
            _dialogHelper            = dialogHelper;
            _transactionNavigationHelper = transactionNavigationHelper;
            ListFilterDateRange.ParentViewModel = this;
            ListFilterDateRange.DisabledValidation = false;

            _selectedStatuses = new ObservableRangeCollection<LandedCostJournalStatus>();
        }

        #endregion

        #region Commands

        /// <summary>
        /// Command availability comes from the Can methods, which read the Selected and Status
        /// values of Items. SelectionChanged raises their re-check.
        /// </summary>
        public SimpleAsyncDelegateCommand FixSelectedCommand => GetAsyncCommand(() => FixSelectedCommand, FixSelected, CanFixSelected);
        public SimpleAsyncDelegateCommand CleanOrphansCommand => GetAsyncCommand(() => CleanOrphansCommand, CleanOrphans, CanCleanOrphans);
        public SimpleAsyncDelegateCommand ExportExcelCommand => GetAsyncCommand(() => ExportExcelCommand, ExportExcel);
        public DelegateCommand OpenCommand => GetCommand(() => OpenCommand, OpenSelectedItem);

        #endregion

        #region Properties

        public bool SelectAll => _selectAll;

        public BusinessObjectType? DocumentType
        {
            get => _documentType;
            set
            {
                _documentType = value;
                RaisePropertyChanged(() => DocumentType);
            }
        }

        public string Number
        {
            get => _number;
            set
            {
                _number = value;
                RaisePropertyChanged(() => Number);
            }
        }

        public bool IncludeSynced
        {
            get => _includeSynced;
            set
            {
                _includeSynced = value;
                RaisePropertyChanged(() => IncludeSynced);
            }
        }

        public ObservableRangeCollection<LandedCostJournalStatus> SelectedStatuses
        {
            get => _selectedStatuses;
            set
            {
                _selectedStatuses = value;
                RaisePropertyChanged(() => SelectedStatuses);
            }
        }

        public long TotalCount
        {
            get => _totalCount;
            set
            {
                _totalCount = value;
                RaisePropertyChanged(() => TotalCount);
            }
        }
        
        public List<BusinessObjectType> DocumentTypes { get; set; }

        public ListFilterDateRangeRequiredViewModel ListFilterDateRange { get; set; }

        /// <inheritdoc />
        public override bool AutoLoadOnInit => false;

        protected override async Task LoadMore()
        {
            if (!CanLoad)
            {
                return;
            }

            // TotalCount is the RowsCount of the first loaded row, and GetItemsCount skips
            // NotSyncable rows. For example, with 50 rows loaded, 5 of them NotSyncable, and
            // TotalCount 45, the count is 45, which is at least 45, so no further page is
            // requested.
            if(GetItemsCount() >= TotalCount)
            {
                return;
            }
            
            await LoadInternal(concat: true);
        }

        protected override int GetItemsCount()
        {
            return Items.Count(x => x.Status != LandedCostJournalStatus.NotSyncable);
        }

        /// <summary>
        /// SelectAll is true only when there is at least one selectable row and every selectable
        /// row is selected. An empty list gives false. The raise also re-evaluates CanFixSelected
        /// and CanCleanOrphans.
        /// </summary>
        public void SelectionChanged()
        {
            var selectableItems = Items.Where(x => x.IsSelectable).ToList();
            _selectAll = selectableItems.Any() && selectableItems.All(x => x.Selected);
            RaisePropertyChanged(() => SelectAll);
            this.RaiseCanExecuteChanged();
        }

        #endregion

        #region Base overrides among virtual methods

        /// <inheritdoc />
        public override object GetHashId(ViewParams viewParams)
        {
            // A new Guid is returned on every call, so no two calls ever give equal ids.
            return Guid.NewGuid();
        }

        #endregion

        public string MissingSyncServiceWarning
        {
            get => _missingSyncServiceWarning;
            set
            {
                _missingSyncServiceWarning = value;
                RaisePropertyChanged(() => MissingSyncServiceWarning);
            }
        }

        protected override async Task<bool> InitializeInternal()
        {
            var companySettings = await _companySettingsProvider.Get();

            // The type list holds Bill, VendorCredit, both or neither, depending on which
            // landed-cost journal settings are on for the company.
            DocumentTypes = new List<BusinessObjectType>();

            if (companySettings.UseBillLandedCostJournalEntry)
            {
                DocumentTypes.Add(BusinessObjectType.Bill);
            }

            if (companySettings.UseVendorCreditLandedCostJournalEntry)
            {
                DocumentTypes.Add(BusinessObjectType.VendorCredit);
            }

            // The date range and the warning text are prepared before base initialization runs.
            await ListFilterDateRange.Initialize();

            MissingSyncServiceWarning = await _reportService.LoadJournalCheckerMissingSyncServiceWarning();
            
            return await base.InitializeInternal();
        }

        protected override async Task<bool> InitColumnPicker()
        {
            // Nine columns are built, each mapped with true. They are then handed to the selector
            // together with the name "LandedCostJournalReportColumns".
            List<ColumnSelectorItemViewModel> items = new List<ColumnSelectorItemViewModel>();

            items.Add(CreateColumn("Document Type"));
            items.Add(CreateColumn("Document #"));
            items.Add(CreateColumn("Date"));
            items.Add(CreateColumn("Status"));
            items.Add(CreateColumn("Landed Expected"));
            items.Add(CreateColumn("Landed Actual"));
            items.Add(CreateColumn("Landed Diff"));
            items.Add(CreateColumn("QB Id"));
            items.Add(CreateColumn("Reason"));

            
            return await ColumnSelector.Init(items, "LandedCostJournalReportColumns", true);

            // Each call resolves a new selector item from the container, so no column item is
            // shared.
            ColumnSelectorItemViewModel CreateColumn(string caption)
            {
                ColumnSelectorItemViewModel item = DependencyLocatorBase.DependencyContainer.Resolve<ColumnSelectorItemViewModel>();
                item.Map(caption, true);
                return item;
            }
        }

        /// <inheritdoc />
        protected override Task ActionAfterLoad(bool concat, IEnumerable<LandedCostJournalReportItemViewModel> concatItems)
        {
            // When appending, only the first row of the new page is read. If that page is empty,
            // TotalCount stays as it was. On a full reload with no rows, TotalCount becomes 0.
            LandedCostJournalReportItemViewModel firstItem = concat ? concatItems?.FirstOrDefault() : Items.FirstOrDefault();
            if (firstItem != null)
            {
                TotalCount = firstItem.Model.RowsCount;
            }
            else if(!concat)
            {
                TotalCount = 0;
            }
            
            return base.ActionAfterLoad(concat, concatItems);
        }

        /// <summary>
        /// The Select is deferred, so each enumeration of the result resolves fresh row view
        /// models. Each row gets this list as its parent and the DTO as its model.
        /// </summary>
        protected override IEnumerable<LandedCostJournalReportItemViewModel> MapSearchResultToItems(IEnumerable<LandedCostJournalItemDto> items) => items.Select(x =>
        {
            var vm = DependencyLocatorBase.DependencyContainer.Resolve<LandedCostJournalReportItemViewModel>();
            vm.ParentViewModel = this;
            vm.Model           = x;
            return vm;
        });

        /// <inheritdoc />
        protected override void ApplySearchParams()
        {
            // If the date range or its DateRange is null, both dates are sent as null.
            Filter.DateFrom      = ListFilterDateRange?.DateRange?.StartDate;
            Filter.DateTo        = ListFilterDateRange?.DateRange?.EndDate;
            Filter.DocumentType  = DocumentType;
            Filter.Number        = Number;
            // The statuses are copied into a new list. A null collection sends null.
            Filter.Statuses      = SelectedStatuses?.ToList();
            Filter.IncludeSynced = IncludeSynced;
        }

        protected override Task ClearFilter()
        {
            // Every search input is reset, and the status collection is replaced rather than
            // emptied, which raises a property change. The loaded rows are left as they are.
            Number = default;
            DocumentType = default;
            IncludeSynced = false;
            SelectedStatuses = new ObservableRangeCollection<LandedCostJournalStatus>();
            ListFilterDateRange?.Clear();
            _selectAll = false;
            RaisePropertyChanged(nameof(SelectAll));
            return Task.CompletedTask;
        }
        

        /// <inheritdoc />
        protected override void DestroyInternal()
        {
            // Base cleanup runs first, then the column selector is destroyed if it exists.
            base.DestroyInternal();
            ColumnSelector?.Destroy();
        }

        #region Private methods

        private bool CanSearch() => ListFilterDateRange.CanSearch();

        private void OpenSelectedItem()
        {
            // Nothing happens when no row is selected or the row is NotSyncable. Otherwise the
            // transaction is opened by the row's EntityType and model Id.
            if(SelectedModel == null)
                return;

            if(SelectedModel.Status == LandedCostJournalStatus.NotSyncable)
                return;

            _transactionNavigationHelper.OpenTransaction(SelectedModel.EntityType, SelectedModel.Model.Id);
        }
        
        private async Task FixSelected()
        {
            // If the user declines, the method returns before SetBusy, so there is no busy state,
            // progress or reload.
            if(!_dialogHelper.Question("This will fix landed costs for selected items. Are you sure you want to continue?"))
            {
                return;
            }
            
            SetBusy(true);

            try
            {
                // Only selected rows are sent, whatever their status.
                List<LandedCostJournalReportItemViewModel> items = Items.Where(x => x.Selected).ToList();

                await LoaderOverlay.Loaded.ConfigureAwait(true);
                
                if(!ProgressViewModel.Initialized)
                {
                    await ProgressViewModel.Init().ConfigureAwait(true);
                }
                
                // The progress total is the row count plus one. The progress then advances once
                // per document-type group, once after the loop, and once more in finally unless
                // the run was cancelled.
                ProgressViewModel.Start(items.Count + 1, true);
                StreamingData.BeginRequest(ProgressViewModel.CancellationTokenSource.Token);
                // The Cancelled subscription is made through RunOnMainThread, so it runs on the UI
                // dispatcher when one exists. It is removed the same way in finally.
                await RunOnMainThread(()=>Loader.Controller.Cancelled += OnProgressCancelled);

                foreach (IGrouping<BusinessObjectType, LandedCostJournalReportItemViewModel> group in items.GroupBy(x => x.EntityType))
                {
                    await ProgressViewModel.Progress(1, group.Key.ToString()).ConfigureAwait(true);
                    
                    // One service call is made per document type, carrying the ids of that type's
                    // selected rows.
                    JournalCostCheckFixResultDto resultDto = await _reportService.FixLandedCostJournalEntries(group.Select(x => x.Model.Id).ToList(), group.Key);
                    
                    if(resultDto.Failures is {Count: > 0})
                    {
                        foreach (KeyValuePair<long, string> pair in resultDto.Failures)
                        {
                            // Each failure is shown in its own dialog, one after another. The
                            // row's document number is used, or the raw id if no row in the group
                            // has that id.
                            string number = group.FirstOrDefault(item => item.Model.Id == pair.Key)?.Model.Number ?? pair.Key.ToString();
                            
                            await _dialogHelper.Information($"{number}: {pair.Value}");
                        }
                    }
                }

                await ProgressViewModel.Progress(1).ConfigureAwait(true);
            }
            finally
            {
                // The finally block runs even after an exception or a cancel. It clears busy,
                // unhooks the cancel handler, ends the streaming request and reloads the list.
                SetBusy(false);
                
                await RunOnMainThread(()=>Loader.Controller.Cancelled -= OnProgressCancelled);
                StreamingData.EnqueueProgressFinish();

                if(!ProgressViewModel.CancellationTokenSource.IsCancellationRequested)
                {
                    await ProgressViewModel.Progress(1).ConfigureAwait(true);
                }

                // A full reload without concat, so TotalCount and the rows reflect the results of
                // the fix.
                await LoadInternal();
            }
        }

        /// <summary>
        /// Any selected row enables the command. CanCleanOrphans applies a narrower status filter.
        /// </summary>
        private bool CanFixSelected() => Items.Any(x => x.Selected);

        private OperationProgressViewModel _progressViewModel;

        /// <summary>
        /// The progress of the fix or clean run, written to the screen's loading message.
        /// </summary>
        public OperationProgressViewModel ProgressViewModel => _progressViewModel ??= new OperationProgressViewModel(SetProgressMessage);

        /// <summary>
        /// Loader and LoaderOverlay are the same instance. LoaderOverlay is another name for it.
        /// </summary>
        public ProgressLoader Loader { get; } = new ProgressLoader();

        public ProgressLoader LoaderOverlay => Loader;

        public StreamingDataChannel StreamingData { get; } = new StreamingDataChannel();

        private void SetBusy(bool busy)
        {
            // Turning busy off also clears the progress message left by a fix or clean run.
            Wait(busy);
            if (!busy)
            {
                SetProgressMessage(null);
            }
        }

        private static Task RunOnMainThread(Action action)
        {
            var dispatcher = System.Windows.Application.Current?.Dispatcher;
            // With no WPF application, or when already on the UI thread, the action runs inline
            // and a completed task is returned. Otherwise it is queued with InvokeAsync, and the
            // task completes once it has run.
            if (dispatcher == null || dispatcher.CheckAccess())
            {
                action();
                return Task.CompletedTask;
            }

            return dispatcher.InvokeAsync(action).Task;
        }

        /// <summary>
        /// The user stopped the run: no more progress is shown for it.
        /// </summary>
        private void OnProgressCancelled(object sender, EventArgs e)
        {
            // Cancelling the token stops the final progress step in the finally blocks of
            // FixSelected and CleanOrphans. It also affects the streaming request started with
            // that token.
            ProgressViewModel.CancellationTokenSource.Cancel();
        }
        
        private async Task CleanOrphans()
        {
            if(!_dialogHelper.Question("This will clean orphans for selected items. Are you sure you want to continue?"))
            {
                return;
            }
            
            SetBusy(true);

            try
            {
                // Only selected rows that are NotSyncable or Deleted are sent. Other selected rows
                // are ignored, which matches the condition in CanCleanOrphans.
                List<LandedCostJournalReportItemViewModel> items = Items.Where(x => x.Selected && (x.Status == LandedCostJournalStatus.NotSyncable || x.Status == LandedCostJournalStatus.Deleted)).ToList();

                await LoaderOverlay.Loaded.ConfigureAwait(true);
                
                if(!ProgressViewModel.Initialized)
                {
                    await ProgressViewModel.Init();
                }
                
                ProgressViewModel.Start(items.Count + 1, true);
                StreamingData.BeginRequest(ProgressViewModel.CancellationTokenSource.Token);
                await RunOnMainThread(()=>Loader.Controller.Cancelled += OnProgressCancelled);
                
                foreach (IGrouping<BusinessObjectType, LandedCostJournalReportItemViewModel> group in items.GroupBy(x => x.EntityType))
                {
                    await ProgressViewModel.Progress(1, group.Key.ToString());
                    
                    // As in FixSelected, there is one call per document type, and each failure
                    // gets its own dialog.
                    JournalCostCheckFixResultDto resultDto = await _reportService.CleanOrphans(group.Select(x => x.Model.Id).ToList(), group.Key);
                    
                    if(resultDto.Failures is {Count: > 0})
                    {
                        foreach (KeyValuePair<long, string> pair in resultDto.Failures)
                        {
                            string number = group.FirstOrDefault(item => item.Model.Id == pair.Key)?.Model.Number ?? pair.Key.ToString();
                            
                            await _dialogHelper.Information($"{number}: {pair.Value}");
                        }
                    }
                }

                await ProgressViewModel.Progress(1);
            }
            finally
            {
                SetBusy(false);
                
                await RunOnMainThread(()=>Loader.Controller.Cancelled -= OnProgressCancelled);
                StreamingData.EnqueueProgressFinish();

                if(!ProgressViewModel.CancellationTokenSource.IsCancellationRequested)
                {
                    await ProgressViewModel.Progress(1);
                }

                // The list is reloaded even if the clean threw an exception or was cancelled.
                await LoadInternal();
            }
        }

        /// <summary>
        /// This is the same condition CleanOrphans uses to pick its rows, so the command is enabled
        /// only when there is at least one row it would send.
        /// </summary>
        private bool CanCleanOrphans() => Items.Any(x => x.Selected && (x.Status == LandedCostJournalStatus.NotSyncable || x.Status == LandedCostJournalStatus.Deleted));
        
        private async Task ExportExcel()
        {
            SetBusy(true);
            try
            {
                var dlg = new SaveFileDialog
                          {
                              Title                   = "Select where to save Excel report",
                              FileName                = "LandedCostJournalReport.xlsx",
                              Filter                  = "Excel files (*.xlsx)|*.xlsx",
                              AddExtension            = true,
                              DefaultExt              = ".xlsx",
                              ValidateNames           = true,
                              OverwritePrompt         = true,
                              CheckPathExists         = true,
                              CheckFileExists         = false,
                              RestoreDirectory        = true
                          };

                // Cancelling the save dialog returns early, and the finally block still clears
                // busy.
                if (dlg.ShowDialog() != true)
                    return;

                // The filter sent for the download is Filter in its current state.
                string filePath = dlg.FileName;

                // The download stream is released when the method exits. The file stream is closed
                // before the file is opened, so the file is fully written by then.
                using var stream = await _reportService.DownloadFile(Filter).ConfigureAwait(true);
                
                using FileStream fileStream = FileHelper.GetDestinationFileStream(filePath);
                // The whole download is copied into the file before the file stream is disposed
                // and the file is opened.
                await stream.CopyToAsync(fileStream).ConfigureAwait(true);
                fileStream.Dispose();

                FileHelper.OpenFileExternally(filePath);
            }
            finally
            {
                SetBusy(false);
            }
        }

        #endregion
    }
}
