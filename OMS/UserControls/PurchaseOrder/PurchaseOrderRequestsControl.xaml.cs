/*
 * Code-behind for the purchase order requests user control, which only loads its XAML layout.
 */
using System.Windows.Controls;
using DevExpress.Xpf.Grid;
using OMS.View.Core.Controls.AutoComplete;

namespace OMS.UserControls.PurchaseOrder
{
    public partial class PurchaseOrderRequestsControl : UserControl
    {
        public PurchaseOrderRequestsControl()
        {
            InitializeComponent();
        }
    }
}
