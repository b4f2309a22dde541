/*
 * InventoryAdjustmentListWindow is a BaseChildControl that only loads its XAML layout.
 */
using OMS.View.Core;
using OMS.View.Core.UserControls.Base;

namespace OMS.UserControls.Items
{
    public partial class InventoryAdjustmentListWindow : BaseChildControl
    {
        public InventoryAdjustmentListWindow()
        {
            InitializeComponent();
        }
    }
}
