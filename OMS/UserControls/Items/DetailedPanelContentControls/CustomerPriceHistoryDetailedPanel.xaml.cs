/*
 * Code-behind for a WPF user control that only builds the visual tree declared in its XAML.
 */
using System.Windows;
using System.Windows.Controls;

namespace OMS.UserControls.Items.DetailedPanelContentControls
{
    public partial class CustomerPriceHistoryDetailedPanel : UserControl
    {
        public CustomerPriceHistoryDetailedPanel()
        {
            InitializeComponent();
        }
    }
}
