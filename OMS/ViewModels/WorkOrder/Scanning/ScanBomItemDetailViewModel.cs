using MireDex.Client.Commands;
using MireDex.Client.Utils;
using Microsoft.VisualStudio.Threading;
using OMS.Core.Providers;
using OMS.Domain.Models.Storage;
using OMS.Models;
using OMS.Models.Shared.Item.Item;
using OMS.Models.Shared.Item.Item.Params;
using OMS.Models.Shared.Item.SellingItem;
using OMS.Navigation;
using OMS.Remote.Services;
using OMS.Remote.Services.Item;
using OMS.Shared.Common;
using OMS.Shared.Common.Enums.Item;
using OMS.Shared.Common.Managers.Barcode;
using OMS.Shared.Common.Managers.Barcode.Models;
using OMS.UnitOfMeasure.Models.Enums;
using OMS.Utils.Helpers.Messenger;
using OMS.Utils.Settings;
using OMS.View.Core.UserControls.Base;
using OMS.ViewModels.Core.Base;
using OMS.ViewModels.Core.Navigation;
using OMS.ViewModels.Core.Validation;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;

namespace OMS.ViewModels.WorkOrder.Scanning;

/// <summary>
/// Detail panel for one scanned bill-of-materials item. It holds the editable fields, the image and
/// the commands for creating, saving, looking up, photographing and printing the item. Most
/// commands are enabled only once ItemId is set, while Create is enabled only before that.
/// </summary>
public class ScanBomItemDetailViewModel : ValidationViewModel
{
    private static readonly NLog.Logger Log = NLog.LogManager.GetCurrentClassLogger();

    #region [ Services ]

    private readonly ItemService _itemService;
    private readonly NavigationExplorer _navigationExplorer;
    private readonly FileStorageService _fileStorageService;
    private readonly BarcodeManager _barcodeManager;
    private readonly PrinterSettingManager _printerSettingManager;
    private readonly LabelPrintProvider _labelPrintProvider;

    #endregion

    #region [ Input fields ]

    private string? _itemName;
    private string? _itemDescription;
    private string? _itemBarcode;
    private string? _itemMpNumber;
    private long? _imageId;
    private Stream? _imageStream;
    private long? _itemId;
    private string? _exceptionLog;
    private string? _secondaryLog;
    private SellingItemModel? _item;
    /// <summary>
    /// A weak reference to the parent, so the detail view does not keep the parent alive.
    /// </summary>
    private WeakReferenceEx<ScanBomViewModel> _parentViewModel;
    private ItemType _itemType;

    #endregion

    #region [ Constructors ]

    public ScanBomItemDetailViewModel(IValidationManager validationManager, NavigationManager navigationManager, Messenger messenger,
        ViewParams viewParams, NavigationExplorer navigationExplorer, FileStorageService fileStorageService, ItemService itemService,
        BarcodeManager barcodeManager, LabelPrintProvider labelPrintProvider,
        PrinterSettingManager printerSettingManager)
        : base(validationManager, navigationManager, messenger, viewParams)
    {
        _navigationExplorer = navigationExplorer;
        _fileStorageService = fileStorageService;
        _itemService = itemService;
        _barcodeManager = barcodeManager;
        _labelPrintProvider = labelPrintProvider;
        _printerSettingManager = printerSettingManager;
    }
    #region [ Public commands ]
    /// <summary>
    /// A command to open camera preview window.
    /// </summary>
    public SimpleAsyncDelegateCommand OpenCameraCommand => GetAsyncCommand(() => OpenCameraCommand, OpenCameraAsync, () => ItemId.HasValue);
    /// <summary>
    /// A command to select item logo file and upload it.
    /// </summary>
    public SimpleAsyncDelegateCommand UploadLogoCommand => GetAsyncCommand(() => UploadLogoCommand, UploadLogoAsync, () => ItemId.HasValue);
    /// <summary>
    /// A command to open item lookup by barcode.
    /// </summary>
    public SimpleAsyncDelegateCommand OpenBarcodeLookupCommand => GetAsyncCommand(() => OpenBarcodeLookupCommand, OpenBarcodeLookupAsync);
    /// <summary>
    /// A command to open item lookup by Mp number.
    /// </summary>
    public SimpleAsyncDelegateCommand OpenMpNumberLookupCommand => GetAsyncCommand(() => OpenMpNumberLookupCommand, OpenMpNumberLookupAsync);
    /// <summary>
    /// A command to save item detail.
    /// </summary>
    public SimpleAsyncDelegateCommand SaveCommand => GetAsyncCommand(() => SaveCommand, SaveAsync, () => ItemId.HasValue);
    /// <summary>
    /// A command to create item.
    /// </summary>
    public SimpleAsyncDelegateCommand CreateCommand => GetAsyncCommand(() => CreateCommand, CreateAsync, () => !ItemId.HasValue);
    /// <summary>
    /// A command to open item.
    /// </summary>
    public DelegateCommand OpenItemCommand => GetCommand(() => OpenItemCommand, OpenItem, () => ItemId.HasValue);
    /// <summary>
    /// A command to print a label.
    /// </summary>
    public AsyncDelegateCommand<BaseChildControl> PrintLabelCommand => GetAsyncCommand<AsyncDelegateCommand<BaseChildControl>, BaseChildControl>(() => PrintLabelCommand, PrintLabelAsync, CanPrintLabel);
    #endregion
    #endregion
    #region Properties

