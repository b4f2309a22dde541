/*
 * Editable inventory quantity fields. Numbering starts at 1, so the default value 0 names no
 * member.
 */
namespace OMS.Shared.Common.Enums.Uom;

public enum ItemEditInventoryUomFieldEnum
{
    OnHand = 1,
    ReFillStockQty = 2,
    SafetyStock = 3,
    ReplenishmentQty = 4
}
