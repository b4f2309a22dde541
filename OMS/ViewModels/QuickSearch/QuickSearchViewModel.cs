/*
 * Backs a global transaction search screen. It copies the user's criteria into the inherited
 * filter, runs paged searches through the service handed to the base class, and loads totals for
 * the same filter. A selected result is routed by its ObjectType, either to the navigation helper
 * to open the transaction or to one of eleven quick-view panels. The panels are injected in the
 * constructor, initialized in InitializeInternal before the base runs, switched so that at most
 * one is visible in ShowQuickView, and destroyed and nulled in DestroyInternal. Two name-lookup
 * commands fill the customer and vendor pickers one page at a time.
 */
using MireDex.Client.Commands;
using Microsoft.VisualStudio.Threading;
using OMS.Domain.Models.Filter;
using OMS.Models.Shared.Customer;
using OMS.Models.Shared.Filter;
using OMS.Models.Shared.Filter.Vendor;
using OMS.Models.Shared.QuickSearch;
using OMS.Models.Shared.Vendor;
using OMS.Remote.Services;
using OMS.Remote.Services.Customer;
using OMS.Shared.Common.Enums;
using OMS.Utils;
using OMS.Utils.Helpers.Messenger;
using OMS.ViewModels.AssemblyOrder.DetailedPanels;
using OMS.ViewModels.Bill.BulkPayments.DetailedPanels;
using OMS.ViewModels.Bill.QuickView;
using OMS.ViewModels.Core.Base;
using OMS.ViewModels.Core.ColumnPicker;
using OMS.ViewModels.Core.Locators;
using OMS.ViewModels.Core.Navigation;
using OMS.ViewModels.CustomerCredit.QuickView;
using OMS.ViewModels.Invoice.BulkPayments.DetailedPanels;
using OMS.ViewModels.Invoice.QuickView;
using OMS.ViewModels.ItemReceipt.Edit.DetailedPanels;
using OMS.ViewModels.PurchaseOrder.QuickView;
using OMS.ViewModels.SaleOrder.QuickView;
using OMS.ViewModels.ShipOrders.DetailedPanels;
using OMS.ViewModels.VendorCredit.QuickView;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace OMS.ViewModels.QuickSearch
{
    /// <summary>
    /// Result rows and list items share the type SearchOrderListDto, so no conversion is needed and
    /// MapSearchResultToItems passes rows through unchanged.
    /// </summary>
    public class QuickSearchViewModel : ListViewModel<SearchOrderListDto, QuickSearchFilter, SearchOrderListDto>
    {
        /// <summary>
        /// Customer lookups for the picker go through SearchCustomersByName.
        /// </summary>
        private readonly CustomerService _customerService;
        /// <summary>
        /// Vendor lookups for the picker go through SearchVendorsByName.
        /// </summary>
        private readonly VendorService _vendorService;
        /// <summary>
        /// The same service is also passed to the base constructor; this reference is used only to
        /// load totals in RefreshCounters.
        /// </summary>
        private readonly QuickSearchService _service;
        /// <summary>
        /// Opens the full transaction from EditModel, keyed by object type and id.
        /// </summary>
        private readonly ITransactionNavigationHelper _transactionNavigationHelper;

        /// <summary>
        /// Backing fields for the search criteria. They do nothing until ApplySearchParams copies
        /// them into Filter at the start of each load.
        /// </summary>
        private string _barcode;
        private string _orderNumber;
        private CustomerShortDto _customer;
        private VendorListDto _vendor;
        private decimal? _amountFrom;
        private decimal? _amountTo;
        private string _creditCardNumber;
        private string _buyerName;
        private string _trackingNumber;
        private string _shipTo;
        private string _description;
        private bool _fastSearch;

        /// <summary>
        /// Picker sources. The first page of a lookup replaces the collection and later pages are
        /// appended to it.
        /// </summary>
        private ObservableRangeCollection<CustomerShortDto> _customers;
        private ObservableRangeCollection<VendorListDto> _vendors;

        /// <summary>
        /// Filled by RefreshCounters, which is started without awaiting whenever a load begins at
        /// the first page.
        /// </summary>
        private QuickSearchTotals _totals;

        #region Commands

        #region Customers

        /// <summary>
        /// Runs SearchCustomersByName and reports whether the requested page held any customers.
        /// </summary>
        public AsyncDelegateCommand<SearchFilterModel> SearchCustomersByNameCommand =>
            GetAsyncCommand<AsyncDelegateCommand<SearchFilterModel>, SearchFilterModel>(() => SearchCustomersByNameCommand, SearchCustomersByName);

        #endregion

        #region Vendors

        /// <summary>
        /// Runs SearchVendorsByName and reports whether the requested page held any vendors.
        /// </summary>
        public AsyncDelegateCommand<SearchFilterModel> SearchVendorsByNameCommand =>
            GetAsyncCommand<AsyncDelegateCommand<SearchFilterModel>, SearchFilterModel>(() => SearchVendorsByNameCommand, SearchVendorsByName);

        #endregion

        /// <summary>
        /// Opens the quick-view panel that matches the selected row's ObjectType.
        /// </summary>
        public DelegateCommand ShowQuickViewCommand =>
            GetCommand(() => ShowQuickViewCommand, ShowQuickView);

        #endregion

        /// <summary>
        /// The panel instances are owned by this view model. It initializes them before its own
        /// initialization and destroys them in DestroyInternal.
        /// </summary>
        public QuickSearchViewModel(CustomerService customerService, VendorService vendorService, MireDex.Client.Utils.ViewParams viewParams, QuickSearchService service,
            OMS.ViewModels.Core.Navigation.NavigationManager navigationManager, Messenger messenger, ColumnSelectorViewModel columnSelector, ITransactionNavigationHelper transactionNavigationHelper,
            SaleOrderQuickViewPanelViewModel saleOrderQuickViewPanelViewModel, ShipOrderQuickViewPanelViewModel shipOrderQuickViewPanelViewModel,
            InvoiceQuickViewPanelViewModel invoiceQuickViewPanelViewModel, CustomerCreditQuickViewPanelViewModel customerCreditQuickViewPanelViewModel,
            PurchaseOrderQuickViewPanelViewModel purchaseOrderQuickViewPanelViewModel, 
            ItemReceiptQuickViewDetailedPanelViewModel itemReceiptQuickViewDetailedPanelViewModel,
            BillQuickViewDetailedPanelViewModel billQuickViewDetailedPanelViewModel,
            VendorCreditQuickViewDetailedPanelViewModel vendorCreditQuickViewDetailedPanelViewModel,
            AssemblyOrderQuickViewDetailedPanelViewModel assemblyOrderQuickViewDetailedPanelViewModel,
            InvoiceBulkPaymentQuickViewDetailedPanelViewModel invoiceBulkPaymentQuickViewDetailedPanelViewModel,
            BillPaymentQuickViewDetailedPanelViewModel billPaymentQuickViewDetailedPanelViewModel) :
            base(viewParams, service, navigationManager, messenger)
        {
            _customerService = customerService;
            _vendorService = vendorService;
            _service = service;
            _transactionNavigationHelper = transactionNavigationHelper;

            ColumnSelector = columnSelector;
            SaleOrderQuickViewDetailedPanel = saleOrderQuickViewPanelViewModel;
            ShipOrderQuickViewDetailedPanel = shipOrderQuickViewPanelViewModel;
            InvoiceQuickViewDetailedPanel = invoiceQuickViewPanelViewModel;
            CustomerCreditQuickViewDetailedPanel = customerCreditQuickViewPanelViewModel;
            PurchaseOrderQuickViewDetailedPanel = purchaseOrderQuickViewPanelViewModel;
            ItemReceiptQuickViewDetailedPanel = itemReceiptQuickViewDetailedPanelViewModel;
            BillQuickViewDetailedPanel = billQuickViewDetailedPanelViewModel;
            VendorCreditQuickViewDetailedPanel = vendorCreditQuickViewDetailedPanelViewModel;
            AssemblyOrderQuickViewDetailedPanel = assemblyOrderQuickViewDetailedPanelViewModel;
            InvoiceBulkPaymentQuickViewDetailedPanel = invoiceBulkPaymentQuickViewDetailedPanelViewModel;
            BillPaymentQuickViewDetailedPanel = billPaymentQuickViewDetailedPanelViewModel;
        }

        /// <summary>
        /// The panel properties stay settable because DestroyInternal sets each one to null after
        /// destroying it.
        /// </summary>
        public SaleOrderQuickViewPanelViewModel SaleOrderQuickViewDetailedPanel { get; set; }

        public ShipOrderQuickViewPanelViewModel ShipOrderQuickViewDetailedPanel { get; set; }

        public InvoiceQuickViewPanelViewModel InvoiceQuickViewDetailedPanel { get; set; }

        public CustomerCreditQuickViewPanelViewModel CustomerCreditQuickViewDetailedPanel { get; set; }

        public PurchaseOrderQuickViewPanelViewModel PurchaseOrderQuickViewDetailedPanel { get; set; }

        public ItemReceiptQuickViewDetailedPanelViewModel ItemReceiptQuickViewDetailedPanel { get; set; }

        public BillQuickViewDetailedPanelViewModel BillQuickViewDetailedPanel { get; set; }

        public VendorCreditQuickViewDetailedPanelViewModel VendorCreditQuickViewDetailedPanel { get; set; }

        public AssemblyOrderQuickViewDetailedPanelViewModel AssemblyOrderQuickViewDetailedPanel { get; set; }

        public InvoiceBulkPaymentQuickViewDetailedPanelViewModel InvoiceBulkPaymentQuickViewDetailedPanel { get; set; }

        public BillPaymentQuickViewDetailedPanelViewModel BillPaymentQuickViewDetailedPanel { get; set; }

        public override string NoItemsMessage => "No Orders found";

        /// <summary>
        /// Replaced as a whole on each totals load; SetProperty raises the change notification for
        /// bindings.
        /// </summary>
        public QuickSearchTotals Totals
        {
            get => _totals;
            set => SetProperty(ref _totals, value);
        }

        public string Barcode
        {
            get => _barcode;
            set => SetProperty(ref _barcode, value);
        }

        public string OrderNumber
        {
            get => _orderNumber;
            set => SetProperty(ref _orderNumber, value);
        }

        /// <summary>
        /// Only the Id of the chosen customer reaches the filter, so a null customer removes the
        /// customer criterion.
        /// </summary>
        public CustomerShortDto Customer
        {
            get => _customer;
            set => SetProperty(ref _customer, value);
        }

        /// <summary>
        /// Replaced by a new collection on the first lookup page, so bindings see a property change
        /// instead of a reset of the old list.
        /// </summary>
        public ObservableRangeCollection<CustomerShortDto> Customers
        {
            get => _customers;
            set => SetProperty(ref _customers, value);
        }

        /// <summary>
        /// Only the Id of the chosen vendor reaches the filter; null removes the criterion.
        /// </summary>
        public VendorListDto Vendor
        {
            get => _vendor;
            set => SetProperty(ref _vendor, value);
        }

        /// <summary>
        /// Sent to the filter as CardPaymentNumber.
        /// </summary>
        public string CreditCardNumber
        {
            get => _creditCardNumber;
            set => SetProperty(ref _creditCardNumber, value);
        }

        public ObservableRangeCollection<VendorListDto> Vendors
        {
            get => _vendors;
            set => SetProperty(ref _vendors, value);
        }

        /// <summary>
        /// Copied unchanged into Filter.AmountFrom; this class does not compare it with AmountTo.
        /// </summary>
        public decimal? AmountFrom
        {
            get => _amountFrom;
            set => SetProperty(ref _amountFrom, value);
        }

        public decimal? AmountTo
        {
            get => _amountTo;
            set => SetProperty(ref _amountTo, value);
        }

        public string BuyerName
        {
            get => _buyerName;
            set => SetProperty(ref _buyerName, value);
        }

        public string TrackingNumber
        {
            get => _trackingNumber;
            set => SetProperty(ref _trackingNumber, value);
        }

        /// <summary>
        /// Sent to the filter as ShipToAddress.
        /// </summary>
        public string ShipTo
        {
            get => _shipTo;
            set => SetProperty(ref _shipTo, value);
        }

        public string Description
        {
            get => _description;
            set => SetProperty(ref _description, value);
        }

        /// <summary>
        /// Reset to false, not null, by ClearFilter because it is a plain bool.
        /// </summary>
        public bool FastSearch
        {
            get => _fastSearch;
            set => SetProperty(ref _fastSearch, value);
        }

        /// <summary>
        /// Each panel is awaited in turn, so they initialize one after another. If one throws, the
        /// panels after it and the base initialization are skipped.
        /// </summary>
        protected override async Task<bool> InitializeInternal()
        {
            await SaleOrderQuickViewDetailedPanel.Initialize();
            await ShipOrderQuickViewDetailedPanel.Initialize();
            await InvoiceQuickViewDetailedPanel.Initialize();
            await CustomerCreditQuickViewDetailedPanel.Initialize();
            await PurchaseOrderQuickViewDetailedPanel.Initialize();
            await ItemReceiptQuickViewDetailedPanel.Initialize();
            await BillQuickViewDetailedPanel.Initialize();
            await VendorCreditQuickViewDetailedPanel.Initialize();
            await AssemblyOrderQuickViewDetailedPanel.Initialize();
            await InvoiceBulkPaymentQuickViewDetailedPanel.Initialize();
            await BillPaymentQuickViewDetailedPanel.Initialize();

            return await base.InitializeInternal();
        }

        /// <summary>
        /// The CanLoad flag keeps a second load from starting while one is running. A call that
        /// arrives during a load only records whether it was a search, and that search is replayed
        /// once the running load ends.
        /// </summary>
        protected override async Task LoadInternal(bool concat = false, bool isSearch = false, bool forceLoader = false)
        {
            if (!CanLoad)
            {
                // Only the latest blocked call counts: a blocked non-search call sets this back to
                // false and cancels an earlier pending search.
                RefreshSearch = isSearch;
                return;
            }

            try
            {
                CanLoad = false;
                // When paging, Skip is the number of rows already shown. With 50 items and Take
                // 25, the request fetches rows 50 to 74; a fresh load starts at 0.
                Filter.Skip = concat ? Items.Count : 0;
                Filter.Take = Take;

                // This must run before the IsEmpty check and the service calls so that both see
                // the criteria currently on screen.
                ApplySearchParams();

                if (Filter.Skip == 0)
                {
                    // Totals are only reloaded for a fresh first page, not when more pages are
                    // appended. The call is not awaited, so it runs alongside the search.
                    RefreshCountersEx(Filter).Forget();
                }

                IsFilterEmpty = Filter.IsEmpty;
                // With no criteria, the list is cleared and the counters reset without calling the
                // server.
                if (IsFilterEmpty)
                {
                    Items.Clear();
                    InitCounters();
                }
                else
                {
                    // The busy indicator appears only for a plain reload, or when forceLoader asks
                    // for it. Appending pages and running searches stay silent otherwise.
                    if ((!concat && !isSearch) || forceLoader)
                    {
                        this.Wait(true);
                    }

                    var data = await Service.Search(Filter);
                    var mappedData = MapSearchResults(data).ToList();

                    // A fresh load replaces all rows in one step; paging appends to the rows
                    // already shown.
                    if (!concat)
                    {
                        Items.ReplaceRange(mappedData);
                    }
                    else
                    {
                        Items.AddRange(mappedData);
                    }
                }

                // Evaluated after both the empty-filter branch and the server branch, so the empty
                // message also appears when the criteria are cleared.
                NoItems = Items.Count == 0;
                CanLoad = true;
            }
            catch (Exception)
            {
                throw;
            }
            finally
            {
                // Runs even when the search throws, so the busy indicator is hidden and loading is
                // unblocked after a failure.
                this.Wait(false);
                CanLoad = true;
            }

            // Reached only when the load did not throw. It replays a search that was requested
            // while this load was running, clearing the flag first so the replay does not loop.
            if (RefreshSearch)
            {
                RefreshSearch = false;
                await Search();
            }
        }

        /// <summary>
        /// Called through RefreshCountersEx from LoadInternal with the filter already filled by
        /// ApplySearchParams.
        /// </summary>
        protected override async Task RefreshCounters()
        {
            Totals = await _service.LoadTotals(Filter);
        }

        /// <summary>
        /// Does nothing when no row is selected or the row has no id.
        /// </summary>
        protected override void EditModel()
        {
            var model = SelectedModel;
            if (model?.Id == null)
            {
                return;
            }

            // Each case opens its transaction without awaiting, so this method returns before the
            // transaction opens. Only Payment passes AssignedId as the third argument; every other
            // case passes null. Object types with no case here, such as VendorPayment, are
            // ignored.
            switch (SelectedModel.ObjectType)
            {
                case BusinessObjectType.SaleOrder:
                    _transactionNavigationHelper.OpenTransaction(BusinessObjectType.SaleOrder, SelectedModel.Id!.Value, null).Forget();
                    break;

                case BusinessObjectType.ShipOrder:
                    _transactionNavigationHelper.OpenTransaction(BusinessObjectType.ShipOrder, SelectedModel.Id!.Value, null).Forget();
                    break;

                case BusinessObjectType.Invoice:
                    _transactionNavigationHelper.OpenTransaction(BusinessObjectType.Invoice, SelectedModel.Id!.Value, null).Forget();
                    break;

                case BusinessObjectType.CustomerCredit:
                    _transactionNavigationHelper.OpenTransaction(BusinessObjectType.CustomerCredit, SelectedModel.Id!.Value, null).Forget();
                    break;

                case BusinessObjectType.PurchaseOrder:
                    _transactionNavigationHelper.OpenTransaction(BusinessObjectType.PurchaseOrder, SelectedModel.Id!.Value, null).Forget();
                    break;

                case BusinessObjectType.ItemReceipt:
                    _transactionNavigationHelper.OpenTransaction(BusinessObjectType.ItemReceipt, SelectedModel.Id!.Value, null).Forget();
                    break;

                case BusinessObjectType.Bill:
                    _transactionNavigationHelper.OpenTransaction(BusinessObjectType.Bill, SelectedModel.Id!.Value, null).Forget();
                    break;

                case BusinessObjectType.AssemblyOrder:
                    _transactionNavigationHelper.OpenTransaction(BusinessObjectType.AssemblyOrder, SelectedModel.Id!.Value, null).Forget();
                    break;

                case BusinessObjectType.TransferOrder:
                    _transactionNavigationHelper.OpenTransaction(BusinessObjectType.TransferOrder, SelectedModel.Id!.Value, null).Forget();
                    break;

                case BusinessObjectType.Payment:
                    _transactionNavigationHelper.OpenTransaction(BusinessObjectType.Payment, SelectedModel.Id!.Value, SelectedModel.AssignedId).Forget();
                    break;

                case BusinessObjectType.VendorCredit:
                    _transactionNavigationHelper.OpenTransaction(BusinessObjectType.VendorCredit, SelectedModel.Id!.Value, null).Forget();
                    break;

                case BusinessObjectType.CustomerQuote:
                    _transactionNavigationHelper.OpenTransaction(BusinessObjectType.CustomerQuote, SelectedModel.Id!.Value, null).Forget();
                    break;
            }
        }

        /// <summary>
        /// The base is torn down first. Each panel is then destroyed and nulled, and the null
        /// checks make a repeated call skip panels that are already gone.
        /// </summary>
        protected override void DestroyInternal()
        {
            base.DestroyInternal();

            if (SaleOrderQuickViewDetailedPanel != null)
            {
                SaleOrderQuickViewDetailedPanel.Destroy();
                SaleOrderQuickViewDetailedPanel = null;
            }
            if (ShipOrderQuickViewDetailedPanel != null)
            {
                ShipOrderQuickViewDetailedPanel.Destroy();
                ShipOrderQuickViewDetailedPanel = null;
            }
            if (InvoiceQuickViewDetailedPanel != null)
            {
                InvoiceQuickViewDetailedPanel.Destroy();
                InvoiceQuickViewDetailedPanel = null;
            }
            if (CustomerCreditQuickViewDetailedPanel != null)
            {
                CustomerCreditQuickViewDetailedPanel.Destroy();
                CustomerCreditQuickViewDetailedPanel = null;
            }
            if (PurchaseOrderQuickViewDetailedPanel != null)
            {
                PurchaseOrderQuickViewDetailedPanel.Destroy();
                PurchaseOrderQuickViewDetailedPanel = null;
            }
            if (ItemReceiptQuickViewDetailedPanel != null)
            {
                ItemReceiptQuickViewDetailedPanel.Destroy();
                ItemReceiptQuickViewDetailedPanel = null;
            }
            if (BillQuickViewDetailedPanel != null)
            {
                BillQuickViewDetailedPanel.Destroy();
                BillQuickViewDetailedPanel = null;
            }
            if (VendorCreditQuickViewDetailedPanel != null)
            {
                VendorCreditQuickViewDetailedPanel.Destroy();
                VendorCreditQuickViewDetailedPanel = null;
            }
            if (AssemblyOrderQuickViewDetailedPanel != null)
            {
                AssemblyOrderQuickViewDetailedPanel.Destroy();
                AssemblyOrderQuickViewDetailedPanel = null;
            }
            if (InvoiceBulkPaymentQuickViewDetailedPanel != null)
            {
                InvoiceBulkPaymentQuickViewDetailedPanel.Destroy();
                InvoiceBulkPaymentQuickViewDetailedPanel = null;
            }
            if (BillPaymentQuickViewDetailedPanel != null)
            {
                BillPaymentQuickViewDetailedPanel.Destroy();
                BillPaymentQuickViewDetailedPanel = null;
            }
        }

        protected override IEnumerable<SearchOrderListDto> MapSearchResultToItems(IEnumerable<SearchOrderListDto> items)
        {
            return items;
        }

        /// <summary>
        /// Copies every criterion into Filter, including nulls. A cleared field therefore removes
        /// its condition from the next request instead of leaving the old value in place.
        /// </summary>
        protected override void ApplySearchParams()
        {
            Filter.Barcode = Barcode;
            Filter.OrderNumber = OrderNumber;
            Filter.CustomerId = Customer?.Id;
            Filter.VendorId = Vendor?.Id;
            Filter.CardPaymentNumber = CreditCardNumber;
            Filter.AmountFrom = AmountFrom;
            Filter.AmountTo = AmountTo;
            Filter.BuyerName = BuyerName;
            Filter.TrackingNumber = TrackingNumber;
            Filter.ShipToAddress = ShipTo;
            Filter.Description = Description;
            Filter.FastSearch = FastSearch;
        }

        /// <summary>
        /// Resets all twelve criteria, refreshes the column selector, then searches again with the
        /// emptied criteria.
        /// </summary>
        protected override async Task ClearFilter()
        {
            Barcode = null;
            OrderNumber = null;
            Customer = null;
            Vendor = null;
            CreditCardNumber = null;
            AmountFrom = null;
            AmountTo = null;
            BuyerName = null;
            TrackingNumber = null;
            ShipTo = null;
            Description = null;
            FastSearch = false;

            ColumnSelector.Refresh();

            await Search(true);
        }

        /// <summary>
        /// Defines five columns in display order and registers them under the GlobalSearch key. The
        /// result of ColumnSelector.Init becomes the result of this method.
        /// </summary>
        protected override async Task<bool> InitColumnPicker()
        {
            var colItems = new List<ColumnSelectorItemViewModel>();

            // Each column gets its own item resolved from the dependency container and is then
            // labelled through Map.
            var item = DependencyLocatorBase.DependencyContainer.Resolve<ColumnSelectorItemViewModel>();
            item.Map("Order #");
            colItems.Add(item);

            item = DependencyLocatorBase.DependencyContainer.Resolve<ColumnSelectorItemViewModel>();
            item.Map("Date");
            colItems.Add(item);

            item = DependencyLocatorBase.DependencyContainer.Resolve<ColumnSelectorItemViewModel>();
            item.Map("Assigned");
            colItems.Add(item);

            item = DependencyLocatorBase.DependencyContainer.Resolve<ColumnSelectorItemViewModel>();
            item.Map("Ship to address");
            colItems.Add(item);

            item = DependencyLocatorBase.DependencyContainer.Resolve<ColumnSelectorItemViewModel>();
            item.Map("Total");
            colItems.Add(item);

            return await ColumnSelector.Init(colItems, "GlobalSearch");
        }

        #region Command Impl

        #region Customers and Vendors

        /// <summary>
        /// Fetches one page of customers by name. A request with Skip 0 starts a new list and any
        /// later offset appends to the current one. The return value is true when the page was not
        /// empty.
        /// </summary>
        private async Task<bool> SearchCustomersByName(SearchFilterModel filter)
        {
            var customers = await _customerService.SearchCustomersByName(filter);

            if (filter.Skip == 0)
            {
                Customers = new ObservableRangeCollection<CustomerShortDto>(customers);
            }
            else
            {
                Customers.AddRange(customers);
            }

            return customers.Any();
        }

        private async Task<bool> SearchVendorsByName(SearchFilterModel filter)
        {
            // The picker's filter is turned into a name filter and then into a vendor filter
            // before the vendor service is called.
            var vendors = await _vendorService.SearchVendors(VendorBaseFilter.FromNameFilter(filter.GetNameFilter()));

            // As with customers, Skip 0 starts a new vendor list and later pages are appended.
            if (filter.Skip == 0)
            {
                Vendors = new ObservableRangeCollection<VendorListDto>(vendors);
            }
            else
            {
                Vendors.AddRange(vendors);
            }

            return vendors.Any();
        }

        #endregion

        /// <summary>
        /// Does nothing when no row is selected or the row has no id.
        /// </summary>
        private void ShowQuickView()
        {
            var model = SelectedModel;
            if (model?.Id == null)
            {
                return;
            }

            // Every panel is hidden first, so at most one panel is left visible. A row whose type
            // has no case below ends with all panels hidden.
            SaleOrderQuickViewDetailedPanel.IsVisiblePanel = false;
            ShipOrderQuickViewDetailedPanel.IsVisiblePanel = false;
            InvoiceQuickViewDetailedPanel.IsVisiblePanel = false;
            CustomerCreditQuickViewDetailedPanel.IsVisiblePanel = false;
            PurchaseOrderQuickViewDetailedPanel.IsVisiblePanel = false;
            ItemReceiptQuickViewDetailedPanel.IsVisiblePanel = false;
            BillQuickViewDetailedPanel.IsVisiblePanel = false;
            VendorCreditQuickViewDetailedPanel.IsVisiblePanel = false;
            AssemblyOrderQuickViewDetailedPanel.IsVisiblePanel = false;
            InvoiceBulkPaymentQuickViewDetailedPanel.IsVisiblePanel = false;
            BillPaymentQuickViewDetailedPanel.IsVisiblePanel = false;

            // Payment rows open in the invoice bulk-payment panel. VendorPayment rows use the
            // bill-payment panel through ShowFor, which also receives the object type.
            // TransferOrder and CustomerQuote rows can be opened by EditModel but have no quick
            // view here.
            switch (SelectedModel.ObjectType)
            {
                case BusinessObjectType.SaleOrder:
                    SaleOrderQuickViewDetailedPanel.Show(SelectedModel.Id!.Value);
                    break;

                case BusinessObjectType.ShipOrder:
                    ShipOrderQuickViewDetailedPanel.Show(SelectedModel.Id!.Value);
                    break;

                case BusinessObjectType.Invoice:
                    InvoiceQuickViewDetailedPanel.Show(SelectedModel.Id!.Value);
                    break;

                case BusinessObjectType.CustomerCredit:
                    CustomerCreditQuickViewDetailedPanel.Show(SelectedModel.Id!.Value);
                    break;

                case BusinessObjectType.PurchaseOrder:
                    PurchaseOrderQuickViewDetailedPanel.Show(SelectedModel.Id!.Value);
                    break;

                case BusinessObjectType.ItemReceipt:
                    ItemReceiptQuickViewDetailedPanel.Show(SelectedModel.Id!.Value);
                    break;

                case BusinessObjectType.Bill:
                    BillQuickViewDetailedPanel.Show(SelectedModel.Id!.Value);
                    break;

                case BusinessObjectType.AssemblyOrder:
                    AssemblyOrderQuickViewDetailedPanel.Show(SelectedModel.Id!.Value);
                    break;

                case BusinessObjectType.Payment:
                    InvoiceBulkPaymentQuickViewDetailedPanel.Show(SelectedModel.Id!.Value);
                    break;

                case BusinessObjectType.VendorCredit:
                    VendorCreditQuickViewDetailedPanel.Show(SelectedModel.Id!.Value);
                    break;

                case BusinessObjectType.VendorPayment:
                    BillPaymentQuickViewDetailedPanel.ShowFor(BusinessObjectType.VendorPayment, SelectedModel.Id!.Value);
                    break;
            }
        }

        #endregion
    }
}
