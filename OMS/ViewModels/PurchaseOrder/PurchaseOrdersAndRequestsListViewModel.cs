/*
 * Hosts a purchase order list and a purchase order request list, switching between them by bucket
 * or by tab depending on the company setting ShowBucketsAsTabs. Initialization reads that setting,
 * initializes the quick-view panels, takes both child lists from the locator, wires them to this
 * parent and then refreshes. Each refresh goes through RefreshDataInternal, which reloads the
 * order list for the current bucket or tab and always reloads the request list. Changing the
 * bucket or tab, pressing Enter, and purchase order save, change or list-refresh messages all
 * trigger that same refresh.
 */
using OMS.ViewModels.Core.Base;
using OMS.ViewModels.Core.Navigation;
using OMS.ViewModels.PurchaseOrder.List;
using OMS.ViewModels.PurchaseOrder.RequestsList;
using OMS.ViewModels.AssemblyOrder.DetailedPanels;
using OMS.ViewModels.SaleOrder.QuickView;
using OMS.ViewModels.Core.Locators;
using OMS.ViewModels.Core.ColumnPicker;
using System.Windows.Input;
using MireDex.Client.Commands;
using MireDex.Client.Utils;
using Microsoft.VisualStudio.Threading;
using OMS.Controls.Helpers.HotKeys;
using OMS.Core.Providers;
using OMS.Domain.Models.PurchaseOrders;
using OMS.Locators;
using OMS.Models.Shared.Settings;
using OMS.Shared.Common.Enums.PurchaseOrder;
using OMS.Utils.Helpers.Messenger;
using OMS.ViewModels.Customer.DetailedPanels;
using OMS.ViewModels.Item.DetailedPanels;
using OMS.ViewModels.Core.Navigation.Messages;

namespace OMS.ViewModels.PurchaseOrder
{
    public class PurchaseOrdersAndRequestsListViewModel : BaseViewModel
    {
        private readonly CompanySettingsProvider _companySettingsProvider;
        private PurchaseOrderListViewModel _orders;
        private PurchaseOrderRequestListViewModel _requests;
        private readonly HotKeysService _hotKeysService;
        /// <summary>
        /// Nullable, so null means no bucket is chosen. RefreshDataInternal treats null like any
        /// bucket other than Quoting and passes it on to Orders.RefreshData.
        /// </summary>
        private PurchaseOrderBucket? _selectedBucket;
        private PurchaseOrderListTab _selectedTab;

        public PurchaseOrdersAndRequestsListViewModel(NavigationManager navigationManager, Messenger messenger, ViewParams viewParams, CompanySettingsProvider companySettingsProvider,
            HotKeysService hotKeysService, SaleOrderQuickViewPanelViewModel saleOrderQuickViewPanelViewModel, CustomerQuickViewDetailedPanelViewModel customerQuickViewDetailedPanelViewModel, 
            AssemblyOrderQuickViewDetailedPanelViewModel assemblyOrderQuickViewDetailedPanelViewModel) : base(navigationManager, messenger, viewParams)
        {
            _companySettingsProvider = companySettingsProvider;
            _hotKeysService = hotKeysService;

            SaleOrderQuickViewDetailedPanel = saleOrderQuickViewPanelViewModel;
            CustomerQuickViewDetailedPanel = customerQuickViewDetailedPanelViewModel;
            AssemblyOrderQuickViewDetailedPanel = assemblyOrderQuickViewDetailedPanelViewModel;
        }

        public ItemVendorPriceHistoryDetailedViewModel PriceHistoryDetailedPanelViewModel { get; set; }

        public ItemStockDetailedViewModel ItemStockDetailedViewModel { get; set; }

        public SaleOrderQuickViewPanelViewModel SaleOrderQuickViewDetailedPanel { get; set; }

        public CustomerQuickViewDetailedPanelViewModel CustomerQuickViewDetailedPanel { get; set; }

        public AssemblyOrderQuickViewDetailedPanelViewModel AssemblyOrderQuickViewDetailedPanel { get; set; }

