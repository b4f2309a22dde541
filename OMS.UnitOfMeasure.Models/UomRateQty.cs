/*
 * Concrete rate and quantity pair; its only constructor requires all three values, so there is no
 * parameterless creation.
 */
namespace OMS.UnitOfMeasure.Models
{
    public class UomRateQty : IUomRateQty
    {
        /// <summary>
        /// Argument order is unit id, rate, quantity; swapping rate and quantity still compiles
        /// because both are decimal.
        /// </summary>
        public UomRateQty(long? unitOfMeasureId, decimal rate, decimal qty)
        {
            UnitOfMeasureId = unitOfMeasureId;
            Rate = rate;
            Qty = qty;
        }

        public long? UnitOfMeasureId { get; set; }

        public decimal Rate { get; set; }

        public decimal Qty { get; set; }
    }
}
