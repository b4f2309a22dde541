/*
 * Pairs an item's unit-of-measure data with the measure it is converted from.
 */
using OMS.UnitOfMeasure.Models;
using OMS.UnitOfMeasure.Models.Item;

namespace OMS.Models.Shared.Item.Item.Params;

public class ConvertItemMeasuresParam
{
    public UomItem Measure { get; set; }
    public UomObject FromMeasure { get; set; }
}
