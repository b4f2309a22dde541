/*
 * Holds day and week figures for four tracking stages. Each is a nullable decimal, so a missing
 * figure stays null rather than becoming zero.
 */
namespace OMS.Models.Shared.Dashboard.ECommerce;

public class DashboardECommerceShipmentTrackingInfo
{
    public decimal? InfoReceivedDay { get; set; }
    public decimal? InfoReceivedWeek { get; set; }
    public decimal? InTransitDay { get; set; }
    public decimal? InTransitWeek { get; set; }
    public decimal? DelayedDay { get; set; }
    public decimal? DelayedWeek { get; set; }
    public decimal? DeliveredDay { get; set; }
    public decimal? DeliveredWeek { get; set; }
}
