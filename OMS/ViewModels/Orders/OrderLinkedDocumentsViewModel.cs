/*
 * Shows, read-only, the documents linked to one sale order: sale orders, invoices, purchase
 * orders, bills, ship orders, transfer requests, transfer orders and quote requests, each in its
 * own list view model, plus eight quick-view panels that open a single record. Initialization
 * reads the order id and draft flag from the view parameters, waits three seconds, then builds
 * each list the current user's roles allow. Each list's Items collection is watched through a weak
 * collection-changed handler that sets a Show flag for the view. Refresh re-reads the parameters
 * and creates missing lists or reloads existing ones. Destroy tears everything down and bumps a
 * generation counter so a pending delayed build does nothing.
 */
using System;
using System.Threading.Tasks;
using MireDex.Client.ViewModels;
using MireDex.Client.Utils;
using OMS.Core.Base.Security;
using OMS.Domain.Models.Bill;
using OMS.Domain.Models.Invoice;
using OMS.Domain.Models.SaleOrders;
using OMS.Domain.Models.ShipOrders;
using OMS.Models.Shared.Filter;
using OMS.Models.Shared.Filter.Bill;
using OMS.Remote.Services.Orders.ShipOrder;
using OMS.Shared.Common.Enums;
using OMS.Shared.Common.Enums.QuoteRequest;
using OMS.Shared.Common.Enums.TransferOrder;
using OMS.Utils.Helpers.Messenger;
using OMS.ViewModels.Bill.List;
using OMS.ViewModels.Bill.QuickView;
using OMS.ViewModels.Core.Base;
using OMS.ViewModels.Customer.DetailedPanels;
using OMS.ViewModels.Core.Locators;
using OMS.ViewModels.Core.Navigation;
using OMS.ViewModels.Core.Validation;
using OMS.ViewModels.Invoice.List;
using OMS.ViewModels.Invoice.QuickView;
using OMS.ViewModels.ItemReceipt.Edit.DetailedPanels;
using OMS.ViewModels.Orders.Models;
using OMS.ViewModels.PurchaseOrder.List;
using OMS.ViewModels.PurchaseOrder.QuickView;
using OMS.ViewModels.QuoteRequest.List;
using OMS.ViewModels.SaleOrder.List;
using OMS.ViewModels.SaleOrder.QuickView;
using OMS.ViewModels.ShipOrders.DetailedPanels;
using OMS.ViewModels.ShipOrders.List;
using OMS.ViewModels.TransferOrder.DetailedPanels;
using OMS.ViewModels.TransferOrder.List;
using System.Collections.Specialized;
using OMS.Models.Shared.ShipOrder;

namespace OMS.ViewModels.Orders
{
    /// <summary>
    /// Every list follows one pattern: an Init method, a collection-changed handler, a branch in
    /// both Refresh and InitializeInternal, and a teardown block in DestroyInternal.
    /// </summary>
    public class OrderLinkedDocumentsViewModel : EditViewModel
    {
        /// <summary>
        /// Role checks go through a null-conditional chain, so a missing manager, user or role set
        /// counts as not having the role.
        /// </summary>
        private readonly SecurityManager _securityManager;
        /// <summary>
        /// Used only to ask whether any ship orders are linked to the sale order, apart from the
        /// ship order list itself.
        /// </summary>
        private readonly ShipOrderService _shipOrderService;
        /// <summary>
        /// Each list stays null until its Init method runs, and it is null again after
        /// DestroyInternal.
        /// </summary>
        private SaleOrdersListViewModel _saleOrders;
        private InvoiceListViewModel _invoices;
        private PurchaseOrderListViewModel _purchaseOrders;
        private BillListViewModel _bills;
        private ShipOrdersListViewModel _shipOrders;
        private TransferOrderListViewModel _transferOrders;
        /// <summary>
        /// Same type as _transferOrders; the two lists differ only in the status filter set in
        /// their Init methods.
        /// </summary>
        private TransferOrderListViewModel _transferRequests;
        private QuoteRequestListViewModel _quoteRequests;
        /// <summary>
        /// Quick-view panels come from the constructor rather than the locator, are never
        /// recreated, and are nulled on destroy.
        /// </summary>
        private InvoiceQuickViewPanelViewModel _invoiceQuickViewDetailedPanel;
        private ItemReceiptQuickViewDetailedPanelViewModel _itemReceiptQuickViewDetailedPanel;
        private ShipOrderQuickViewPanelViewModel _shipOrderQuickViewDetailedPanel;
        private PurchaseOrderQuickViewPanelViewModel _purchaseOrderQuickViewDetailedPanel;
        private BillQuickViewDetailedPanelViewModel _billQuickViewDetailedPanel;
        private TransferOrderQuickViewPanelViewModel _transferOrderQuickViewDetailedPanel;
        private SaleOrderQuickViewPanelViewModel _saleOrderQuickViewDetailedPanel;
        private CustomerQuickViewDetailedPanelViewModel _customerQuickViewDetailedPanel;
        private bool _showAllShipOrders;
        /// <summary>
        /// Captured by InitializeInternal before its delay and incremented by DestroyInternal; a
        /// different value after the delay means the view was destroyed while waiting, so no lists
        /// are built.
        /// </summary>
        private int _initGeneration;

