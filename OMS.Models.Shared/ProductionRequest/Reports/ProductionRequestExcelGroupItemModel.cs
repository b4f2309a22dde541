/*
 * One item line in a production request Excel group: a name, a quantity and optional custom
 * dictionary values.
 */
using System.ComponentModel.DataAnnotations;

namespace OMS.Models.Shared.ProductionRequest.Reports;

public class ProductionRequestExcelGroupItemModel
{
    public string Name { get; set; }

    public decimal Qty { get; set; }

    public IList<string>? CustomDictionaryValues { get; set; }
}