    /// <summary>
    /// Parent view model.
    /// </summary>
    public ScanBomViewModel? ParentViewModel
    {
        // Held weakly, so this view model does not keep its parent alive; null once the parent is
        // collected or was never set.
        get => _parentViewModel?.Target;
        set => _parentViewModel = new WeakReferenceEx<ScanBomViewModel>(value);
    }
    /// <summary>
    /// Item ID.
    /// </summary>
    public long? ItemId
    {
        get => _itemId;
        private set
        {
            _itemId = value;
            RaisePropertyChanged(() => ItemId);
        }
    }
    /// <summary>
    /// Item name.
    /// </summary>
    public string? ItemName
    {
        get => _itemName;
        private set
        {
            _itemName = value;
            RaisePropertyChanged(() => ItemName);
        }
    }
    /// <summary>
    /// Item description.
    /// </summary>
    public string? ItemDescription
    {
        get => _itemDescription;
        private set
        {
            _itemDescription = value;
            RaisePropertyChanged(() => ItemDescription);
        }
    }
    /// <summary>
    /// Item barcode.
    /// </summary>
    public string? ItemBarcode
    {
        get => _itemBarcode;
        set
        {
            _itemBarcode = value;
            RaisePropertyChanged(() => ItemBarcode);
        }
    }
    /// <summary>
    /// Item Mp number.
    /// </summary>
    public string? ItemMpNumber
    {
        get => _itemMpNumber;
        private set
        {
            _itemMpNumber = value;
            RaisePropertyChanged(() => ItemMpNumber);
        }
    }
    /// <summary>
    /// Item exception log.
    /// </summary>
    public string? ExceptionLog
    {
        get => _exceptionLog;
        private set
        {
            _exceptionLog = value;
            RaisePropertyChanged(() => ExceptionLog);
        }
    }
    /// <summary>
    /// Item secondary log.
    /// </summary>
    public string? SecondaryLog
    {
        get => _secondaryLog;
        private set
        {
            _secondaryLog = value;
            RaisePropertyChanged(() => SecondaryLog);
        }
    }
    /// <summary>
    /// Image ID.
    /// </summary>
    public long? ImageId
    {
        get => _imageId;
        // The setter starts an async download and does not wait for it, so ImageStream updates
        // later than ImageId; only the download for the latest value is applied.
        set => SetImageIdAsync(value).Forget();
    }
    /// <summary>
    /// Item type.
    /// </summary>
    public ItemType ItemType
    {
        get => _itemType;
        private set
        {
            _itemType = value;
            RaisePropertyChanged(() => ItemType);
        }
    }
    /// <summary>
    /// Image item.
    /// </summary>
    public Stream? ImageStream
    {
        get => _imageStream;
        private set
        {
            _imageStream = value;
            RaisePropertyChanged(() => ImageStream);
        }
    }
    #endregion
    #region [ Public methods ]
    /// <summary>
    /// Sets the new item to the exception.
    /// </summary>
    /// <param name="item">Item instance.</param>
    public void NewItem(SellingItemModel item)
    {
        _item = item;
        ItemId = item.Id;
        ItemName = item.Name;
        // The shown description follows the item's default description setting: the primary
        // description when that is chosen, otherwise the secondary one.
        ItemDescription = item.DefaultDescriptionType == DefaultItemDescriptionType.Primary ? item.Description : item.SecondaryDescription;
        ItemBarcode = item.SKUNumber;
        ItemMpNumber = item.ManufacturerPartNumber;
        // Goes through the ImageId setter, so this starts a background image download.
        ImageId = item.ImageId;
        ItemType = item.Type;
        // Command availability depends on ItemId, so commands are re-evaluated after the whole
        // item is applied.
        RaiseCanExecuteChanged();
    }
    /// <summary>
    /// Resets the exception.
    /// </summary>
    public void Reset()
    {
        _item = null;
        ItemId = null;
        // Raised a second time with extra flags, after the setter has already raised it once.
        RaisePropertyChanged(() => ItemId, false, true);
        ItemName = null;
        ItemDescription = null;
        ItemBarcode = null;
        ItemMpNumber = null;
        ImageId = null;
        ImageStream = Stream.Null;
        ExceptionLog = null;
        SecondaryLog = null;
        ItemType = ItemType.InventoryItem;
    }
    #endregion

