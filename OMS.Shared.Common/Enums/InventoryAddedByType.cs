/*
 * Records which document or process added inventory, with Description text on each member; no
 * member is zero.
 */
using System.ComponentModel;

namespace OMS.Shared.Common.Enums
{
    public enum InventoryAddedByType
    {
        /// <summary>
        /// Values start at 2, so a default-initialized field holds 0, which matches no member.
        /// </summary>
        [Description("Inventory Adjustment")]
        InventoryAdjustment = 2,
        [Description("Bill Item")]
        BillItem = 3,
        [Description("Item Receipt Item")]
        ItemReceiptItem = 4,
        [Description("Customer Credit Item")]
        CustomerCreditItem = 5,
        [Description("Invoice Item")]
        InvoiceItem = 6,
        [Description("Inventory Count Order")]
        InventoryCountOrder = 7,
        [Description("Transfer Item")]
        TransferItem = 8,
        [Description("Sale Order Item")]
        SaleOrderItem = 9,
        [Description("Vendor Credit Item")]
        VendorCreditItem = 10,
        [Description("Assembly Order Item")]
        AssemblyOrderItem = 11,
        [Description("WorkOrder Item")]
        WorkOrderItem = 12,
        /// <summary>
        /// Values from 102 upward form a second range, separate from the 2 to 12 range of document
        /// items.
        /// </summary>
        [Description("Pick Order")]
        PickOrder = 102,

        [Description("Return")]
        Return = 103,
        [Description("Container Load")]
        ContainerLoad = 104,
        [Description("Request Order")]
        RequestOrder = 105,
        [Description("Assembly Material")]
        AssemblyMaterial = 106,
        [Description("Inspection")]
        Inspection = 107,
        [Description("Inventory")]
        Inventory = 108,
        [Description("Receive Material")]
        ReceiveMaterial = 109,
        [Description("Receive Mo")]
        ReceiveMo = 110,
        /// <summary>
        /// SalesOrder = 111 is a separate value from SaleOrderItem = 9, and both members exist side
        /// by side.
        /// </summary>
        [Description("Sales Order")]
        SalesOrder = 111,
    }
}
