using OMS.UnitOfMeasure.Models;

namespace OMS.Domain.Models.SaleOrders
{
    /// <summary>
    /// Chosen unit of measure and how to adjust the quantity to it.
    /// </summary>
    public class UnitOfMeasureSelectorResult
    {
        public UnitOfMeasureDto UnitOfMeasure { get; set; }
        
        public bool ConvertQty { get; set; }
        
        /// <summary>
        /// Meaningful only together with ConvertQty.
        /// </summary>
        public bool RoundUpQty { get; set; }
    }
}
