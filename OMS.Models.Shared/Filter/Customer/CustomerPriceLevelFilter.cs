/*
 * Adds a non-nullable CompanyType to BaseFilter for customer price level queries.
 */
using OMS.Models.Shared.Base.Filter;
using OMS.Shared.Common.Enums.Customer;

namespace OMS.Models.Shared.Filter.Customer;

public class CustomerPriceLevelFilter : BaseFilter
{
    public CompanyType CompanyType { get; set; }
}
