/*
 * Extends NameDto with an optional date, an exception count, related orders as text and a re-push
 * flag.
 */
using OMS.Models.Shared.Base;
using System;

namespace OMS.Models.Shared.Dashboard.ECommerce;

public class DashboardECommerceChannelPulseInfoItem : NameDto
{
    public DateTime? Date { get; set; }
    public int ExceptionCount { get; set; }
    public string RelatedOrders { get; set; }
    public bool AllowRePushInfo { get; set; }
}
