/*
 * Identifies which kind of record an inventory line belongs to, with Description text on each
 * member.
 */
using System.ComponentModel.DataAnnotations;
using System.ComponentModel;

namespace OMS.Shared.Common.Enums
{
    public enum InventoryItemType
    {
        [Description("None")]
        None = 0,
        /// <summary>
        /// SOItemId displays as "Sales Order Item". No member uses value 3.
        /// </summary>
        [Description("Sales Order Item")]
        SOItemId = 1,
        [Description("Assembly Order Item")]
        AssemblyOrderItem = 2,
        [Description("Inventory Adjustment")]
        InventoryAdjustment = 4,
        [Description("Vendor Credit Item")]
        VendorCreditItem = 5,
        [Description("Invoice item")]
        InvoiceItem = 6,
        [Description("WorkOrder Item")]
        WorkOrderItem = 7,
        [Description("Transfer Order Item")]
        TransferOrderItem = 8,
        [Description("Inventory Count Order")]
        InventoryCountOrder = 9,
        [Description("Transfer Request")]
        TransferRequest = 10,
        /// <summary>
        /// Values from 102 upward form a second range. It overlaps InventoryAddedByType's numbers,
        /// but the names differ: 102 is PickOrder in both, while 103 is ASN here and Return there.
        /// </summary>
        [Description("Pick Order")]
        PickOrder = 102,

        [Description("ASN")]
        ASN = 103,
        [Description("Assembly Material")]
        AssemblyMaterial = 104,
        [Description("Manufacturing Order")]
        ManufacturingOrder = 105,
        [Description("Materials Making")]
        MaterialsMaking = 106,
        [Description("Others")]
        Others = 107,
        [Description("Packing List")]
        PackingList = 108,
        [Description("Purchase Order")]
        PurchaseOrder = 109,
        [Description("Return")]
        Return = 110,
        [Description("Sales Order")]
        SalesOrder = 111,
        /// <summary>
        /// WorkOrderBillOfMaterialItem = 112 is the highest value.
        /// </summary>
        [Description("Work Order Bill Of Material Item")]
        WorkOrderBillOfMaterialItem = 112,
    }


}
