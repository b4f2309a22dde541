/*
 * A pick order save request that also carries a shipping zone.
 */
namespace OMS.Models.Shared.PickOrder.Params;

public class ProcessAndSplitPickOrderContract : SavePickOrderParam
{
    public long? ShippingZoneId { get; set; }
}
