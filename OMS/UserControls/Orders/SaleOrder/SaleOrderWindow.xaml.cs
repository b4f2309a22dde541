/*
 * Code-behind for the sale order child window: it builds its XAML content when Loaded fires rather
 * than in the constructor, and exposes a bindable WindowControl property.
 */
using System.Threading.Tasks;
using System.Windows;
using Microsoft.VisualStudio.Threading;
using OMS.View.Core.UserControls.Base;

namespace OMS.UserControls.Orders.SaleOrder
{
    /// <summary>
    /// Interaction logic for SaleOrderWindow.xaml
    /// </summary>
    public partial class SaleOrderWindow : BaseChildControl
    {
        /// <summary>
        /// Object-typed with a null default; OnChanged is registered as its change callback, so
        /// every value change goes through that static method.
        /// </summary>
        public static readonly DependencyProperty WindowControlProperty =
            DependencyProperty.Register(nameof(WindowControl), typeof(object), typeof(SaleOrderWindow),
                new PropertyMetadata(null, OnChanged));

        public SaleOrderWindow()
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

        public object WindowControl
        {
            get { return GetValue(WindowControlProperty); }
            set { SetValue(WindowControlProperty, value); }
        }

        private static void OnChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        { }
    }
}
