/*
 * Describes one package of a ship order: dimensions and weights, tracking number and delivery
 * status, label file, freight amount, SSCC code, carrier id and the items packed inside.
 */
using OMS.Models.Shared.Base;
using OMS.Models.Shared.Dictionaries.Carrier;
using OMS.Shared.Common.Enums.ShipOrders;
using Newtonsoft.Json;

namespace OMS.Models.Shared.ShipOrder;

public class ShipOrderPackageDto
{
    public long Id { get; set; }

    public long? PackageItemId { get; set; }

    public long? ShipOrderId { get; set; }

    public string? Name { get; set; }

    public decimal? Weight { get; set; }

    public decimal? TotalWeight { get; set; }

    public decimal? Length { get; set; }

    public decimal? Width { get; set; }

    public decimal? Height { get; set; }

    public string? TrackingNumber { get; set; }

    public ShipOrderItemPackageDeliveryStatus DeliveryStatus { get; set; }

    public long? LabelFileId { get; set; }

    public decimal? FreightAmount { get; set; }

    public int? Index { get; set; }

    /// <summary>
    /// Starts null even though its type is non-nullable.
    /// </summary>
    public IList<ShipOrderPackageItemDto> PackageItems { get; set; } = null!;

    /// <summary>
    /// Newtonsoft skips this field, so JSON clients see only the PackageType NameDto.
    /// </summary>
    [JsonIgnore]
    public int? PackageTypeValue { get; set; }

    public NameDto? PackageType { get; set; }

    public string? SsccCode { get; set; }

    public string? ShippingTypeName { get; set; }
    
    public long? CarrierId { get; set; }
    
    /// <summary>
    /// Newtonsoft skips this field, so JSON clients get only CarrierId and never the carrier
    /// object.
    /// </summary>
    [JsonIgnore]
    public CarrierDto? Carrier { get; set; }
}
