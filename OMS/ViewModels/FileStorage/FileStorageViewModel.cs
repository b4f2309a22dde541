/*
 * Drives a file-storage screen. It builds a folder tree with a trash node and a root node that
 * holds the top-level folders, shows the selected folder's files and totals, and runs commands to
 * add, rename and delete folders, upload and delete files, and move files between folders.
 * Selecting a folder calls InitFiles, which replaces AttachFiles and refreshes FilesCount and
 * TotalBytes; uploads, new folders and moves call it again afterwards. Moving files takes two
 * steps: OpenMoveToPopup fills and shows FoldersDetailedViewModel, and its SavePopup event,
 * subscribed in AttachEvents and unsubscribed in DestroyInternal, carries out the move.
 */
using MireDex.Client.Commands;
using MireDex.Client.Utils;
using Microsoft.Win32;
using OMS.Domain.Models.Storage;
using OMS.Models.Shared.Storage;
using OMS.Remote.Services;
using OMS.Remote.Services.Storage;
using OMS.Shared.Common.Enums;
using OMS.Shared.Common.Enums.Storage;
using OMS.Shared.Common.Extensions;
using OMS.Utils;
using OMS.Utils.Helpers.Messenger;
using OMS.ViewModels.Core.AttachFiles;
using OMS.ViewModels.Core.Base;
using OMS.ViewModels.Core.Folders;
using OMS.ViewModels.Core.Helpers;
using OMS.ViewModels.Core.Locators;
using OMS.ViewModels.Core.Navigation;
using System.Collections.ObjectModel;
using System.IO;
using Microsoft.VisualStudio.Threading;
using OMS.View.Core.Models;

namespace OMS.ViewModels.FileStorage
{
    public partial class FileStorageViewModel : BaseViewModel, IAttachFile
    {
        /// <summary>
        /// The folder service loads, saves, deletes and moves folders and supplies totals; the file
        /// storage service lists, saves and deletes files.
        /// </summary>
        private readonly FolderService _folderService;
        private readonly FileStorageService _fileStorageService;
        private readonly MessageDialog _messageDialog;
        private readonly INavigationExplorer _navigationExplorer;

        /// <summary>
        /// Tree roots built in InitializeInternal: the trash folder is added first, then the root
        /// node.
        /// </summary>
        private ObservableRangeCollection<ITreeFoldersViewModel> _folders;
        private ITreeFoldersViewModel _selectedFolder;
        private string _editName;
        private bool _isEdit;
        private ObservableCollection<AttachFileViewModel> _attachFiles;
        private bool _selectAll;
        private int _filesCount;
        private long _totalBytes;

        public FileStorageViewModel(NavigationManager navigationManager, Messenger messenger, ViewParams viewParams,
            FolderService folderService, FileStorageService fileStorageService, MessageDialog messageDialog, INavigationExplorer navigationExplorer, FoldersDetailedViewModel foldersDetailedViewModel) : base(
            navigationManager, messenger, viewParams)
        {
            _folderService = folderService;
            _fileStorageService = fileStorageService;
            _messageDialog = messageDialog;
            _navigationExplorer = navigationExplorer;
            FoldersDetailedViewModel = foldersDetailedViewModel;
        }

        /// <summary>
        /// Each command pairs an action with an optional can-execute check; commands created
        /// without a check run without a guard.
        /// </summary>
        public DelegateCommand AddFolderCommand => GetCommand<DelegateCommand>(() => AddFolderCommand, AddFolder,
            CanAddFolder);

        /// <summary>
        /// Both upload commands use CanUpdate, so they are enabled only for a selected folder that
        /// has an Id, is of type Folder and is not in the trash.
        /// </summary>
        public SimpleAsyncDelegateCommand UploadFileCommand => GetAsyncCommand<SimpleAsyncDelegateCommand>(
            () => UploadFileCommand,
            UploadFile, CanUpdate);

        public SimpleAsyncDelegateCommand UploadFileWithTypesCommand => GetAsyncCommand<SimpleAsyncDelegateCommand>(
            () => UploadFileWithTypesCommand,
            UploadFileWithTypes, CanUpdate);

        public DelegateCommand OpenMoveToPopupCommand => GetCommand<DelegateCommand>(() => OpenMoveToPopupCommand,
            OpenMoveToPopup,
            CanOpenMoveToPopup);

        public SimpleAsyncDelegateCommand DeleteFolderCommand => GetAsyncCommand<SimpleAsyncDelegateCommand>(
            () => DeleteFolderCommand,
            DeleteFolder, CanDeleteFolder);

