using OMS.Models.Shared.Base;

namespace OMS.Models.Schedule.Shipping.Contracts;

/// <summary>
/// ShippingZoneId alone cannot tell clearing from leaving the zone unchanged, so ClearShippingZone
/// marks an explicit clear.
/// </summary>
public class SaveDocumentRoutingPlanningModel
{
    /// <summary>
    /// Document identifier and type (shipping order / sales order / transfer order).
    /// </summary>
    public IdTypeModel Document { get; set; }
    /// <summary>
    /// New shipping zone value (id can be empty to clear value).
    /// </summary>
    public long? ShippingZoneId { get; set; }
    /// <summary>
    /// True if user explicitly cleared shipping zone.
    /// </summary>
    public bool ClearShippingZone { get; set; }
    /// <summary>
    /// True when shipping zone was auto-resolved from location of last pick up.
    /// </summary>
    public bool ShippingZoneAutoResolved { get; set; }
    /// <summary>
    /// Requested pickup date.
    /// </summary>
    public DateTime? RequestedPickupDate { get; set; }
}