        /// <summary>
        /// Only stores dependencies; no list is created here, since lists need the order id from
        /// the view parameters.
        /// </summary>
        public OrderLinkedDocumentsViewModel(
            IValidationManager validationManager,
            ViewParams viewParams,
            NavigationManager navigationManager, 
            Messenger messenger,
            SecurityManager securityManager,
            ShipOrderService shipOrderService,
            InvoiceQuickViewPanelViewModel invoiceQuickViewPanelViewModel,
            ItemReceiptQuickViewDetailedPanelViewModel itemReceiptQuickViewDetailedPanelViewModel,
            ShipOrderQuickViewPanelViewModel shipOrderQuickViewPanelViewModel,
            PurchaseOrderQuickViewPanelViewModel purchaseOrderQuickViewPanelViewModel,
            BillQuickViewDetailedPanelViewModel billQuickViewDetailedPanelViewModel,
            TransferOrderQuickViewPanelViewModel transferOrderQuickViewPanelViewModel,
            SaleOrderQuickViewPanelViewModel saleOrderQuickViewPanelViewModel,
            CustomerQuickViewDetailedPanelViewModel customerQuickViewDetailedPanelViewModel) : base(
            validationManager,
            viewParams,
            navigationManager, 
            messenger)
        {
            this._securityManager = securityManager;
            this._shipOrderService = shipOrderService;
            this.InvoiceQuickViewDetailedPanel = invoiceQuickViewPanelViewModel;
            this.ItemReceiptQuickViewDetailedPanel = itemReceiptQuickViewDetailedPanelViewModel;
            this.ShipOrderQuickViewDetailedPanel = shipOrderQuickViewPanelViewModel;
            this.PurchaseOrderQuickViewDetailedPanel = purchaseOrderQuickViewPanelViewModel;
            this.BillQuickViewDetailedPanel = billQuickViewDetailedPanelViewModel;
            this.TransferOrderQuickViewDetailedPanel = transferOrderQuickViewPanelViewModel;
            this.SaleOrderQuickViewDetailedPanel = saleOrderQuickViewPanelViewModel;
            this.CustomerQuickViewDetailedPanel = customerQuickViewDetailedPanelViewModel;
        }
        
        /// <summary>
        /// Plain auto-properties with no notification of their own; the collection-changed handlers
        /// set them and raise PropertyChanged by hand.
        /// </summary>
        public bool ShowSaleOrders { get; set; }
        public bool ShowPurchaseOrders { get; set; }
        public bool ShowInvoices { get; set; }
        public bool ShowBills { get; set; }
        /// <summary>
        /// Written by two paths: the ship order collection handler, which can only set it to true,
        /// and LoadHasAnyLinkedShipOrders, which sets it from a server count.
        /// </summary>
        public bool HasAnyLinkedShipOrders { get; set; }
        public bool ShowTransferOrders { get; set; }
        public bool ShowTransferRequests { get; set; }
        public bool ShowQuoteRequests { get; set; }

        public bool ShowAllShipOrders
        {
            get => this._showAllShipOrders;
        }

        /// <summary>
        /// List properties raise PropertyChanged on set, so the view rebinds when a list is created
        /// or cleared through the property.
        /// </summary>
        public SaleOrdersListViewModel SaleOrders
        {
            get => this._saleOrders;
            private set { this._saleOrders = value; this.RaisePropertyChanged(() => this.SaleOrders); }
        }

        public InvoiceListViewModel Invoices
        {
            get => this._invoices;
            private set { this._invoices = value; this.RaisePropertyChanged(() => this.Invoices); }
        }

