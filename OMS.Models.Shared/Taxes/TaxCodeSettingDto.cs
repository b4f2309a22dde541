/*
 * Read model for one tax setting rule. It tests whether it applies to a given warehouse and zip
 * code, delegating the zip check to ZipCodeHelper with this rule's bounds. The raw ids are
 * JsonIgnore, so serialized output carries only the nested DTOs.
 */
using Newtonsoft.Json;
using OMS.Models.Shared.Base;
using OMS.Models.Shared.Warehouse;
using OMS.Shared.Common.Enums.Dictionaries;
using OMS.Shared.Common.Helpers;
using OMS.Shared.Common.Models;

namespace OMS.Models.Shared.Taxes;

public class TaxCodeSettingDto : BaseDto
{
    public decimal? MinPrice { get; set; }
    public decimal? MaxPrice { get; set; }

    [JsonIgnore]
    public long? TaxCodeId { get; set; }
    public TaxCodeDto TaxCode { get; set; }

    [JsonIgnore]
    public long? TaxItemId { get; set; }
    public TaxItemDto TaxItem { get; set; }

    public IList<WarehouseDto> Warehouses { get; set; }


    public string ZipCodeFrom { get; set; }

    public string ZipCodeTo { get; set; }

    public TaxSettingType Type { get; set; }

    /// <summary>
    /// A null id or a null Warehouses list gives false. For example, Warehouses with ids 3 and 7
    /// match 7 but never null.
    /// </summary>
    public bool MatchStore(long? warehouseId)
    {
        if (!warehouseId.HasValue)
        {
            return false;
        }

        if (Warehouses == null)
        {
            return false;
        }

        return Warehouses.Any(x => x.Id == warehouseId);
    }

    /// <summary>
    /// Passes the candidate, then ZipCodeFrom and ZipCodeTo; ZipCodeHelper decides how empty bounds
    /// behave.
    /// </summary>
    public bool MatchZipCode(string zipCode)
    {
        return ZipCodeHelper.MatchZipCode(zipCode, ZipCodeFrom, ZipCodeTo);
    }
}
