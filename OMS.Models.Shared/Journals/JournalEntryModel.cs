/*
 * Header of a journal entry, with its lines in Items, a QbId and SyncToken, number, date, journal
 * type and optional ids of a related daily transaction, invoice, bill, work order or customer
 * credit.
 */
using System;
using System.Collections.Generic;
using OMS.Models.Shared.Base;
using OMS.Shared.Common.Enums.Reports;

namespace OMS.Models.Shared.Journals;

public class JournalEntryModel : BaseDto
{
    public string QbId { get; set; }

    public string SyncToken { get; set; }

    public string Number { get; set; }

    public string RefNumber { get; set; }

    public DateTime? Date { get; set; }

    public bool IsAdjustment { get; set; }

    public long? DailyTransactionId { get; set; }

    public long? InvoiceId { get; set; }

    public long? BillId { get; set; }

    public long? WorkOrderId { get; set; }

    public long? CustomerCreditId { get; set; }

    /// <summary>
    /// Held as a string, unlike the DateTime? Date above; nothing here parses it.
    /// </summary>
    public string InventoryAdjustmentDate { get; set; }

    public JournalType Type { get; set; }

    public IList<JournalEntryItemModel> Items { get; set; }
}
