/*
 * Pairs one customer with the list of payment rows uploaded for it.
 */
using OMS.Models.Shared.Customer;
using System.Collections.Generic;

namespace OMS.Models.Shared.Payment;

public class InvoiceBulkPaymentUploadModel
{
    public CustomerShortDto Customer { get; set; }

    public IList<AmazonPaymentInfoModel> Payments { get; set; }
}
