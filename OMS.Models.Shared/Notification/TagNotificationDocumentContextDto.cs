/*
 * Context for a tagged document. It holds the entity type with an optional id and uid, plus
 * optional warehouse, creator, sales rep and assigned user ids.
 */
using System;
using OMS.Shared.Common.Enums;

namespace OMS.Models.Shared.Notification
{
    public class TagNotificationDocumentContextDto
    {
        public BusinessObjectType EntityType { get; set; }
        public long? EntityId { get; set; }
        public Guid? EntityUid { get; set; }
        public long? WarehouseId { get; set; }
        public long? CreatedByUserId { get; set; }
        public long? SalesRepUserId { get; set; }
        public long? AssignedUserId { get; set; }
    }
}
