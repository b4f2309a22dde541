/*
 * Full view of an application error log entry, with status, application type, creator and modifier
 * users and attached files.
 */
using Newtonsoft.Json;
using OMS.Models.Shared.Base;
using OMS.Models.Shared.Storage;
using OMS.Models.Shared.User;
using OMS.Shared.Common.Enums;
using System.Collections.Generic;

namespace OMS.Models.Shared.ApplicationErrorLog
{
    public class ApplicationErrorLogDto : BaseDto
    {
        public string Subject { get; set; }

        public string Message { get; set; }

        public ApplicationErrorLogStatus Status { get; set; }

        public ApplicationType ApplicationType { get; set; }

        /// <summary>
        /// JsonIgnore keeps the raw user ids out of serialized JSON, so clients see only the nested
        /// CreatedByUser and ModifiedByUser objects.
        /// </summary>
        [JsonIgnore]
        public long CreatedByUserId { get; set; }

        public UserListItemDto CreatedByUser { get; set; }

        [JsonIgnore]
        public long? ModifiedByUserId { get; set; }

        public UserListItemDto ModifiedByUser { get; set; }

        public IList<FileModel> Files { get; set; }
    }
}
