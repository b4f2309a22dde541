/*
 * A cached tax item whose Json holds a TaxItemDto. It adds no columns.
 */
using OMS.Client.Data.Entities.Base;
using OMS.Models.Shared.Taxes;

namespace OMS.Client.Data.Entities;

public class TaxItemEntity : ClientBaseEntity<TaxItemDto>
{
    public TaxItemEntity()
    {}
}
