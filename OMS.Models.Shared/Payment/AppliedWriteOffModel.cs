/*
 * One write-off line: an amount booked against a chart-of-accounts entry, tagged with an integer
 * Index.
 */
using OMS.Models.Shared.ChartOfAccount;

namespace OMS.Models.Shared.Payment;

public class AppliedWriteOffModel
{
    public int Index { get; set; }

    public ChartOfAccountShortInfoDto ChartOfAccount { get; set; }

    public decimal Amount { get; set; }
}
