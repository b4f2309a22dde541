/*
 * Read model for a tax item: name from NameDto, rate, inactive and non-tax flags, vendor, update
 * date, tax type and level; ToString returns Name.
 */
using Newtonsoft.Json;
using OMS.Models.Shared.Base;
using OMS.Models.Shared.Vendor;
using OMS.Shared.Common.Enums.Dictionaries;

namespace OMS.Models.Shared.Taxes;

public class TaxItemDto : NameDto
{
    public string Description {get; set; }
    public decimal TaxRate {get; set; }
    public bool IsInactive {get; set; }

    [JsonIgnore]
    public long? VendorId { get; set; }
    public VendorListDto Vendor {get; set; }

    [JsonIgnore]
    public string TaxRateRounded => TaxRate.ToString("0.######");

    public bool IsNonTaxOption { get; set; }

    public DateTime? UpdateDate { get; set; }

    public TaxType TaxType { get; set; }
    public TaxLevel TaxLevel { get; set; }

    public override string ToString()
    {
        return Name;
    }
}
