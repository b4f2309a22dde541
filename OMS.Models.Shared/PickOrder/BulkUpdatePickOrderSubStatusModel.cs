/*
 * Bulk request made of the inherited ids and the pick order sub-status to set.
 */
using OMS.Models.Shared.Base;

namespace OMS.Models.Shared.PickOrder;

public class BulkUpdatePickOrderSubStatusModel : IdsModel
{
    public Enums.PickOrderSubStatus PickOrderSubStatus { get; set; }
}
