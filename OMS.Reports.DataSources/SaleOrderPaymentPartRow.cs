/*
 * One entry of a sale order row's PaymentParts list: its name, amount, optional open balance and
 * optional date.
 */
using System;

namespace OMS.Reports.DataSources;

public class SaleOrderPaymentPartRow
{
    public string Name { get; set; }

    public decimal Amount { get; set; }

    public decimal? OpenBalance { get; set; }

    public DateTime? Date { get; set; }
}
