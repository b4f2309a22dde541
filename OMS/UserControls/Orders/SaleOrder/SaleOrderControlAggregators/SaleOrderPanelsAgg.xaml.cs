/*
 * Defers building the sale order panels: each Loaded event starts an unawaited task that adds a
 * SaleOrderPanelsAggSub1 to the Panels grid at row 0, column 0 after a delay, then shows Panels.
 */
using System.Windows;
using System.Windows.Controls;

using System.Threading.Tasks;
using OMS.View.Core.Managers;

using Microsoft.VisualStudio.Threading;

using OMS.UserControls.Orders.SaleOrder;


namespace OMS.UserControls.Orders.SaleOrder.SaleOrderControlAggregators
{
    /// <summary>
    /// Interaction logic for SaleOrderControlAggr.xaml
    /// </summary>
    public partial class SaleOrderPanelsAgg : UserControl
    {
        readonly IDelayedUiInitializer _delayedUiInitializer;
        /// <summary>
        /// Set only after the add completes, so later Loaded events skip re-adding the panel.
        /// </summary>
        bool _delayedUiInitialized = false;
        public SaleOrderPanelsAgg()
        {
            InitializeComponent();
            _delayedUiInitializer = new DelayedUiInitializer();
            Loaded += SaleOrderPanelsAgg_Loaded;
            Unloaded += SaleOrderPanelsAgg_Unloaded;
        }

        private void SaleOrderPanelsAgg_Unloaded(object sender, RoutedEventArgs e)
        {
        }

        private void SaleOrderPanelsAgg_Loaded(object sender, RoutedEventArgs e)
        {
            // Forget starts the task without awaiting it, so this handler returns at once.
            PostLoadContent(1000).Forget();
        }

        public async Task PostLoadContent(int delay = 1000)
        {
            if (_delayedUiInitialized) return;
            await _delayedUiInitializer.AddToGrid<SaleOrderPanelsAggSub1>(Panels, 0, 0, delay);
            Panels.Visibility = Visibility.Visible;
            _delayedUiInitialized = true;
        }
    }
}
