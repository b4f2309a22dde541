using OMS.UnitOfMeasure.Models;
using OMS.UnitOfMeasure.Models.Enums;

namespace OMS.Domain.Models.SaleOrders
{
    /// <summary>
    /// The unit-of-measure choice a line asks for: the item, the customer it is for, the kind of
    /// document, the line's quantity and its current unit.
    /// </summary>
    public class UnitOfMeasureSelectorModel
    {
        public long ItemId { get; set; }

        public long? CustomerId { get; set; }

        public UnitOfMeasureBusinessObjectType? UnitOfMeasureBusinessObjectType { get; set; }

        public decimal? CurrentQty { get; set; }

        public UnitOfMeasureDto UnitOfMeasure { get; set; }
    }
}
