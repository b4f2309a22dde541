/*
 * One spreadsheet row for a tax item; the vendor is given by name, and level and type are nullable
 * so they can be left unset.
 */
using OMS.Shared.Common.Enums.Dictionaries;

namespace OMS.Models.Shared.Taxes;

public class TaxItemExcelDto
{
    public string Name { get; set; }

    public decimal TaxRate { get; set; }

    public string VendorName { get; set; }

    public TaxLevel? TaxLevel { get; set; }

    public TaxType? TaxType { get; set; }
}
