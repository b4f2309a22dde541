/*
 * Describes one group of a project's files: its kind, a source id or conversation id with a
 * main-conversation flag, display title and number, a file count, a delete flag and the files.
 * FilesCount is a separate field and is not computed from Files.
 */
using OMS.Models.Shared.Storage;
using OMS.Shared.Common.Enums.Workspaces;
using System.Collections.Generic;

namespace OMS.Models.Shared.Workspace.Project
{
    public class ProjectFileGroupDto
    {
        public ProjectFileGroupKind Kind { get; set; }
        public long? SourceId { get; set; }
        public string ConversationId { get; set; }
        public bool IsMainConversation { get; set; }
        public string SourceTitle { get; set; }
        public string SourceNumber { get; set; }
        public int FilesCount { get; set; }
        public bool CanDelete { get; set; }

        public IList<FileModel> Files { get; set; }
    }
}
