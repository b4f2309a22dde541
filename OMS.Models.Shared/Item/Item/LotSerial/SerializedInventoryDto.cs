/*
 * Describes one serialized unit of an item, with the document it came from, an optional ship order
 * and a vendor file. Source and ShipOrder are built from the flat id, number and type fields on
 * each read and are skipped by JSON, so only the flat fields are serialized.
 */
using Newtonsoft.Json;
using OMS.Models.Shared.Base;
using OMS.Shared.Common.Enums;

namespace OMS.Models.Shared.Item.Item.LotSerial;

public class SerializedInventoryDto
{
    public long ItemId { get; set; }
    public string ItemName { get; set; }
    public string Description { get; set; }
    public string SerialNumber { get; set; }

    public long? SourceId { get; set; }
    public string SourceNumber { get; set; }
    public BusinessObjectType SourceType { get; set; }

    /// <summary>
    /// Built anew on every read and never null, even when SourceId is null; unlike ShipOrder there
    /// is no null check here.
    /// </summary>
    [JsonIgnore] public NameDto Source => new(SourceId, SourceNumber, SourceType);

    public long? ShipOrderId { get; set; }
    public string ShipOrderNumber { get; set; }

    /// <summary>
    /// Null whenever ShipOrderId is null, even if ShipOrderNumber is set; otherwise always typed as
    /// a ship order.
    /// </summary>
    [JsonIgnore]
    public NameDto ShipOrder => ShipOrderId == null
        ? null
        : new NameDto(ShipOrderId, ShipOrderNumber, BusinessObjectType.ShipOrder);

    public NameDto VendorFile { get; set; }
}
