/*
 * Customer edit control whose code-behind only loads its XAML.
 */
using System.Windows.Controls;

namespace OMS.UserControls.Orders.SaleOrder.PointOfSale;

public partial class PosCustomerEditControl : UserControl
{
    public PosCustomerEditControl()
    {
        InitializeComponent();
    }
}
