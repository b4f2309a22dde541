/*
 * Groups a customer's billing address text, total past-due amount and a list of info entries.
 */
using System.Collections.Generic;
using OMS.Models.Shared.Invoice;

namespace OMS.Models.Shared.Customer;

public class CustomerAdditionalInfoDto
{
    public string BillingAddress { get; set; }
    public AmountPastDueDto TotalAmountPastDue { get; set; }
    public IList<CustomerInfoDto> InfoList { get; set; }
}
