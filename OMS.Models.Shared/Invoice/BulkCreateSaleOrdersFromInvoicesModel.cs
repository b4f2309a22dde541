/*
 * Extends IdsModel with a Guid action identifier for creating sale orders from invoices.
 */
using OMS.Models.Shared.Base;
using System;

namespace OMS.Models.Shared.Invoice;

public class BulkCreateSaleOrdersFromInvoicesModel : IdsModel
{
    public Guid ActionIdentifier { get; set; }
}
