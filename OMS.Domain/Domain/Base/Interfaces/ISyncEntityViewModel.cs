using System;
using OMS.Shared.Common.Enums;
using OMS.Shared.Common.Models;

namespace OMS.Domain.Base.Interfaces
{
    /// <summary>
    /// A record whose accounting-system sync status is loaded by id and type and shown beside it.
    /// </summary>
    public interface ISyncEntityViewModel : IIdModel
    {
        BusinessObjectType BusinessObjectType { get; }

        EntitySyncStatus SyncStatus { get; set; }

        DateTime? LastSyncDate { get; set; }
    }
}
