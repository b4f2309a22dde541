/*
 * Order line that checks whether a tax code rule matches it and accepts updated tax code and tax
 * item data.
 */
using OMS.Models.Shared.Taxes;
using OMS.Domain.Models.Tax;

namespace OMS.Domain.Models;

public interface ITaxableOrderItem
{
    public bool Match(TaxCodeSetting rule);

    public void UpdateTax(TaxCodeDto taxCode, TaxItemDto taxItem);
}
