using OMS.Models.Shared.Dictionaries.Carrier;
using OMS.Models.Shared.ServiceType;

namespace OMS.Models.Shared.Settings;

/// <summary>
/// The company's default carrier and service, which an item without its own preferred carrier
/// and service falls back to.
/// </summary>
public class PreferredCarrierSelectorDto
{
    public CarrierDto DefaultCarrier { get; set; }

    public ECommerceServiceTypeDto DefaultService { get; set; }
}
