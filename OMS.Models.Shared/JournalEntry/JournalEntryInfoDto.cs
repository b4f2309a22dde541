/*
 * Flat summary of one journal entry for display: date, number, adjustment flag, a single amount
 * with the TransactionType that classifies it, an optional customer with name and type, an
 * optional received payment id, and memo.
 */
using System;
using OMS.Models.Shared.Base;
using OMS.Models.Shared.Enums.Customer;
using OMS.Shared.Common.Enums;

namespace OMS.Models.Shared.JournalEntry;

public class JournalEntryInfoDto : BaseDto
{
    public DateTime Date { get; set; }

    public string Number { get; set; }

    public bool IsAdjustment { get; set; }

    public decimal Amount { get; set; }

    public TransactionType AmountType { get; set; }

    /// <summary>
    /// Nullable, so an entry may name no customer; CustomerType is not nullable and still holds a
    /// value then.
    /// </summary>
    public long? CustomerId { get; set; }

    public CustomerType CustomerType { get; set; }

    public string CustomerName { get; set; }

    public long? ReceivePaymentId { get; set; }

    public string Memo { get; set; }
}
