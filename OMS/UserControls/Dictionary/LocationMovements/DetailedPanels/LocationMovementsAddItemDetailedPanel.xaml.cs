/*
 * Code-behind for a detail panel that derives directly from UserControl rather than
 * BaseChildControl and only loads its XAML.
 */
using OMS.Managers;
using System.Windows;
using System.Windows.Controls;

namespace OMS.UserControls.Dictionary.LocationMovements.DetailedPanels
{
    /// <summary>
    /// Interaction logic for LocationMovementsAddItemDetailedPanel.xaml
    /// </summary>
    public partial class LocationMovementsAddItemDetailedPanel : UserControl
    {
        public LocationMovementsAddItemDetailedPanel()
        {
            InitializeComponent();
        }
    }
}
