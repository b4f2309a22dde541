/*
 * Bulk pick request made of the inherited id list and a Guid that identifies the action.
 */
using OMS.Models.Shared.Base;

namespace OMS.Models.Shared.PickOrder;

public class BulkPickPickOrdersModel : IdsModel
{
    public Guid ActionIdentifier { get; set; }
}
