/*
 * Describes the stock situation of one pick line for a notification: the item and location,
 * backorder and requested quantities, the unit of measure, a reason and an action text, the source
 * document's id, number and type, and item details with an index. Every value is nullable or a
 * reference, so any of them may be absent.
 */
using OMS.Shared.Common.Enums;

namespace OMS.Models.Shared.PickOrder
{
    public class PickOrderItemStockNotificationPayloadDto
    {
        public long? ItemId { get; set; }

        public long? InventoryLocationId { get; set; }

        public decimal? BackorderQty { get; set; }

        public decimal? RequestedQty { get; set; }

        public long? UnitOfMeasureId { get; set; }

        public string Reason { get; set; }

        public long? SourceId { get; set; }

        public string SourceNumber { get; set; }

        public string Sku { get; set; }

        public string ItemName { get; set; }

        public string Description { get; set; }

        public int? Index { get; set; }

        public string Action { get; set; }

        public BusinessObjectType? SourceType { get; set; }
    }
}
