/*
 * Drives a journal cost check report: the user sets a required date range plus document type,
 * number, status and include-ok filters, then loads pages of rows comparing expected and actual
 * cost amounts. Initialization builds the document type choices from company settings and loads a
 * sync service warning before the base class runs. After a fresh load, the first row's RowsCount
 * becomes TotalCount, and LoadMore uses it to stop paging. Row selection drives SelectAll and
 * command enablement through SelectionChanged. Commands send fix requests for mismatched invoices
 * and customer credits, remove orphaned posts, export the current Filter to an .xlsx file, or open
 * the selected transaction.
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
using OMS.Reports.Client.Services;
using OMS.Shared.Common.Enums;
using OMS.Shared.Common.Enums.JournalEntry;
using OMS.Utils;
using OMS.Utils.Helpers;
using OMS.Utils.Helpers.Messenger;
using OMS.ViewModels.Core.Base;
using OMS.ViewModels.Core.ColumnPicker;
using OMS.ViewModels.Core.Locators;
using OMS.ViewModels.Core.Navigation;

namespace OMS.ViewModels.Reports.QbReports.JournalCostCheck
{
    public class JournalCostCheckReportListViewModel : ListViewModel<JournalCostCheckItemDto, JournalCostCheckReportFilter, JournalCostCheckReportItemViewModel>
    {
        private readonly ReportDataSourceService _reportService;
        private readonly CompanySettingsProvider _companySettingsProvider;
        private readonly DialogHelper _dialogHelper;
        private readonly ITransactionNavigationHelper _transactionNavigationHelper;

        private string _missingSyncServiceWarning;

        /// <summary>
        /// Links the date range back to this list and turns on its validation. The status
        /// collection starts empty, so a search sends an empty status list rather than null.
        /// </summary>
        public JournalCostCheckReportListViewModel(
            ViewParams viewParams,
            ReportDataSourceService service,
            NavigationManager navigationManager,
            ListFilterDateRangeRequiredViewModel listFilterDateRangeRequiredViewModel,
            Messenger messenger,
            ColumnSelectorViewModel columnSelector,
            CompanySettingsProvider companySettingsProvider,
            DialogHelper dialogHelper,
            ITransactionNavigationHelper transactionNavigationHelper)
            : base(viewParams, service, navigationManager, messenger)
        {
            ColumnSelector = columnSelector;
            ListFilterDateRange = listFilterDateRangeRequiredViewModel;
            _reportService = service;
            _companySettingsProvider = companySettingsProvider;
            _dialogHelper = dialogHelper;
            _transactionNavigationHelper = transactionNavigationHelper;
            ListFilterDateRange.ParentViewModel = this;
            ListFilterDateRange.DisabledValidation = false;
            _selectedStatuses = new ObservableRangeCollection<JournalCostCheckStatus>();
        }

        #region Commands

        /// <summary>
        /// Enabled when CanFixSelected finds any selected row; SelectionChanged raises
        /// CanExecuteChanged so the button re-checks.
        /// </summary>
        public SimpleAsyncDelegateCommand FixSelectedCommand
        {
            get => GetAsyncCommand(() => FixSelectedCommand, FixSelected, CanFixSelected);
        }

        public SimpleAsyncDelegateCommand CleanOrphansCommand
        {
            get => GetAsyncCommand(() => CleanOrphansCommand, CleanOrphans, CanCleanOrphans);
        }

        public SimpleAsyncDelegateCommand ExportExcelCommand
        {
            get => GetAsyncCommand(() => ExportExcelCommand, ExportExcel);
        }

        public DelegateCommand OpenCommand
        {
            get => GetCommand(() => OpenCommand, OpenSelectedItem);
        }

        #endregion

        #region Filter

        /// <summary>
        /// Read-only to the view; only SelectionChanged and ClearFilter change the backing field,
        /// and both raise the notification by hand.
        /// </summary>
        public bool SelectAll => _selectAll;

        private bool _selectAll;

        public BusinessObjectType? DocumentType { get => _documentType; set { _documentType = value; RaisePropertyChanged(nameof(DocumentType)); } }

        private BusinessObjectType? _documentType;

        public string Number { get => _number; set { _number = value; RaisePropertyChanged(nameof(Number)); } }

        private string _number;

        public bool IncludeOk { get => _includeOk; set { _includeOk = value; RaisePropertyChanged(nameof(IncludeOk)); } }

        private bool _includeOk;

        public ObservableRangeCollection<JournalCostCheckStatus> SelectedStatuses { get => _selectedStatuses; set { _selectedStatuses = value; RaisePropertyChanged(nameof(SelectedStatuses)); } }
        private ObservableRangeCollection<JournalCostCheckStatus> _selectedStatuses;

        public long TotalCount => _totalCount;

        private long _totalCount;

        /// <summary>
        /// Filled during initialization with only the document types whose journal entry setting is
        /// on in company settings.
        /// </summary>
        public List<BusinessObjectType> DocumentTypes { get; set; }

        public ListFilterDateRangeRequiredViewModel ListFilterDateRange { get; set; }

        #endregion

        /// <summary>
        /// Opts out of loading on initialize, so rows appear only after a search.
        /// </summary>
        public override bool AutoLoadOnInit => false;

        /// <summary>
        /// Skips the request once every row has been fetched. For example, TotalCount 250 with 250
        /// rows loaded stops here. If the first load was empty, TotalCount is 0, so no further page
        /// is ever requested.
        /// </summary>
        protected override async Task LoadMore()
        {
            if (!CanLoad)
                return;
            if (Items.Count >= TotalCount)
                return;
            await LoadInternal(concat: true);
        }

        /// <summary>
        /// Counts only rows that OpenSelectedItem can open. For example, 10 rows with 2
        /// NoJournalEntry and 1 adjustment journal give 7.
        /// </summary>
        protected override int GetItemsCount()
        {
            return Items.Count(x => x.Status != JournalCostCheckStatus.NoJournalEntry && x.EntityType != BusinessObjectType.InventoryAdjustmentJournal);
        }

        /// <summary>
        /// SelectAll is true only when at least one row is selectable and every selectable row is
        /// selected, so an empty list gives false. Raising CanExecuteChanged afterwards makes the
        /// fix and clean commands re-evaluate.
        /// </summary>
        public void SelectionChanged()
        {
            var selectableItems = Items.Where(x => x.IsSelectable).ToList();
            _selectAll = selectableItems.Any() && selectableItems.All(x => x.Selected);
            RaisePropertyChanged(() => SelectAll);
            this.RaiseCanExecuteChanged();
        }


        /// <summary>
        /// Each call returns a new Guid, so the value never equals one returned earlier.
        /// </summary>
        public override object GetHashId(ViewParams viewParams) => System.Guid.NewGuid();

        public string MissingSyncServiceWarning => _missingSyncServiceWarning;

        #region Initialization

        /// <summary>
        /// The document types, the date range and the warning are prepared before base
        /// initialization. A settings company with none of the three journal entry flags leaves
        /// DocumentTypes empty.
        /// </summary>
        protected override async Task<bool> InitializeInternal()
        {
            var companySettings = await _companySettingsProvider.Get();

            DocumentTypes = new List<BusinessObjectType>();
            if (companySettings.UseInvoiceJournalEntry)
                DocumentTypes.Add(BusinessObjectType.Invoice);
            if (companySettings.UseCustomerCreditJournalEntry)
                DocumentTypes.Add(BusinessObjectType.CustomerCredit);
            if (companySettings.UseAdjustmentJournalEntry)
                DocumentTypes.Add(BusinessObjectType.InventoryAdjustmentJournal);

            await ListFilterDateRange.Initialize();

            _missingSyncServiceWarning = await _reportService.LoadJournalCheckerMissingSyncServiceWarning();
            RaisePropertyChanged(nameof(MissingSyncServiceWarning));

            return await base.InitializeInternal();
        }

        /// <summary>
        /// Defines 16 default columns, all mapped with true, and hands them to the column selector
        /// under the "JournalCostCheckReportColumns" key. A new column here needs both a Map name
        /// and a matching entry in the view.
        /// </summary>
        protected override async Task<bool> InitColumnPicker()
        {
            var defaultColumnItems = new List<ColumnSelectorItemViewModel>();
            var col = DependencyContainer.Resolve<ColumnSelectorItemViewModel>();

            col.Map("Document Type", true);
            defaultColumnItems.Add(col);

            col = DependencyContainer.Resolve<ColumnSelectorItemViewModel>();
            col.Map("Document #", true);
            defaultColumnItems.Add(col);

            col = DependencyContainer.Resolve<ColumnSelectorItemViewModel>();
            col.Map("Date", true);
            defaultColumnItems.Add(col);

            col = DependencyContainer.Resolve<ColumnSelectorItemViewModel>();
            col.Map("Status", true);
            defaultColumnItems.Add(col);

            col = DependencyContainer.Resolve<ColumnSelectorItemViewModel>();
            col.Map("COGS Expected", true);
            defaultColumnItems.Add(col);

            col = DependencyContainer.Resolve<ColumnSelectorItemViewModel>();
            col.Map("COGS Actual", true);
            defaultColumnItems.Add(col);

            col = DependencyContainer.Resolve<ColumnSelectorItemViewModel>();
            col.Map("COGS Diff", true);
            defaultColumnItems.Add(col);

            col = DependencyContainer.Resolve<ColumnSelectorItemViewModel>();
            col.Map("Landed Expected", true);
            defaultColumnItems.Add(col);

            col = DependencyContainer.Resolve<ColumnSelectorItemViewModel>();
            col.Map("Landed Actual", true);
            defaultColumnItems.Add(col);

            col = DependencyContainer.Resolve<ColumnSelectorItemViewModel>();
            col.Map("Landed Diff", true);
            defaultColumnItems.Add(col);

            col = DependencyContainer.Resolve<ColumnSelectorItemViewModel>();
            col.Map("Labor Expected", true);
            defaultColumnItems.Add(col);

            col = DependencyContainer.Resolve<ColumnSelectorItemViewModel>();
            col.Map("Labor Actual", true);
            defaultColumnItems.Add(col);

            col = DependencyContainer.Resolve<ColumnSelectorItemViewModel>();
            col.Map("Labor Diff", true);
            defaultColumnItems.Add(col);

            col = DependencyContainer.Resolve<ColumnSelectorItemViewModel>();
            col.Map("LinkExp Expected", true);
            defaultColumnItems.Add(col);

            col = DependencyContainer.Resolve<ColumnSelectorItemViewModel>();
            col.Map("LinkExp Actual", true);
            defaultColumnItems.Add(col);

            col = DependencyContainer.Resolve<ColumnSelectorItemViewModel>();
            col.Map("LinkExp Diff", true);
            defaultColumnItems.Add(col);

            return await ColumnSelector.Init(defaultColumnItems, "JournalCostCheckReportColumns", true);
        }

        /// <summary>
        /// TotalCount is taken only on a fresh load, not when a page is appended. It comes from
        /// RowsCount on the first row, and an empty result yields 0.
        /// </summary>
        protected override Task ActionAfterLoad(bool concat, IEnumerable<JournalCostCheckReportItemViewModel> concatItems)
        {
            if (!concat)
            {
                _totalCount = Items.FirstOrDefault()?.Model.RowsCount ?? 0;
                RaisePropertyChanged(nameof(TotalCount));
            }
            return base.ActionAfterLoad(concat, concatItems);
        }

        /// <summary>
        /// Select is deferred, so item view models are resolved each time the sequence is
        /// enumerated. ParentViewModel is set before Model on every item.
        /// </summary>
        protected override IEnumerable<JournalCostCheckReportItemViewModel> MapSearchResultToItems(IEnumerable<JournalCostCheckItemDto> items)
        {
            return items.Select(x =>
            {
                var item = DependencyContainer.Resolve<JournalCostCheckReportItemViewModel>();
                item.ParentViewModel = this;
                item.Model = x;
                return item;
            });
        }

        /// <summary>
        /// Copies the on-screen filter fields into Filter. A missing date range or DateRange gives
        /// null dates, and ToList sends a new list of statuses instead of the bound collection.
        /// </summary>
        protected override void ApplySearchParams()
        {
            Filter.DateFrom = ListFilterDateRange?.DateRange?.StartDate;
            Filter.DateTo = ListFilterDateRange?.DateRange?.EndDate;
            Filter.DocumentType = DocumentType;
            Filter.Number = Number;
            Filter.Statuses = SelectedStatuses?.ToList();
            Filter.IncludeOk = IncludeOk;
        }

        /// <summary>
        /// Writes the backing fields directly and raises each notification itself. SelectedStatuses
        /// is replaced with a new empty collection rather than cleared, so bindings pick up the new
        /// instance. DocumentTypes is left as it is.
        /// </summary>
        protected override Task ClearFilter()
        {
            _number = null;
            RaisePropertyChanged(nameof(Number));
            _documentType = null;
            RaisePropertyChanged(nameof(DocumentType));
            _includeOk = false;
            RaisePropertyChanged(nameof(IncludeOk));
            _selectedStatuses = new ObservableRangeCollection<JournalCostCheckStatus>();
            RaisePropertyChanged(nameof(SelectedStatuses));
            ListFilterDateRange?.Clear();
            _selectAll = false;
            RaisePropertyChanged(nameof(SelectAll));
            return Task.CompletedTask;
        }

        protected override void DestroyInternal()
        {
            base.DestroyInternal();
            ColumnSelector?.Destroy();
        }

        #endregion
        
        private bool CanSearch()
        {
            return ListFilterDateRange.CanSearch();
        }

        /// <summary>
        /// Does nothing when no row is selected, the row has no journal entry, or it is an
        /// inventory adjustment journal. Otherwise it opens the transaction by entity type and
        /// model Id.
        /// </summary>
        private void OpenSelectedItem()
        {
            if (SelectedModel == null || SelectedModel.Status == JournalCostCheckStatus.NoJournalEntry)
                return;
            if (SelectedModel.EntityType == BusinessObjectType.InventoryAdjustmentJournal)
                return;
            _transactionNavigationHelper.OpenTransaction(SelectedModel.EntityType, SelectedModel.Model.Id);
        }

        /// <summary>
        /// Takes every row with ExpenseAmountMismatch status, groups them by entity type, and sends
        /// one fix request per group for customer credits and invoices; other types are skipped.
        /// The action reports failure if any request returns false, and it passes no follow-up
        /// action.
        /// </summary>
        private Task FixSelected()
        {
            return MessageActionHelper.PerformActionWithProgress(async () =>
            {
                var invoicesToReclass = Items.Where(x => x.Status == JournalCostCheckStatus.ExpenseAmountMismatch).ToList();
                var hadErrors = false;
                foreach (var group in invoicesToReclass.GroupBy(x => x.EntityType))
                {
                    if (group.Key == BusinessObjectType.CustomerCredit)
                    {
                        var result = await _reportService.FixJournalCostCheck(new JournalCostCheckFixModel { DocumentIds = group.Select(x => x.Model.Id).ToList(), EntityType = group.Key });
                        hadErrors = hadErrors || !result;
                    }
                    else if (group.Key == BusinessObjectType.Invoice)
                    {
                        var result = await _reportService.FixJournalCostCheck(new JournalCostCheckFixModel { DocumentIds = group.Select(x => x.Model.Id).ToList(), EntityType = group.Key });
                        hadErrors = hadErrors || !result;
                    }
                }

                return !hadErrors;
            }, MessageActionHelper.Action.Fix, null, Messenger);
        }

        private bool CanFixSelected()
        {
            return Items.Any(x => x.Selected);
        }

        /// <summary>
        /// Sends the Ids of selected rows that have no journal entry, and always reports success
        /// once the call returns. The follow-up action reloads from the first page, so removed rows
        /// disappear and TotalCount is reset.
        /// </summary>
        private Task CleanOrphans()
        {
            return MessageActionHelper.PerformActionWithProgress(async () => {
                await _reportService.RemoveOrphanedJournalEntryPosts(Items.Where(x => x.Selected && x.Status == JournalCostCheckStatus.NoJournalEntry).Select(x => x.Model.Id ));
                return true;
            }, MessageActionHelper.Action.Remove, () => LoadInternal(concat: false), Messenger);
        }

        /// <summary>
        /// Uses the same selected-and-NoJournalEntry test as CleanOrphans, so the command is
        /// enabled exactly when that call would send at least one Id.
        /// </summary>
        private bool CanCleanOrphans()
        {
            return Items.Any(x => x.Selected && x.Status == JournalCostCheckStatus.NoJournalEntry);
        }

        /// <summary>
        /// Nothing happens unless ShowDialog returns true; a false or null result means the user
        /// cancelled. The report is built from Filter as it stands, and the on-screen fields reach
        /// Filter only through ApplySearchParams. Both the report stream and the file stream are
        /// disposed by await using.
        /// </summary>
        private async Task ExportExcel()
        {
            var saveFileDialog = new SaveFileDialog()
            {
                Filter = "Excel files |*.xlsx", DefaultExt = ".xlsx", Title = "Export To Excel",
                OverwritePrompt = true, ValidateNames = true, FileName = $"Journal Cost Check Report - {DateTime.Now.ToShortDateString()}.xlsx", AddExtension = true, CheckPathExists = true
            };
            if (saveFileDialog.ShowDialog() == true)
            {
                await using var stream = await _reportService.BuildJournalCostCheckExcelReport(Filter);
                await using (var fileStream = File.Create(saveFileDialog.FileName))
                {
                    await stream.CopyToAsync(fileStream);
                }
            }
        }
    }
}
