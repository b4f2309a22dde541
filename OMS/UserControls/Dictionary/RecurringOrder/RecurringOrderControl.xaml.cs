using System.Windows.Controls;

namespace OMS.UserControls.Dictionary.RecurringOrder;

///<summary>
/// The RecurringOrders edit control
///</summary>
public partial class RecurringOrderControl
{
    /// <summary>
    /// Built from its XAML; this code-behind adds no logic.
    /// </summary>
    public RecurringOrderControl()
    {
        InitializeComponent();
    }
}