        public PurchaseOrderListViewModel PurchaseOrders
        {
            get => this._purchaseOrders;
            private set { this._purchaseOrders = value; this.RaisePropertyChanged(() => this.PurchaseOrders); }
        }

        public BillListViewModel Bills
        {
            get => this._bills;
            private set { this._bills = value; this.RaisePropertyChanged(() => this.Bills); }
        }

        public ShipOrdersListViewModel ShipOrders
        {
            get => this._shipOrders;
            private set { this._shipOrders = value; this.RaisePropertyChanged(() => this.ShipOrders); }
        }

        /// <summary>
        /// Set to true only in InitShipOrders; nothing in this class sets it back to false.
        /// </summary>
        public bool CanViewShipOrders { get; set; }
        public TransferOrderListViewModel TransferOrders
        {
            get => this._transferOrders;
            private set { this._transferOrders = value; this.RaisePropertyChanged(() => this.TransferOrders); }
        }

        public TransferOrderListViewModel TransferRequests
        {
            get => this._transferRequests;
            private set { this._transferRequests = value; this.RaisePropertyChanged(() => this.TransferRequests); }
        }

        public QuoteRequestListViewModel QuoteRequests
        {
            get => this._quoteRequests;
            private set { this._quoteRequests = value; this.RaisePropertyChanged(() => this.QuoteRequests); }
        }

        /// <summary>
        /// Filled from the view parameters under the key "InputModel", taken from nameof, so
        /// renaming this property changes the key it is read by.
        /// </summary>
        private OrderLinkedDocumentsInputModel InputModel { get; set; }

        /// <summary>
        /// Unlike the list properties, panel setters raise no change notification.
        /// </summary>
        public InvoiceQuickViewPanelViewModel InvoiceQuickViewDetailedPanel
        {
            get => this._invoiceQuickViewDetailedPanel;
            private set => this._invoiceQuickViewDetailedPanel = value;
        }

        public ItemReceiptQuickViewDetailedPanelViewModel ItemReceiptQuickViewDetailedPanel
        {
            get => this._itemReceiptQuickViewDetailedPanel;
            private set => this._itemReceiptQuickViewDetailedPanel = value;
        }

        public ShipOrderQuickViewPanelViewModel ShipOrderQuickViewDetailedPanel
        {
            get => this._shipOrderQuickViewDetailedPanel;
            private set => this._shipOrderQuickViewDetailedPanel = value;
        }

        public PurchaseOrderQuickViewPanelViewModel PurchaseOrderQuickViewDetailedPanel
        {
            get => this._purchaseOrderQuickViewDetailedPanel;
            private set => this._purchaseOrderQuickViewDetailedPanel = value;
        }

        public BillQuickViewDetailedPanelViewModel BillQuickViewDetailedPanel
        {
            get => this._billQuickViewDetailedPanel;
            private set => this._billQuickViewDetailedPanel = value;
        }

        public TransferOrderQuickViewPanelViewModel TransferOrderQuickViewDetailedPanel
        {
            get => this._transferOrderQuickViewDetailedPanel;
            private set => this._transferOrderQuickViewDetailedPanel = value;
        }

        public SaleOrderQuickViewPanelViewModel SaleOrderQuickViewDetailedPanel
        {
            get => this._saleOrderQuickViewDetailedPanel;
            private set => this._saleOrderQuickViewDetailedPanel = value;
        }

        public CustomerQuickViewDetailedPanelViewModel CustomerQuickViewDetailedPanel
        {
            get => this._customerQuickViewDetailedPanel;
            private set => this._customerQuickViewDetailedPanel = value;
        }

