/*
 * Code-behind for the shipment container edit view, marked with RoleAccess for the
 * WarehouseOrderPicking role; it only loads its XAML.
 */
using OMS.Shared.Common.Attributes;
using OMS.Shared.Common.Enums;
using System.Windows.Controls;

namespace OMS.UserControls.Dictionary.ShipmentContainer;

[RoleAccess(Shared.Common.Enums.UserRoles.WarehouseOrderPicking)]
public partial class ShipmentContainerEditControl
{
    public ShipmentContainerEditControl()
    {
        InitializeComponent();
    }
}
