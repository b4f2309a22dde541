using OMS.Models.Shared.Base;
using OMS.Models.Shared.ShipOrder;

namespace OMS.Models.Shared.PickOrder;

/// <summary>
/// Asks to create pick orders from ship orders, with the way they are split and an optional QC
/// requirement.
/// </summary>
public class SendToPickModel : IdsModel
{
    public SendToPickOrderCreationType CreationType { get; set; }

    public bool PickOrderForEachSHOCaseLoose { get; set; }

    public IList<long> ShipOrderItemIds { get; set; }

    public bool? IsQcRequired { get; set; }
}
