/*
 * Describes one attached file: a required numeric id, an optional Guid, and a nullable size
 * alongside name and path strings.
 */
using System;

namespace OMS.Models.Shared.Workspace.Conversations
{
    public class ConversationAttachmentDto
    {
        public long FileId { get; set; }
        public Guid? FileUid { get; set; }
        public string FileName { get; set; }
        public long? FileSize { get; set; }
        public string FilePath { get; set; }
        public string ThumbnailFilePath { get; set; }
    }
}
