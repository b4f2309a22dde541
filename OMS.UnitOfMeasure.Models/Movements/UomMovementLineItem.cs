/*
 * Movement line item: optional move and to-location quantities, with non-nullable in-stock and
 * available quantities, all in one unit.
 */
namespace OMS.UnitOfMeasure.Models.Movements
{
    public class UomMovementLineItem : IUomMovementLineItem
    {
        public long? UnitOfMeasureId { get; set; }

        public decimal? MoveQty { get; set; }

        public decimal InStockQty { get; set; }

        public decimal AvailableQty { get; set; }

        public decimal? QtyOnToLocation { get; set; }
    }
}
