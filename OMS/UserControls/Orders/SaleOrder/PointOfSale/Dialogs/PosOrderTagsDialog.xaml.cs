/*
 * Code-behind for the order tags dialog; its constructor only loads the XAML-defined content.
 */
using System.Windows.Threading;
using OMS.View.Core.Extensions;
using OMS.View.Core.Controls.Dialog;
using OMS.ViewModels.SaleOrder.PointOfSale.Dialogs;

namespace OMS.UserControls.Orders.SaleOrder.PointOfSale.Dialogs
{
    public partial class PosOrderTagsDialog
    {
        public PosOrderTagsDialog()
        {
            InitializeComponent();
        }
    }
}
