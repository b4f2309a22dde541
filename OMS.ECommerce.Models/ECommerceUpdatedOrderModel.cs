/*
 * Reports a sale order's new status together with the optional id of its channel.
 */
using OMS.Models.Shared.Base;
using OMS.Shared.Common.Enums.SaleOrder;

namespace OMS.ECommerce.Models;

public class ECommerceUpdatedOrderModel : BaseDto
{
    public SaleOrderStatus Status { get; set; }

    public long? ChannelId { get; set; }
}
