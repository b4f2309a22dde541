/*
 * Holds what an acknowledgement edit returns: the entered text, whether it was a rejection, a
 * confirmation number, an expected date and any attached files.
 */
using System;
using System.Collections.Generic;
using OMS.Models.Shared.Storage;

namespace OMS.Domain.Models
{
    public class AcknowledgementEditResultModel
    {
        public string? Text { get; set; }

        public bool IsReject { get; set; }

        public string? ConfirmationNumber { get; set; }

        public DateTime? ExpectedDate { get; set; }

        public IList<FileModel>? AttachmentFiles { get; set; }
    }
}
