/*
 * Adds an optional amount to a numbered record.
 */
using OMS.Models.Shared.Base;

namespace OMS.Models.Shared.CustomerCredit;

public class InvoicePrepaymentInfoDto : NumberDto
{
    public decimal? Amount { get; set; }
}
