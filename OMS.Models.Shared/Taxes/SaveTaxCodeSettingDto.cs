/*
 * Save payload for a tax code setting rule: optional min and max price, tax code and tax item ids,
 * the warehouse ids it applies to, a zip code range as strings, and the setting type.
 */
using OMS.Models.Shared.Base;
using OMS.Shared.Common.Enums.Dictionaries;

namespace OMS.Models.Shared.Taxes;

public class SaveTaxCodeSettingDto : BaseDto
{
    public decimal? MinPrice { get; set; }
    public decimal? MaxPrice { get; set; }

    public long? TaxCodeId { get; set; }

    public long? TaxItemId { get; set; }

    public IList<long> WarehouseIds { get; set; }


    public string ZipCodeFrom { get; set; }

    public string ZipCodeTo { get; set; }

    public TaxSettingType Type { get; set; }
}
