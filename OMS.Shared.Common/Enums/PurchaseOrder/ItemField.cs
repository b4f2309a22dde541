using System.ComponentModel;

namespace OMS.Shared.Common.Enums.PurchaseOrder;

/// <summary>
/// The purchase order line fields a default conflict setting can fill whose values are stored as
/// ids.
/// </summary>
public enum ItemField
{
    [Description("Origin Model")]
    Origin_Model = 0,
    [Description("Warehouse")]
    Warehouse = 1,
}
