/*
 * Fills the sale order's side panels after the control loads rather than in the constructor. Each
 * named placeholder from the XAML is handed, with the panel type it should hold, to a delayed UI
 * initializer, and all of these requests run together. The Loaded handler starts PostLoadContent
 * without awaiting it, and other code can also call PostLoadContent directly with its own delay. A
 * flag shared between calls limits the fill to one completed run: it is set only after every
 * request has finished, so once a run completes, later Loaded events return at once.
 */
using Microsoft.VisualStudio.Threading;
using OMS.Controls.AttachFiles;
using OMS.UserControls.Bill.DetailedPanels;
using OMS.UserControls.CommissionSettings.DetailedPanels;
using OMS.UserControls.Customer.DetailedPanels;
using OMS.UserControls.EcommerceShippingSchedule;
using OMS.UserControls.Email.DetailedPanels;
using OMS.UserControls.Invoice.DetailedPanel;
using OMS.UserControls.ItemReceipt.DetailedPanel;
using OMS.UserControls.Items;
using OMS.UserControls.Items.DetailedPanelContentControls;
using OMS.UserControls.LandedCost.DetailedPanels;
using OMS.UserControls.Orders.SaleOrder.AdditionalInfo;
using OMS.UserControls.Orders.SaleOrder.DetailedPanels;
using OMS.UserControls.Orders.SaleOrder.SplitSaleOrderComparison;
using OMS.UserControls.Orders.TransferOrder.DetailedPanels;
using OMS.UserControls.PurchaseOrder.DetailedPanels;
using OMS.UserControls.Ship.DetailedPanels;
using OMS.View.Core.Managers;
using OMS.Schedule.Production.UserControls;
using System.Threading.Tasks;
using System.Windows.Controls;

namespace OMS.UserControls.Orders.SaleOrder.SaleOrderControlAggregators
{
    /// <summary>
    /// Interaction logic for SaleOrderPanelsAggSub1.xaml
    /// </summary>
    public partial class SaleOrderPanelsAggSub1
    {

        #region Fields
        
        /// <summary>
        /// Created once in the constructor, and this single instance serves every placeholder
        /// request made in PostLoadContent.
        /// </summary>
        private readonly IDelayedUiInitializer _delayedUiInitializer;

        /// <summary>
        /// False until a PostLoadContent run has awaited all of its panel requests; once true,
        /// further calls return without touching the placeholders.
        /// </summary>
        private bool _delayedUiInitialized;
        #endregion
        
        public SaleOrderPanelsAggSub1()
        {
            // Must run first, so that the placeholder fields named in PostLoadContent are assigned
            // from the XAML before any call can use them.
            InitializeComponent();
            _delayedUiInitializer = new DelayedUiInitializer();
            
            // Panels are not requested here but on Loaded, so constructing the control creates
            // none of them.
            Loaded += SaleOrderPanelsAggSub1_Loaded;
            Unloaded += OnUnloaded;
        }
        
        private void OnUnloaded(object sender, System.Windows.RoutedEventArgs e)
        {
            
        }

        private void SaleOrderPanelsAggSub1_Loaded(object sender, System.Windows.RoutedEventArgs e)
        {
            // The task is started but not awaited, so the handler returns at once and the panels
            // fill in as their requests complete.
            PostLoadContent().Forget();
        }

