using OMS.Models.Shared.Storage;
using System.Collections.Generic;

namespace OMS.Models.Shared.Email
{
    /// <summary>
    /// Summary of an email as it is logged.
    /// </summary>
    public class EmailLogModel
    {
        public string To { get; set; }
        public string From { get; set; }
        public string Subject { get; set; }
        public string Body { get; set; }
        public string Copy { get; set; }
        public string BlindCopy { get; set; }
        public long? EntityId { get; set; }
        public string EmailTemplateName { get; set; }
        public IList<FileShortModel> Files { get; set; }

        /// <summary>
        /// JSON of the e-mail's extra data: the attachments it was sent with.
        /// </summary>
        public string AdditionalDataJson { get; set; }
    }
}
