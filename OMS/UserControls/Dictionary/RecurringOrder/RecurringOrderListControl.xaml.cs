using System.Windows.Controls;

namespace OMS.UserControls.Dictionary.RecurringOrder;

///<summary>
/// Represents a List of RecurringOrders
///</summary>
public partial class RecurringOrderListControl
{
    /// <summary>
    /// Built from its XAML; this code-behind adds no logic.
    /// </summary>
    public RecurringOrderListControl()
    {
        InitializeComponent();
    }
}
