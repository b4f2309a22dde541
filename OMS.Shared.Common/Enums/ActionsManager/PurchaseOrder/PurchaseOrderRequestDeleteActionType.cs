/*
 * Names the actions available when deleting a purchase order request, each with a Description
 * text.
 */
using System.ComponentModel;

namespace OMS.Shared.Common.Enums.ActionsManager.PurchaseOrder;

public enum PurchaseOrderRequestDeleteActionType
{
    [Description("Void Qty from Sale Order")]
    VoidSaleOrderItemQty,
    [Description("Unreserve from Sale order")]    
    UnreserveSaleOrderItemQty,
    [Description("Delete qty from SO")]
    DeleteQtyFromSO,

    /// <summary>
    /// The first three members take 0, 1 and 2 implicitly, so the explicit values from 3 on
    /// continue the sequence without a gap.
    /// </summary>
    [Description("Delete Request")]
    DeleteRequest = 3,
    [Description("Un Reserve Sale And Delete Request")]
    UnReserveSaleAndDeleteRequest = 4,
    [Description("Un Reserve Sale Order Item")]
    UnReserveSaleOrderItem = 5,
}
