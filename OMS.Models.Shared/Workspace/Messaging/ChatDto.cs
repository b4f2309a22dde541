/*
 * A chat tied to a business object by type and nullable id, with timestamps and an MgChatUser
 * participant list that has no default.
 */
using System;
using System.Collections.Generic;
using OMS.Shared.Common.Enums;

namespace OMS.Models.Shared.Workspace.Messaging
{
    public class ChatDto
    {
        public string Id { get; set; }
        public long? BusinessObjectId { get; set; }
        public BusinessObjectType BusinessObjectType { get; set; }
        public DateTime CreateDate { get; set; }
        public DateTime? ModifyDate { get; set; }
        public IList<MgChatUser> Participants { get; set; }
    }
}
