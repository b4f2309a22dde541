/*
 * Save payload for a tax code: code, description, type, inactive flag and optional linked tax item
 * id. ToString returns Code, so string conversion yields the code alone.
 */
using OMS.Models.Shared.Base;
using OMS.Shared.Common.Enums.Dictionaries;

namespace OMS.Models.Shared.Taxes;

public class SaveTaxCodeContract : BaseDto
{
    public string Code { get; set; }
    public string Description { get; set; }
    public TaxCodeType Type { get; set; }
    public bool IsInactive { get; set; }
    public long? TaxItemId { get; set; }

    public override string ToString()
    {
        return Code;
    }
}
