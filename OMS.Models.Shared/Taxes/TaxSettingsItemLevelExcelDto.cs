/*
 * One spreadsheet row for an item-level tax setting; warehouses, tax item and tax code come as
 * text rather than ids, while the price bounds are nullable decimals.
 */
using System.Text.Json.Serialization;

namespace OMS.Models.Shared.Taxes;

public class TaxSettingsItemLevelExcelDto
{
    public decimal? MinPrice { get; set; }
    public decimal? MaxPrice { get; set; }

    public string Warehouses { get; set; }

    public string ZipCodeFrom { get; set; }

    public string ZipCodeTo { get; set; }

    public string TaxItem { get; set; }

    public string TaxCode { get; set; }
}
