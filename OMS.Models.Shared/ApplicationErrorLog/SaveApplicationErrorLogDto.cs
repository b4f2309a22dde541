/*
 * Input for creating an error log entry, holding only a subject and a message.
 */
using OMS.Models.Shared.Storage;

namespace OMS.Models.Shared.ApplicationErrorLog
{
    public class SaveApplicationErrorLogDto
    {
        public string Subject { get; set; }

        public string Message { get; set; }
    }
}
