/*
 * Links a warehouse to an optional zone and an optional excluded zone; each reference is held both
 * as a raw id and as a nested DTO.
 */
using Newtonsoft.Json;
using OMS.Models.Shared.Base;
using OMS.Models.Shared.Dictionaries.Zones;

namespace OMS.Models.Shared.StoreAllocateSettings;

public class StoreAllocateSettingsDto : BaseDto
{
    public long WarehouseId { get; set; }
    public NameDto Warehouse { get; set; }
    
    public long? ZoneId { get; set; }
    public ZoneDto Zone { get; set; }
    public long? ExcludeZoneId { get; set; }
    public ZoneDto ExcludeZone { get; set; }
}