        /// <summary>
        /// Reloads the lists on demand. A list is created when the user has the role and the list
        /// does not exist yet; otherwise any existing list reloads its data without being awaited.
        /// </summary>
        public void Refresh()
        {
            // Re-reads the input model first, so the order id and draft flag reflect the current
            // view parameters.
            this.InitViewParamsInternal();

            var orderId = this.InputModel?.OrderId;
            // With no input model this defaults to false, so Refresh treats the order as
            // non-draft; InitializeInternal uses true for the same case.
            var isDraft = this.InputModel?.IsDraft ?? false;

            // If the role is missing and the list is null, the else branch does nothing through
            // ?.; if the role is missing but the list exists, the list is still reloaded.
            if(this._securityManager?.CurrentUser?.Roles?.Contains(UserRoles.SaleOrderViewToEdit) == true && this.SaleOrders == null)
            {
                this.InitSaleOrders(orderId);
            }
            else
            {
                _ = this.SaleOrders?.RefreshData();
            }

            if (this._securityManager?.CurrentUser?.Roles?.Contains(UserRoles.InvoiceViewToEdit) == true && this.Invoices == null)
            {
                this.InitInvoices(orderId);
            }
            else
            {
                _ = this.Invoices?.RefreshData();
            }

            // Draft orders show only sale orders and invoices; the remaining lists are neither
            // created nor reloaded.
            if (!isDraft)
            {
                if (this._securityManager?.CurrentUser?.Roles?.Contains(UserRoles.PurchaseOrderViewToEdit) == true && this.PurchaseOrders == null)
                {
                    this.InitPurchaseOrders(orderId);
                }
                else
                {
                    _ = this.PurchaseOrders?.RefreshData();
                }

                if (this._securityManager?.CurrentUser?.Roles?.Contains(UserRoles.BillViewToEdit) == true && this.Bills == null)
                {
                    this.InitBills(orderId);
                }
                else
                {
                    _ = this.Bills?.RefreshData();
                }

                if (this._securityManager?.CurrentUser?.Roles?.Contains(UserRoles.ShipViewToEdit) == true && this.ShipOrders == null)
                {
                    this.InitShipOrders(orderId);
                }
                else
                {
                    _ = this.ShipOrders?.RefreshData();
                }

                // Both transfer lists share one role. Unlike the other lists, there is no reload
                // branch outside the role check, so without the role existing transfer lists are
                // left as they are.
                if (this._securityManager?.CurrentUser?.Roles?.Contains(UserRoles.TransferOrderViewToEdit) == true)
                {
                    if (this.TransferRequests == null)
                    {
                        this.InitTransferRequests(orderId);
                    }
                    else
                    {
                        _ = this.TransferRequests?.RefreshData();
                    }

                    if(this.TransferOrders == null)
                    {
                        this.InitTransferOrders(orderId);
                    }
                    else
                    {
                        _ = this.TransferOrders?.RefreshData();
                    }
                }

                // Quote requests have no role check and are created or reloaded for every
                // non-draft order.
                if (this.QuoteRequests == null)
                {
                    this.InitQuoteRequests(orderId);
                }
                else
                {
                    _ = this.QuoteRequests?.RefreshData();
                }
            }
        }

        /// <summary>
        /// Only one quick-view panel is open at a time. All eight are hidden first, then the panel
        /// for the given type is shown. A type with no matching case leaves every panel hidden.
        /// </summary>
        public void ShowQuickView(
            BusinessObjectType type,
            long id)
        {
            // Panels are dereferenced without null checks, so this must not be called after
            // DestroyInternal has nulled them.
            this.InvoiceQuickViewDetailedPanel.IsVisiblePanel = false;
            this.ItemReceiptQuickViewDetailedPanel.IsVisiblePanel = false;
            this.ShipOrderQuickViewDetailedPanel.IsVisiblePanel = false;
            this.PurchaseOrderQuickViewDetailedPanel.IsVisiblePanel = false;
            this.BillQuickViewDetailedPanel.IsVisiblePanel = false;
            this.TransferOrderQuickViewDetailedPanel.IsVisiblePanel = false;
            this.SaleOrderQuickViewDetailedPanel.IsVisiblePanel = false;
            this.CustomerQuickViewDetailedPanel.IsVisiblePanel = false;

            switch (type)
            {
                case BusinessObjectType.Invoice:
                    this.InvoiceQuickViewDetailedPanel.Show(id);
                    break;
                case BusinessObjectType.ItemReceipt:
                    this.ItemReceiptQuickViewDetailedPanel.Show(id);
                    break;
                case BusinessObjectType.ShipOrder:
                    this.ShipOrderQuickViewDetailedPanel.Show(id);
                    break;
                case BusinessObjectType.PurchaseOrder:
                    this.PurchaseOrderQuickViewDetailedPanel.Show(id);
                    break;
                case BusinessObjectType.Bill:
                    this.BillQuickViewDetailedPanel.Show(id);
                    break;
                // Ship order transfers open in the transfer order panel, not the ship order panel.
                case BusinessObjectType.ShipOrderTransfer:
                    this.TransferOrderQuickViewDetailedPanel.Show(id);
                    break;
                case BusinessObjectType.SaleOrder:
                    this.SaleOrderQuickViewDetailedPanel.Show(id);
                    break;
                case BusinessObjectType.Customer:
                    this.CustomerQuickViewDetailedPanel.Show(id);
                    break;
            }
        }
        
