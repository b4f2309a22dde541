/*
 * Carries the customer, the chosen credit item ids and the amount to apply.
 */
using System.Collections.Generic;

namespace OMS.ViewModels.CustomerCredit.Edit.Panels;

public class CustomerCreditApplyInputParam
{
    public long CustomerId { get; set; }
    public IList<long> CreditItemIds { get; set; }
    public decimal CreditAmount { get; set; }
}
