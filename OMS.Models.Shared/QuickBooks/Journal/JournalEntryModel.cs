/*
 * Describes a journal entry with its number, date, sync status and lines. It also holds optional
 * ids linking it to an invoice, bill, work order, customer credit or received payment.
 */
using OMS.Models.Shared.Base;
using OMS.Models.Shared.Enums.Customer;
using OMS.Shared.Common.Enums;
using OMS.Shared.Common.Enums.Reports;

namespace OMS.Models.Shared.QuickBooks.Journal;

public class JournalEntryModel : BaseDto
{
    public string QbId { get; set; }
    public string SyncToken { get; set; }
    public string Number { get; set; }
    public string RefNumber { get; set; }
    public DateTime? Date { get; set; }
    public EntitySyncStatus SyncStatus { get; set; }
    public DateTime? LastSyncDate { get; set; }
    public bool IsAdjustment { get; set; }

    public long? DailyTransactionId { get; set; }
    public long? InvoiceId { get; set; }
    public long? BillId { get; set; }
    public long? WorkOrderId { get; set; }
    public long? CustomerCreditId { get; set; }
    /// <summary>
    /// Unlike the other link ids, this one is a string.
    /// </summary>
    public string ReceivePaymentsJournalId { get; set; }

    public long? ReceivePaymentId { get; set; }
    public long? ReceivePaymentAppliedToId { get; set; }
    /// <summary>
    /// Names the kind of object that ReceivePaymentAppliedToId refers to.
    /// </summary>
    public BusinessObjectType? ReceivePaymentAppliedToType { get; set; }

    public JournalType Type { get; set; }

    public PaymentTransactionJournalType PaymentTransactionJournalType { get; set; }

    public IList<JournalEntryItemModel> Items { get; set; }
}
