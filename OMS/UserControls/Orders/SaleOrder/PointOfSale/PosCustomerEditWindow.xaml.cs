/*
 * Customer edit window, a BaseChildControl whose code-behind only loads its XAML.
 */
using OMS.View.Core.UserControls.Base;

namespace OMS.UserControls.Orders.SaleOrder.PointOfSale;

public partial class PosCustomerEditWindow : BaseChildControl
{
    public PosCustomerEditWindow()
    {
        InitializeComponent();
    }
}
