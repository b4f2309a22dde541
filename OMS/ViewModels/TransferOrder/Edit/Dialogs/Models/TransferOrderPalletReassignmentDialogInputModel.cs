/*
 * Carries the warehouse, the optional transfer order and the items that the pallet reassignment
 * dialog works through.
 */
using OMS.Domain.Models.TransferOrder;

namespace OMS.ViewModels.TransferOrder.Edit.Dialogs.Models;

public class TransferOrderPalletReassignmentDialogInputModel
{
    public long WarehouseId { get; set; }
    public long? TransferOrderId { get; set; }
    public IList<TransferOrderItemModel> Items { get; set; }
}
