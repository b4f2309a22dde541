/*
 * Order status codes 0 to 4, from InProcess to PaymentPending.
 */
using System;

namespace OMS.ECommerce.Models.EcpRemoteApi.Orders
{
    public enum EcpOrderStatus
    {
        InProcess = 0,
        Shipped = 1,
        Closed = 2,
        Void = 3,
        PaymentPending = 4
    }
}
