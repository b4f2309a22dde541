/*
 * Folder with nested child folders in an ObservableCollection, which raises change notifications,
 * and an expanded flag.
 */
using System.Collections.ObjectModel;

namespace OMS.Models.Shared.Storage
{
    public class FolderExpandModel : FolderModel
    {
        public ObservableCollection<FolderExpandModel> SubFolders { get; set; }

        public bool Expanded { get; set; }
    }
}
