/*
 * Code-behind for a BaseChildControl view with no members of its own; constructing it only loads
 * the associated XAML markup.
 */
using OMS.View.Core.UserControls.Base;

namespace OMS.UserControls.ItemShippingOrder
{
    /// <summary>
    /// Interaction logic for ItemShippingOrdersControl.xaml
    /// </summary>
    public partial class ItemShippingOrdersControl : BaseChildControl
    {
        public ItemShippingOrdersControl()
        {
            InitializeComponent();
        }
    }
}
