/*
 * Code-behind for the purchase order list child control; the constructor only loads the XAML
 * layout, and nothing else happens here.
 */
using System.Windows;
using DevExpress.Xpf.Docking.Base;
using DevExpress.Xpf.Grid;
using OMS.View.Core.UserControls.Base;
using OMS.ViewModels.PurchaseOrder.List;

namespace OMS.UserControls.PurchaseOrder
{
    public partial class PurchaseOrderListControl : BaseChildControl
    {
        public PurchaseOrderListControl()
        {

            InitializeComponent();
        }
    }
}
