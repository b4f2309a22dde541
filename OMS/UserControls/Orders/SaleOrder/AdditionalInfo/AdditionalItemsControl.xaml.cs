/*
 * Code-behind for a user control that only loads its markup when constructed.
 */
using System.Windows.Controls;

namespace OMS.UserControls.Orders.SaleOrder.AdditionalInfo
{
    public partial class AdditionalItemsControl : UserControl
    {
        public AdditionalItemsControl()
        {
            InitializeComponent();
        }
    }
}
