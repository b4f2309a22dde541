/*
 * A cached customer price level with JSON typed as CustomerPriceLevelModel. Each Id scalar and its
 * navigation property share one column. The mapping makes the navigation read-only, so only the
 * scalars are written.
 */
using OMS.Client.Data.Entities.Base;
using OMS.Models.Shared.Customer;

namespace OMS.Client.Data.Entities;

public class CustomerPriceLevelEntity : ClientBaseEntity<CustomerPriceLevelModel>
{
    public virtual long CustomerId { get; set; }
    public virtual CustomerEntity Customer { get; set; }
    public virtual long? ItemId { get; set; }
    public virtual SellingItemEntity Item { get; set; }

    public CustomerPriceLevelEntity()
        : base()
    {}
}
