/*
 * Hosts the purchase order editor and builds it in stages, so the window can appear before all of
 * its panels exist. ExecuteInitializeComponent starts DelayedInitializeComponent, which loads the
 * XAML, sets the grid column rules and initializes the view model before it releases the awaited
 * task. After content loads, PostLoadContent fills the tabs and side panels one at a time. When
 * the requests panel hides, the selected item's quantity cell is opened for editing.
 */
using System;
using System.Collections;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using DevExpress.Xpf.Grid;
using MireDex.Common.IoC;
using Microsoft.VisualStudio.Threading;
using OMS.ViewModels.Core.Base;
using OMS.ViewModels.PurchaseOrder.Edit;
using OMS.View.Core.UserControls.Base;
using OMS.View.Core.Managers;
using OMS.View.Core;
using OMS.UserControls.PurchaseOrder.Edit;
using OMS.Controls.Managers;
using OMS.UserControls.Orders;
using OMS.Schedule.Production.UserControls;
using OMS.UserControls.Items;
using OMS.UserControls.Items.DetailedPanelContentControls;
using OMS.UserControls.PurchaseOrder.PurchaseOrderAggregators;

namespace OMS.UserControls.PurchaseOrder
{
    public partial class PurchaseOrderWindow : BaseChildControl, IDelayedWindow
    {
        /// <summary>
        /// Puts panel controls into their placeholders after a delay; used by PostLoadContent.
        /// </summary>
        private readonly IDelayedUiInitializer _delayedUiInitializer;
        /// <summary>
        /// Holds the column rules and applies them to the item and description columns on each
        /// layout change.
        /// </summary>
        private readonly GridColumnResizeManager _gridColumnResizeManager;

        public PurchaseOrderWindow()
        {
            DefaultMinWidth = 1024;
            DefaultMinHeight = 648;


            _delayedUiInitializer = new DelayedUiInitializer();

            _gridColumnResizeManager = new GridColumnResizeManager();
        }

        /// <summary>
        /// Resumes only after DelayedInitializeComponent sets the completion source, which happens
        /// after the view model becomes DataContext.
        /// </summary>
        public async Task ExecuteInitializeComponent(FrameworkElement parent)
        {
            var tcs = new TaskCompletionSource();
            DelayedInitializeComponent(tcs).Forget();
            await tcs.Task;
        }

        /// <summary>
        /// Each panel is awaited before the next, so they are created in this order; the first two
        /// wait for the delay argument, the rest for 200.
        /// </summary>
        public async Task PostLoadContent(int delay = 1000)
        {
            await _delayedUiInitializer.AddToTab<PurchaseOrderPaymentTermsTabContentControl>(PaymentsTab, delay);
            await _delayedUiInitializer.AddContent<PurchaseOrderRequestsControl>(PurchaseOrderRequests, delay);
            await _delayedUiInitializer.AddContent<ItemHistoryDetailedPanel>(ItemHistoryDetailed, 200);
            await _delayedUiInitializer.AddContent<ItemStockDetailedPanel>(ItemStockDetailed, 200);
            await _delayedUiInitializer.AddContent<OMS.Controls.AttachFiles.AttachFilesControl>(AttachFiles, 200);
            await _delayedUiInitializer.AddContent<OMS.Controls.ItemAllocationInfoControl>(ItemAllocationInfo, 200);
            await _delayedUiInitializer.AddContent<PurchaseOrderActionsManagerControl>(PurchaseOrderActionsManager, 200);
            await _delayedUiInitializer.AddContent<MultiCurrencyControl>(MultiCurrency, 200);
            await _delayedUiInitializer.AddContent<OMS.UserControls.PurchaseOrder.DetailedPanels.PurchaseOrderLinkToCltControl>(PurchaseOrderLinkToClt, 200);
            await _delayedUiInitializer.AddContent<OMS.UserControls.LandedCost.DetailedPanels.LandedCostInfoDetailedPanel>(LandedCostInfoDetailed, 200);
            await _delayedUiInitializer.AddContent<ItemChannelInfoDetailedPanel>(ItemChannelInfoDetailed, 200);
            await _delayedUiInitializer.AddContent<OMS.UserControls.Vendor.DetailedPanels.VendorItemsDetailedPanelControl>(VendorItemsDetailedPanel, 200);
            await _delayedUiInitializer.AddContent<OMS.UserControls.Orders.SaleOrder.MarkerWizard.SaleOrderMarkerWizardPanel>(CreateProductionMarkeredRequest, 200);
            await _delayedUiInitializer.AddContent<ItemWarehouseStockListControl>(ItemWarehouseStockList, 200);
            await _delayedUiInitializer.AddContent<ItemQuickViewDetailedPanel>(ItemQuickViewDetailed, 200);
            await _delayedUiInitializer.AddContent<PurchaseOrderItemWarehousesList>(PurchaseOrderItemWarehousesPanel, 200);
        }

