/*
 * Links an item to a package unit and a package item, with weight, total carton CBM and a
 * no-repack flag.
 */
using Newtonsoft.Json;
using OMS.Models.Shared.Base;
using OMS.Models.Shared.Dictionaries;

namespace OMS.Models.Shared.Item.Packaging;

public class ItemPackageItemDto : BaseDto
{
    /// <summary>
    /// The two ids are left out of JSON, so clients see only the nested objects.
    /// </summary>
    [JsonIgnore]
    public long? PackageUnitId { get; set; }
    public PackageUnitDto? PackageUnit { get; set; }

    [JsonIgnore]
    public long? PackageItemId { get; set; }
    public PackageItemDto? PackageItem { get; set; }

    public decimal? Weight { get; set; }
    public decimal? TotalCartonCBM { get; set; }
    public bool NoRepackRequired { get; set; }
}
