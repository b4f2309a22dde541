/*
 * UserControl whose constructor only loads the layout declared in its XAML.
 */
#region

using System.Windows.Controls;

#endregion

namespace OMS.UserControls.Ship.DetailedPanels;

public partial class ShipOrderPickItemsControl : UserControl
{
    public ShipOrderPickItemsControl()
    {
        InitializeComponent();
    }
}
