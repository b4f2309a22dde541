/*
 * Code-behind for the shipment port edit view, marked with RoleAccess for WarehouseOrderPicking;
 * it only loads its XAML.
 */
using OMS.Shared.Common.Attributes;
using System.Windows.Controls;

namespace OMS.UserControls.Dictionary.ShipmentPort;

[RoleAccess(Shared.Common.Enums.UserRoles.WarehouseOrderPicking)]
public partial class ShipmentPortEditControl
{
    public ShipmentPortEditControl()
    {
        InitializeComponent();
    }
}
