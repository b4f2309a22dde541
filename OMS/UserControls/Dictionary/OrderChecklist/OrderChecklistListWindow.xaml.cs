/*
 * Code-behind for an order checklist list view whose constructor does nothing but load the XAML.
 */
using OMS.View.Core.UserControls.Base;

namespace OMS.UserControls.Dictionary.OrderChecklist
{
    /// <summary>
    /// Interaction logic for OrderChecklistListWindow.xaml
    /// </summary>
    public partial class OrderChecklistListWindow : BaseChildControl
    {
        public OrderChecklistListWindow()
        {
            InitializeComponent();
        }
    }
}
