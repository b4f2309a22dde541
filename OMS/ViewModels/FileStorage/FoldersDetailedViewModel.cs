/*
 * Drives a move-to-folder panel: InitData loads folders from FolderService under one synthetic
 * root node, the user picks a node, and the move command writes its Id into Model and signals the
 * owner before closing. Deeper levels load on demand as nodes expand.
 */
using OMS.Models.Shared.Storage;
using OMS.Remote.Services.Storage;
using OMS.Shared.Common.Enums;
using OMS.Utils;
using OMS.Utils.Helpers.Messenger;
using OMS.ViewModels.Core.Base;
using OMS.ViewModels.Core.Folders;
using OMS.ViewModels.Core.Locators;
using OMS.ViewModels.Core.Navigation;
using OMS.ViewModels.Core.Validation;
using System;
using System.Threading.Tasks;
using MireDex.Client.Commands;
using MireDex.Client.Utils;

namespace OMS.ViewModels.FileStorage
{
    public class FoldersDetailedViewModel : DetailedPanelViewModel
    {
        private readonly FolderService _folderService;
        private ITreeFoldersViewModel _selectedFolder;
        private ObservableRangeCollection<ITreeFoldersViewModel> _folders;

        public FoldersDetailedViewModel(IValidationManager validationManager, ViewParams viewParams, NavigationManager navigationManager, Messenger messenger, FolderService folderService) :
            base(validationManager, viewParams, navigationManager, messenger)
        {
            _folderService = folderService;
        }

        public event EventHandler SavePopup;

        #region Commands
        /// <summary>
        /// CanMove gates the command on a selection, so Move can read SelectedFolder.Id without a
        /// null check.
        /// </summary>
        public DelegateCommand MoveCommand => GetCommand(() => MoveCommand, Move, CanMove);
        #endregion

        #region Properties
        public ObservableRangeCollection<ITreeFoldersViewModel> Folders
        {
            get => _folders;
            set => SetProperty(() => Folders, ref _folders, value);
        }

        /// <summary>
        /// The move request: the owner fills FilesIds before showing the panel; the move command
        /// sets the selected folder as the target.
        /// </summary>
        public MoveToDto Model { get; set; }

        public ITreeFoldersViewModel SelectedFolder
        {
            get => _selectedFolder;
            set => SetProperty(() => SelectedFolder, ref _selectedFolder, value);
        }
        #endregion

        #region Methods
        private void Move()
        {
            Model.FolderToId = SelectedFolder.Id;
            // The event fires before ClosePanel, so handlers see FolderToId already set while the
            // panel is still open.
            SavePopup?.Invoke(this, new EventArgs());
            ClosePanel();
        }

        private bool CanMove()
        {
            return SelectedFolder != null;
        }
        #endregion

        protected override async Task InitData(object param)
        {
            var response = await _folderService.GetByParentId(null);

            Folders = new ObservableRangeCollection<ITreeFoldersViewModel>();
            FolderExpandViewModel folderVM = DependencyLocatorBase.Resolve<FolderExpandViewModel>();
            // The root's model gets no Id here, so its Expand never loads children and choosing it
            // copies that missing Id into FolderToId.
            folderVM.Model = new FolderExpandModel();
            folderVM.Name = "Order Management System";
            foreach (var folder in response)
            {
                FolderExpandViewModel folderVM1 = DependencyLocatorBase.Resolve<FolderExpandViewModel>();
                folderVM1.Model = folder;

                folderVM.SubFolders.Add(folderVM1);
            }
            // Count and Expanded are set by hand because children were added directly rather than
            // through Expand or AddChild.
            folderVM.SubFoldersCount = folderVM.SubFolders.Count;
            folderVM.Expanded = true;
            Folders.Add(folderVM);
        }

        protected override void ClearDataInternal()
        {
            // Clearing the selection leaves Move disabled until a folder is picked in the next
            // tree.
            Folders = null;
            SelectedFolder = null;
        }
    }
}
