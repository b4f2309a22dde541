/*
 * Code-behind for the sale order bill-of-materials info control; its constructor only loads the
 * markup and adds no further logic.
 */
using System.Windows.Controls;

namespace OMS.UserControls.Orders.SaleOrder.AdditionalInfo
{
    /// <summary>
    /// Interaction logic for SaleOrderBillOfMaterialsInfoControl.xaml
    /// </summary>
    public partial class SaleOrderBillOfMaterialsInfoControl : UserControl
    {
        public SaleOrderBillOfMaterialsInfoControl()
        {
            InitializeComponent();
        }
    }
}
