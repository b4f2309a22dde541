/*
 * Code-behind for the sales item detail dialog; its constructor only loads the XAML-defined
 * content.
 */
using OMS.View.Core.Extensions;
using OMS.View.Core.Controls.Dialog;
using OMS.ViewModels.SaleOrder.PointOfSale.Dialogs;

namespace OMS.UserControls.Orders.SaleOrder.PointOfSale.Dialogs
{
    public partial class PosSalesItemDetailDialog
    {
        public PosSalesItemDetailDialog()
        {
            InitializeComponent();
        }
    }
}
