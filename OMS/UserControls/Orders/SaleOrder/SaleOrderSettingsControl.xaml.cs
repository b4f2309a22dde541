/*
 * Defers building this settings control's XAML content to its Loaded event and exposes a bindable
 * PanelOrientation for the hosting view to set.
 */
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using Microsoft.VisualStudio.Threading;

namespace OMS.UserControls.Orders.SaleOrder
{
    /// <summary>
    /// Interaction logic for SaleOrderSettingsControl.xaml
    /// </summary>
    public partial class SaleOrderSettingsControl : UserControl
    {
        /// <summary>
        /// Vertical unless set; as a dependency property it can be assigned or bound from the
        /// parent's XAML even before the deferred InitializeComponent runs.
        /// </summary>
        public static readonly DependencyProperty PanelOrientationProperty =
            DependencyProperty.Register(nameof(PanelOrientation), typeof(Orientation), typeof(SaleOrderSettingsControl), new PropertyMetadata(Orientation.Vertical));

        public SaleOrderSettingsControl()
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

        public Orientation PanelOrientation
        {
            get { return (Orientation)GetValue(PanelOrientationProperty); }
            set { SetValue(PanelOrientationProperty, value); }
        }
    }
}
