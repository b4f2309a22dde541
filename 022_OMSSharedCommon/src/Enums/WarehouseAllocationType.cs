using System.ComponentModel;
using OMS.Shared.Common.Attributes;

namespace OMS.Shared.Common.Enums
{
    /// <summary>
    /// Warehouse is zero and Sales is one by declaration order.
    /// </summary>
    public enum WarehouseAllocationType
    {
        [Name("Warehouse")]
        [Description("Warehouse")]
        Warehouse,
        [Name("Sales")]
        [Description("Sales")]
        Sales
    }
}
