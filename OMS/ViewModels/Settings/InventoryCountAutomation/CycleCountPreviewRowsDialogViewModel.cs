/*
 * Loads the rows of a cycle-count preview list from the automation service, 200 at a time, into
 * one `Rows` collection that the dialog binds to. The request comes from a single view-parameter
 * entry, read in `InitViewParamsInternal`, which has to run before `Initialize` starts the first
 * load. That entry is either a bucket contract or a sheet-rule contract. Searching empties the
 * rows and loads again from offset zero. Loading more appends the next page and uses the number of
 * rows already held as the offset. After each attempt, the status text and the "load more" button
 * state are refreshed.
 */
using MireDex.Client.Commands;
using MireDex.Client.Utils;
using System.Threading.Tasks;
using OMS.Models.Shared.InventoryCount.Automation;
using OMS.Models.Shared.InventoryCount.SheetRules;
using OMS.Remote.Services.Orders.InventoryCount;
using OMS.Shared.Common.Enums.InventoryCount;
using OMS.Utils;
using OMS.Utils.Helpers.Messenger;
using OMS.ViewModels.Core.Base;
using OMS.ViewModels.Core.Navigation;
using OMS.ViewModels.Item.DetailedPanels;
using OMS.View.Core.Controls.Dialog;
using OMS.Resources;

namespace OMS.ViewModels.Settings.InventoryCountAutomation
{
    using Dictionary = OMS.Resources.Dictionary;
    // Full list of items in one inventory cycle-count bucket, or in one scheduled
    // count sheet rule, read one page at a time as the user scrolls.
    public partial class CycleCountPreviewRowsDialogViewModel : BaseViewModel
    {
        /// <summary>
        /// Each request asks for at most this many rows. With 200 rows already held, the next
        /// request starts at offset 200.
        /// </summary>
        private const int PageSize = 200;

        private readonly InventoryCountAutomationService _automationService;
        private CycleCountPreviewRowsContract _request;
        private ScheduledRuleCountPreviewRowsContract _ruleRequest;
        private string _search;
        private long _rowsCount;
        private bool _isLoadingRows;
        private bool _hasLoaded;
        private string _loadError;
        private readonly PreviewRowsStatusText _statusText = new PreviewRowsStatusText();

        public CycleCountPreviewRowsDialogViewModel(ViewParams viewParams,
                                                    NavigationManager navigationManager,
                                                    Messenger messenger,
                                                    InventoryCountAutomationService automationService,
                                                    ItemQuickViewDetailedPanelViewModel itemQuickViewDetailedPanel)
            : base(navigationManager, messenger, viewParams)
        {
            this._automationService = automationService;
            this.ItemQuickViewDetailedPanel = itemQuickViewDetailedPanel;
            // `Rows` is get-only, so `LoadPage` clears it and appends to it in place rather than
            // replacing it.
            this.Rows = [];
        }

        public ItemQuickViewDetailedPanelViewModel ItemQuickViewDetailedPanel { get; }

        public SimpleAsyncDelegateCommand SearchCommand => this.GetAsyncCommand<SimpleAsyncDelegateCommand>(
            () => this.SearchCommand,
            () => this.LoadPage(true),
            () => !this.IsLoadingRows);

        /// <summary>
        /// Enabled only while idle and while fewer rows are held than the server's total. For
        /// example, with 200 of 450 rows held it is enabled, and with 450 of 450 it is not.
        /// `LoadPage` re-raises `CanExecute` at its end.
        /// </summary>
        public SimpleAsyncDelegateCommand LoadMoreCommand => this.GetAsyncCommand<SimpleAsyncDelegateCommand>(
            () => this.LoadMoreCommand,
            () => this.LoadPage(false),
            () => !this.IsLoadingRows && this.Rows.Count < this.RowsCount);

        public DelegateCommand OpenItemCommand => this.GetCommand<DelegateCommand, CycleCountPreviewRowDto>(
            () => this.OpenItemCommand,
            this.OpenItem);

        public DelegateCommand CloseDialogCommand => this.GetCommand<DelegateCommand, BaseDialogContent>(
            () => this.CloseDialogCommand,
            this.CloseDialog);

