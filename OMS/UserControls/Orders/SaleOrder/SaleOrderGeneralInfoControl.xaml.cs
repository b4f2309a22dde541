/*
 * Defers building this control's XAML content from construction to its Loaded event, where the
 * handler calls InitializeComponent synchronously and discards the already completed task it gets
 * back.
 */
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using Microsoft.VisualStudio.Threading;

namespace OMS.UserControls.Orders.SaleOrder
{
    /// <summary>
    /// Interaction logic for SaleOrderGeneralInfoControl.xaml
    /// </summary>
    public partial class SaleOrderGeneralInfoControl : UserControl
    {
        public SaleOrderGeneralInfoControl()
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
