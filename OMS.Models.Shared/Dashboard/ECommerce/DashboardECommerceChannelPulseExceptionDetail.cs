/*
 * Describes one channel exception: an optional id, a name, the related order id and number, and
 * the exception text.
 */
using System;

namespace OMS.Models.Shared.Dashboard.ECommerce;

public class DashboardECommerceChannelPulseExceptionDetail
{
    public long? Id { get; set; }
    public string Name { get; set; }
    public long? EcpOrderId { get; set; }
    public string EcpOrderSO { get; set; }
    public string Exception { get; set; }
}