        /// <summary>
        /// Copied from ShowBucketsAsTabs during initialization. It decides whether SelectedBucket
        /// or SelectedTab drives refresh and column selection.
        /// </summary>
        public bool UseBuckets { get; set; }

        /// <summary>
        /// The filter of the purchase order list, which the list's exports and reports follow.
        /// </summary>
        public OMS.Models.Shared.Filter.PurchaseOrder.PurchaseOrderFilter Filter => Orders?.Filter;

        public PurchaseOrderListViewModel Orders
        {
            get => _orders;
            set => SetProperty(ref _orders, value);
        }

        public PurchaseOrderRequestListViewModel Requests
        {
            get => _requests;
            set => SetProperty(ref _requests, value);
        }

        /// <summary>
        /// Picks the column selector of the list being shown. The Quoting bucket or the Open tab
        /// shows requests, and anything else shows orders. For example, with UseBuckets false and
        /// SelectedTab Open, the requests' selector is returned.
        /// </summary>
        public ColumnSelectorViewModel ColumnSelector => UseBuckets
            ? (SelectedBucket == PurchaseOrderBucket.Quoting ? Requests?.ColumnSelector : Orders?.ColumnSelector)
            : (SelectedTab == PurchaseOrderListTab.Open ? Requests?.ColumnSelector : Orders?.ColumnSelector);

        public PurchaseOrderBucket? SelectedBucket
        {
            get => _selectedBucket;
            // Refresh runs only when SetProperty reports an actual change, and it is not awaited,
            // so setting the same bucket again does nothing.
            set { if (SetProperty(ref _selectedBucket, value)) base.RefreshData().Forget(); }
        }

        public PurchaseOrderListTab SelectedTab
        {
            get => _selectedTab;
            set { if (SetProperty(ref _selectedTab, value)) base.RefreshData().Forget(); }
        }

        private FilterPoMessage FilterPoMessage { get; set; }

        /// <summary>
        /// Returns the same value whatever the view params are, so all instances of this view share
        /// one hash id.
        /// </summary>
        public override object GetHashId(ViewParams viewParams) => string.Empty;

        public override object GetHashId() => string.Empty;

        protected override void InitViewParamsInternal()
        {
            if (ViewParams.HasValue<FilterPoMessage>("InputParameter"))
            {
                FilterPoMessage = ViewParams.Get<FilterPoMessage>("InputParameter");
                // Written to the field, not the property, so no refresh is started while view
                // params are being read.
                _selectedBucket = FilterPoMessage.Bucket;
                // Orders may not exist yet at this point. The stored FilterPoMessage is applied
                // again after Orders is assigned in InitializeInternal.
                Orders?.SetFilter(FilterPoMessage);
            }
        }

        protected override async Task<bool> InitializeInternal()
        {
            _hotKeysService.Register(this, SearchCommand, Key.Enter);

            CompanySettingsDto companySettings = await _companySettingsProvider.Get();
            // Must be set before any refresh, because RefreshDataInternal and ColumnSelector
            // branch on it.
            UseBuckets = companySettings.ShowBucketsAsTabs;

            await SaleOrderQuickViewDetailedPanel.Initialize();
            await CustomerQuickViewDetailedPanel.Initialize();
            await AssemblyOrderQuickViewDetailedPanel.Initialize();

            await RefreshViewParamsInternal();

            await base.InitializeInternal();

            // Orders and Requests are assigned before the refresh at the end of this method, since
            // RefreshDataInternal uses both without null checks.
            Orders = DependencyLocator.PurchaseOrderList;
            Orders.ParentViewModel = this;
            Orders.SetFilter(FilterPoMessage);
            Orders.IsFilterEmpty = true;
            Requests = DependencyLocator.PurchaseOrderRequestListViewModel;
            Requests.ParentViewModel = this;
            await Requests.SetSettings();
            // Counters are refreshed in the background, and initialization does not wait for them.
            Requests.RefreshRequestCounters().Forget();

            PriceHistoryDetailedPanelViewModel = DependencyLocatorBase.DependencyContainer.Resolve<ItemVendorPriceHistoryDetailedViewModel>();
            await PriceHistoryDetailedPanelViewModel.Initialize();
            // The property has no change notification of its own, so the view is told about the
            // new panel here.
            RaisePropertyChanged(nameof(PriceHistoryDetailedPanelViewModel));

            ItemStockDetailedViewModel = DependencyLocatorBase.DependencyContainer.Resolve<ItemStockDetailedViewModel>();

            Messenger.Register<PurchaseOrderModel>(EventMessageTypes.PurchaseOrderSaveAndSent, SaveAndSentPurchaseOrder, this);
            Messenger.Register<long?>(EventMessageTypes.PurchaseOrderChanged, UpdatePurchaseOrder, this);
            // The boolean payload is ignored. A list-refresh message reloads exactly as a change
            // to any order does.
            Messenger.Register<bool>(EventMessageTypes.PurchaseOrderListRefresh, _ => UpdatePurchaseOrder(null), this);

            await base.RefreshData();

            return true;
        }