        /// <summary>
        /// The delay is passed unchanged to every AddContent call, and the Loaded path always
        /// passes 0. Returns when all requests have finished, or at once if an earlier run already
        /// completed.
        /// </summary>
        public async Task PostLoadContent(int delay = 0)
        {
            // The flag is set only after the await below, so a call made while an earlier run is
            // still waiting also passes this check and issues its own requests.
            if (_delayedUiInitialized)
            {
                return;
            }
            
            // Each call pairs a panel type with the XAML element it targets, and some types serve
            // two elements, such as CustomerQuickViewDetailedPanel for both CustomerQuickViewPanel
            // and LinkedCustomerQuickViewPanel. Task.WhenAll lets the requests proceed together
            // and rethrows if any of them fails. In that case the flag below is never set, and a
            // later call starts the whole set again.
            await Task.WhenAll(
                _delayedUiInitializer.AddContent<SaleOrderSplitShippingBalancePanel>(SplitShippingBalancePanel, delay),
                _delayedUiInitializer.AddContent<CustomerQuickViewDetailedPanel>(CustomerQuickViewPanel, delay),
                _delayedUiInitializer.AddContent<ItemQuickViewDetailedPanel>(ItemQuickViewDetailedPanel, delay),
                _delayedUiInitializer.AddContent<OMS.UserControls.Orders.SaleOrder.MarkerWizard.SaleOrderMarkerWizardPanel>(CreateProductionMarkeredRequestPanel, delay),
                _delayedUiInitializer.AddContent<ItemWarehouseStockListControl>(ItemWarehouseStockListPanel, delay),
                _delayedUiInitializer.AddContent<OrderPrintConfigurationPanel>(OrderPrintConfigurationPanel, delay),
                _delayedUiInitializer.AddContent<SaleOrderCommissionsDetailedPanelControl>(SaleOrderCommissionsDetailedPanel, delay),
                _delayedUiInitializer.AddContent<ItemHistoryDetailedPanel>(ItemHistoryPanel, delay),
                _delayedUiInitializer.AddContent<AdditionalItemsControl>(AdditionalItems, delay),
                _delayedUiInitializer.AddContent<MultiCurrencyControl>(MultiCurrencyControlPanel, delay),
                _delayedUiInitializer.AddContent<SaleOrderComparePricesControl>(SaleOrderComparePricesPanel, delay),
                _delayedUiInitializer.AddContent<SplitSaleOrderComparisonControl>(SplitSaleOrderComparisonPanel, delay),
                _delayedUiInitializer.AddContent<CustomerItemSummaryPanel>(CustomerItemSummaryPanel, delay),
                _delayedUiInitializer.AddContent<ItemChannelInfoDetailedPanel>(ItemChannelInfoDetailedPanel, delay),
                _delayedUiInitializer.AddContent<ECommerceTrackingInfoControl>(ECommerceTrackingInfoPanel, delay),
                _delayedUiInitializer.AddContent<LandedCostLinkedDetailedPanel>(LandedCostHistoryPanel, delay),
                _delayedUiInitializer.AddContent<ItemReceiptQuickViewPanelControl>(ItemReceiptQuickViewPanel, delay),
                _delayedUiInitializer.AddContent<SaleOrderQuickViewDetailedPanel>(LinkedSaleOrderQuickViewPanel, delay),
                _delayedUiInitializer.AddContent<CustomerQuickViewDetailedPanel>(LinkedCustomerQuickViewPanel, delay),
                _delayedUiInitializer.AddContent<TransferOrderQuickViewDetailedPanel>(TransferOrderQuickViewPanel, delay),
                _delayedUiInitializer.AddContent<BillQuickViewDetailedPanel>(BillQuickViewPanel, delay),
                _delayedUiInitializer.AddContent<PurchaseOrderQuickViewDetailedPanel>(PurchaseOrderQuickViewPanel, delay),
                _delayedUiInitializer.AddContent<ShipOrderQuickViewDetailedPanel>(ShipOrderQuickViewPanel, delay),
                _delayedUiInitializer.AddContent<InvoiceQuickViewDetailedPanel>(InvoiceQuickViewPanel, delay),
                _delayedUiInitializer.AddContent<InvoiceQuickViewDetailedPanel>(NewSaleOrderInvoiceQuickViewPanel, delay),
                _delayedUiInitializer.AddContent<ScheduleShipOrdersControl>(ScheduleShipOrdersPanel, delay),
                _delayedUiInitializer.AddContent<ShipOrderPickItemsControl>(ShipOrderPickItemsPanel, delay),
                _delayedUiInitializer.AddContent<SaleOrderActionsManagerDetailedPanel>(SaleOrderActionsManagerPanel, delay),
                _delayedUiInitializer.AddContent<UnreserveSaleOrderItemsDetailedPanel>(UnreserveOrderItemsPanel, delay),
                _delayedUiInitializer.AddContent<AttachFilesDetailedPanel>(AttachFilesPanel, delay),
                _delayedUiInitializer.AddContent<BulkSendEmailDetailedPanel>(BulkSendEmailPanel, delay)
            );
            
            // Reached only when every request succeeded; from here on PostLoadContent returns
            // immediately.
            _delayedUiInitialized = true;
        }
    }
}
