/*
 * Defers building the top panel's XAML content to Loaded and exposes four bindable properties: a
 * window object, the visibility of the buttons pane, the visibility of the additional info, and
 * whether the customer can be changed. Each is a plain dependency property with a default and no
 * change callback, so a parent can set it before the content exists.
 */
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using Microsoft.VisualStudio.Threading;

namespace OMS.UserControls.Orders.SaleOrder
{
    /// <summary>
    /// Interaction logic for SaleOrderTopPanelControl.xaml
    /// </summary>
    public partial class SaleOrderTopPanelControl : UserControl
    {
        public SaleOrderTopPanelControl()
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

        /// <summary>
        /// Object-typed with a null default, so any value may be passed in.
        /// </summary>
        public static readonly DependencyProperty WindowControlProperty =
            DependencyProperty.Register(nameof(WindowControl), typeof(object), typeof(SaleOrderTopPanelControl),
                new PropertyMetadata(null));

        public object WindowControl
        {
            get { return GetValue(WindowControlProperty); }
            set { SetValue(WindowControlProperty, value); }
        }

        public static readonly DependencyProperty ButtonsPaneVisibilityProperty =
            DependencyProperty.Register(nameof(ButtonsPaneVisibility), typeof(Visibility), typeof(SaleOrderTopPanelControl),
                new PropertyMetadata(Visibility.Collapsed));

        /// <summary>
        /// The wrapper is typed object, yet the property is registered as Visibility, so SetValue
        /// accepts only Visibility values and the getter always returns a boxed Visibility.
        /// </summary>
        public object ButtonsPaneVisibility
        {
            get { return (Visibility)GetValue(ButtonsPaneVisibilityProperty); }
            set { SetValue(ButtonsPaneVisibilityProperty, value); }
        }

        /// <summary>
        /// Collapsed by default, like the buttons pane, so both stay hidden unless a parent sets
        /// them.
        /// </summary>
        public static readonly DependencyProperty AdditionalInfoVisibilityProperty =
            DependencyProperty.Register(nameof(AdditionalInfoVisibility), typeof(Visibility), typeof(SaleOrderTopPanelControl),
                new PropertyMetadata(Visibility.Collapsed));

        public Visibility AdditionalInfoVisibility
        {
            get { return (Visibility)GetValue(AdditionalInfoVisibilityProperty); }
            set { SetValue(AdditionalInfoVisibilityProperty, value); }
        }

        public static readonly DependencyProperty CanChangeCustomerProperty =
            DependencyProperty.Register(nameof(CanChangeCustomer), typeof(bool), typeof(SaleOrderTopPanelControl),
                new PropertyMetadata(false));

        public bool CanChangeCustomer
        {
            get { return (bool)GetValue(CanChangeCustomerProperty); }
            set { SetValue(CanChangeCustomerProperty, value); }
        }
    }
}
