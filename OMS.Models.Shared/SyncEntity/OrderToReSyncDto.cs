/*
 * Names a business object by type with its UpdateDate, its QBDate and whether it last synced from
 * QB.
 */
using OMS.Models.Shared.Base;
using OMS.Shared.Common.Enums;

namespace OMS.Models.Shared.SyncEntity;

public class OrderToReSyncDto : BaseDto
{
    public BusinessObjectType Type { get; set; }

    public DateTime UpdateDate { get; set; }

    public DateTime QBDate { get; set; }

    public bool SyncedFromQb { get; set; }
}
