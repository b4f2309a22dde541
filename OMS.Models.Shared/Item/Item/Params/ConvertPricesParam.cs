/*
 * Holds sale price lines and the id of the unit of measure they are converted to.
 */
using OMS.UnitOfMeasure.Models.Item;

namespace OMS.Models.Shared.Item.Item.Params;

public class ConvertPricesParam
{
    public IList<UomSalePricesItem> Models { get; set; }
    public long NewMeasureId { get; set; }
}
