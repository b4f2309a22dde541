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

        /// <summary>
        /// What the line does with its quantity after the choice; null when nothing was chosen.
        /// </summary>
        public UnitOfMeasureSelectorActionType? ActionType { get; set; }

        /// <summary>
        /// The chosen unit (UnitOfMeasure under the name the adjustment lines read).
        /// </summary>
        public UnitOfMeasureDto UnitOfMeasureDto
        {
            get => UnitOfMeasure;
            set => UnitOfMeasure = value;
        }

        /// <summary>
        /// The case size the choice comes with; null when it gives none.
        /// </summary>
        public decimal? UnitPerCase { get; set; }
    }
}