    #region [ Private methods ]

    /// <summary>
    /// Handles the taking of an item photo.
    /// </summary>
    private async Task OpenCameraAsync()
    {
        try
        {
            var file = new FileStreamModel
            {
                FileName = "item_photo.jpg",
                MimeType = "image/jpeg",
                Used = true,
                FileStream = new MemoryStream()
            };

            // A null result means no photo was taken, and nothing is uploaded.
            var photo = await _barcodeManager.LaunchPhotoReader(file.FileStream);

            if (photo != null)
            {
                // The stored name is built from the reader's name and extension, replacing the
                // default set above.
                file.FileName = $"{photo.Filename}.{photo.Extension}";
                file.Extension = photo.Extension;
                file.FileSize = photo.MessageLength;
                file.MimeType = photo.MimeType;

                // The photo has been written into the memory stream; flushing and rewinding lets
                // the upload read it from the start.
                await file.FileStream.FlushAsync();
                // reset read cursor to 0.
                file.FileStream.Position = 0;
                var imageId = (await _fileStorageService.Upload(file)).FirstOrDefault()?.Id;
                // A failed upload leaves the current image untouched.
                if (imageId != null)
                {
                    ImageId = imageId;
                }
            }
        }
        catch (Exception ex) 
        {
            // Errors from the camera or upload are logged only; the user sees no message.
            Log.Error(ex);
        }
    }
    /// <summary>
    /// Handles the setting of image ID.
    /// </summary>
    /// <param name="value">Image ID.</param>
    private async Task SetImageIdAsync(long? value)
    {
        try
        {
            Wait(true);
            // The backing field is assigned before the download, so ImageId reads the new value at
            // once, even while ImageStream still holds the previous image.
            _imageId = value;
            Stream? content = null;
            if (_imageId != null)
            {
                content = await _fileStorageService.Load(_imageId.Value);
            }
            // A null ID clears the image to null here, while Reset sets ImageStream to Stream.Null
            // after this runs. A download that completes after ImageId has changed is discarded.
            if (_imageId == value)
                ImageStream = content;
        }
        finally
        {
            Wait(false);
        }
    }
    /// <summary>
    /// Handles the item creation.
    /// </summary>
    private async Task CreateAsync()
    {
        try
        {
            Wait(true);
            var responses = await _itemService.BulkCreate(new BulkCreateItemsModel
            {
                ItemName = ItemName ?? ItemBarcode,
                Barcode = ItemBarcode,
                ManufacturingSKU = ItemMpNumber,
                ImageId = ImageId,
                Description = ExceptionLog,
                SecondaryDescription = SecondaryLog,
                ItemType = ItemType
            }); 
            var itemId = responses.FirstOrDefault();
            var item = await _itemService.LoadSingleSellingItemById(new()
            {
                Ids = new List<long> { itemId },
                UomType = UnitOfMeasureBusinessObjectType.Item,
                WarehouseId = ParentViewModel.GetWarehouseId()
            })!;
            // Hands the created item back to the parent, which is expected to replace this view's
            // state with it.
            await ParentViewModel.SetItemAsync(item);
        }
        finally
        {
            Wait(false);
        }
    }
    /// <summary>
    /// Handles the item save.
    /// </summary>
    private async Task SaveAsync()
    {
        try
        {
            Wait(true);
            await _itemService.SaveBasic(new SaveItemBasicDto
            {
                ItemId = ItemId!.Value,
                Name = ItemName,
                Description = _item == null || _item.DefaultDescriptionType == DefaultItemDescriptionType.Primary ? ItemDescription : _item.Description,
                SecondaryDescription = _item == null ? SecondaryLog : _item.DefaultDescriptionType == DefaultItemDescriptionType.Primary ? _item.SecondaryDescription : ItemDescription,
                Barcode = ItemBarcode,
                ManufacturerPartNumber = ItemMpNumber,
                ImageId = ImageId,
                Type = ItemType
            });
            
        }
        finally
        {
            Wait(false);
        }
    }
    /// <summary>
    /// Handles the logo uploading.
    /// </summary>
    private async Task UploadLogoAsync()
    {
        try
        {
            var file = await _fileStorageService.OpenFileSelector();

            // Cancelling the file dialog leaves the image unchanged.
            if (file == null)
                return;

            var imageId = (await _fileStorageService.Upload(file)).FirstOrDefault()?.Id;

            if (imageId != null)
            {
                ImageId = imageId;
            }
        }
        finally
        {
            // Busy state is cleared here even though this method never set it.
            Wait(false);
        }
    }
    /// <summary>
    /// Handles the opening of the barcode lookup view.
    /// </summary>
    private async Task OpenBarcodeLookupAsync() => await OpenBarcodeLookupAsync(false);
    /// <summary>
    /// Handles the opening of the barcode lookup view.
    /// </summary>
    private async Task OpenMpNumberLookupAsync() => await OpenBarcodeLookupAsync(true);
    /// <summary>
    /// Handles the opening of the barcode lookup view.
    /// </summary>
    private async Task OpenBarcodeLookupAsync(bool isMpNumber)
    {
        try
        {
            // An empty starting value lets the reader prompt for a fresh scan.
            var product = await _barcodeManager.ReadProductOrReturn(string.Empty);
            if (product == null)
            {
                _navigationExplorer.ParentView.ShowWarning($"Product has not been found.");
            }
            else
            {
                // Only the field matching the lookup mode changes: a tracking-number result fills
                // the part number only in part-number mode, and a barcode result fills the barcode
                // only in barcode mode. Any other result type changes nothing.
                switch (product.ProductItem)
                {
                    case TrackingNumberResult tn:
                        ItemMpNumber = isMpNumber ? tn.TrackingNumber : ItemMpNumber;
                        break;
                    case BarcodeResult bc:
                        ItemBarcode = isMpNumber ? ItemBarcode : bc.Barcode;
                        break;
                }
            }
        }
        finally
        {
            Wait(false);
        }
    }
    /// <summary>
    /// Handles the opening of the selected item.
    /// </summary>
    private void OpenItem()
    {
        // The edit view reads the item ID from the shared view parameters, so it must be set
        // before showing that view.
        ViewParams["Id"] = ItemId;
        _navigationExplorer.ShowQuickItemEdit();
    }
    public async Task<bool> PrintLabelAsync(BaseChildControl? window)
    {
        // The item label printer of the printer settings; without one nothing is printed.
        var printer = _printerSettingManager.GetLabelPrinterSettings();
        if(printer != null)
        {
            try
            {
                // The item's label is printed through the item label report, one label.
                await _labelPrintProvider.PrintLabelForReceivedItem(ItemId, 0);
                return true;
            }
            catch(Exception ex)
            {
                Log.Error(ex);
                // A failure while sending to the printer shows this warning and then also
                // falls through to the generic printer-settings warning below before returning
                // false.
                window?.ParentView?.ShowWarning("Trying to print label.. Make sure label width equals to the item label width in the label settings for this item.");
            }
        }
        window?.ParentView?.ShowWarning("Printer settings have not been established.");
        return false;
    }
    #endregion
    #region [RaiseCanExecute]
    /// <summary>
    /// Printing is allowed once there is an ID, a name or a barcode, even before the item is saved.
    /// The backing fields are read directly.
    /// </summary>
    private bool CanPrintLabel(BaseChildControl? window) => ItemId != null || !string.IsNullOrEmpty(_itemName) || !string.IsNullOrEmpty(_itemBarcode);
    #endregion
}
