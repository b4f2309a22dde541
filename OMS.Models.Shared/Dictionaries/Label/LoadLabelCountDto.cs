/*
 * Request for label counts: a sale order filter and the label ids.
 */
using OMS.Models.Shared.Filter;
using OMS.Shared.Common.Enums;

namespace OMS.Models.Shared.Dictionaries.Label;

public class LoadLabelCountDto
{
    public SaleOrderFilter Filter { get; set; }
    public IList<long> LabelIds { get; set; }
}
