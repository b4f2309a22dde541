/*
 * BaseChildControl code-behind that defines nothing of its own; the constructor only instantiates
 * the element tree from XAML.
 */
using OMS.View.Core.UserControls.Base;

namespace OMS.UserControls.ItemShippingOrder
{
    /// <summary>
    /// Interaction logic for ItemShippingOrderControl.xaml
    /// </summary>
    public partial class ItemShippingOrderControl : BaseChildControl
    {
        public ItemShippingOrderControl()
        {
            InitializeComponent();
        }
    }
}
