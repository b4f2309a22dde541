using OMS.Utils.Helpers.Messenger;

namespace OMS.ViewModels.SaleOrder.PointOfSale;

/// <summary>
/// Sent before a point-of-sale order is paid; a receiver sets Cancel to stop the payment.
/// </summary>
public class PosOrderBeforePaymentMessage : ICancelableMessage
{
    public PosOrderBeforePaymentMessage(string orderNumber)
    {
        OrderNumber = orderNumber;
    }

    public string OrderNumber { get; }

    public EventMessageTypes MessageType => EventMessageTypes.PosOrderBeforePayment;

    public bool Cancel { get; set; }
}
