/*
 * Groups commission detail items under one order, by id, type and number, and the channel it came
 * from.
 */
using OMS.Shared.Common.Enums;
using System.Collections.Generic;

namespace OMS.ECommerce.Models.EcpRemoteApi.Orders.Commission;

public class OrderItemCommissionDetailItems
{
    public long OrderId { get; set; }

    public BusinessObjectType OrderType { get; set; }

    public string OrderNumber { get; set; }

    public long ChannelId { get; set; }

    public string ChannelName { get; set; }

    public IList<CommissionDetailItem> CommissionDetailItems { get; set; }
}
