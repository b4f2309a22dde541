/*
 * A cached tax code whose Json holds a TaxCodeDto. It adds no columns.
 */
using OMS.Client.Data.Entities.Base;
using OMS.Models.Shared.Taxes;

namespace OMS.Client.Data.Entities;

public class TaxCodeEntity : ClientBaseEntity<TaxCodeDto>
{
    public TaxCodeEntity()
    {}
}
