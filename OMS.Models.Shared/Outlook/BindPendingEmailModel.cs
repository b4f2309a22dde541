/*
 * Single-source bind request: a pending email's GUID token, its target type and one source id.
 */
using System;
using OMS.Models.Shared.UserTask;

namespace OMS.Models.Shared.Outlook
{
    public class BindPendingEmailModel
    {
        public Guid Token { get; set; }
        public AttachEmailTargetType TargetType { get; set; }
        public long SourceId { get; set; }
    }
}
