/*
 * Reports a business object's type, its sync status and the last sync date, which may be null.
 */
using OMS.Models.Shared.Base;
using OMS.Shared.Common.Enums;

namespace OMS.Models.Shared.SyncEntity;

public class SyncStatusDto : BaseDto
{
    public DateTime? LastSyncDate { get; set; }
    public EntitySyncStatus Status { get; set; }
    
    public BusinessObjectType BusinessObjectType { get; set; }
}