        /// <summary>
        /// Renaming is a two-step edit: RenameFolderCommand copies the name into EditName and sets
        /// IsEdit, and ApplyFolderNameCommand writes EditName back to the folder.
        /// </summary>
        public DelegateCommand RenameFolderCommand =>
            GetCommand<DelegateCommand>(() => RenameFolderCommand, RenameFolder);

        public SimpleAsyncDelegateCommand ApplyFolderNameCommand => GetAsyncCommand<SimpleAsyncDelegateCommand>(() => ApplyFolderNameCommand,
            ApplyFolderName);

        public AsyncDelegateCommand<AttachFileViewModel> DeleteFileCommand => GetAsyncCommand<AsyncDelegateCommand<AttachFileViewModel>, AttachFileViewModel>(() => DeleteFileCommand,
            DeleteFile);
        
        public SimpleAsyncDelegateCommand SaveCommand => GetAsyncCommand<SimpleAsyncDelegateCommand>(() => SaveCommand,
            Save);

        /// <summary>
        /// Set by InitFiles from the folder service totals; each falls back to 0 when the totals
        /// come back null.
        /// </summary>
        public int FilesCount { get => _filesCount; set => _filesCount = value; }
        public long TotalBytes { get => _totalBytes; set => _totalBytes = value; }
        public FoldersDetailedViewModel FoldersDetailedViewModel { get; set; }

        public ObservableRangeCollection<ITreeFoldersViewModel> Folders { get => _folders; set => _folders = value; }
        public ITreeFoldersViewModel SelectedFolder
        {
            get => _selectedFolder;
            set
            {
                // A pick in the folder tree loads that folder's files.
                if (SetProperty(() => SelectedFolder, ref _selectedFolder, value))
                    InitFiles().Forget();
            }
        }
        public bool SelectAll => _selectAll;
        public string EditName { get => _editName; set => SetProperty(() => EditName, ref _editName, value); }
        public bool IsEdit { get => _isEdit; set => _isEdit = value; }

        public ObservableCollection<AttachFileViewModel> AttachFiles { get => _attachFiles; set => SetProperty(() => AttachFiles, ref _attachFiles, value); }

        /// <summary>
        /// Requires SelectedFolder to be set. The FileModel takes the path, the file name, the size
        /// read from disk, the folder id, the attachment type, the Default source type and the
        /// current UTC time.
        /// </summary>
        public async Task AttachFile(string fileName,
            AttachmentDocumentType attachmentDocumentType = AttachmentDocumentType.Unknown)
        {
            var iFolder = SelectedFolder.Id;

            var data = new FileStreamModel
            {
                FileInfo = new FileModel
                {
                    FilePath = fileName, OriginalFileName = Path.GetFileName(fileName), FileSize = (new FileInfo(fileName)).Length, FolderId = iFolder, AttachmentType = attachmentDocumentType,
                    SourceType = StorageSourceType.Default, Date = DateTime.UtcNow
                }
            };
            // The stream is disposed when this method returns, so it stays open across the Save
            // call and the steps that follow it.
            await using var fileStream = new FileStream(fileName, FileMode.Open, FileAccess.Read);
            data.File = fileStream;

            // Save returns the new id, which is copied onto the model so that the added view model
            // carries it; OpenMoveToPopup and the move handler read Model.Id.
            var id = await _fileStorageService.Save(data).ShowLoading(Wait);
            data.FileInfo.Id = id;
            // Each file gets its own view model from the container, and its Initialize runs
            // without being awaited.
            var newFile = DependencyLocatorBase.DependencyContainer.Resolve<AttachFileViewModel>();
            newFile.Initialize().Forget();
            newFile.ParentViewModel = this;
            newFile.Model = data.FileInfo;
            AttachFiles.Add(newFile);

            // The import message is sent only when the file has a source id and its source type is
            // ProformaSupplier.
            if (newFile.Model.SourceId != null && newFile.Model.SourceType == StorageSourceType.ProformaSupplier)
            {
                Messenger.Send(EventMessageTypes.ImportFromFiles, data.FileInfo);
            }

            // Reloads the folder from the service, which replaces AttachFiles, including the entry
            // just added, and refreshes the totals.
            InitFiles().Forget();
        }
        
        public Task UploadAttachedQueue(long sourceId)
        {
            return Task.CompletedTask;
        }

