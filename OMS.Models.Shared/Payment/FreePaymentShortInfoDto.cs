/*
 * Summary of a payment or credit with its available and applied amounts, number, date and memo. It
 * also carries optional references to a source object, a customer credit and a customer.
 */
using OMS.Models.Shared.Base;
using OMS.Shared.Common.Enums;
using System;

namespace OMS.Models.Shared.Payment;

public class FreePaymentShortInfoDto : BaseDto
{
    public string Number { get; set; }

    public DateTime Date { get; set; }

    public string Memo { get; set; }

    public decimal AvailableAmount { get; set; }

    public decimal AppliedAmount { get; set; }

    public long? SourceId { get; set; }

    public BusinessObjectType? SourceType { get; set; }

    public string ReferenceNumber { get; set; }

    public long? CustomerCreditId { get; set; }

    public bool SaleOrderReturnCredit { get; set; }

    public string CustomerDisplayName { get; set; }

    public long? CustomerId { get; set; }
}
