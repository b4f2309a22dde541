/*
 * Manages one image slot, such as a logo, in an edit form. Uploads go to storage at once, but
 * deleting an image that existed beforehand is deferred. _previousImageId holds the image found at
 * initialisation, _isNewFile marks ImageId as uploaded in this session, and _imageIdToDelete holds
 * a stored image cleared by delete or by setting ImageUrl. ApplyChangesAsync performs the deferred
 * deletions, while CancelFileAsync removes the session's upload. ImageId changes raise
 * ImageIdChanged, and deletes notify the parent held in ParentViewModel. Callers set the source
 * and image id, initialise, then apply or cancel.
 */
using MireDex.Client.Commands;
using MireDex.Client.Utils;
using Microsoft.VisualStudio.Threading;
using Microsoft.Win32;
using OMS.Models.Shared.Storage;
using OMS.Remote.Services;
using OMS.Shared.Common;
using OMS.Shared.Common.Enums.Storage;
using OMS.Utils.Helpers.Messenger;
using OMS.View.Interfaces;
using OMS.ViewModels.Core.Base;
using OMS.ViewModels.Core.Navigation;
using System.IO;
using System.Windows.Media.Imaging;

namespace OMS.View;

public class UploadImageViewModel : BaseViewModel
{
    private readonly FileStorageService _fileStorageService;
    private WeakReferenceEx<IUploadImageParent>? _parentViewModel;
    private long? _imageId;
    private bool _showDeleteButton;
    private bool _isNewFile;
    private long? _imageIdToDelete;
    /// <summary>
    /// The stored image at initialisation: restored when a fresh upload is deleted, and removed on
    /// apply once an upload replaced it.
    /// </summary>
    private long? _previousImageId;
    private string? _imageUrl;

    public UploadImageViewModel(
        NavigationManager navigationManager,
        Messenger? messenger,
        ViewParams? viewParams,
        FileStorageService fileStorageService)
        : base(navigationManager, messenger, viewParams)
    {
        _fileStorageService = fileStorageService;
    }

    public IUploadImageParent? ParentViewModel
    {
        // Gives null when no parent was set or the wrapper's Target is null.
        get => _parentViewModel?.Target;
        set => _parentViewModel = new WeakReferenceEx<IUploadImageParent>(value);
    }

    public EventHandler<long?>? ImageIdChanged { get; set; }

    public SimpleAsyncDelegateCommand UploadCommand => GetAsyncCommand(
        () => UploadCommand,
        UploadAsync
        );

    public SimpleAsyncDelegateCommand DeleteCommand => GetAsyncCommand(
        () => DeleteCommand,
        DeleteAsync,
        CanDelete
        );

    public StorageSourceType SourceType { get; set; }
    public long? SourceId { get; set; }
    public Guid? SourceGuid { get; set; }
    public BitmapFrame? Image { get; set; }

    public bool ShowDeleteButton
    {
        get => _showDeleteButton;
        set => SetProperty(() => ShowDeleteButton, ref _showDeleteButton, value);
    }

    public string? ImageUrl
    {
        get => _imageUrl;
        set
        {
            if (SetProperty(() => ImageUrl, ref _imageUrl, value))
            {
                // A URL takes the place of the stored image, so the current id becomes pending
                // deletion; when ImageId is already null, any earlier pending id is kept.
                _imageIdToDelete = ImageId ?? _imageIdToDelete;
                ImageId = null;
            }
        }
    }

    public long? ImageId
    {
        get => _imageId;
        set
        {
            if (SetProperty(() => ImageId, ref _imageId, value))
            {
                // Raised only on a real change, because SetProperty returns false for an equal
                // value.
                ImageIdChanged?.Invoke(this, value);
            }
        }
    }

    public void SetSourceId(long? id)
    {
        SourceId = id;
    }

    public void SetSourceGuid(Guid? guid)
    {
        SourceGuid = guid;
    }

    public void SetSourceType(StorageSourceType type)
    {
        SourceType = type;
    }

    public void SetImageId(long? id)
    {
        ImageId = id;
        // The load is started without awaiting, so this returns before Image is updated.
        LoadAsync(id).Forget();
    }

    public void SetShowDeleteButton(bool value)
    {
        ShowDeleteButton = value;
    }

    public void Clear()
    {
        _isNewFile = false;
        _imageIdToDelete = null;
        // The field is written directly, so neither a property change nor ImageIdChanged is raised
        // here.
        _imageId = null;
        _previousImageId = null;
        Image = null;
    }