        /// <summary>
        /// The details panel is initialized before base initialization. Wait(true) and Wait(false)
        /// bracket the loading of the trash folder and the top-level folders (parent id null).
        /// </summary>
        protected override async Task<bool> InitializeInternal()
        {
            await FoldersDetailedViewModel.Initialize();
            
            await base.InitializeInternal();
            Wait(true);
            var trash = await _folderService.LoadTrashFolder();
            var folders = await _folderService.GetByParentId(null);

            Folders = [];
            
            // The root node gets a new, empty model and a fixed display name instead of data
            // loaded from the service.
            FolderExpandViewModel rootFolder = DependencyLocatorBase.Resolve<FolderExpandViewModel>();
            rootFolder.Model = new FolderExpandModel();
            rootFolder.ParentViewModel = this;
            rootFolder.Name = "Order Management System";
            rootFolder.Initialize().Forget();

            FolderExpandViewModel trashVM = DependencyLocatorBase.Resolve<FolderExpandViewModel>();
            trashVM.Model = trash;
            trashVM.ParentViewModel = this;
            trashVM.Initialize().Forget();
            
            foreach (var folder in folders)
            {
                FolderExpandViewModel folderVM = DependencyLocatorBase.Resolve<FolderExpandViewModel>();
                folderVM.Model = folder;
                folderVM.ParentViewModel = this;
                folderVM.Initialize().Forget();
                
                rootFolder.SubFolders.Add(folderVM);
            }
            
            // SubFoldersCount is set only after the loop fills SubFolders, and the root starts
            // expanded.
            rootFolder.SubFoldersCount = rootFolder.SubFolders.Count;
            rootFolder.Expanded = true;
            // The order of addition sets the display order, so trash appears above the root.
            Folders.Add(trashVM);
            Folders.Add(rootFolder);
            Wait(false);
            return true;
        }

        protected override void AttachEvents()
        {
            base.AttachEvents();
            // DestroyInternal removes this handler before it destroys and clears the panel.
            FoldersDetailedViewModel.SavePopup += OnFoldersDetailedPanelSave;
        }

        protected override void DestroyInternal()
        {
            base.DestroyInternal();
            if (FoldersDetailedViewModel != null)
            {
                FoldersDetailedViewModel.SavePopup -= OnFoldersDetailedPanelSave;
                FoldersDetailedViewModel.Destroy();
                FoldersDetailedViewModel = null;
            }
        }

        /// <summary>
        /// The folder is created only in memory: its model has no Id, and ApplyFolderName persists
        /// it later when it finds Id null. Its ParentId is the selected folder's Id.
        /// </summary>
        private void AddFolder()
        {
            var newFolder = new FolderExpandModel
            {
                Name = "New Folder",
                ParentId = SelectedFolder?.Id,
                SubFolders = [],
            };
            
            if (SelectedFolder != null)
            {
                SelectedFolder.AddChild(newFolder);
            }
            
            InitFiles().Forget();
        }

        private bool CanAddFolder()
        {
            // Requires a selected folder of type Folder that is not in the trash; unlike
            // CanUpdate, it does not require the folder to have an Id.
            return SelectedFolder != null && SelectedFolder.Type == FolderType.Folder && SelectedFolder.InTrash == false;
        }

        private async Task UploadFile()
        {
            OpenFileDialog dialog = new OpenFileDialog();
            if (dialog.ShowDialog().GetValueOrDefault(false))
            {
                await AttachFile(dialog.FileName);
            }
        }
        
        private async Task UploadFileWithTypes()
        {
            DialogResult result = _navigationExplorer.ShowAttachFileDialog();

            if (result.Result == true && result.OutputResult is FileModel fileModel)
            {
                await AttachFile(fileModel.FilePath, fileModel.AttachmentType);
            }
        }

        private bool CanUpdate()
        {
            return SelectedFolder?.Id != null && SelectedFolder.Type == FolderType.Folder && SelectedFolder.InTrash == false;
        }

        private bool CanDeleteFolder()
        {
            // Unlike CanUpdate, this check does not look at InTrash, so folders inside the trash
            // can also be deleted.
            return SelectedFolder?.Id != null && SelectedFolder.Type == FolderType.Folder;
        }

        private async Task DeleteFolder()
        {
            var iFolder = SelectedFolder.Id;
            // The ! is backed by CanDeleteFolder, which requires a non-null Id.
            var deleteResult = await _folderService.Delete(iFolder!.Value).ShowLoading(Wait);
            if (deleteResult)
            {
                // After the service deletes the folder, each tree root is asked to remove the node
                // with that id, so it is removed wherever it sits in the tree.
                foreach (var folder in Folders)
                {
                    folder.FindAndRemoveItem(iFolder.Value);
                }
            }
        }

