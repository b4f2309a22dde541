/*
 * Code-behind for a UserControl whose constructor only loads the layout defined in its XAML.
 */
using System.Windows.Controls;

namespace OMS.UserControls.PurchaseOrder.DetailedPanels;

/// <summary>
/// Interaction logic for PurchaseOrderLinkToCltControl.xaml
/// </summary>
public partial class PurchaseOrderLinkToCltControl : UserControl
{
    public PurchaseOrderLinkToCltControl()
    {
        InitializeComponent();
    }
}
