/*
 * Describes a channel listing on BaseDto: SKU, quantity, creation date, last inventory receipt,
 * and an optional item link.
 */
using OMS.Models.Shared.Base;
using System;

namespace OMS.Models.Shared.Dashboard.ECommerce;

public class DashboardECommerceListingDetailModel : BaseDto
{
    public long? ChannelId { get; set; }
    public string SKU { get; set; }
    /// <summary>
    /// Qty is a decimal, so it can hold fractional quantities.
    /// </summary>
    public decimal Qty { get; set; }
    public DateTime CreateDate { get; set; }
    public DateTime? LastChannelInventoryReceivedDate { get; set; }
    public long? ItemId { get; set; }
    public string ItemName { get; set; }
}
