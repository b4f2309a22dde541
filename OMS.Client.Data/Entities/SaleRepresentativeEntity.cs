/*
 * A cached sales representative whose Json holds a SalesRepresentativeDto. It adds no columns.
 */
using OMS.Client.Data.Entities.Base;
using OMS.Models.Shared.Dictionaries.SaleRep;

namespace OMS.Client.Data.Entities;

public class SaleRepresentativeEntity : ClientBaseEntity<SalesRepresentativeDto>
{
    public SaleRepresentativeEntity()
    {}
}
