/*
 * Holds stock inventory lines to convert and the id of the unit of measure to convert them to.
 */
using OMS.UnitOfMeasure.Models.Item;

namespace OMS.Models.Shared.Item.Item.Params;

public class ConvertInventoryParam
{
    public IList<UomStockInventoryItem> Models { get; set; }
    public long NewMeasureId { get; set; }
}
