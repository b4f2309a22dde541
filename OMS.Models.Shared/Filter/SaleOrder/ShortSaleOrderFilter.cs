/*
 * Name filter tied to a single required customer id, with a factory that builds one from a plain
 * NameFilter.
 */
using OMS.Models.Shared.Base.Filter;

namespace OMS.Models.Shared.Filter.SaleOrder;

public class ShortSaleOrderFilter : NameFilter
{
    public long CustomerId { get; set; }

    /// <summary>
    /// Copies only Skip, Take and Name, so Query, OrderBy and OrderDirection from the source are
    /// dropped and keep their defaults.
    /// </summary>
    public static ShortSaleOrderFilter CreateByNameFilter(NameFilter baseFilter, long customerId) =>
        new()
        {
            Skip = baseFilter.Skip,
            Take = baseFilter.Take,
            Name = baseFilter.Name,
            CustomerId = customerId
        };
}
