/*
 * Code-behind for a WPF UserControl panel with no logic; the constructor only builds the
 * XAML-defined content.
 */
using System.Windows.Controls;

namespace OMS.UserControls.Ship.DetailedPanels
{
    /// <summary>
    /// Interaction logic for ShipOrderItemsDetailedPanel.xaml
    /// </summary>
    public partial class ShipOrderItemsDetailedPanel : UserControl
    {
        public ShipOrderItemsDetailedPanel()
        {
            InitializeComponent();
        }
    }
}
