/*
 * Contract for attaching a file by name, with an optional document type, and for uploading the
 * queued attachments under a source id.
 */
using OMS.Shared.Common.Enums.Storage;
using System.Threading.Tasks;

namespace OMS.ViewModels.Core.AttachFiles
{
    public interface IAttachFile
    {
        Task AttachFile(string fileName, AttachmentDocumentType attachmentDocumentType = AttachmentDocumentType.None);

        Task UploadAttachedQueue(long sourceId);
    }
}
