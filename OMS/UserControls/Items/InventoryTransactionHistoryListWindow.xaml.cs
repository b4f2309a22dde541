/*
 * InventoryTransactionHistoryListWindow is a BaseChildControl whose constructor only loads its
 * XAML layout; it adds no members.
 */
using OMS.Controls;
using OMS.View.Core;
using OMS.View.Core.UserControls.Base;

namespace OMS.UserControls.Items
{
    public partial class InventoryTransactionHistoryListWindow : BaseChildControl
    {
        public InventoryTransactionHistoryListWindow()
        {
            InitializeComponent();
        }
    }
}
