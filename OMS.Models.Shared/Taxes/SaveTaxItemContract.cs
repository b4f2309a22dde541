/*
 * Save payload for a tax item; it inherits name fields from NameDto and adds the rate, an optional
 * vendor id, an inactive flag, and the tax type and level.
 */
using OMS.Models.Shared.Base;
using OMS.Shared.Common.Enums.Dictionaries;

namespace OMS.Models.Shared.Taxes;

public class SaveTaxItemContract : NameDto
{
    public decimal TaxRate { get; set; }

    public long? VendorId { get; set; }

    public bool IsInactive { get; set; }

    public TaxType TaxType { get; set; }

    public TaxLevel TaxLevel { get; set; }
}
