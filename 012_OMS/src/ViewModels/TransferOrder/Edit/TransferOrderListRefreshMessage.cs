using OMS.Utils.Helpers.Messenger;

namespace OMS.ViewModels.TransferOrder.Edit;

/// <summary>
/// Tells the transfer order lists to load their orders again.
/// </summary>
public class TransferOrderListRefreshMessage : IEventMessage
{
    public EventMessageTypes MessageType => EventMessageTypes.LoadTransferOrders;
}
