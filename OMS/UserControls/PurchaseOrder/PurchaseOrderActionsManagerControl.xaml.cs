/*
 * Code-behind for a plain WPF user control that only loads its XAML layout.
 */
using System.Windows.Controls;

namespace OMS.UserControls.PurchaseOrder;

public partial class PurchaseOrderActionsManagerControl : UserControl
{
    public PurchaseOrderActionsManagerControl()
    {
        InitializeComponent();
    }
}