        private void RenameFolder()
        {
            EditName = SelectedFolder.Name;
            IsEdit = true;
        }

        private async Task ApplyFolderName()
        {
            // A null Id marks a folder that exists only in memory (made by AddFolder); saving it
            // with its parent id and the edited name returns the id it is stored under.
            if (SelectedFolder.Id == null)
            {
                var idFolder = await _folderService.Save(new FolderModel
                {
                    ParentId = SelectedFolder.ParentId,
                    Name = EditName
                }).ShowLoading(Wait);

                SelectedFolder.Id = idFolder;
            }
            
            // A folder that already has an Id is renamed only in the view model here; no service
            // call is made for it.
            SelectedFolder.Name = EditName;
            IsEdit = false;
        }

        private async Task InitFiles()
        {
            // The list is built first and assigned once at the end, so the bound collection is
            // replaced in a single property change.
            var files = new List<AttachFileViewModel>();
            if (SelectedFolder != null)
            {
                var filesModels = await _fileStorageService.LoadByFolder(SelectedFolder.Id).ShowLoading(Wait);
                foreach (var file in filesModels)
                {
                    var fileVM = DependencyLocatorBase.DependencyContainer.Resolve<AttachFileViewModel>();
                    fileVM.Initialize().Forget();
                    fileVM.ParentViewModel = this;
                    fileVM.Model = file;
                    files.Add(fileVM);
                }

                // Totals come from a second call; null totals give a count of 0 and 0 bytes.
                var totals = await _folderService.LoadFolderTotals(SelectedFolder.Id).ShowLoading(Wait);
                FilesCount = totals?.Count ?? 0;
                TotalBytes = totals?.Bytes ?? 0;
            }
            else
            {
                // With no folder selected, the file list stays empty and the totals are requested
                // with a default id.
                var totals = await _folderService.LoadFolderTotals(default).ShowLoading(Wait);
                FilesCount = totals?.Count ?? 0;
                TotalBytes = totals?.Bytes ?? 0;
            }

            AttachFiles = new ObservableCollection<AttachFileViewModel>(files);
        }

        private async Task<bool> DeleteFile(AttachFileViewModel file)
        {
            // Deletes the file's model through the storage service and returns the service's
            // success flag to the command.
            return await _fileStorageService.Delete(file.Model).ShowLoading(Wait);
        }

        private void OpenMoveToPopup()
        {
            // Builds a MoveToDto from the ids of the checked files; CanOpenMoveToPopup requires at
            // least one checked file. Id!.Value throws if a checked file has no id.
            FoldersDetailedViewModel.Model = new MoveToDto { FilesIds = AttachFiles.Where(x => x.Selected).Select(x => x.Model.Id!.Value).ToList() };
            FoldersDetailedViewModel.Show();
        }

        private bool CanOpenMoveToPopup()
        {
            if (AttachFiles != null)
            {
                return AttachFiles.Any(x => x.Selected);
            }

            return false;
        }

        /// <summary>
        /// This is async void because it is an event handler. The files to move are picked out of
        /// AttachFiles before the service call, by matching the ids stored in the panel's model.
        /// </summary>
        private async void OnFoldersDetailedPanelSave(object? sender, EventArgs e)
        {
            var model = FoldersDetailedViewModel.Model;
            var movedFiles = AttachFiles.Where(x => model.FilesIds.Contains(x.Model.Id!.Value)).ToList();
            var mountResult = await _folderService.MoveTo(model).ShowLoading(Wait);
            if (mountResult)
            {
                // Searches only the first tree root whose Type is Folder and removes each moved id
                // from that subtree.
                var folderViewModel = Folders.FirstOrDefault(x => x.Type == FolderType.Folder);
                if (folderViewModel != null)
                {
                    foreach (var file in movedFiles)
                    {
                        var id = file.Model.Id!.Value;
                        folderViewModel.FindAndRemoveItem(id);
                    }
                }
                // On success, a refresh message is broadcast and the current folder is reloaded,
                // so the moved files disappear from AttachFiles.
                Messenger.Send(EventMessageTypes.RefreshAllFiles);
                InitFiles().Forget();
            }
        }

        private async Task Save()
        {
        }
    }
}
