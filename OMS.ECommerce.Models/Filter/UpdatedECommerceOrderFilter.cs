/*
 * Filters updated e-commerce orders by an optional channel, a start date and a list of sale order
 * statuses.
 */
using OMS.Models.Shared.Base.Filter;
using OMS.Shared.Common.Enums.SaleOrder;

namespace OMS.ECommerce.Models.Filter;

public class UpdatedECommerceOrderFilter : BaseFilter
{
    public long? ChannelId { get; set; }

    public DateTime? DateFrom { get; set; }

    public IList<SaleOrderStatus>? Statuses { get; set; }
}
