/*
 * Names the single convert-to-draft action for a transfer order.
 */
using System.ComponentModel;

namespace OMS.Domain.Models.ActionsManager.Enums.TransferOrder
{
    public enum TransferOrderConvertToDraftActionType
    {
        [Description("Convert to Draft")]
        ConvertToDraft,
    }
}
