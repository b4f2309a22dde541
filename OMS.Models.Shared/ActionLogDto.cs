/*
 * Describes one action log entry about a business object, identified by a numeric id, an optional
 * Guid and its type, along with the acting user, log type and subtype, main and additional text, a
 * reason and the creation time.
 */
using System;
using OMS.Models.Shared.Base;
using OMS.Shared.Common.Enums;
using OMS.Shared.Common.Enums.Logs;

namespace OMS.Models.Shared
{
    public class ActionLogDto : BaseUidDto
    {
        /// <summary>
        /// Nullable, so an entry can have no user, while BusinessObjectId is always present.
        /// </summary>
        public long? UserId { get; set; }
        public string UserName { get; set; }
        public long BusinessObjectId { get; set; }
        public Guid? BusinessObjectGuid { get; set; }
        public BusinessObjectType BusinessObjectType { get; set; }
        public ActionLogSubType SubType { get; set; }
        public ActionLogType ActionLogType { get; set; }
        public string MainLogInfo { get; set; }
        public string AdditionalLogInfo { get; set; }
        public string Reason { get; set; }
        public DateTime CreateDate { get; set; }
    }
}
