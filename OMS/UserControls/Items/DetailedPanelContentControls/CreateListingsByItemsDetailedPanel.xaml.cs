/*
 * Code-behind for a WPF user control whose constructor only loads its XAML markup and nothing
 * else.
 */
using System.Windows;
using System.Windows.Controls;

namespace OMS.UserControls.Items.DetailedPanelContentControls
{
    public partial class CreateListingsByItemsDetailedPanel : UserControl
    {
        public CreateListingsByItemsDetailedPanel()
        {
            InitializeComponent();
        }
    }
}
