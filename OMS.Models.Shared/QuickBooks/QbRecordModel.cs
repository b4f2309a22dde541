/*
 * Summarizes a synced record of any business object type: Qb id and sync token, broken flag,
 * dates, customer, number, amount, and an optional item or check type.
 */
using OMS.Models.Shared.Base;
using OMS.Shared.Common.Enums;
using OMS.Shared.Common.Enums.Item;

namespace OMS.Models.Shared.QuickBooks;

public class QbRecordModel : BaseDto
{
    public string QBId { get; set; }
    public string QBSyncToken { get; set; }
    public bool BrokenRecord { get; set; }
    public DateTime? UpdateDate { get; set; }
    /// <summary>
    /// Virtual and non-nullable, unlike the one in SyncDto, so subclasses may override it.
    /// </summary>
    public virtual DateTime DocumentDate { get; set; }

    public BusinessObjectType BusinessObjectType { get; set; }
    public string CustomerQbId { get; set; }
    public string CustomerName { get; set; }
    public string Number { get; set; }
    public double? Amount { get; set; }

    public ItemType? ItemType { get; set; }

    public RefundType? CheckType { get; set; }
}
