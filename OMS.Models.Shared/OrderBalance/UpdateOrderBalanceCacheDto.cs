using System;
using OMS.Shared.Common.Enums;

namespace OMS.Models.Shared.OrderBalance
{
    /// <summary>
    /// Queued request to refresh the cached balance of one document. QueuedAt lets later handling
    /// tell older messages from newer ones.
    /// </summary>
    public class UpdateOrderBalanceCacheDto
    {
        /// <summary>
        /// document id
        /// </summary>
        public long Id { get; set; }
        
        /// <summary>
        /// ObjectType
        /// </summary>
        public BusinessObjectType BusinessObjectType { get; set; }
        
        /// <summary>
        /// DeletedEntities
        /// </summary>
        public bool Deleted { get; set; }
        
        /// <summary>
        /// Timestamp of queued message
        /// </summary>
        public DateTime QueuedAt { get; set; } // timestamp of queued message
    }
}
