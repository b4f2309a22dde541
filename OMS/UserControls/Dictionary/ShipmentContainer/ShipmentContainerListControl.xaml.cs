/*
 * Code-behind for the shipment container list view; it only loads its XAML.
 */
using System.Windows.Controls;

namespace OMS.UserControls.Dictionary.ShipmentContainer;

public partial class ShipmentContainerListControl
{
    public ShipmentContainerListControl()
    {
        InitializeComponent();
    }
}
