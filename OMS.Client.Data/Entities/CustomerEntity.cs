/*
 * A cached customer whose Json holds a CustomerShortDto. It adds a walk-in flag and a main phone
 * number as separate columns.
 */
using OMS.Client.Data.Entities.Base;
using OMS.Models.Shared.Customer;

namespace OMS.Client.Data.Entities;

public class CustomerEntity : ClientBaseEntity<CustomerShortDto>
{
    public virtual bool WalkIn { get; set; }
    public virtual string MainPhone { get; set; }

    public CustomerEntity()
        : base()
    {}
}
