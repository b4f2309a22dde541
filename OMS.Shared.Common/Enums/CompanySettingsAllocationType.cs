/*
 * Lists the allocation choices a company setting can hold, from using stock and creating PO
 * requests to back-order and price rules. Each choice has a Description label for display, and the
 * values run from 0 to 22 without gaps.
 */
using System.ComponentModel;

namespace OMS.Shared.Common.Enums
{
    /// <summary>
    /// Zero is None, so an unset setting means no allocation mode.
    /// </summary>
    public enum CompanySettingsAllocationType
    {
        [Description("None")]
        None = 0,
        [Description("Use In Stock Qty")]
        UseInStock = 1,
        [Description("Create New PO Request")]
        CreateNewPORequest = 2,
        [Description("Use In Stock Qty & Not Reserve")]
        UseInStockAndNotReserve = 3,
        [Description("Use In Stock Qty & Backorder")]
        UseInStockAndBackOrder = 4,

        /// <summary>
        /// BackOrder (6), AllowBackOrders (18) and UseInStockAndBackOrder (4) are separate values.
        /// So are PurchaseRequest (10), RequestPo (11) and CreateNewPORequest (2), so a check for
        /// one does not match the others.
        /// </summary>
        [Description("Auto")]
        Auto = 5,
        [Description("Back Order")]
        BackOrder = 6,
        [Description("Manual")]
        Manual = 7,
        [Description("Not Reserved")]
        NotReserved = 8,
        [Description("Po When Needed")]
        PoWhenNeeded = 9,
        [Description("Purchase Request")]
        PurchaseRequest = 10,
        [Description("Request Po")]
        RequestPo = 11,
        [Description("Allow Po")]
        AllowPo = 12,
        [Description("Do Not Allow Po")]
        DoNotAllowPo = 13,
        [Description("Do Not Allow Po Show Warning")]
        DoNotAllowPoShowWarning = 14,
        [Description("Allocate All")]
        AllocateAll = 15,
        [Description("Allocate Pick Ship")]
        AllocatePickShip = 16,
        [Description("Allocate To Branch")]
        AllocateToBranch = 17,
        [Description("Allow Back Orders")]
        AllowBackOrders = 18,
        [Description("Override Last Price")]
        OverrideLastPrice = 19,
        [Description("Purchase Stock")]
        PurchaseStock = 20,
        [Description("Purchase Stock If No Stock")]
        PurchaseStockIfNoStock = 21,
        [Description("Skip")]
        Skip = 22,
    }
}
