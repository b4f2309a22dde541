/*
 * Picks which quantity an inventory overview shows; ActualQty = 6 carries the Ignore attribute.
 */
using OMS.Shared.Common.Attributes;

namespace OMS.Shared.Common.Enums;

public enum InventoryOverviewQuantityMode
{
    None                = 0,
    OfferedQuantity     = 1,
    SuggestedQuantity   = 2,

    [Ignore]
    ActualQty = 6,
}
