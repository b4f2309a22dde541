/*
 * Adds a single boolean Value to the id set inherited from IdsModel, so one flag travels with many
 * ids.
 */
using OMS.Models.Shared.Base;

namespace OMS.Models.Shared.SaleOrder;

public class SaleOrderPutOnHoldModel : IdsModel
{
    public bool Value { get; set; }
}
