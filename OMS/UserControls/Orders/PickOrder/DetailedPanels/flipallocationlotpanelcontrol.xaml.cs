/*
 * UserControl that declares only a constructor, which loads the control's XAML markup by calling
 * InitializeComponent.
 */
using System.Windows;
using System.Windows.Controls;

namespace OMS.UserControls.Orders.PickOrder.DetailedPanels
{
    /// <summary>
    /// Interaction logic for FlipAllocationLotPanelControl.xaml
    /// </summary>
    public partial class FlipAllocationLotPanelControl : UserControl
    {
        public FlipAllocationLotPanelControl()
        {
            InitializeComponent();
        }
    }
}
