/*
 * UserControl panel whose constructor does nothing beyond loading the layout defined in its XAML.
 */
#region

using System.Windows;
using System.Windows.Controls;

#endregion

namespace OMS.UserControls.Ship.DetailedPanels;


public partial class ShipOrderQuickViewDetailedPanel : UserControl
{
    public ShipOrderQuickViewDetailedPanel()
    {
        InitializeComponent();
    }
}
