using OMS.Models.Shared.Base;

namespace OMS.Models.Shared.PurchaseOrder;

/// <summary>
/// One attribute set on a purchase order: the attribute description it takes its value from.
/// </summary>
public class PurchaseOrderPoAttributeItemShortModel : IdModel
{
    public long? PoAttributeDescriptionId { get; set; }
}
