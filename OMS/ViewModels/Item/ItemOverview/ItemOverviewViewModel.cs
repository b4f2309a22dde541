/*
 * Drives an item overview screen: the user searches selling items by name page by page, picks one,
 * and the view model loads that item's overview, filtered by IncludeChild and the From/To range.
 * The invoice and bill rows from that result go to two child list view models, which then page
 * further on their own. Changing the selection or any filter reloads, and a version counter
 * discards results from loads that a newer load has overtaken. The same item and filters feed a
 * report that can be saved as a PDF or shown in print preview. Opening an invoice or an expense
 * writes its id into the shared view parameters before showing the dialog.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using DevExpress.XtraReports.UI;
using Microsoft.Win32;
using OMS.Domain.Models.Filter;
using OMS.Models.Shared.Filter;
using OMS.Models.Shared.Item.Item;
using OMS.Models.Shared.Item.SellingItem;
using OMS.Navigation;
using OMS.Remote.Services.Item;
using OMS.Reports;
using OMS.Reports.Client.Services;
using OMS.Reports.DataSources;
using OMS.ViewModels.Core.Base;
using OMS.ViewModels.Core.Navigation;
using OMS.Utils;
using OMS.View.Core.UserControls.Base;
using DevExpress.Xpf.Printing;
using OMS.Utils.Helpers;
using OMS.Utils.Helpers.Messenger;
using MireDex.Client.Utils;
using MireDex.Client.Commands;

namespace OMS.ViewModels.Item.ItemOverview
{
    public class ItemOverviewViewModel : BaseViewModel
    {
        private readonly NavigationExplorer _navigationExplorer;
        private readonly ItemService _itemService;
        private readonly ReportDataSourceService _reportService;
        private readonly DialogHelper _dialogHelper;
        private SellingItemModel _selectedItem;
        private ItemOverviewDto _itemOverview;
        private ObservableRangeCollection<SellingItemModel> _items;
        private ItemInvoiceListViewModel _invoiceItems;
        private ItemBillListViewModel _itemCosts;
        private bool _includeChild;
        private DateTime? _from;
        private DateTime? _to;
        /// <summary>
        /// LoadItemOverView raises this counter on each call, and a load applies its result only if
        /// the counter still matches. With loads 1 and 2 in flight, load 1 finishing last is
        /// dropped.
        /// </summary>
        private int _loadVersion;

        public ItemOverviewViewModel(
            ItemService itemService,
            ReportDataSourceService reportService,
            NavigationManager navigationManager,
            NavigationExplorer navigationExplorer,
            ViewParams viewParams,
            ItemInvoiceListViewModel itemInvoiceList,
            ItemBillListViewModel itemBillList,
            DialogHelper dialogHelper,
            Messenger messenger)
            : base(navigationManager, messenger, viewParams)
        {
            this._itemService = itemService;
            this._reportService = reportService;
            this._dialogHelper = dialogHelper;
            InvoiceItems = itemInvoiceList;
            ItemCosts = itemBillList;
            this._navigationExplorer = navigationExplorer;
        }

        /// <summary>
        /// The open commands take the row id as long? and pass it to the dialog through
        /// ViewParams["Id"].
        /// </summary>
        public DelegateCommand OpenExpenseCommand => GetCommand<DelegateCommand, long?>(() => OpenExpenseCommand, OpenExpense);

        public DelegateCommand OpenInvoiceCommand => GetCommand<DelegateCommand, long?>(() => OpenInvoiceCommand, OpenInvoice);

        /// <summary>
        /// The search returns true when the requested page had at least one item.
        /// </summary>
        public AsyncDelegateCommand<SearchFilterModel> SearchItemsByNameCommand => GetAsyncCommand<AsyncDelegateCommand<SearchFilterModel>, SearchFilterModel>(() => SearchItemsByNameCommand, SearchItemsByName);

        public DelegateCommand SaveReportCommand => GetCommand<DelegateCommand, BaseChildControl>(() => SaveReportCommand, SaveReport);

        public DelegateCommand PrintReportCommand => GetCommand<DelegateCommand, BaseChildControl>(() => PrintReportCommand, PrintReport);

        public ObservableRangeCollection<SellingItemModel> Items 
        {
            get => _items;
            set => SetProperty(() => Items, ref _items, value);
        }

        public SellingItemModel SelectedItem
        {
            get => _selectedItem;

            set
            {
                // Reloads only when the value actually changed to a non-null item; clearing the
                // selection leaves the last overview on screen.
                if (SetProperty(() => SelectedItem, ref _selectedItem, value) && _selectedItem != null)
                    LoadItemOverView();
            }
        }

        public ItemBillListViewModel ItemCosts
        {
            get => _itemCosts;
            set => SetProperty(() => ItemCosts, ref _itemCosts, value);
        }

        public ItemInvoiceListViewModel InvoiceItems
        {
            get => _invoiceItems;
            set => SetProperty(() => InvoiceItems, ref _invoiceItems, value);
        }

        public ItemOverviewDto ItemOverview
        {
            get => _itemOverview;
            set => SetProperty(() => ItemOverview, ref _itemOverview, value);
        }

        public bool IncludeChild
        {
            get => _includeChild;
            set
            {
                // Filter changes reload only while an item is selected, and the same applies to
                // From and To.
                if (SetProperty(() => IncludeChild, ref _includeChild, value) && SelectedItem != null)
                    LoadItemOverView();
            }
        }

        public bool IsParent
        {
            get => SelectedItem?.IsParent ?? false;
            // The value is stored on the selected item, not in a field of this view model; with no
            // selection the getter reports false.
            set => SetProperty(() => IsParent, () => SelectedItem.IsParent, SelectedItem, value);
        }

        public DateTime? From
        {
            get => _from;
            set
            {
                if (SetProperty(() => From, ref _from, value) && SelectedItem != null)
                    LoadItemOverView();
            }
        }

        public DateTime? To
        {
            get => _to;
            set
            {
                if (SetProperty(() => To, ref _to, value) && SelectedItem != null)
                    LoadItemOverView();
            }
        }

        protected override async Task<bool> InitializeInternal()
        {
            await base.InitializeInternal();

            var id = ViewParams.Get<long?>("Id");

            // Without an "Id" parameter the screen starts with nothing selected.
            if (id == null)
                return true;

            // Assigning SelectedItem runs its setter, which starts LoadItemOverView, so the first
            // overview loads during initialization.
            SelectedItem = await _itemService.LoadSingleSellingItemById(new LoadSellingItemsByIdsModel { Ids = new List<long> { id.Value } })
                .ShowLoading(Wait);
            return true;
        }

        protected override void DestroyInternal()
        {
            base.DestroyInternal();

            if (InvoiceItems != null)
            {
                InvoiceItems.Destroy();
                InvoiceItems = null;
            }
        }

        /// <summary>
        /// Setters call this without awaiting it, so several loads can overlap; the version check
        /// decides which one wins.
        /// </summary>
        private async void LoadItemOverView()
        {
            if (SelectedItem != null && SelectedItem?.Id == null)
                return;

            Wait(true);

            var id = SelectedItem.Id.Value;
            // Captures this call's version before the await so the result can later be tested for
            // staleness.
            var version = ++_loadVersion;

            // Both child lists switch to the new item and restart paging at zero, so their later
            // LoadMore calls fetch pages of this item.
            InvoiceItems.Id = ItemCosts.Id = id;
            InvoiceItems.Skip = 0;
            ItemCosts.Skip = 0;

            if (SelectedItem != null)
            {
                var invoice = await _itemService.GetItemOverviewById(id, IncludeChild, From, To)
                    .ShowLoading(Wait);

                // A newer load started during the await, so this result is stale and is not
                // applied.
                if (version != _loadVersion)
                    return;

                InvoiceItems.UnitOfMeasure = ItemCosts.UnitOfMeasure = invoice.UnitOfMeasureName;
                ItemOverview = invoice;

                // The first rows of both lists come from the overview response rather than from
                // LoadMore.
                InvoiceItems.Items = new ObservableRangeCollection<ItemInvoiceDto>(invoice.InvoiceItems);
                ItemCosts.Items = new ObservableRangeCollection<ItemBillDto>(invoice.BillItems);
            }

            Wait(false);
        }

        private void OpenExpense(long? id)
        {
            ViewParams["Id"] = id;

            _navigationExplorer.ShowBillDialog();
        }

        private void OpenInvoice(long? id)
        {
            ViewParams["Id"] = id;

            _navigationExplorer.ShowInvoiceDialog();
        }

        private async Task<bool> SearchItemsByName(SearchFilterModel filter)
        {
            var items = await _itemService.Search(new SellingItemFilter(filter.Search, filter.Skip, filter.Take));
            // Skip 0 starts a new result set that replaces Items, while later pages are appended.
            // Example: Skip 0, Take 20 fills 20 items, and Skip 20 adds the next ones.
            if (filter.Skip == 0)
            {
                Items = new ObservableRangeCollection<SellingItemModel>(items);
            }
            else
            {
                Items.AddRange(items);
            }
            return items.Any();
        }

        private async void SaveReport(BaseChildControl window)
        {
            if (SelectedItem?.Id == null)
                return;

            // The name embeds the item name and the current time, using a 12-hour "hh" clock.
            SaveFileDialog saveFileDialog = new SaveFileDialog
            {
                FileName = $"Item-Overview-{SelectedItem.Name}-{DateTime.Now:yyyy-MM-dd-hh_mm_ss}.pdf",
                Filter = "PDF|*.pdf"
            };
            if (saveFileDialog.ShowDialog() == true)
            {
                // Builds the data only after the user confirms a file, using the same item and
                // filters as the screen.
                var dataSource = await _reportService.BuildItemOverviewDataSource(SelectedItem.Id.Value, IncludeChild, From, To)
                .ShowLoading(Wait);

                // The single data source becomes a one-element array for the report.
                XtraReport report = new ItemOverviewReport()
                {
                    DataSource = new[] { dataSource }
                };
                report.ExportToPdf(saveFileDialog.FileName);
                _dialogHelper.OpenFolder(saveFileDialog.FileName, true);
            }
        }

        private async void PrintReport(BaseChildControl window)
        {
            if (SelectedItem?.Id == null)
                return;

            // Uses the same data path as SaveReport, but shows a print preview in the given window
            // instead of writing a file.
            var dataSource = await _reportService.BuildItemOverviewDataSource(SelectedItem.Id.Value, IncludeChild, From, To)
               .ShowLoading(Wait);

            XtraReport report = new ItemOverviewReport()
            {
                DataSource = new[] { dataSource }
            };
            PrintHelper.ShowPrintPreview(window, report);
        }
    }
}
