/*
 * Short warehouse form with update date, tax item, allocation warehouse, allocation type and
 * inactive flag.
 */
using Newtonsoft.Json;
using OMS.Models.Shared.Base;
using OMS.Models.Shared.Taxes;
using OMS.Shared.Common.Enums;
using System;

namespace OMS.Models.Shared.Warehouse;

public class WarehouseShortDto : NameDto
{
    public DateTime? UpdateDate { get; set; }
    
    [JsonIgnore]
    public long? TaxItemId { get; set; }
    public TaxItemDto TaxItem { get; set; }
    
    /// <summary>
    /// Id hidden from JSON; AllocationWarehouse is the same type, so output can nest one warehouse
    /// inside another.
    /// </summary>
    [JsonIgnore]
    public long? AllocationWarehouseId { get; set; }
    public WarehouseShortDto AllocationWarehouse { get; set; }
    
    public WarehouseAllocationType WarehouseAllocationType { get; set; }

    public bool IsInactive { get; set; }
}
