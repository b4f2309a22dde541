/*
 * Extends IdsModel with an ActionIdentifier Guid for bulk credit deletion.
 */
using OMS.Models.Shared.Base;

namespace OMS.Models.Shared.CustomerCredit;

public class BulkDeleteCustomerCreditsModel : IdsModel
{
    public Guid ActionIdentifier { get; set; }
}
