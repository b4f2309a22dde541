/*
 * Contract for one node of a folder tree: ids, name, type, trash flag, expand state and command,
 * and counts of subfolders and files. Its children use the same interface, so the tree nests to
 * any depth; a node can add a child, remove an item by id and return its FolderModel.
 */
using MireDex.Client.Commands;
using OMS.Shared.Common.Enums;
using OMS.Models.Shared.Storage;
using OMS.Utils;

namespace OMS.ViewModels.Core.Folders
{
    public interface ITreeFoldersViewModel
    {
        long? Id { get; set; }
        long? ParentId { get; }
        string Name { get; set; }
        bool Expanded { get; set; }
        DelegateCommand ExpandCommand { get; }
        int SubFoldersCount { get; set; }
        int FilesCount { get; set; }
        FolderType Type { get; }
        bool InTrash { get; set; }
        void FindAndRemoveItem(long id);
        void AddChild(FolderExpandModel child);

        ObservableRangeCollection<ITreeFoldersViewModel> SubFolders { get; set; }
        FolderModel GetModel();
    }
}