    public async Task ApplyChangesAsync()
    {
        // The earlier image is deleted only when a new upload replaced it in this session.
        if (_previousImageId is not null && _isNewFile)
        {
            await DeleteInternalAsync(_previousImageId.Value);
        }

        if (_imageIdToDelete is not null)
        {
            await DeleteInternalAsync(_imageIdToDelete.Value);
        }
    }

    public async Task CancelFileAsync()
    {
        // Only a file uploaded in this session is removed; an image that existed before is left
        // alone.
        if (!_isNewFile)
        {
            return;
        }

        if (ImageId is not null)
        {
            var file = await _fileStorageService.LoadFileModel(ImageId);
            if (file is not null)
            {
                await _fileStorageService.Delete(file);
            }
        }
    }

    protected override async Task<bool> InitializeInternal()
    {
        await base.InitializeInternal();

        if (SourceType == StorageSourceType.Clinic)
        {
            // For the clinic source the previous image is the first file listed for that source
            // type, not ImageId.
            var fileModel = (await _fileStorageService.List(
                sourceId: null,
                sourceType: StorageSourceType.Clinic,
                linkedAttachmentSources: [],
                attachmentTypes: []))?.FirstOrDefault();

            _previousImageId = fileModel?.Id;
        }
        else
        {
            _previousImageId = ImageId;
        }

        await LoadAsync(ImageId);

        return true;
    }

    private async Task<bool> LoadAsync(long? imageId)
    {
        // This goes through the ImageUrl setter: when a URL was set, ImageId is also moved to
        // pending deletion and set to null.
        ImageUrl = null;

        // The stream is disposed after decoding, which OnLoad no longer needs.
        await using var stream = await GetStreamAsync(imageId);

        if (stream is not null && stream.CanRead && stream.Length > 0)
        {
            var imageFrame = BitmapFrame.Create(stream, BitmapCreateOptions.None, BitmapCacheOption.OnLoad);
            Image = imageFrame;
            // Image has no notifying setter, so the change is announced explicitly.
            RaisePropertyChanged(() => Image, skipCanExecuteRaise: false);
        }
        else
        {
            Image = null;
        }

        return true;
    }

    private async Task DeleteAsync()
    {
        ImageUrl = null;

        if (_isNewFile)
        {
            // A fresh upload is removed from storage at once and the slot reverts; for example,
            // previous 5, upload 9: file 9 is deleted, ImageId becomes 5 and image 5 is reloaded.
            await _fileStorageService.Delete(new FileModel { Id = ImageId }).ShowLoading(Wait);

            ImageId = _previousImageId;

            await LoadAsync(ImageId);

            _isNewFile = false;
        }
        else
        {
            // For a pre-existing image only the id is recorded, and ApplyChangesAsync deletes it
            // later.
            _imageIdToDelete = ImageId ?? _imageIdToDelete;
            ImageId = null;
            Image = null;
        }

        RaisePropertyChanged(() => Image, skipCanExecuteRaise: false);

        ParentViewModel?.DeleteImageLink();
    }

    private bool CanDelete()
    {
        // Deletion is possible while either an image id or a URL is present.
        return ImageId.HasValue || !string.IsNullOrEmpty(ImageUrl);
    }

    private async Task UploadAsync()
    {
        var dialog = new OpenFileDialog()
        {
            Filter = "Image|*.png;*.jpg;*.jpeg;*.bmp"
        };

        if (dialog.ShowDialog() == true)
        {
            // The new file is stored before the superseded one is touched, so a failed upload
            // leaves the current image in place.
            var newImageId = await _fileStorageService.UploadLogo(dialog.FileName, SourceType, SourceId, SourceGuid).ShowLoading(Wait);

            // A second upload in the same session discards the first at once, since that file was
            // never committed.
            if (_isNewFile && ImageId is not null)
            {
                await DeleteInternalAsync(ImageId.Value);
            }

            ImageId = newImageId;
            _isNewFile = true;

            await LoadAsync(newImageId);
        }
    }

    private async Task<Stream> GetStreamAsync(long? imageId)
    {
        if (imageId is not null)
        {
            return await _fileStorageService.Load(imageId);
        }

        if (SourceType == StorageSourceType.Clinic)
        {
            // логотип клиники может быть как привязан к extensionId (imageId), так и к sourceId
            // проверка на подобного рода случай
            return await _fileStorageService.LoadLogo(StorageSourceType.Clinic);
        }

        // Stream.Null has length 0, so LoadAsync clears Image.
        return Stream.Null;
    }

    private async Task DeleteInternalAsync(long fileId)
    {
        // Deletion needs the stored file model; when none is found, nothing is deleted.
        var fileModel = await _fileStorageService.LoadFileModel(fileId);
        if (fileModel is not null)
        {
            await _fileStorageService.Delete(fileModel);
        }
    }
}