        /// <summary>
        /// Called by Refresh as well as the base initialization path, replacing InputModel each
        /// time.
        /// </summary>
        protected override void InitViewParamsInternal()
        {
            this.InputModel = this.ViewParams.Get<OrderLinkedDocumentsInputModel>(nameof(this.InputModel));
        }

        /// <summary>
        /// Builds the lists after a delay, then starts initializing the quick-view panels.
        /// </summary>
        protected override async Task<bool> InitializeInternal()
        {        
            await base.InitializeInternal();

            var id = this.InputModel?.OrderId;
            // Defaults to true here, but with no input model id is null as well, so the delayed
            // step returns before reading it.
            var isDraft = this.InputModel?.IsDraft ?? true;
            // Captured before the delay, so the continuation compares against the value as it was
            // when initialization began.
            var generation = this._initGeneration;

            // The continuation is scheduled on the current synchronization context, which must
            // exist when this line runs, so the Init methods set bindable properties on the UI
            // thread. Because the continuation is awaited, this method finishes only after the
            // lists are built or skipped.
            await Task.Delay(3000).ContinueWith(e =>
            {
                // Skips everything when there is no order id, or when DestroyInternal ran during
                // the three-second wait. For example, generation 0 captured, then destroy makes
                // the field 1, so the check returns.
                if (!id.HasValue || generation != this._initGeneration) return;

                if (this._securityManager?.CurrentUser?.Roles?.Contains(UserRoles.SaleOrderViewToEdit) == true)
                {
                    this.InitSaleOrders(id);
                }

                if (this._securityManager?.CurrentUser?.Roles?.Contains(UserRoles.InvoiceViewToEdit) == true)
                {
                    this.InitInvoices(id);
                }

                // As in Refresh, draft orders get no purchase order, bill, ship order, transfer or
                // quote lists.
                if (!isDraft)
                {
                    if (this._securityManager?.CurrentUser?.Roles?.Contains(UserRoles.PurchaseOrderViewToEdit) == true)
                    {
                        this.InitPurchaseOrders(id);
                    }

                    if (this._securityManager?.CurrentUser?.Roles?.Contains(UserRoles.BillViewToEdit) == true)
                    {
                        this.InitBills(id);
                    }

                    if (this._securityManager?.CurrentUser?.Roles?.Contains(UserRoles.ShipViewToEdit) == true)
                    {
                        this.InitShipOrders(id);
                    }

                    if (this._securityManager?.CurrentUser?.Roles?.Contains(UserRoles.TransferOrderViewToEdit) == true)
                    {
                        this.InitTransferRequests(id);
                        this.InitTransferOrders(id);
                    }

                    // Quote requests are built for every non-draft order, regardless of role.
                    this.InitQuoteRequests(id);
                }
            }, TaskScheduler.FromCurrentSynchronizationContext());

            // The null-conditional calls matter because DestroyInternal may have nulled the panels
            // during the delay. Each Initialize call is started but not awaited.
            _ =  this.InvoiceQuickViewDetailedPanel?.Initialize();
            _ =  this.ItemReceiptQuickViewDetailedPanel?.Initialize();
            _ =  this.ShipOrderQuickViewDetailedPanel?.Initialize();
            _ =  this.PurchaseOrderQuickViewDetailedPanel?.Initialize();
            _ =  this.BillQuickViewDetailedPanel?.Initialize(); 
            _ =  this.TransferOrderQuickViewDetailedPanel?.Initialize(); 
            _ =  this.SaleOrderQuickViewDetailedPanel?.Initialize();
            _ =  this.CustomerQuickViewDetailedPanel?.Initialize();

            return true;
        }

