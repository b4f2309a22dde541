/*
 * Sales-by-item detail control whose code-behind only loads its XAML layout.
 */
using System.Windows.Controls;

namespace OMS.UserControls.Orders.SaleOrder.PointOfSale;

public partial class PosSalesByItemDetailControl : UserControl
{
    public PosSalesByItemDetailControl()
    {
        InitializeComponent();
    }
}
