/*
 * Order line status: None is 0 and Void is 10.
 */
using System;

namespace OMS.ECommerce.Models.EcpRemoteApi.Orders
{
    public enum EcpOrderItemStatus
    {
        None = 0,
        Void = 10
    }
}
