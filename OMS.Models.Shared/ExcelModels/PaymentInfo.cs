/*
 * Holds one customer payment row: the customer as a name and a nullable id, a nullable date and
 * amount, memo, accounting identifiers and row error status. PaymentType is a plain enum, so it
 * defaults to its zero value.
 */
using System;
using OMS.Shared.Common.Enums;

namespace OMS.Models.Shared.ExcelModels;

public class PaymentInfo
{
    public long? Id { get; set; }
    public long? CustomerId { get; set; }
    public string Customer { get; set; }
    public DateTime? PaymentDate { get; set; }
    public decimal? Payment { get; set; }
    public PaymentType PaymentType { get; set; }
    public string Memo { get; set; }
    public string QBId { get; set; }
    public string QBSyncToken { get; set; }
    public bool Error { get; set; }
    public string ErrorReason { get; set; }
}
