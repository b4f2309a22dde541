/*
 * Constructor-only code; the panel's whole layout comes from its XAML, which InitializeComponent
 * loads when the panel is constructed.
 */
#region

using System.Windows.Controls;

#endregion

namespace OMS.UserControls.Ship.DetailedPanels;

/// <summary>
///     Interaction logic for SplitShipOrdersByItemsDetailedPanel.xaml
/// </summary>
public partial class SplitShipOrdersByItemsDetailedPanel
{
    public SplitShipOrdersByItemsDetailedPanel()
    {
        InitializeComponent();
    }
}