        /// <summary>
        /// Destroys both child lists and each panel, and nulls the panel properties. It then
        /// disposes the hot key service and calls the base implementation last.
        /// </summary>
        protected override void DestroyInternal()
        {
            Orders?.Destroy();
            Requests?.Destroy();

            if (PriceHistoryDetailedPanelViewModel != null)
            {
                PriceHistoryDetailedPanelViewModel.Destroy();
                PriceHistoryDetailedPanelViewModel = null;
            }
            
            if (ItemStockDetailedViewModel != null)
            {
                ItemStockDetailedViewModel.Destroy();
                ItemStockDetailedViewModel = null;
            }

            if (SaleOrderQuickViewDetailedPanel != null)
            {
                SaleOrderQuickViewDetailedPanel.Destroy();
                SaleOrderQuickViewDetailedPanel = null;
            }

            if (CustomerQuickViewDetailedPanel != null)
            {
                CustomerQuickViewDetailedPanel.Destroy();
                CustomerQuickViewDetailedPanel = null;
            }

            if (AssemblyOrderQuickViewDetailedPanel != null)
            {
                AssemblyOrderQuickViewDetailedPanel.Destroy();
                AssemblyOrderQuickViewDetailedPanel = null;
            }
            
            _hotKeysService.Dispose();
            
            base.DestroyInternal();
        }

        /// <summary>
        /// The id is not used, so any purchase order change reloads the whole current bucket or
        /// tab.
        /// </summary>
        private async Task UpdatePurchaseOrder(long? id)
        {
            await base.RefreshData();
        }

        /// <summary>
        /// Enter runs a refresh of the current bucket or tab.
        /// </summary>
        public SimpleAsyncDelegateCommand SearchCommand => GetAsyncCommand(() => SearchCommand, Search);

        private async Task Search()
        {
            await base.RefreshData();
        }

        private async Task SaveAndSentPurchaseOrder(PurchaseOrderModel model)
        {
            await base.RefreshData();
        }

                /// <summary>
                /// With UseBuckets true and SelectedBucket Quoting, only Requests is refreshed.
                /// With the bucket null or any other bucket, Orders.RefreshData(SelectedBucket)
                /// runs first and then Requests. The tab branch works the same way, with Open in
                /// place of Quoting.
                /// </summary>
                protected override async Task RefreshDataInternal(bool externalRefresh = false)
        {
            if (UseBuckets)
            {
                if (SelectedBucket != PurchaseOrderBucket.Quoting)
                {
                    await Orders.RefreshData(SelectedBucket);
                }

                await Requests.RefreshData();
            }
            else
            {
                if (SelectedTab != PurchaseOrderListTab.Open)
                {
                    await Orders.RefreshData(SelectedTab);
                }

                await Requests.RefreshData();
            }
        }
    }
}
