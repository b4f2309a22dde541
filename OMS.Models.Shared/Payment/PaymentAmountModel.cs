/*
 * Amounts for paying one document: the total, payment and credit portions, and an optional
 * write-off with its account. It also holds a check flag, owner and sale order links, and a flag
 * for auto-apply by company setting.
 */
using Newtonsoft.Json;
using OMS.Models.Shared.Base;
using OMS.Shared.Common.Enums;

namespace OMS.Models.Shared.Payment;

public class PaymentAmountModel : BaseDto
{
    public decimal Amount { get; set; }

    public bool IsCheck { get; set; }

    public decimal PaymentAmount { get; set; }

    public decimal CreditAmount { get; set; }

    public long? SaleOrderId { get; set; }

    public BusinessObjectType Type { get; set; }

    public long? OwnerId { get; set; }

    public decimal? WriteOffAmount { get; set; }

    public bool AutoApplyByCompanySetting { get; set; }

    public NameDto WriteOffChartOfAccount { get; set; }
}
