/*
 * Pairs a name from NameDto with a nullable quantity, its unit of measure as both an id and an
 * object, and a string identifier.
 */
using OMS.Models.Shared.Base;
using OMS.UnitOfMeasure.Models;

namespace OMS.Models.Shared.SaleOrder.Expense
{
    /// <summary>
    /// Модель используется при распределении затрат.
    /// </summary>
    public class SaleOrderExpenseAllocationQtyModel : NameDto, IUnitOfMeasured
    {
        public decimal? Qty { get; set; }
        public long? UnitOfMeasureId { get; set; }
        public UnitOfMeasureDto UnitOfMeasure { get; set; }

        public string UniqueSystemIdentificator { get; set; }
    }
}
