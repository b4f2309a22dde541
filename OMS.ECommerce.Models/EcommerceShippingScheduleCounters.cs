/*
 * Holds shipping schedule counts for all rows and for the unscheduled, sent-to-pick, shipped and
 * needing-attention rows.
 */
namespace OMS.ECommerce.Models;

public class EcommerceShippingScheduleCounters
{
    public long AllCount { get; set; }

    public long UnscheduledCount { get; set; }

    public long SentToPickCount { get; set; }

    public long ShippedCount { get; set; }

    public long AttentionCount { get; set; }
}
