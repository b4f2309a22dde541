/*
 * Code-behind for a WPF user control that only builds its XAML-defined layout and holds no state.
 */
using System.Windows;
using System.Windows.Controls;

namespace OMS.UserControls.Items.DetailedPanelContentControls
{
    public partial class BulkUpdateItemsDetailedPanel : UserControl
    {
        public BulkUpdateItemsDetailedPanel()
        {
            InitializeComponent();
        }
    }
}
