/*
 * Warehouse locations, inside (0) or outside (1), labelled by both Name and Description.
 */
using System.ComponentModel;
using OMS.Shared.Common.Attributes;

namespace OMS.Shared.Common.Enums
{
    public enum WarehouseType
    {
        [Name("Inside")]
        [Description("Inside")]
        Inside,
        [Name("Outside")]
        [Description("Outside")]
        Outside,

        /// <summary>
        /// Marked Ignore and given no Name, unlike the other two members.
        /// </summary>
        [Description("Warehouse Type Regular")]
        [Ignore]
        WarehouseTypeRegular = 2,
    }
}
