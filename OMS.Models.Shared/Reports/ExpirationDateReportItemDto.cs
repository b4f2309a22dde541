/*
 * One row of the expiration date report: an item in a warehouse location with its expiration date,
 * days to expire, total, allocated and available quantities, lot and source numbers and a status.
 * The JsonIgnore string fields hold raw values that Newtonsoft leaves out of the JSON, while the
 * LotNumbers and SourceNumbers lists and the UnitOfMeasure object are serialized.
 */
using Newtonsoft.Json;
using OMS.Models.Shared.Base;
using OMS.Models.Shared.Filter.Reports;
using OMS.Shared.Common;
using OMS.Shared.Common.Attributes;
using OMS.UnitOfMeasure.Models;

namespace OMS.Models.Shared.Reports;

public class ExpirationDateReportItemDto : IUnitOfMeasured
{
    public string? UniqueId { get; set; }

    public long ItemId { get; set; }
    public string ItemName { get; set; } = null!;

    public string? ItemDescription { get; set; }

    /// <summary>
    /// Hidden from JSON; clients see the UnitOfMeasure object below instead.
    /// </summary>
    [JsonIgnore]
    public long? UnitOfMeasureId { get; set; }

    public UnitOfMeasureDto? UnitOfMeasure { get; set; }

    public string? Sku { get; set; }

    [SkipUtcConversion]
    public DateTime? ExpirationDate { get; set; }

    public int? DaysToExpire { get; set; }

    /// <summary>
    /// ExpQty: Expiration Quantity
    /// </summary>
    public decimal Qty { get; set; }

    public decimal AllocatedQty { get; set; }

    public decimal AvailableQty { get; set; }

    public long WarehouseId { get; set; }
    public string Warehouse { get; set; } = null!;

    public long InventoryLocationId { get; set; }
    public string InventoryLocation { get; set; } = null!;

    [JsonIgnore]
    public string? LotNumbersString { get; set; }

    /// <summary>
    /// null! only quiets warnings; the list is not created here, so whoever builds the row must
    /// assign it.
    /// </summary>
    public IList<NameDto> LotNumbers { get; set; } = null!;

    [JsonIgnore]
    public string? SourceIdsString { get; set; }

    [JsonIgnore]
    public string? SourceNumbersString { get; set; }

    [JsonIgnore]
    public string? SourceTypesString { get; set; }

    /// <summary>
    /// Same as LotNumbers: it must be assigned, since nothing here creates it.
    /// </summary>
    public IList<NameDto> SourceNumbers { get; set; } = null!;

    public ExpirationDateReportStatus Status { get; set; }

  
}
