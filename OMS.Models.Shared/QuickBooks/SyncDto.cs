/*
 * Describes one record in a sync listing: Qb ids, document fields, sync type, status and exception
 * text, journal entry details, and amounts in, out and net.
 */
using OMS.Models.Shared.Base;
using OMS.Shared.Common.Enums;
using OMS.Shared.Common.Enums.JournalEntry;

namespace OMS.Models.Shared.QuickBooks;

public class SyncDto : BaseDto
{
    public string QBId { get; set; }
    public string QBSyncToken { get; set; }
    public bool BrokenRecord { get; set; }
    public DateTime? UpdateDate { get; set; }
    /// <summary>
    /// Nullable here, unlike QbRecordModel.DocumentDate.
    /// </summary>
    public virtual DateTime? DocumentDate { get; set; }

    public BusinessObjectType BusinessObjectType { get; set; }
    public string CustomerQbId { get; set; }
    public string CustomerName { get; set; }
    public string Number { get; set; }
    /// <summary>
    /// Amount is a double, while the in, out and net amounts are decimals.
    /// </summary>
    public double? Amount { get; set; }

    public SyncType SyncType { get; set; }
    public SyncStatus SyncStatus { get; set; }
    public string Exception { get; set; }
    public JournalEntryType? JournalEntryType { get; set; }
    public string AdjustmentDate { get; set; }
    public bool? IsOrphan { get; set; }

    public decimal? AmountIn { get; set; }
    public decimal? AmountOut { get; set; }
    public decimal? NetChange { get; set; }
}
