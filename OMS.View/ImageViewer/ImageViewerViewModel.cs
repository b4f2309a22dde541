/*
 * Backs a popup image viewer. Callers set a source type, source id and image id, and each setter
 * drops the cached preview. LoadImagePreview then fetches the image by id through the file storage
 * service and decodes it into a BitmapFrame. ShowImages toggles the popup flag IsChecked and shows
 * the cached preview. ClosePopup only lowers the flag. The expected order is: set the ids, load
 * the preview, then show it.
 */
using MireDex.Client.Commands;
using MireDex.Client.Utils;
using OMS.Remote.Services;
using OMS.Shared.Common.Enums.Storage;
using OMS.Utils.Helpers.Messenger;
using OMS.View.Core;
using OMS.ViewModels.Core.Base;
using OMS.ViewModels.Core.Navigation;
using System.IO;
using System.Windows.Media.Imaging;

namespace OMS.View.ImageViewer;

public class ImageViewerViewModel : BaseViewModel, IImageViewerViewModel
{
    private readonly FileStorageService _fileStorageService;
    private bool _isChecked;
    private BitmapFrame? _previewImage;
    private List<BitmapFrame>? _imagesSourcesList;
    private BitmapFrame? _selectedImage;

    public ImageViewerViewModel(
        NavigationManager navigationManager,
        Messenger? messenger,
        ViewParams? viewParams,
        FileStorageService fileStorageService)
        : base(navigationManager, messenger, viewParams)
    {
        _fileStorageService = fileStorageService;
    }

    public DelegateCommand ShowImagesCommand => GetCommand(
        () => ShowImagesCommand,
        ShowImages);

    public SimpleAsyncDelegateCommand LoadImagePreviewCommand => GetAsyncCommand(
        () => LoadImagePreviewCommand,
        LoadImagePreview);

    public DelegateCommand ClosePopupCommand => GetCommand(
        () => ClosePopupCommand,
        ClosePopup);

    #region Properties

    public bool IsChecked
    {
        get => _isChecked;
        set => SetProperty(() => IsChecked, ref _isChecked, value);
    }
    
    public BitmapFrame? PreviewImage
    {
        get => _previewImage;
        set => SetProperty(() => PreviewImage, ref _previewImage, value);
    }

    public List<BitmapFrame>? ImagesSourcesList
    {
        get => _imagesSourcesList;
        set => SetProperty(() => ImagesSourcesList, ref _imagesSourcesList, value);
    }

    public BitmapFrame? SelectedImage
    {
        get => _selectedImage;
        set => SetProperty(() => SelectedImage, ref _selectedImage, value);
    }

    protected long? SourceId { get; set; }
    public StorageSourceType SourceType { get; set; }
    protected long? ImageId { get; set; }

    #endregion //Properties

    public void SetSourceType(StorageSourceType type)
    {
        SourceType = type;
        // Dropping the preview forces the next LoadImagePreview to fetch again, because that
        // method skips loading while a preview is cached.
        ClearPreloadedData();
    }
    
    public void SetSourceId(long? id)
    {
        SourceId = id;
        ClearPreloadedData();
    }

    public void SetImageId(long? id)
    {
        ImageId = id;
        ClearPreloadedData();
    }

    private void ShowImages()
    {
        // Without a source id the toggle is ignored, so IsChecked keeps its current value.
        if (SourceId == null)
        {
            return;
        }

        IsChecked = !IsChecked;
        
        SelectedImage = PreviewImage;

        // A popup opened with nothing to show is closed again; for example, IsChecked false
        // becomes true, PreviewImage is null, so IsChecked ends false.
        if (SelectedImage == null)
        {
            IsChecked = false;
        }
    }

    public async Task LoadImagePreview()
    {
        // The image is fetched at most once per id: a cached preview or a missing id means no
        // request.
        if (PreviewImage is null && ImageId.HasValue)
        {
            // The stream is disposed after conversion; OnLoad decoding no longer needs it.
            using var stream = await _fileStorageService.Load(ImageId).ShowLoading(Wait);
            PreviewImage = ConvertImageStream(stream);
        }
    }

    private BitmapFrame? ConvertImageStream(Stream? stream)
    {
        try
        {
            // Null, unreadable or empty streams give null without a decode attempt; a stream that
            // cannot report Length throws and lands in the catch, also giving null.
            if (stream is not null && stream.CanRead && stream.Length > 0)
            {
                // OnLoad decodes the whole image right away, so the frame does not depend on the
                // stream afterwards.
                return BitmapFrame.Create(stream, BitmapCreateOptions.None, BitmapCacheOption.OnLoad);
            }
        }
        catch (Exception)
        {
            // A stream that fails to decode leaves no preview rather than raising an error to the
            // caller.
            return null;
        }

        return null;
    }

    private void ClearPreloadedData()
    {
        PreviewImage = null;
    }

    public void ClosePopup()
    {
        IsChecked = false;
    }
}