        protected override void ContentLoaded()
        {
            // Not awaited, so panel loading continues after ContentLoaded returns.
            PostLoadContent(1000).Forget();
        }

        /// <summary>
        /// Sets two star widths (20, 40) and two fixed widths (110, 180), then assigns DataContext
        /// only once Initialize finishes, and sets the completion source last.
        /// </summary>
        protected async Task DelayedInitializeComponent(TaskCompletionSource tcs)
        {
            InitializeComponent();

            _gridColumnResizeManager.InitStarRules(new GridColumnWidth[]
            {
                new(20d, GridColumnUnitType.Star),
                new(40d, GridColumnUnitType.Star),
            });

            _gridColumnResizeManager.InitResizableRules(new GridColumnWidth[]
            {
                new(110d),
                new(180d),
            });

            Init();

            var viewModel = IocContainerProvider.Instance.Resolve<PurchaseOrderViewModel>();
            await viewModel.Initialize();
            DataContext = viewModel;

            tcs.SetResult();
        }

        private void Init()
        {
            PreviewKeyDown += OnPreviewKeyDown;
        }

        private void OnPreviewKeyDown(object sender, KeyEventArgs e)
        {
            // Handled during tunneling, so handlers deeper in the tree do not receive Escape.
            if (e.Key == Key.Escape)
                e.Handled = true;
        }

        private void TabControl_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            var tabControl = (TabControl)sender;
        }

        private void DxGridLayoutBehavior_OnLayoutChanged(object sender, Controls.Behaviors.DxGridLayoutBehavior.MyEventArgs e)
        {
            _gridColumnResizeManager.Calculate(sender, e, GridItemColumn, GridDescriptionColumn);
        }

        // Focus the row in ItemsGrid after Adding PO
        private void PurchaseOrderRequests_OnIsVisibleChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            // Acts only when the panel becomes hidden; a non-bool value is ignored.
            if (e.NewValue is not bool isVisible || isVisible)
                return;

            if (ItemsGrid is null || QtyColumn is null)
                return;

            if (ItemsGrid.View is not TableView view)
                return;

            var selectedItem = ItemsGrid.SelectedItem;
            if (selectedItem == null)
                return;

            // Finds the list position with IndexOf for an IList, otherwise by scanning with
            // reference or Equals; a selected third element gives i = 2, and any exception leaves
            // -1.
            var itemsSource = ItemsGrid.ItemsSource;
            int listIndex = -1;
            try
            {
                if (itemsSource is IList il)
                {
                    listIndex = il.IndexOf(selectedItem);
                }
                else if (itemsSource != null)
                {
                    var enumerable = (IEnumerable)itemsSource;
                    int i = 0;
                    foreach (var item in enumerable)
                    {
                        if (item == selectedItem || (item != null && item.Equals(selectedItem)))
                        {
                            listIndex = i;
                            break;
                        }
                        i++;
                    }
                }
                else
                {
                    listIndex = -1;
                }
            }
            catch
            {
                listIndex = -1;
            }

            if (listIndex >= 0)
            {
                var rowHandle = -1;
                try
                {
                    // The grid converts the list index because row handles differ from list order
                    // once rows are sorted or grouped; failure leaves the focus unchanged.
                    rowHandle = ItemsGrid.GetRowHandleByListIndex(listIndex);
                }
                catch
                {
                    rowHandle = -1;
                }

                if (rowHandle >= 0)
                    view.FocusedRowHandle = rowHandle;
            }

            // Also runs when no index was found but a row was already focused; editor errors are
            // ignored.
            if (view.FocusedRowHandle >= 0)
            {
                view.FocusedColumn = QtyColumn;
                try { view.ShowEditor(); } catch { }
            }
        }
    }
}
