/*
 * Builds this tax control's XAML content only when the control raises Loaded instead of in its
 * constructor; the returned task is already completed, so Forget leaves nothing running.
 */
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using Microsoft.VisualStudio.Threading;

namespace OMS.UserControls.Orders.SaleOrder
{
    /// <summary>
    /// Interaction logic for SaleOrderTaxControl.xaml
    /// </summary>
    public partial class SaleOrderTaxControl : UserControl
    {
        public SaleOrderTaxControl()
        {
            Loaded += OnLoaded;
        }

        private void OnLoaded(object sender, RoutedEventArgs e)
        {
            DelayedInitializeComponent().Forget();
        }

        protected Task DelayedInitializeComponent()
        {
            InitializeComponent();
            return Task.CompletedTask;

        }
    }
}
