/*
 * Chat fields to save, referencing a business object by type and by a nullable numeric id or a
 * nullable Guid, plus participants.
 */
using OMS.Shared.Common.Enums;
using System;
using System.Collections.Generic;

namespace OMS.Models.Shared.Workspace.Messaging
{
    public class SaveChatDto
    {
        public string Id { get; set; }
        public long? BusinessObjectId { get; set; }
        public Guid? BusinessObjectUiId { get; set; }
        public BusinessObjectType BusinessObjectType { get; set; }
        public IList<MgUser> Participants { get; set; }
    }
}
