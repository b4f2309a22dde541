using System.ComponentModel;
using OMS.Shared.Common.Attributes;

namespace OMS.Shared.Common.Enums
{
    /// <summary>
    /// Inside is the default zero value; Outside is one.
    /// </summary>
    public enum WarehouseType
    {
        [Name("Inside")]
        [Description("Inside")]
        Inside,
        [Name("Outside")]
        [Description("Outside")]
        Outside,

        // Read by the code, not declared in the first commit: values continue after the highest.
        [Description("Warehouse Type Regular")]
        WarehouseTypeRegular = 2,
    }
}
