/*
 * Criteria for item invoices: item ids, a customer to include or one to exclude, a unit of measure
 * and whether child items are included.
 */
using OMS.Models.Shared.Base.Filter;

namespace OMS.Models.Shared.Filter
{
    public class ItemInvoiceFilterModel : BaseFilter
    {
        public List<long> ItemIds { get; set; }
        public long? CustomerId { get; set; }
        public long? ExcludeCustomerId { get; set; }
        public long? UnitOfMeasureId { get; set; }
        public bool IncludeChild { get; set; }
    }
}
