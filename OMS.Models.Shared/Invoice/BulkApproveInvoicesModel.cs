/*
 * Extends IdsModel with a Guid action identifier for a bulk invoice approval.
 */
using OMS.Models.Shared.Base;
using System;

namespace OMS.Models.Shared.Invoice;

public class BulkApproveInvoicesModel : IdsModel
{
    public Guid ActionIdentifier { get; set; }
}
