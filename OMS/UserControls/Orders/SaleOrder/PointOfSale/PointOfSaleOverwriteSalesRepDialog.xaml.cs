/*
 * Code-behind for dialog content derived from BaseDialogContent with an object type argument; its
 * layout is defined in XAML.
 */
using OMS.View.Core.Controls.Dialog;

namespace OMS.UserControls.Orders.SaleOrder.PointOfSale
{
    public partial class PointOfSaleOverwriteSalesRepDialog : BaseDialogContent<object>
    {
        public PointOfSaleOverwriteSalesRepDialog()
        {
            InitializeComponent();
        }
    }
}
