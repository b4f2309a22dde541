/*
 * Order-level tax setting row with one warehouse, a zip range and a tax item, all as text.
 */
namespace OMS.Models.Shared.Taxes;

public class TaxSettingsOrderLevelExcelDto
{
    public string Warehouse { get; set; }

    public string ZipCodeFrom { get; set; }

    public string ZipCodeTo { get; set; }

    public string TaxItem { get; set; }
}
