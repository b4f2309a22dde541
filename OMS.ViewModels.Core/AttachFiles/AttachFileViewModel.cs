/*
 * Wraps one stored file attachment for a list. It shows the file's name, icon, uploader, date,
 * notes, size and type straight from the model. It keeps a selection flag whose changes make the
 * parent re-check its commands. It opens the file by loading it from file storage into a uniquely
 * named temp file and handing that path on. The parent is held only weakly; when it is gone,
 * selection changes notify no one and opening shows no wait indicator.
 */
using System;
using System.IO;
using System.Threading.Tasks;
using System.Windows.Media;
using DevExpress.Xpf.Grid;
using MireDex.Client.Commands;
using OMS.Domain.Helpers;
using OMS.ViewModels.Core.Base;
using OMS.ViewModels.Core.Validation;
using OMS.Models.Shared.Storage;
using OMS.Remote.Services;
using OMS.Shared.Common;
using OMS.Shared.Common.Enums.Storage;
using OMS.Shared.Common.Helpers;
using OMS.Shared.Common.Models;
using OMS.Utils.Helpers;
using OMS.Utils.Helpers.Messenger;
using MireDex.Client.Utils;
using OMS.ViewModels.Core.Navigation;
using OMS.Resources;

namespace OMS.ViewModels.Core.AttachFiles
{
    public class AttachFileViewModel : EditViewModel<FileModel>, ISelectableItemViewModel
    {
        private readonly FileStorageService _fileStorageService;
        /// <summary>
        /// Used by OpenFile to pick the temp path the download is written to; protected so derived
        /// items can use it too.
        /// </summary>
        protected readonly UniqueFileNameChecker UniqueFileNameChecker;

        /// <summary>
        /// Icon cache: filled on the first read of IconImage and never cleared, so changing
        /// UseSmallIcons after that first read has no effect.
        /// </summary>
        private ImageSource _iconImage;
        /// <summary>
        /// Held weakly, so a list of these items does not keep its parent view model alive; before
        /// the first set it is null and the getter returns null.
        /// </summary>
        private WeakReferenceEx<BaseViewModel> _parentViewModel;
        private bool _selected;

        public AttachFileViewModel(IValidationManager validationManager, FileStorageService fileStorageService, ViewParams viewParams,
            Messenger messenger, NavigationManager navigationManager, UniqueFileNameChecker uniqueFileNameChecker)
            : base(validationManager, viewParams, navigationManager, messenger)
        {
            _fileStorageService = fileStorageService;
            UniqueFileNameChecker = uniqueFileNameChecker;
        }

        public SimpleAsyncDelegateCommand OpenFileCommand => GetAsyncCommand(() => OpenFileCommand, OpenFile);


        public bool Selected
        {
            get => _selected;
            set
            {
                // The parent's commands are re-checked only when SetProperty reports a change.
                if (SetProperty(() => Selected, ref _selected, value))
                    ParentViewModel?.RaiseCanExecuteChanged();
            }
        }

        public BaseViewModel ParentViewModel
        {
            get => _parentViewModel?.Target;
            set => _parentViewModel = new WeakReferenceEx<BaseViewModel>(value);
        }

        public bool UseSmallIcons { get; set; }

        public ImageSource IconImage
        {
            get
            {
                if (_iconImage is not null)
                    return _iconImage;
                // Path.GetExtension gives ".pdf" for "report.pdf", or an empty string when the
                // name has no extension; the icon helpers pick the icon from that.
                var ext = Path.GetExtension(Model.OriginalFileName);
                _iconImage = UseSmallIcons 
                    ? GetFileIconHelper.GetSmallIconFromExtension(ext) 
                    : GetFileIconHelper.GetLargeIconFromExtension(ext);
                return _iconImage;
            }
        }

        public string FileName => Model.OriginalFileName;

        public bool IsPublic
        {
            get => Model.IsPublic;
            set => SetProperty(() => IsPublic, () => Model.IsPublic, Model, value);
        }

        public string UploadedByUser => Model.UploadedByUser;

        public DateTime UploadDate => Model.Date;

        public string Notes => Model.Notes;

        public long? FileSize => Model.FileSize;

        public AttachmentDocumentType AttachmentType => Model.AttachmentType;

        private async Task OpenFile()
        {
            // Without an id there is nothing to load from storage, so the command does nothing.
            if (!Model.Id.HasValue)
                return;
            // The wait indicator is raised only when a parent is attached, and the finally lowers
            // it even if Load throws; the exception still propagates.
            if (ParentViewModel is not null)
                Wait(true);
            Stream fileStream;
            try
            {
                fileStream = await _fileStorageService.Load(Model.Id);
            }
            finally
            {
                if (ParentViewModel is not null)
                    Wait(false);
            }
            await using var loadedStream = fileStream;
            // Builds the path from the system temp folder and the original name, for example temp
            // plus "invoice.pdf", then runs it through the checker before the file is created.
            var fullPath = UniqueFileNameChecker.CheckFile(Path.Combine(Path.GetTempPath(), Model.OriginalFileName));

            // The using block closes the written file before FileHelperEx.OpenFile receives the
            // path, so all copied data is on disk first.
            await using (var fs = File.Create(fullPath))
            {
                StreamHelper.CopyStream(fileStream, fs);
            }
            FileHelperEx.OpenFile(fullPath);
        }

        /// <summary>
        /// Sets the field directly instead of going through Selected, so bindings are told of the
        /// change but the parent's RaiseCanExecuteChanged is not called.
        /// </summary>
        public void SetSelection(bool isSelected)
        {
            _selected = isSelected;
            RaisePropertyChanged(() => Selected);
        }
    }
}
