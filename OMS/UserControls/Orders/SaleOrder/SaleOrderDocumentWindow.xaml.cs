/*
 * Hosts the sale order document window and builds its content in stages.
 * ExecuteInitializeComponent builds the XAML, resolves and initializes a
 * SaleOrderDocumentViewModel from the IoC container and sets it as DataContext. It returns once
 * that finishes and passes any failure back through a TaskCompletionSource. After the content
 * loads, PostLoadContent fills the info tab, the items tab and the side panels, ordering their
 * delays by whether the order is new. The other tabs are filled the first time they are selected,
 * and the top panel's editing controls show only on certain tab indexes.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Markup;
using OMS.Models.Shared.SaleOrder;
using OMS.UserControls.Orders.SaleOrder.SaleOrderControlAggregators;
using OMS.UserControls.Orders.SaleOrder.SaleOrderControlAggregators.Tabs;
using OMS.ViewModels.SaleOrder;
using MireDex.Common.IoC;
using OMS.View.Core;
using OMS.View.Core.Extensions;
using OMS.View.Core.Managers;
using OMS.View.Core.UserControls.Base;
using Microsoft.VisualStudio.Threading;

namespace OMS.UserControls.Orders.SaleOrder
{
    public partial class SaleOrderDocumentWindow : BaseChildControl, IDelayedWindow, IComponentConnector
    {
        /// <summary>
        /// Copied from the view model after Initialize. PostLoadContent uses it to choose which tab
        /// loads without delay.
        /// </summary>
        private bool _isNew;
        private bool _isProcessed;
        private readonly IDelayedUiInitializer _delayedUiInitializer;
        private bool _delayedUiInitialized = false;
        private SaleOrderTopPanelControl? _cachedTopPanel;

        public SaleOrderDocumentWindow() : base()
        {
            DefaultMinWidth = 1200;
            DefaultMinHeight = 750;
            _delayedUiInitializer = new DelayedUiInitializer();
        }

        /// <summary>
        /// Awaits the TaskCompletionSource rather than the started task, so the result arrives only
        /// through SetResult or TrySetException.
        /// </summary>
        public async Task ExecuteInitializeComponent(FrameworkElement parent)
        {
            var tcs = new TaskCompletionSource();
            DelayedInitializeComponent(tcs).Forget();
            await tcs.Task;
        }

        /// <summary>
        /// Runs its work once per window, because the flag is set after all three inserts finish.
        /// With the default 200, a new order passes 200 for InfoTab and 0 for ItemsTab, and an
        /// existing order gets the reverse. The side panel grid always receives the full delay.
        /// </summary>
        public async Task PostLoadContent(int delay = 200)
        {
            if (_delayedUiInitialized)
            {
                return;
            }

            var infoTabDelay = _isNew ? delay : 0;
            var itemsDelay = _isNew ? 0 : delay;

            await _delayedUiInitializer.AddToTab<InfoTab>(InfoTabItem, infoTabDelay);
            await _delayedUiInitializer.AddToTab<ItemsTab>(Items, itemsDelay);
            await _delayedUiInitializer.AddToGrid<SaleOrderPanelsAgg>(SidePanels, 0, 0, delay);
            // SidePanels is made visible only after the aggregator has been placed in cell 0,0.
            SidePanels.Visibility = Visibility.Visible;
            _delayedUiInitialized = true;
        }

        /// <summary>
        /// Sets DataContext only after Initialize completes, so bindings first see an initialized
        /// view model. The processed flag is true only when SaleOrder exists and IsNotProcessed is
        /// false; a null SaleOrder gives false.
        /// </summary>
        protected async Task DelayedInitializeComponent(TaskCompletionSource tcs)
        {
            try
            {
                InitializeComponent();
                var saleOrderDocument = IocContainerProvider.Instance.Resolve<SaleOrderDocumentViewModel>();
                await saleOrderDocument.Initialize();

                _isNew = saleOrderDocument.IsNew;
                _isProcessed = !(saleOrderDocument.SaleOrder?.IsNotProcessed ?? true);

                DataContext = saleOrderDocument;

                tcs.SetResult();
            }
            catch (Exception ex)
            {
                tcs.TrySetException(ex);
            }
        }

        protected override void ContentLoaded()
        {
            PostLoadContent().Forget();
        }

        /// <summary>
        /// The top panel is looked up once and cached after it is found; while it is missing, each
        /// selection searches again. Tabs at index 0, 2 and 12 show the customer change, the
        /// additional info and the button pane, and every other index hides them.
        /// </summary>
        private void TabControl_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            var tabControl = (TabControl)sender;

            _cachedTopPanel ??= tabControl.FindVisualChildren<SaleOrderTopPanelControl>()
                .FirstOrDefault();
            
            RunInitDelayedContent(sender, e).Forget();

            if (_cachedTopPanel != null)
            {
                if (tabControl.SelectedIndex is 0 or 2 or 12)
                {
                    _cachedTopPanel.CanChangeCustomer = true;
                    _cachedTopPanel.AdditionalInfoVisibility = Visibility.Visible;
                    _cachedTopPanel.ButtonsPaneVisibility = Visibility.Visible;
                }
                else
                {
                    _cachedTopPanel.CanChangeCustomer = false;
                    _cachedTopPanel.AdditionalInfoVisibility = Visibility.Collapsed;
                    _cachedTopPanel.ButtonsPaneVisibility = Visibility.Collapsed;
                }
            }
        }

        /// <summary>
        /// Fills the selected tab on its first visit only, detected by a null Content. InfoTab
        /// loads with no delay and the others with 200. Bubbled SelectionChanged events from nested
        /// selectors are ignored unless their selected item is one of these named tabs.
        /// </summary>
        private async Task RunInitDelayedContent(object sender, SelectionChangedEventArgs e)
        {
            var delay = 200;
            
            if (e.Source is TabControl tabControl && tabControl.SelectedItem is TabItem selectedTab)
            {
                if (selectedTab.Content == null && selectedTab == InfoTabItem)
                {
                    await _delayedUiInitializer.AddToTab<InfoTab>(InfoTabItem, 0);
                }

                if (selectedTab.Content == null && selectedTab == RequirementsTab)
                {
                    await _delayedUiInitializer.AddToTab<RequirementsTab>(RequirementsTab, delay);
                }

                if (selectedTab.Content == null && selectedTab == Cost)
                {
                    await _delayedUiInitializer.AddToTab<CostTab>(Cost, delay);
                }

                if (selectedTab.Content == null && selectedTab == PaymentsTab)
                {
                    await _delayedUiInitializer.AddToTab<PaymentTab>(PaymentsTab, delay);
                }

                if (selectedTab.Content == null && selectedTab == InvoicesList)
                {
                    await _delayedUiInitializer.AddToTab<InvoicesTab>(InvoicesList, delay);
                }

                if (selectedTab.Content == null && selectedTab == SaleOrdersList)
                {
                    await _delayedUiInitializer.AddToTab<SaleOrdersTab>(SaleOrdersList, delay);
                }

                if (selectedTab.Content == null && selectedTab == ShipOrdersList)
                {
                    await _delayedUiInitializer.AddToTab<ShipOrdersTab>(ShipOrdersList, delay);
                }

                if (selectedTab.Content == null && selectedTab == TransferRequestList)
                {
                    await _delayedUiInitializer.AddToTab<TransferRequest>(TransferRequestList, delay);
                }

                if (selectedTab.Content == null && selectedTab == TransferOrdersList)
                {
                    await _delayedUiInitializer.AddToTab<TransferOrders>(TransferOrdersList, delay);
                }

                if (selectedTab.Content == null && selectedTab == QuoteRequestsList)
                {
                    await _delayedUiInitializer.AddToTab<QuoteRequestsTab>(QuoteRequestsList, delay);
                }

                if (selectedTab.Content == null && selectedTab == PurchaseOrdersList)
                {
                    await _delayedUiInitializer.AddToTab<PurchaseOrdersTab>(PurchaseOrdersList, delay);
                }

                if (selectedTab.Content == null && selectedTab == BillsList)
                {
                    await _delayedUiInitializer.AddToTab<BillsTab>(BillsList, delay);
                }
            }
        }
    }
}
