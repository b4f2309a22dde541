/*
 * State of one syncer per object type: last sync time in each direction, active flag, exceptions,
 * balance mismatches and records that need resync.
 */
using OMS.Shared.Common.Enums;

namespace OMS.Models.Shared.QuickBooks;

public class SyncerProcessModel
{
    public string Name { get; set; }
    public BusinessObjectType Type { get; set; }
    public DateTime LastQbToRemoteSync { get; set; }
    public DateTime? LastRemoteToQbSync { get; set; }
    public bool IsActive { get; set; }

    public IList<SyncLogExceptionDto> Exceptions { get; set; }
    public IEnumerable<SyncerBalanceDto> BalanceMismatch { get; set; }

    public IList<QbRecordModel> NeedResyncFromQbtoOMS { get; set; }
}
