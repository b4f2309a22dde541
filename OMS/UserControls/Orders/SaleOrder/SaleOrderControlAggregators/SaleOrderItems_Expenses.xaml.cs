using System.Windows.Controls;

namespace OMS.UserControls.Orders.SaleOrder.SaleOrderControlAggregators;

/// <summary>
/// Interaction logic for SaleOrderItems_Expenses.xaml
/// </summary>
public partial class SaleOrderItems_Expenses
{
    /// <summary>
    /// Provides instance of the <see cref="SaleOrderItems_Expenses"/>.
    /// </summary>
    public SaleOrderItems_Expenses()
    {
        // This control has no code behind; all of its behaviour is defined in its XAML.
        InitializeComponent();
    }
}