        /// <summary>
        /// Releases every list and panel this view model owns and marks any pending delayed build
        /// as stale.
        /// </summary>
        protected override void DestroyInternal()
        {
            base.DestroyInternal();
            // Incremented before teardown so a continuation still waiting on its delay sees a
            // mismatch and builds nothing into the destroyed view.
            this._initGeneration++;
            
            if(this.SaleOrders != null)
            {
                // The handler is removed before Destroy and before the reference is dropped, so a
                // late collection change can no longer update ShowSaleOrders.
                CollectionChangedEventManager.RemoveHandler(this.SaleOrders.Items, this.SaleOrdersItems_CollectionChanged);
                this.SaleOrders.Destroy();
                this.SaleOrders = null;
            }

            if(this.Invoices != null)
            {
                CollectionChangedEventManager.RemoveHandler(this.Invoices.Items, this.InvoicesItems_CollectionChanged);
                this.Invoices.Destroy();
                this.Invoices = null;
            }

            if(this.PurchaseOrders != null)
            {
                CollectionChangedEventManager.RemoveHandler(this.PurchaseOrders.Items, this.PurchaseOrdersItems_CollectionChanged);
                this.PurchaseOrders.Destroy();
                this.PurchaseOrders = null;
            }

            if (this.Bills != null)
            {
                CollectionChangedEventManager.RemoveHandler(this.Bills.Items, this.BillsItems_CollectionChanged);
                this.Bills.Destroy();
                this.Bills = null;
            }

            // The ship order list is cleared through its backing field.
            if (this._shipOrders != null)
            {
                CollectionChangedEventManager.RemoveHandler(this._shipOrders.Items, this.ShipOrdersItems_CollectionChanged);
                this._shipOrders.Destroy();
                // Because the setter is skipped, no PropertyChanged is raised for ShipOrders here,
                // unlike the other lists.
                this._shipOrders = null;
            }

            if(this.TransferOrders != null)
            {
                CollectionChangedEventManager.RemoveHandler(this.TransferOrders.Items, this.TransferOrdersItems_CollectionChanged);
                this.TransferOrders.Destroy();
                this.TransferOrders = null;
            }

            if(this.TransferRequests != null)
            {
                CollectionChangedEventManager.RemoveHandler(this.TransferRequests.Items, this.TransferRequestsItems_CollectionChanged);
                this.TransferRequests.Destroy();
                this.TransferRequests = null;
            }

            if(this.QuoteRequests != null)
            {
                CollectionChangedEventManager.RemoveHandler(this.QuoteRequests.Items, this.QuoteRequestItems_CollectionChanged);
                this.QuoteRequests.Destroy();
                this.QuoteRequests = null;
            }

            // After these blocks every panel property is null, so ShowQuickView cannot be used
            // once destroyed.
            if(this.InvoiceQuickViewDetailedPanel != null)
            {
                this.InvoiceQuickViewDetailedPanel.Destroy();
                this.InvoiceQuickViewDetailedPanel = null;
            }

            if(this.ItemReceiptQuickViewDetailedPanel != null)
            {
                this.ItemReceiptQuickViewDetailedPanel.Destroy();
                this.ItemReceiptQuickViewDetailedPanel = null;
            }

            if(this.ShipOrderQuickViewDetailedPanel != null)
            {
                this.ShipOrderQuickViewDetailedPanel.Destroy();
                this.ShipOrderQuickViewDetailedPanel = null;
            }

            if(this.PurchaseOrderQuickViewDetailedPanel != null)
            {
                this.PurchaseOrderQuickViewDetailedPanel.Destroy();
                this.PurchaseOrderQuickViewDetailedPanel = null;
            }

            if(this.BillQuickViewDetailedPanel != null)
            {
                this.BillQuickViewDetailedPanel.Destroy();
                this.BillQuickViewDetailedPanel = null;
            }
            
            if(this.TransferOrderQuickViewDetailedPanel != null)
            {
                this.TransferOrderQuickViewDetailedPanel.Destroy();
                this.TransferOrderQuickViewDetailedPanel = null;
            }

            if(this.SaleOrderQuickViewDetailedPanel != null)
            {
                this.SaleOrderQuickViewDetailedPanel.Destroy();
                this.SaleOrderQuickViewDetailedPanel = null;
            }

            if(this.CustomerQuickViewDetailedPanel != null)
            {
                this.CustomerQuickViewDetailedPanel.Destroy();
                this.CustomerQuickViewDetailedPanel = null;
            }
        }
        
        /// <summary>
        /// Recomputes the flag from the current count on every change, reading this.Invoices
        /// instead of sender. Example: the list fills with 2 items, so ShowInvoices becomes true;
        /// it is cleared to 0, so it becomes false.
        /// </summary>
        private void InvoicesItems_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            this.ShowInvoices = this.Invoices.Items.Count > 0;
            this.RaisePropertyChanged(()=> this.ShowInvoices);
        }

