using System;
using OMS.Shared.Common.Enums;

namespace OMS.Models.Shared.OrderBalance
{
    /// <summary>
    /// Message form of a balance refresh for one document. Deleted marks that the document was
    /// removed.
    /// </summary>
    public class UpdateOrderBalanceMessagingModel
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
