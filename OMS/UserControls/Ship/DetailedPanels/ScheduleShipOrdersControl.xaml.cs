/*
 * Code-behind for a WPF UserControl; its constructor only loads the XAML-defined layout through
 * InitializeComponent.
 */
using System.Windows.Controls;

namespace OMS.UserControls.Ship.DetailedPanels
{
    /// <summary>
    /// Interaction logic for ScheduleShipOrdersControl.xaml
    /// </summary>
    public partial class ScheduleShipOrdersControl : UserControl
    {
        public ScheduleShipOrdersControl()
        {
            this.InitializeComponent();
        }
    }
}
