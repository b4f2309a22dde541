/*
 * Extends IdsModel with an ActionIdentifier Guid for bulk credit approval.
 */
using OMS.Models.Shared.Base;

namespace OMS.Models.Shared.CustomerCredit;

public class BulkApproveCustomerCreditsModel : IdsModel
{
    public Guid ActionIdentifier { get; set; }
}
