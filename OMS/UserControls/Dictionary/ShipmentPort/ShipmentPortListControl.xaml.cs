/*
 * Code-behind for the shipment port list view; it only loads its XAML.
 */
using System.Windows.Controls;

namespace OMS.UserControls.Dictionary.ShipmentPort;

public partial class ShipmentPortListControl
{
    public ShipmentPortListControl()
    {
        InitializeComponent();
    }
}
