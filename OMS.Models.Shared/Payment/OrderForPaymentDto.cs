/*
 * Describes an order or invoice offered for payment: its identity, customer, totals, paid and open
 * amounts, write-off, terms, due date, aging and the payments already linked to it. Type tells
 * which kind of business object it is. ToString returns Number, so lists and logs show the
 * document number.
 */
using Newtonsoft.Json;
using OMS.Models.Shared.Base;
using OMS.Shared.Common.Enums;
using System;
using System.Collections.Generic;

namespace OMS.Models.Shared.Payment;

public class OrderForPaymentDto : BaseDto
{
    public string Number { get; set; }

    public DateTime Date { get; set; }

    public long CustomerId { get; set; }

    public string CustomerName { get; set; }

    public IList<NameDto> LinkedDocuments { get; set; }

    public decimal PaidAmount { get; set; }

    public decimal LinkedPaidAmount { get; set; }

    public decimal? WriteOffAmount { get; set; }

    /// <summary>
    /// Left out of JSON; clients see the account through WriteOffChartOfAccount.
    /// </summary>
    [JsonIgnore]
    public long? WriteOffChartOfAccountId { get; set; }

    public NameDto WriteOffChartOfAccount { get; set; }

    public decimal TotalAmount { get; set; }

    public decimal OpenBalance { get; set; }

    public decimal? SuggestDepositAmount { get; set; }

    public string PaymentTermsType { get; set; }

    public DateTime? DueDate { get; set; }

    public bool IsCheck { get; set; }

    public BusinessObjectType Type { get; set; }

    public string CustomerPO { get; set; }

    /// <summary>
    /// Newtonsoft skips this value, so it never travels through JSON.
    /// </summary>
    [JsonIgnore]
    public decimal? Payment { get; set; }

    public int Aging { get; set; }

    public Guid? UniqueId { get; set; }

    /// <summary>
    /// The payments already linked to the order, the discount taken on it and the number of checks
    /// it was paid with.
    /// </summary>
    public IList<RelatedPaymentDto> RelatedPayments { get; set; }

    public decimal? DiscountAmount { get; set; }

    public decimal? NumberOfChecks { get; set; }

    public override string ToString() => Number;
}
