/*
 * Concrete quantity in one unit, with an optional DocumentId that neither constructor sets.
 */
namespace OMS.UnitOfMeasure.Models
{
    public class UomQty : IUomQty
    {
        public UomQty()
        { }

        /// <summary>
        /// Takes quantity first, then unit id, the reverse of UomRateQty's constructor order.
        /// </summary>
        public UomQty(decimal qty, long? unitOfMeasureId)
        {
            Qty = qty;
            UnitOfMeasureId = unitOfMeasureId;
        }

        public long? UnitOfMeasureId { get; set; }

        public decimal Qty { get; set; }

        public long? DocumentId { get; set; }
    }
}
