/*
 * Lists the choices for converting a sale order back to draft, each labelled by a Description
 * attribute.
 */
using System.ComponentModel;

namespace OMS.Domain.Models.ActionsManager.Enums.SaleOrders
{
    public enum SaleOrderConvertToDraftActionType
    {
        [Description("Keep PO & Unallocate item Qty")]
        ConvertToDraftAndKeepPo,

        [Description("Delete not received SO item qty from PO and PO requests & Unallocate Qty")]
        ConvertToDraftAndDeletePo,

        /// <summary>
        /// This member shares value 1 with ConvertToDraftAndDeletePo, so the two compare equal and
        /// store the same number. Enum.GetName or ToString on 1 may return either name.
        /// </summary>
        [Description("Keep Transfer Order& Unallocate Qty")]
        KeepTransferOrderAndUnallocateQty = 1,

        [Description("Convert To Draft")]
        ConvertToDraft = 2,
        [Description("Convert To Draft And Remove Qty")]
        ConvertToDraftAndRemoveQty = 3,
    }
}