        /// <summary>
        /// Same count-based recomputation as the invoice handler, for the sale order list.
        /// </summary>
        private void SaleOrdersItems_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            this.ShowSaleOrders = this.SaleOrders.Items.Count > 0;
            this.RaisePropertyChanged(()=> this.ShowSaleOrders);
        }

        private void PurchaseOrdersItems_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            this.ShowPurchaseOrders = this.PurchaseOrders.Items.Count > 0;
            this.RaisePropertyChanged(()=> this.ShowPurchaseOrders);
        }

        private void BillsItems_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            this.ShowBills = this.Bills.Items.Count > 0;
            this.RaisePropertyChanged(()=> this.ShowBills);
        }

        /// <summary>
        /// Unlike the other handlers, this one only ever sets the flag to true. If the list later
        /// drops to 0 items the flag stays true, and only LoadHasAnyLinkedShipOrders can set it to
        /// false.
        /// </summary>
        private void ShipOrdersItems_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            if (this.ShipOrders.Items.Count > 0)
            {
                this.HasAnyLinkedShipOrders = true;
                this.RaisePropertyChanged(() => this.HasAnyLinkedShipOrders);
            }
        }

        /// <summary>
        /// Tracks approved transfer orders; the request list has its own handler and flag.
        /// </summary>
        private void TransferOrdersItems_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            this.ShowTransferOrders = this.TransferOrders.Items.Count > 0;
            this.RaisePropertyChanged(()=> this.ShowTransferOrders);
        }

        private void TransferRequestsItems_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            this.ShowTransferRequests = this.TransferRequests.Items.Count > 0;
            this.RaisePropertyChanged(()=> this.ShowTransferRequests);
        }

        private void QuoteRequestItems_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            this.ShowQuoteRequests = this.QuoteRequests.Items.Count > 0;
            this.RaisePropertyChanged(()=> this.ShowQuoteRequests);
        }

        /// <summary>
        /// Resolves a fresh list each call and links it to the sale order in show-only mode. Unlike
        /// most lists, it gets no back-reference to this view model.
        /// </summary>
        private void InitSaleOrders(long? id)
        {
            this.SaleOrders = DependencyLocatorBase.Resolve<SaleOrdersListViewModel>();
            this.SaleOrders.ViewMode = OMS.ViewModels.Core.Base.Enums.ViewMode.ShowOnly;
            this.SaleOrders.LinkedSaleOrderId = id;
            // Initialize is started but not awaited, and the handler is attached afterwards, so it
            // only sees collection changes raised after that point.
            _ = this.SaleOrders.Initialize();

            CollectionChangedEventManager.AddHandler(this.SaleOrders.Items,this.SaleOrdersItems_CollectionChanged);
        }

        private void InitInvoices(long? id)
        {
            this.Invoices = DependencyLocatorBase.Resolve<InvoiceListViewModel>();
            this.Invoices.ViewMode = OMS.ViewModels.Core.Base.Enums.ViewMode.ShowOnly;
            this.Invoices.LinkedSaleOrderId = id;
            // Gives the invoice list a reference back to this view model.
            this.Invoices.ParentOrderLinkedDocumentsModel = this;
            _ = this.Invoices.Initialize();

            CollectionChangedEventManager.AddHandler(this.Invoices.Items, this.InvoicesItems_CollectionChanged);
        }

        /// <summary>
        /// Same setup as the invoice list: show-only, linked to the sale order id, with a
        /// back-reference to this view model.
        /// </summary>
        private void InitPurchaseOrders(long? id)
        {
            this.PurchaseOrders = DependencyLocatorBase.Resolve<PurchaseOrderListViewModel>();
            this.PurchaseOrders.ViewMode = OMS.ViewModels.Core.Base.Enums.ViewMode.ShowOnly;
            this.PurchaseOrders.LinkedSaleOrderId = id;
            this.PurchaseOrders.ParentOrderLinkedDocumentsModel = this;
            _ = this.PurchaseOrders.Initialize();

            CollectionChangedEventManager.AddHandler(this.PurchaseOrders.Items,this.PurchaseOrdersItems_CollectionChanged);
        }

        /// <summary>
        /// Same setup as the invoice and purchase order lists, applied to bills.
        /// </summary>
        private void InitBills(long? id)
        {
            this.Bills = DependencyLocatorBase.Resolve<BillListViewModel>();
            this.Bills.ViewMode = OMS.ViewModels.Core.Base.Enums.ViewMode.ShowOnly;
            this.Bills.LinkedSaleOrderId = id;
            this.Bills.ParentOrderLinkedDocumentsModel = this;
            _ = this.Bills.Initialize();

            CollectionChangedEventManager.AddHandler(this.Bills.Items, this.BillsItems_CollectionChanged);
        }

        /// <summary>
        /// The list is assigned through the property so PropertyChanged fires, then configured
        /// through the backing field, which holds the same instance.
        /// </summary>
        private void InitShipOrders(long? id)
        {
            this.ShipOrders = DependencyLocatorBase.Resolve<ShipOrdersListViewModel>();
            this._shipOrders.HoldOrder = false;
            this._shipOrders.UnholdOrder = true;
            this._shipOrders.ViewMode = OMS.ViewModels.Core.Base.Enums.ViewMode.ShowOnly;
            this._shipOrders.LinkedSaleOrderId = id;
            this._shipOrders.ParentOrderLinkedDocumentsModel = this;
            _ = this._shipOrders.Initialize();
            // Set when the list is built, independent of whether any ship orders are found.
            this.CanViewShipOrders = true;
            this.RaisePropertyChanged(()=> this.CanViewShipOrders);

            CollectionChangedEventManager.AddHandler(this._shipOrders.Items,this.ShipOrdersItems_CollectionChanged);
            // A separate server query sets HasAnyLinkedShipOrders, because the collection handler
            // can set it only to true and does so only when the list changes.
            _ = this.LoadHasAnyLinkedShipOrders(id);
        }
        
        /// <summary>
        /// Queries ship orders for a single sale order id and sets the flag from the result count.
        /// Example: 3 results give true, 0 give false. With a null id the flag is left unchanged.
        /// </summary>
        private async Task LoadHasAnyLinkedShipOrders(long? saleOrderId)
        {
            if (saleOrderId == null) return;
            
            // The call is not awaited by its caller, so an exception here ends up in a discarded
            // task rather than stopping InitShipOrders.
            var result = await this._shipOrderService.LoadShortBySaleOrders(new[] { saleOrderId.Value});
            this.HasAnyLinkedShipOrders = result.Count > 0;
            this.RaisePropertyChanged(() => this.HasAnyLinkedShipOrders);
        }
        

        /// <summary>
        /// Transfer requests use the same list type as transfer orders but are filtered with status
        /// None, and they get no back-reference to this view model.
        /// </summary>
        private void InitTransferRequests(long? id)
        {
            this.TransferRequests = DependencyLocatorBase.Resolve<TransferOrderListViewModel>();
            this.TransferRequests.ViewMode = OMS.ViewModels.Core.Base.Enums.ViewMode.ShowOnly;
            this.TransferRequests.LinkedSaleOrderId = id;
            this.TransferRequests.SetStatus(TransferOrderStatus.None);
            _ = this.TransferRequests.Initialize();
            
            CollectionChangedEventManager.AddHandler(this.TransferRequests.Items, this.TransferRequestsItems_CollectionChanged);
        }

        /// <summary>
        /// Filtered with status Approved, which is what separates this list from the transfer
        /// request list.
        /// </summary>
        private void InitTransferOrders(long? id)
        {
            this.TransferOrders = DependencyLocatorBase.DependencyContainer.Resolve<TransferOrderListViewModel>();
            this.TransferOrders.ViewMode = OMS.ViewModels.Core.Base.Enums.ViewMode.ShowOnly;
            this.TransferOrders.LinkedSaleOrderId = id;
            this.TransferOrders.ParentOrderLinkedDocumentsModel = this;
            this.TransferOrders.SetStatus(TransferOrderStatus.Approved);
            _ = this.TransferOrders.Initialize();

            CollectionChangedEventManager.AddHandler(this.TransferOrders.Items, this.TransferOrdersItems_CollectionChanged);
        }

        /// <summary>
        /// Quote requests are filtered with bucket None and, like sale orders, get no
        /// back-reference to this view model.
        /// </summary>
        private void InitQuoteRequests(long? id)
        {
            this.QuoteRequests = DependencyLocatorBase.DependencyContainer.Resolve<QuoteRequestListViewModel>();
            this.QuoteRequests.ViewMode = OMS.ViewModels.Core.Base.Enums.ViewMode.ShowOnly;
            this.QuoteRequests.LinkedSaleOrderId = id;
            this.QuoteRequests.SetBucket(QuoteRequestBucket.None);
            _ = this.QuoteRequests.Initialize();

            CollectionChangedEventManager.AddHandler(this.QuoteRequests.Items, this.QuoteRequestItems_CollectionChanged);
        }
    }
}
