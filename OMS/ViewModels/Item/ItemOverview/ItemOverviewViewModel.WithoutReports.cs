/*
 * Pages a searchable list of selling items, keeps one selected item, and loads that item's
 * overview figures together with the id and unit label its invoice and bill child lists use.
 * Initialization runs a blank search and selects the first result. A search with Skip 0 replaces
 * Items, and any other Skip appends to it. The expense and invoice commands store the id in the
 * shared ViewParams under "Id" and then open the bill or invoice dialog. Destroying the screen
 * also destroys and releases the invoice child list.
 */
using MireDex.Client.Commands;
using Microsoft.Win32;
using OMS.Domain.Models.Filter;
using OMS.Models.Shared.Filter;
using OMS.Models.Shared.Item.Item;
using OMS.Models.Shared.Item.SellingItem;
using OMS.Navigation;
using OMS.Remote.Services.Item;
using OMS.Reports.Client.Services;
using OMS.Reports.DataSources;
using OMS.Utils;
using OMS.Utils.Helpers;
using OMS.Utils.Helpers.Messenger;
using OMS.View.Core.UserControls.Base;
using OMS.ViewModels.Core.Base;
using OMS.ViewModels.Core.Navigation;
using System;
using System.Linq;
using System.Linq.Expressions;
using System.Threading.Tasks;
using MireDex.Client.Utils;

namespace OMS.ViewModels.Item.ItemOverview
{
    public partial class ItemOverviewViewModel : BaseViewModel
    {
        private readonly NavigationExplorer _navigationExplorer;
        private readonly ItemService _itemService;
        private readonly ReportDataSourceService _reportService;
        private readonly DialogHelper _dialogHelper;
        /// <summary>
        /// Set in the shown code only by InitializeInternal, to the first search result, or to null
        /// when there is none.
        /// </summary>
        private SellingItemModel _selectedItem;
        private ItemOverviewDto _itemOverview;
        private ObservableRangeCollection<SellingItemModel> _items;
        private ItemInvoiceListViewModel _invoiceItems;
        private ItemBillListViewModel _itemCosts;
        private bool _includeChild;
        private DateTime? _from;
        private DateTime? _to;

        public DelegateCommand OpenExpenseCommand => GetCommand<DelegateCommand, long?>(() => OpenExpenseCommand, OpenExpense);
        public DelegateCommand OpenInvoiceCommand => GetCommand<DelegateCommand, long?>(() => OpenInvoiceCommand, OpenInvoice);

        public AsyncDelegateCommand<SearchFilterModel> SearchItemsByNameCommand =>
            GetAsyncCommand<AsyncDelegateCommand<SearchFilterModel>, SearchFilterModel>(() => SearchItemsByNameCommand, SearchItemsByName);
        public DelegateCommand SaveReportCommand => GetCommand<DelegateCommand, BaseChildControl>(() => SaveReportCommand, SaveReport);
        public DelegateCommand PrintReportCommand => GetCommand<DelegateCommand, BaseChildControl>(() => PrintReportCommand, PrintReport);

        public  ObservableRangeCollection<SellingItemModel> Items
        {
            get => _items;
            // A replacement goes through SetProperty so bindings see the new collection, while
            // later pages are added in place with AddRange.
            private set => SetProperty(() => Items, () => _items, this, value);
        }
        public SellingItemModel SelectedItem
        {
            get => _selectedItem;
            private set => _selectedItem = value;
        }
        public ItemBillListViewModel ItemCosts
        {
            get => _itemCosts;
            private set => _itemCosts = value;
        }
        public ItemInvoiceListViewModel InvoiceItems
        {
            get => _invoiceItems;
            private set => _invoiceItems = value;
        }
        public ItemOverviewDto ItemOverview => _itemOverview;

        public bool IncludeChild => _includeChild;

        public bool IsParent
        {
            get => SelectedItem?.IsParent ?? false;
            // The value is stored on the selected item itself, not in this view model, and the
            // getter reads false while no item is selected.
            set => SetProperty(() => IsParent, () => SelectedItem.IsParent, SelectedItem, value);
        }

        public DateTime? From => _from;
        public DateTime? To => _to;

        

        public ItemOverviewViewModel(ItemService itemService, ReportDataSourceService reportService,
            NavigationManager navigationManager, NavigationExplorer navigationExplorer, ViewParams viewParams, ItemInvoiceListViewModel itemInvoiceList, 
            ItemBillListViewModel itemBillList, DialogHelper dialogHelper, Messenger messenger) : base(navigationManager, messenger, viewParams)
        {
            _itemService = itemService;
            _reportService = reportService;
            _dialogHelper = dialogHelper;
            InvoiceItems = itemInvoiceList;
            ItemCosts = itemBillList;
            _navigationExplorer = navigationExplorer;
        }

        protected override async Task<bool> InitializeInternal()
        {
            // Items is filled before the selection below reads it, and with no results
            // SelectedItem becomes null.
            await SearchItemsByName(new SearchFilterModel());

            SelectedItem = Items.FirstOrDefault();
            return await base.InitializeInternal();
        }
        protected override void DestroyInternal()
        {
            // Base cleanup runs first. The invoice list is then destroyed and set to null, so a
            // second call skips it.
            base.DestroyInternal();
            if (InvoiceItems != null)
            {
                InvoiceItems.Destroy();
                InvoiceItems = null;
            }
        }
        /// <summary>
        /// Callers cannot await this method, and the child lists get the id and unit label only
        /// after the overview call has completed.
        /// </summary>
        private async void LoadItemOverView()
        {
            // The figures reflect the unit, the date range, the child-inclusion setting and the
            // parent flag as they are when the call is made.
            _itemOverview = await _itemService.GetItemOverview(SelectedItem.Id, SelectedItem.UnitOfMeasure, From, To, IncludeChild, IsParent);
            InvoiceItems.Id = SelectedItem.Id; InvoiceItems.UnitOfMeasure = SelectedItem.UnitOfMeasure.Label;
            ItemCosts.Id = SelectedItem.Id; ItemCosts.UnitOfMeasure = SelectedItem.UnitOfMeasure.Label;
        }
        private void OpenExpense(long? id)
        {
            // The id is written to the shared ViewParams before the dialog opens, and a null id is
            // stored as it is.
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
            // Search text, skip and take come straight from the filter. For example, Skip 0 with
            // Take 50 loads the first page and Skip 50 loads the next.
            var items = await _itemService.Search(new SellingItemFilter(filter.Search, filter.Skip, filter.Take));

            if (filter.Skip == 0)
            {
                Items = new ObservableRangeCollection<SellingItemModel>(items);
            }
            else
            {
                Items.AddRange(items);
            }

            // Tells the caller whether this page returned anything. It is false once paging has
            // passed the last item.
            return items.Any();
        }
    }
}