        public ObservableRangeCollection<CycleCountPreviewRowDto> Rows { get; }
        /// <summary>
        /// The list the rows come from, as the passed request (bucket or sheet rule) names it.
        /// </summary>
        public CycleCountPreviewList List => this._request != null ? this._request.List : this._ruleRequest?.List ?? CycleCountPreviewList.None;
        /// <summary>
        /// Lists of units and of never-counted rows are the only ones that show the row-count
        /// column.
        /// </summary>
        public bool IsUnitList => this.List == CycleCountPreviewList.Units
            || this.List == CycleCountPreviewList.NeverCountedRows;
        public bool ShowRowCountColumn => this.IsUnitList;
        public bool IsAttentionList => this.List == CycleCountPreviewList.Attention;
        public string Search { get => this._search; set => this._search = value; }
        public long RowsCount { get => this._rowsCount; set => this._rowsCount = value; }
        /// <summary>
        /// Computed on each read, not stored. `LoadPage` raises its change notification in its
        /// `finally` block so the text follows each load, whether it succeeds or fails.
        /// </summary>
        public string RowsShown => this._statusText.Describe(
            this.IsLoadingRows, this._hasLoaded, this.LoadError, this.Rows.Count, this.RowsCount, this.Search);
        public bool IsLoadingRows { get => this._isLoadingRows; set => this._isLoadingRows = value; }
        public string LoadError { get => this._loadError; set => this._loadError = value; }
        public bool HasLoadError => !string.IsNullOrEmpty(this.LoadError);

        protected override void InitViewParamsInternal()
        {
            base.InitViewParamsInternal();

            // The one entry is cast to both contract types. Whichever type it is fills one field,
            // and the other field stays null.
            var request = this.ViewParams["InventoryCountPreviewRows"];
            this._request = request as CycleCountPreviewRowsContract;
            this._ruleRequest = request as ScheduledRuleCountPreviewRowsContract;
        }

        public override async Task Initialize()
        {
            await base.Initialize();

            // The quick-view panel is initialized before the first page is requested. The first
            // page is a reset load.
            await this.ItemQuickViewDetailedPanel.Initialize();
            await this.LoadPage(true);
        }

        protected override void DestroyInternal()
        {
            this.ItemQuickViewDetailedPanel?.Destroy();

            base.DestroyInternal();
        }

        private async Task LoadPage(bool reset)
        {
            // With neither request there is no service call. Setting `_hasLoaded` together with an
            // error message lets the status text show that message instead of a loading state.
            if (this._request == null && this._ruleRequest == null)
            {
                this._hasLoaded = true;
                this.LoadError = Dictionary.m_inventoryCountPreviewRowsNoRequest;

                return;
            }

            // A reset empties the rows first, so `Rows.Count`, which is passed below as the
            // offset, becomes 0 and the search starts from the first row.
            if (reset)
                this.Rows.Clear();

            this.IsLoadingRows = true;
            // Any earlier error is cleared so that a successful retry does not keep it.
            this.LoadError = null;

            try
            {
                // The bucket request takes precedence when it is set. Both calls take the current
                // search text, the count of rows held as the offset, and the page size.
                var page = this._request != null
                    ? await this._automationService.PreviewCycleCountRows(
                            this._request.WarehouseId,
                            this._request.Settings,
                            this._request.List,
                            this.Search,
                            this.Rows.Count,
                            CycleCountPreviewRowsDialogViewModel.PageSize)
                        .ShowLoading(this.Wait)
                    : await this._automationService.PreviewSheetRuleRows(
                            this._ruleRequest.InventoryCountSheetRuleId,
                            this._ruleRequest.List,
                            this.Search,
                            this.Rows.Count,
                            CycleCountPreviewRowsDialogViewModel.PageSize)
                        .ShowLoading(this.Wait);

                this.Rows.AddRange(page.List);
                // The total is replaced with the server's figure on every page, so a new search
                // also resets the total that load-more compares against.
                this.RowsCount = page.RowsCount;
                this._hasLoaded = true;
            }
            catch (System.Exception exception)
            {
                // On failure the rows already held stay as they are, which is empty after a reset,
                // and the exception message is put into the error text.
                this._hasLoaded = true;
                this.LoadError = string.Format(Dictionary.m_inventoryCountPreviewRowsFailed, exception.Message);
            }
            finally
            {
                // Runs after both success and failure, so the busy flag is always released and
                // both the status and load-more state are refreshed.
                this.IsLoadingRows = false;
                this.RaisePropertyChanged(() => this.RowsShown);
                this.LoadMoreCommand.RaiseCanExecuteChanged();
            }
        }

        /// <summary>
        /// Shows the row's item in the item quick view panel.
        /// </summary>
        private void OpenItem(CycleCountPreviewRowDto row)
            => this.ItemQuickViewDetailedPanel.Show(row.ItemId);

        private void CloseDialog(BaseDialogContent dialog)
            => dialog?.DialogContainer.SetResult(null);
    }
}
