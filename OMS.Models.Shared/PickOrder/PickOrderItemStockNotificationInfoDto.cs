/*
 * Pairs a pick order and one of its items with a stock notification payload, plus flags for not
 * found, not in stock and PO requested.
 */
namespace OMS.Models.Shared.PickOrder
{
    public class PickOrderItemStockNotificationInfoDto
    {
        public long PickOrderId { get; set; }

        public long PickOrderItemId { get; set; }

        public PickOrderItemStockNotificationPayloadDto Data { get; set; }

        public bool NotFound { get; set; }

        public bool NotInStock { get; set; }

        public bool PoRequested { get; set; }
    }
}
