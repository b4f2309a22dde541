/*
 * Code-behind for a login window derived from BaseWindow, with its content defined in XAML.
 */
using OMS.View.Core.Windows.Base;

namespace OMS.UserControls.Orders.SaleOrder.PointOfSale
{
    public partial class PointOfSaleLoginWindow : BaseWindow
    {
        public PointOfSaleLoginWindow()
        {
            InitializeComponent();
        }

        public void RunAnimation()
        {
        }
    }
}
