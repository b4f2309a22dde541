/*
 * Modes for allocating stock when a mobile sale order can only be partly filled, each with a
 * display label. None (0) has an empty label.
 */
using System.ComponentModel;

namespace OMS.Shared.Common.Enums.SaleOrder
{
    public enum MobileSaleOrderPartialAllocationType
    {
        [Description("")]
        None = 0,
        [Description("Use In Stock Qty & Not Reserve")]
        AutoAllocateAndNotReserve = 1,
        [Description("Use In Stock Qty & Check Stock")]
        AutoAllocateAndCheckStock = 2,
        [Description("Use In Stock Qty & Backorder")]
        AutoAllocateAndBackOrder = 3,
        [Description("Use In Stock Qty & Create New PO Request")]
        AllocateAvailableAndCreateNewPO = 4,

        /// <summary>
        /// Values 5 to 10 carry short labels without the "Use In Stock Qty" prefix that values 1 to
        /// 4 share.
        /// </summary>
        [Description("Auto")]
        Auto = 5,
        [Description("Back Order")]
        BackOrder = 6,
        [Description("Manual")]
        Manual = 7,
        [Description("Not Auto Reserve")]
        NotAutoReserve = 8,
        [Description("Not Reserved")]
        NotReserved = 9,
        [Description("Allow User")]
        AllowUser = 10,
    }
}
