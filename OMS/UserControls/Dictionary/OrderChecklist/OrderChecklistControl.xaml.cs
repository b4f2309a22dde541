/*
 * Code-behind for an order checklist view; the constructor only loads its XAML markup.
 */
using OMS.View.Core.UserControls.Base;

namespace OMS.UserControls.Dictionary.OrderChecklist
{
    /// <summary>
    /// Interaction logic for OrderChecklistControl.xaml
    /// </summary>
    public partial class OrderChecklistControl : BaseChildControl
    {
        public OrderChecklistControl()
        {
            InitializeComponent();
        }
    }
}
