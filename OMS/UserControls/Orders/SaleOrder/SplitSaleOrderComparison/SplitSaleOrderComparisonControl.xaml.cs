using System.Windows.Controls;

namespace OMS.UserControls.Orders.SaleOrder.SplitSaleOrderComparison;

/// <summary>
/// Interaction logic for SplitSaleOrderComparisonControl.xaml
/// </summary>
public partial class SplitSaleOrderComparisonControl
{
    /// <summary>
    /// Provides instance of the <see cref="SplitSaleOrderComparisonControl"/>.
    /// </summary>
    public SplitSaleOrderComparisonControl()
    {
        InitializeComponent();
    }
}

/// <summary>
/// Provides the control to handle the comparison between splitSaleOrders Items
/// </summary>
public partial class SplitSaleOrderComparisonItemsContentControl
{
    /// <summary>
    /// Provides instance of the <see cref="SplitSaleOrderComparisonItemsContentControl"/>.
    /// </summary>
    public SplitSaleOrderComparisonItemsContentControl()
    {
        InitializeComponent();
    }

    /// <summary>
    /// this help us to improve the navigation between list when we press the keys fomr the arrowsand tabs
    /// </summary>
    /// <param name="sender"></param>
    /// <param name="e"></param>
    private void cutomersList_KeyDown(object sender, System.Windows.Input.KeyEventArgs e)
    {

        // Left moves focus to the previous element. The wrapped request built here is not used.
        if (e.Key == System.Windows.Input.Key.Left)
        {
            var f = new System.Windows.Input.TraversalRequest(System.Windows.Input.FocusNavigationDirection.Next);
            f.Wrapped = true;
            // When no UI element has keyboard focus, the key is left unhandled and the list keeps
            // its default behaviour.
            if (System.Windows.Input.Keyboard.FocusedElement is System.Windows.UIElement elementWithFocus)
            {
                // Marking the key handled stops the list from also using the arrow key to change
                // its selection.
                elementWithFocus.MoveFocus(new System.Windows.Input.TraversalRequest(System.Windows.Input.FocusNavigationDirection.Previous));
                e.Handled = true;
            }

        }

        // Right moves focus to the next element and wraps around at the end of the focus scope.
        if (e.Key == System.Windows.Input.Key.Right)
        {
            var f = new System.Windows.Input.TraversalRequest(System.Windows.Input.FocusNavigationDirection.Next);
            f.Wrapped = true;
            if (System.Windows.Input.Keyboard.FocusedElement is System.Windows.UIElement elementWithFocus)
            {
                elementWithFocus.MoveFocus(f);
                e.Handled = true;
            }

        }
    }
}

/// <summary>
/// Provides the control to handle the comparison between splitSaleOrders Customers
/// </summary>
public partial class SplitSaleOrderComparisonCustomersContentControl
{
    /// <summary>
    /// Provides instance of the <see cref="SplitSaleOrderComparisonCustomersContentControl"/>.
    /// </summary>
    public SplitSaleOrderComparisonCustomersContentControl()
    {
        InitializeComponent();
    }

}
