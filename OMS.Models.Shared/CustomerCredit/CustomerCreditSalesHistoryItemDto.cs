/*
 * One past sale line shown when building a credit. It holds the customer, date, item, quantity,
 * rate and amount, the current order's rates for comparison, and credit and invoice totals. It is
 * unit-of-measured through IUnitOfMeasured.
 */
using Newtonsoft.Json;
using OMS.Models.Shared.Base;
using OMS.UnitOfMeasure.Models;

namespace OMS.Models.Shared.CustomerCredit;

public class CustomerCreditSalesHistoryItemDto : NameDto, IUnitOfMeasured
{
    public string CustomerName { get; set; }
    public DateTime Date { get; set; }
    public long ItemId { get; set; }
    public string ItemName { get; set; }
    public string ItemDescription { get; set; }
    public decimal Qty { get; set; }
    public decimal Rate { get; set; }
    public decimal RatePerEach { get; set; }
    public decimal Amount { get; set; }
    public UnitOfMeasureDto UnitOfMeasure { get; set; }
    /// <summary>
    /// Newtonsoft skips this id when serializing, so the JSON carries only the UnitOfMeasure object
    /// above.
    /// </summary>
    [JsonIgnore]
    public long? UnitOfMeasureId { get; set; }
    public decimal CreditTotal { get; set; }
    public decimal InvoiceTotal { get; set; }
    public decimal CurrentOrderRate { get; set; }
    public decimal CurrentOrderRatePerEach { get; set; }
    /// <summary>
    /// Two separate bool flags, one for rate and one for quantity; this type sets neither.
    /// </summary>
    public bool RateAttention { get; set; }
    public bool QtyAttention { get; set; }
    public long? InvoiceItemId { get; set; }
}
