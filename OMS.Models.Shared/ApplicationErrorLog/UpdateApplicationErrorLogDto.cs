/*
 * Update input for an error log entry. It extends BaseDto and carries status and application type
 * along with subject and message.
 */
using OMS.Models.Shared.Base;
using OMS.Shared.Common.Enums;

namespace OMS.Models.Shared.ApplicationErrorLog
{
    public class UpdateApplicationErrorLogDto : BaseDto
    {
        public string Subject { get; set; }

        public string Message { get; set; }

        public ApplicationErrorLogStatus Status { get; set; }

        public ApplicationType ApplicationType { get; set; }
    }
}
