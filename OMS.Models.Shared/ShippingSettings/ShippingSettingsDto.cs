/*
 * Shipping settings rule serialized with Newtonsoft.Json. It holds a shipping type, a weight rule
 * type and optional dimensions, weight and weight range. It also names the customer, zone,
 * carriers, service type and package type involved.
 */
using Newtonsoft.Json;
using OMS.Shared.Common.Enums;
using OMS.Models.Shared.Base;
using OMS.Models.Shared.Customer;
using OMS.Models.Shared.Dictionaries.Carrier;
using OMS.Models.Shared.Dictionaries.ShippingType;
using OMS.Models.Shared.Dictionaries.Zones;
using OMS.Models.Shared.ServiceType;

namespace OMS.Models.Shared.ShippingSettings;

public class ShippingSettingsDto : BaseDto
{
    public long? ShippingTypeId { get; set; }

    public ShippingTypeDto ShippingType { get; set; }

    public WeightRuleType WeightRuleType { get; set; }

    public decimal? DimensionLength { get; set; }

    public decimal? DimensionWeight { get; set; }

    public decimal? DimensionHeight { get; set; }

    public decimal? Weight { get; set; }

    public decimal? WeightFrom { get; set; }

    public decimal? WeightTo { get; set; }

    public CustomerShortDto Customer { get; set; }

    public ZoneDto Zone { get; set; }

    public CarrierDto Carrier { get; set; }

    public CarrierDto CarrierFrom { get; set; }

    public ECommerceServiceTypeDto ServiceType { get; set; }

    public NameDto PackageType { get; set; }

    /// <summary>
    /// The ids marked JsonIgnore are left out of JSON, so output carries only the Carrier,
    /// CarrierFrom and ServiceType objects, and deserialized input leaves these ids at their
    /// defaults, zero or null.
    /// </summary>
    [JsonIgnore]
    public long CarrierId { get; set; }

    [JsonIgnore]
    public long? CarrierFromId { get; set; }

    /// <summary>
    /// Unlike the ignored ids around it, PackageTypeNumber is serialized.
    /// </summary>
    public int? PackageTypeNumber { get; set; }

    [JsonIgnore]
    public long? ServiceTypeId { get; set; }
    
    public bool AssignMultiple { get; set; }

    public long? ECommerceIntegrationId { get; set; }
}
