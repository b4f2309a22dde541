/*
 * Shared criteria that every consignment report filter inherits, on top of BaseFilter: ids, a
 * consignment sales type, a customer credits flag, creation date bounds, and optional unit of
 * measure and warehouse ids.
 */
using OMS.Models.Shared.Base.Filter;
using OMS.Models.Shared.Enums.Item;

namespace OMS.Models.Shared.Filter.ConsignmentReport;

public class ConsignmentReportFilterModel : BaseFilter
{
    public IList<long> Ids { get; set; }
    public ConsignmentSalesFilterType ConsignmentSales { get; set; }
    public bool IncludeCustomerCredits { get; set; }
    public DateTime? CreatedFrom { get; set; }
    public DateTime? CreatedTo { get; set; }
    public long? UnitOfMeasureId { get; set; }
    public long? WarehouseId { get; set; }
}
