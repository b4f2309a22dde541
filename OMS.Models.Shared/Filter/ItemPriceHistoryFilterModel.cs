/*
 * Price history criteria for one required item id, which can be narrowed or excluded by vendor,
 * unit of measure and vendor class types.
 */
using OMS.Models.Shared.Base.Filter;
using OMS.Shared.Common.Enums;

namespace OMS.Models.Shared.Filter;

public class ItemPriceHistoryFilterModel : BaseFilter
{
    public long ItemId { get; set; }
    public long? VendorId { get; set; }
    public long? ExcludeVendorId { get; set; }
    public long? UnitOfMeasureId { get; set; }
    public IList<VendorClassType> ClassTypes { get; set; }
}
