using System;
using System.Collections.Generic;
using OMS.Models.Shared.Customer;

namespace OMS.Models.Shared.Payment;

/// <summary>
/// The payment amount and the customer's credit to spread over the customer's open orders, as of
/// the payment date.
/// </summary>
public class CustomerAvailableCreditAmountDto
{
    public CustomerShortDto Customer { get; set; }

    public DateTime? Date { get; set; }

    public decimal Amount { get; set; }
}

/// <summary>
/// What the server applied to one order: the amounts, and whether the customer's credit was used.
/// </summary>
public class AppliedCreditToOrderDto
{
    public AppliedCreditInvoiceDto Invoice { get; set; }

    public bool IsApplayedCredit { get; set; }
}

/// <summary>
/// The order (invoice) an applied credit falls on, the payment it joins and the amounts applied.
/// </summary>
public class AppliedCreditInvoiceDto
{
    public long? Id { get; set; }

    public long? PaymentId { get; set; }

    public decimal Payment { get; set; }

    public decimal Credit { get; set; }

    public decimal Discount { get; set; }
}

/// <summary>
/// A payment already linked to an order: its id and amount.
/// </summary>
public class RelatedPaymentDto
{
    public long? Id { get; set; }

    public decimal? Amount { get; set; }
}
