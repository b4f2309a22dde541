/*
 * One chat message: id, sender, body text, create and optional modify times, and assigned users in
 * a list with no default.
 */
using System;
using System.Collections.Generic;

namespace OMS.Models.Shared.Workspace.Messaging
{
    public class MessageDto
    {
        public string Id { get; set; }
        public MgUser Sender { get; set; }
        public string Body { get; set; }
        public DateTime CreateDate { get; set; }
        public DateTime? ModifyDate { get; set; }
        public IList<MgUser> AssignedUsers { get; set; }
    }
}
