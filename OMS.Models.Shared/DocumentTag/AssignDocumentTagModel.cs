/*
 * Assigns an optional document tag to entities of one type, addressed by long ids or Guids. It
 * also carries an optional task, a linked-task completion flag and a pickup date update.
 */
using OMS.Shared.Common.Enums;
using System;
using System.Collections.Generic;

namespace OMS.Models.Shared.DocumentTag
{
    public class AssignDocumentTagModel
    {
        public BusinessObjectType EntityType { get; set; }
        public IList<long> EntityIds { get; set; }
        public IList<Guid> EntityUids { get; set; }
        public long? DocumentTagId { get; set; }
        public AssignDocumentTagTaskModel Task { get; set; }
        public bool CompleteLinkedTasks { get; set; }
        
        public bool UpdateRequestedPickupDate { get; set; }
        
        public DateTime? RequestedPickupDate { get; set; }
        
    }
}
