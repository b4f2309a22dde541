/*
 * Binds a pending email, identified by a GUID token, to several sources of one target type in a
 * single request; BindPendingEmailModel covers one source.
 */
using System;
using System.Collections.Generic;
using OMS.Models.Shared.UserTask;

namespace OMS.Models.Shared.Outlook
{
    public class BindPendingEmailManyModel
    {
        public Guid Token { get; set; }
        public AttachEmailTargetType TargetType { get; set; }

        /// <summary>
        /// Source ids, depending on targetType.
        /// </summary>
        public IList<long> SourceIds { get; set; }
    }
}
