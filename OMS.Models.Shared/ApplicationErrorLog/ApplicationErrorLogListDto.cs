/*
 * Flattened row for error log lists. Creator and modifier come as plain strings rather than user
 * objects, and the creation date is carried as CreateDate.
 */
using Newtonsoft.Json;
using OMS.Models.Shared.Base;
using OMS.Models.Shared.User;
using OMS.Shared.Common.Enums;
using System;

namespace OMS.Models.Shared.ApplicationErrorLog
{
    public class ApplicationErrorLogListDto : BaseDto
    {
        public string Subject { get; set; }

        public string Message { get; set; }

        public ApplicationErrorLogStatus Status { get; set; }

        public ApplicationType ApplicationType { get; set; }

        public string CreatedBy { get; set; }

        public string ModifiedBy { get; set; }

        public DateTime CreateDate { get; set; }
    }
}
