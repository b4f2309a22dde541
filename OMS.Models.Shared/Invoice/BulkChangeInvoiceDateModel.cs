/*
 * Extends IdsModel with a nullable target date and a flag to also change ship order dates.
 */
using OMS.Models.Shared.Base;
using System;

namespace OMS.Models.Shared.Invoice;

public class BulkChangeInvoiceDateModel : IdsModel
{
    public DateTime? Date { get; set; }
    public bool ChangeShipOrderDate { get; set; }
}
