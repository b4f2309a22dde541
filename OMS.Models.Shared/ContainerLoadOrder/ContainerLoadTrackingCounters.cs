/*
 * Holds six long counts of container load orders, one for each group named by a property.
 */
namespace OMS.Models.Shared.ContainerLoadOrder;

public class ContainerLoadTrackingCounters
{
    public long DraftCount { get; set; }
    public long OpenPOCount { get; set; }
    public long FollowUpNeededCount { get; set; }
    public long InTransitCount { get; set; }
    public long ArrivedCount { get; set; }
    public long ReceivedCount { get; set; }
}
