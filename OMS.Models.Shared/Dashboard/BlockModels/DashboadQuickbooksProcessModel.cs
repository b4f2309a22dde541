using OMS.Models.Shared.QuickBooks;
using OMS.Shared.Common.Enums;
using OMS.Shared.Common.Enums.Item;
using System;
using System.Collections.Generic;

namespace OMS.Models.Shared.Dashboard.BlockModels;

/// <summary>
/// Sync status for one QuickBooks object type: sync times, exceptions, balance mismatches and
/// records to resync.
/// </summary>
public class DashboadQuickbooksProcessModel
{
    public string Name { get; set; }
    public BusinessObjectType Type { get; set; }
    public DateTime? LastQbToRemoteSync { get; set; }
    public DateTime? LastRemoteToQbSync { get; set; }
    public bool IsActive { get; set; }
    public IList<SyncLogExceptionDto> Exceptions { get; set; }
    public IEnumerable<SyncerBalanceDto> BalanceMismatch { get; set; }
    public IList<QbRecordModel> NeedResyncFromQbtoOMS { get; set; }
    public ItemType? ItemType { get; set; }
    public RefundType? CheckType { get; set; }
    /// <summary>
    /// Returns an empty string when LastQbToRemoteSync is null. Example: a sync on 3 July at
    /// 09:05 gives "07/03 09:05".
    /// </summary>
    public string QbToRemoteAgo => LastQbToRemoteSync?.ToString("MM/dd HH:mm").ToLower() ?? string.Empty;
    /// <summary>
    /// Returns an empty string in the same way when LastRemoteToQbSync is null.
    /// </summary>
    public string RemoteToQb => LastRemoteToQbSync?.ToString("MM/dd HH:mm").ToLower() ?? string.Empty;
}
