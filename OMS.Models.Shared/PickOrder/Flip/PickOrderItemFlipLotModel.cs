using Newtonsoft.Json;
using OMS.Models.Shared.Base;
using OMS.UnitOfMeasure.Models;

namespace OMS.Models.Shared.PickOrder.Flip;

/// <summary>
/// A lot currently held by a pick order line, with the quantity taken from it and other lots it
/// could be swapped for.
/// </summary>
public class PickOrderItemFlipLotModel : IdModel, IUnitOfMeasured
{
    public string LotName { get; set; }

    public decimal LotQty { get; set; }

    public IList<PickOrderItemFlipSuggestedLotModel> SuggestedLots { get; set; } = new List<PickOrderItemFlipSuggestedLotModel>();

    /// <summary>
    /// Left out of JSON, so clients see only the UnitOfMeasure object and never the bare id.
    /// </summary>
    [JsonIgnore]
    public long? UnitOfMeasureId { get; set; }

    public UnitOfMeasureDto UnitOfMeasure { get; set; }

    public override string ToString()
    {
        return $"Lot: {LotName}, Qty: {LotQty}";
    }
}
