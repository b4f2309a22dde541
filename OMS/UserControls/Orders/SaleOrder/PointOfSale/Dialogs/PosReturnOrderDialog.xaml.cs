/*
 * Code-behind for the return order dialog; its constructor only loads the XAML-defined content.
 */
using System.Windows.Controls;
using OMS.Domain.Models.SaleOrders.PointOfSale;
using OMS.View.Core.Controls.Dialog;

namespace OMS.UserControls.Orders.SaleOrder.PointOfSale.Dialogs
{
    public partial class PosReturnOrderDialog
    {
        public PosReturnOrderDialog()
        {
            InitializeComponent();
        }
    }
}
