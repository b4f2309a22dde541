/*
 * Entity tracked for QuickBooks sync, with its sync status, business object type and QuickBooks id
 * string.
 */
using OMS.Shared.Common.Enums;

namespace OMS.Shared.Common.Models.QuickBooks;

public interface ISyncEntityModel : IIdModel
{
    EntitySyncStatus Status { get; set; }
    BusinessObjectType Type { get; set; }
    string QbId { get; set; }
}
