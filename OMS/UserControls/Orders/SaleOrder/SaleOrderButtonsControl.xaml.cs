/*
 * Holds a sale order's button bar and exposes the host window through WindowControl. The
 * constructor does not build the XAML; InitializeComponent runs on Loaded instead, so named parts
 * and bindings exist only after the control enters the visual tree.
 */
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Markup;
using System.Windows.Controls;
using Microsoft.VisualStudio.Threading;

namespace OMS.UserControls.Orders.SaleOrder
{
    public partial class SaleOrderButtonsControl : UserControl, IComponentConnector
    {
        public static readonly DependencyProperty WindowControlProperty = DependencyProperty.Register(
            nameof(WindowControl),
            typeof(object),
            typeof(SaleOrderButtonsControl),
            new PropertyMetadata(null)
        );
        public object WindowControl
        {
            get => GetValue(WindowControlProperty);
            set => SetValue(WindowControlProperty, value);
        }

        public SaleOrderButtonsControl()
        {
            Loaded += OnLoaded;
        }

        private void OnLoaded(object sender, RoutedEventArgs e)
        {
            DelayedInitializeComponent().Forget();
        }

        /// <summary>
        /// Completes synchronously; returning a Task lets OnLoaded discard it with Forget.
        /// </summary>
        protected Task DelayedInitializeComponent()
        {
            InitializeComponent();
            return Task.CompletedTask;
        }
    }
}
