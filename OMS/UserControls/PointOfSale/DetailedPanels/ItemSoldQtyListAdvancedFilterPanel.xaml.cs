/*
 * Code-behind for a UserControl with no logic of its own; the constructor just calls
 * InitializeComponent to build the XAML-declared content.
 */
using OMS.View.Core;
using System.Windows;
using System.Windows.Controls;

namespace OMS.UserControls.PointOfSale.DetailedPanels
{
    /// <summary>
    /// Interaction logic for ItemSoldQtyListAdvancedFilterPanel.xaml
    /// </summary>
    public partial class ItemSoldQtyListAdvancedFilterPanel : UserControl
    {
        public ItemSoldQtyListAdvancedFilterPanel()
        {
            InitializeComponent();
        }
    }
}
