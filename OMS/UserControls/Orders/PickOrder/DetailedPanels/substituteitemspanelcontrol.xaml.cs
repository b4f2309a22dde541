/*
 * UserControl whose constructor just runs InitializeComponent to build the element tree declared
 * in the matching XAML.
 */
using System.Windows;
using System.Windows.Controls;

namespace OMS.UserControls.Orders.PickOrder.DetailedPanels
{
    /// <summary>
    /// Interaction logic for SubstituteItemsPanelControl.xaml
    /// </summary>
    public partial class SubstituteItemsPanelControl : UserControl
    {
        public SubstituteItemsPanelControl()
        {
            InitializeComponent();
        }
    }
}
