/*
 * Groups the channel health panels as pairs. Each list of pulse items has a string property beside
 * it whose name ends in Time. The times are held as text rather than DateTime values, so they
 * reach this model already formatted. The pairs are matched by being declared next to each other,
 * not by identical names.
 */
using System.Collections.Generic;

namespace OMS.Models.Shared.Dashboard.ECommerce;

public class DashboardECommerceChannelPulseInfo
{
    public string OrdersRequiredMappingTime { get; set; }
    /// <summary>
    /// Pairs with OrdersRequiredMappingTime above, and ListingRequiresMappingOrders pairs with
    /// ListingRequiresMappingTime, although the list names differ from their time names.
    /// </summary>
    public IList<DashboardECommerceChannelPulseInfoItem> OrdersRequiredMappingList { get; set; }
    public string ListingRequiresMappingTime { get; set; }
    public IList<DashboardECommerceChannelPulseInfoItem> ListingRequiresMappingOrders { get; set; }
    /// <summary>
    /// Pairs with the InventoryFeedFailed list below, even though this name has the extra word
    /// Sent.
    /// </summary>
    public string InventoryFeedFailedSentTime { get; set; }
    public IList<DashboardECommerceChannelPulseInfoItem> InventoryFeedFailed { get; set; }
    public string LastShipmentNotificationTime { get; set; }
    public IList<DashboardECommerceChannelPulseInfoItem> LastShipmentNotificationOrders { get; set; }
    public string ListingInventoryNotSentToChannelTime { get; set; }
    public IList<DashboardECommerceChannelPulseInfoItem> ListingInventoryNotSentToChannel { get; set; }
    public string LastSingleInventoryFeedSentToChannelTime { get; set; }
    public IList<DashboardECommerceChannelPulseInfoItem> LastSingleInventoryFeedSentToChannel { get; set; }
    public string LastBulkInventoryFeedSentToChannelTime { get; set; }
    public IList<DashboardECommerceChannelPulseInfoItem> LastBulkInventoryFeedSentToChannel { get; set; }
    public string ListingsUpdatesReceivedFromChannelTime { get; set; }
    public IList<DashboardECommerceChannelPulseInfoItem> ListingsUpdatesReceivedFromChannel { get; set; }
    public string ShipmentPendingToSentToChannelTime { get; set; }
    public IList<DashboardECommerceChannelPulseInfoItem> ShipmentPendingToSentToChannel { get; set; }
    public string NeedInvoicingOrdersTime { get; set; }
    public IList<DashboardECommerceChannelPulseInfoItem> NeedInvoicingOrders { get; set; }
}
