using OMS.Domain.Models.ShipOrders;

namespace OMS.ViewModels.ShipOrders.Edit
{
    /// <summary>
    /// Published (Messenger.Publish) once the case labels of a ship order line have been printed.
    /// </summary>
    public class ShipOrderCaseLabelsPrintMessage
    {
        public ShipOrderCaseLabelsPrintMessage(ShipOrderItemModel item)
        {
            Item = item;
        }

        public ShipOrderItemModel Item { get; }
    }
}
