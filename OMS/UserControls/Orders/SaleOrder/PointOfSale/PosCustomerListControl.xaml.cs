/*
 * Customer list control that moves keyboard focus to its search box shortly after it loads. It
 * also exposes a Window dependency property that holds a UserControl.
 */
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace OMS.UserControls.Orders.SaleOrder.PointOfSale;

public partial class PosCustomerListControl : UserControl
{
    public static readonly DependencyProperty WindowProperty =
        DependencyProperty.Register(nameof(Window), typeof(UserControl), typeof(PosCustomerListControl));

    public PosCustomerListControl()
    {
        InitializeComponent();

        Loaded += OnLoaded;
    }

    public UserControl Window
    {
        get => (UserControl)GetValue(WindowProperty);
        set => SetValue(WindowProperty, value);
    }

    /// <summary>
    /// The 150 ms delay lets loading finish before focus is set. The continuation runs on the UI
    /// context because it touches SearchTextBox.
    /// </summary>
    private async void OnLoaded(object sender, RoutedEventArgs e)
    {
        await Task.Delay(150).ContinueWith(x =>
        {
            SearchTextBox.Focus();
            Keyboard.Focus(SearchTextBox);
        }, TaskScheduler.FromCurrentSynchronizationContext());
    }
}
