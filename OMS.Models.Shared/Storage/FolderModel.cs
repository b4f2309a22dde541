/*
 * Folder record with a name, an optional parent folder id, counts of subfolders and files, and a
 * type.
 */
using OMS.Shared.Common.Enums;
using OMS.Models.Shared.Base;

namespace OMS.Models.Shared.Storage
{
    public class FolderModel : BaseDto
    {
        public string Name { get; set; }

        public long? ParentId { get; set; }

        public int SubFoldersCount { get; set; }

        public int FilesCount { get; set; }

        public FolderType Type { get; set; }
    }
}
