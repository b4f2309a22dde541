/*
 * Backs the item detail panel of the receipt scan screen. NewItem fills it from a selling item and
 * Reset clears it; after that, commands either create an item when none is loaded or save,
 * reimage, open or print a label for the loaded one. Image changes upload a file to file storage,
 * attach it to the item through ItemService, and then ask the parent scan view model to refresh
 * the item. The displayed image is loaded in the background whenever ImageId changes, and ItemId
 * decides which commands are enabled.
 */
using System;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using MireDex.Client.Commands;
using MireDex.Client.ViewModels;
using Microsoft.VisualStudio.Threading;
using OMS.Domain.Models.Storage;
using OMS.Models.Shared.Base;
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
using OMS.View.Core.Windows.Base;
using OMS.ViewModels.Core.Base;
using OMS.ViewModels.Core.Navigation;
using OMS.ViewModels.Core.Validation;
using MireDex.Client.Utils;
using OMS.Core.Providers;
using OMS.Models.Shared.Item;
using OMS.Models.Shared.Item.Item.Params;
using OMS.Models.Shared.Item.SellingItem;

namespace OMS.ViewModels.ItemReceipt.Edit
{
    public partial class ItemReceiptScanItemDetailViewModel : ValidationViewModel
    {
        private readonly ItemService _itemService;
        private readonly NavigationExplorer _navigationExplorer;
        private readonly FileStorageService _fileStorageService;
        private readonly BarcodeManager _barcodeManager;
        private readonly PrinterSettingManager _printerSettingManager;
        private readonly LabelPrintProvider _labelPrintProvider;

        private string _itemName;
        private string _itemDescription;
        private string _itemBarcode;
        private string _itemMpNumber;
        private long? _imageId;
        private Stream _imageStream;
        private long? _itemId;
        private string _exceptionLog;
        private string _secondaryLog;
        /// <summary>
        /// Held weakly so the panel does not keep the parent scan view model alive; ParentViewModel
        /// must be set before any command that calls the parent runs.
        /// </summary>
        private WeakReferenceEx<ItemReceiptScanViewModel> _parentViewModel;
        private ItemType _itemType;

        public ItemReceiptScanItemDetailViewModel(IValidationManager validationManager, NavigationManager navigationManager, Messenger messenger, ViewParams viewParams, NavigationExplorer navigationExplorer,
            FileStorageService fileStorageService, ItemService itemService, BarcodeManager barcodeManager, LabelPrintProvider labelPrintProvider, PrinterSettingManager printerSettingManager)
            : base(validationManager, navigationManager, messenger, viewParams)
        {
            _navigationExplorer = navigationExplorer;
            _fileStorageService = fileStorageService;
            _itemService = itemService;
            _barcodeManager = barcodeManager;
            _labelPrintProvider = labelPrintProvider;
            _printerSettingManager = printerSettingManager;
        }

        /// <summary>
        /// Needs a loaded item because the uploaded image is attached to ItemId.
        /// </summary>
        public SimpleAsyncDelegateCommand OpenCameraCommand => GetAsyncCommand(() => OpenCameraCommand, OpenCameraAsync, () => ItemId != null);

        public SimpleAsyncDelegateCommand UploadLogoCommand => GetAsyncCommand(() => UploadLogoCommand, UploadLogoAsync, () => ItemId != null);

        public SimpleAsyncDelegateCommand OpenBarcodeLookupCommand => GetAsyncCommand(() => OpenBarcodeLookupCommand, OpenBarcodeLookupAsync);

        public SimpleAsyncDelegateCommand OpenMpNumberLookupCommand => GetAsyncCommand(() => OpenMpNumberLookupCommand, OpenMpNumberLookupAsync);

        public SimpleAsyncDelegateCommand SaveCommand => GetAsyncCommand(() => SaveCommand, SaveAsync, () => ItemId != null);

        /// <summary>
        /// Creation is offered only when no item is loaded, which is the opposite condition to save
        /// and the image commands.
        /// </summary>
        public SimpleAsyncDelegateCommand CreateCommand => GetAsyncCommand(() => CreateCommand, CreateAsync, () => ItemId == null);

        public DelegateCommand OpenItemCommand => GetCommand(() => OpenItemCommand, OpenItem, () => ItemId != null);
        
        /// <summary>
        /// The control passed as the command parameter supplies the label amendment used when
        /// printing.
        /// </summary>
        public AsyncDelegateCommand<BaseChildControl> PrintLabelCommand => GetAsyncCommand(() => PrintLabelCommand, PrintLabelAsync, CanPrintLabel);

        public ItemReceiptScanViewModel ParentViewModel
        {
            get => _parentViewModel?.Target;
            set => _parentViewModel = new WeakReferenceEx<ItemReceiptScanViewModel>(value);
        }

        public long? ItemId => _itemId;

        public string ItemName => _itemName;

        public string ItemDescription => _itemDescription;

        /// <summary>
        /// Raises a change notification so edits reach the view. CreateAsync also uses this value
        /// as the item name when ItemName is null.
        /// </summary>
        public string ItemBarcode { get => _itemBarcode; set { _itemBarcode = value; RaisePropertyChanged(() => ItemBarcode); } }

        public string ItemMpNumber => _itemMpNumber;

        public string ExceptionLog => _exceptionLog;
        
        public string SecondaryLog => _secondaryLog;

        /// <summary>
        /// The setter starts the image load without waiting for it. The id itself is stored before
        /// the first await, so the getter returns the new value at once.
        /// </summary>
        public long? ImageId
        {
            get => _imageId;
            set => SetImageIdAsync(value).Forget();
        }
        
        public ItemType ItemType => _itemType;

        public Stream ImageStream => _imageStream;

        /// <summary>
        /// The description shown is the primary or secondary one, depending on the item's default
        /// description type. Command availability is refreshed here because most commands depend on
        /// ItemId.
        /// </summary>
        public void NewItem(SellingItemModel item)
        {
            _itemId = item.Id;
            _itemName = item.Name;
            _itemDescription = item.DefaultDescriptionType == DefaultItemDescriptionType.Primary ? item.Description : item.SecondaryDescription;
            _itemBarcode = item.SKUNumber;
            _itemMpNumber = item.ManufacturerPartNumber;
            ImageId = item.ImageId;
            _itemType = item.Type;
            RaiseCanExecuteChanged();
        }

        /// <summary>
        /// Setting ImageId to null through the property starts a background ImageStream
        /// notification when the old id was non-null. Of the fields cleared here, only ItemId
        /// raises a change directly, and ItemType goes back to Regular.
        /// </summary>
        public void Reset()
        {
            _itemId = null;
            RaisePropertyChanged(() => ItemId, false, true);
            _itemName = null;
            _itemDescription = null;
            _itemBarcode = null;
            _itemMpNumber = null;
            ImageId = null;
            _imageStream = Stream.Null;
            _exceptionLog = null;
            _secondaryLog = null;
            _itemType = ItemType.Regular;
        }

        /// <summary>
        /// Uploads a new FileStreamModel. The first file returned, if any, is attached to the
        /// current item and the parent reloads it; Wait(false) in finally clears the busy state
        /// even when a call throws.
        /// </summary>
        private async Task OpenCameraAsync()
        {
            try
            {
                this.Wait(true);
                var fileModel = (await _fileStorageService.Upload(new FileStreamModel())).FirstOrDefault();
                if (fileModel != null)
                {
                    await _itemService.SellingItemUploadImageFileStorage(new SellingItemUploadImageFileStorageParamsModel
                    {
                        FileId = ((BaseDto)fileModel).Id,
                        ItemId = ItemId.GetValueOrDefault()
                    }, 0);

                    await ParentViewModel.RefreshItemAsync();
                }
            }
            finally
            {
                this.Wait(false);
            }
        }
        
        /// <summary>
        /// Loads the image with the given id from the file storage into ImageStream; no id shows
        /// no image.
        /// </summary>
        private async Task SetImageStreamAsync(long? imageId)
        {
            // Both a null id and a null result from Load become Stream.Null, so ImageStream is
            // never set to null here.
            _imageStream = imageId == null ? Stream.Null : await _fileStorageService.Load(imageId) ?? Stream.Null;
            RaisePropertyChanged(() => ImageStream);
        }

        /// <summary>
        /// An unchanged id is ignored, which avoids loading the same image again.
        /// </summary>
        private async Task SetImageIdAsync(long? value)
        {
            if (_imageId != value)
            {
                _imageId = value;
                SetImageStreamAsync(value).Forget();
            }
        }

        /// <summary>
        /// The first id returned by BulkCreate is loaded back as a selling item, using the selected
        /// receipt's warehouse and vendor, and handed to the parent. ExceptionLog and SecondaryLog
        /// are sent as the primary and secondary descriptions.
        /// </summary>
        private async Task CreateAsync()
        {
            try
            {
                this.Wait(true);
                var itemId = (await _itemService.BulkCreate(new BulkCreateItemsModel{ ItemName = ItemName ?? ItemBarcode, Barcode = ItemBarcode, ManufacturingSKU = ItemMpNumber, ImageId = ImageId, Description = ExceptionLog, SecondaryDescription =  SecondaryLog, ItemType = ItemType })).FirstOrDefault();
                var item = await _itemService.LoadSingleSellingItemById(new LoadSellingItemsByIdsModel { Ids = new[] { itemId }, UomType = UnitOfMeasureBusinessObjectType.Item, WarehouseId = ParentViewModel.SelectedItemReceipt?.WarehouseId, VendorId = ParentViewModel.SelectedItemReceipt?.VendorId });
                await ParentViewModel.SetItemAsync(item);
            }
            finally
            {
                this.Wait(false);
            }
        }

        /// <summary>
        /// Sends only the fields this panel holds. The command runs only with a loaded item, so
        /// GetValueOrDefault does not fall back to 0 here.
        /// </summary>
        private async Task SaveAsync()
        {
            try
            {
                this.Wait(true);
                await _itemService.SaveSellingItem(new SellingItemModel
                {
                    Id = ItemId.GetValueOrDefault(),
                    Name = ItemName,
                    SKUNumber = ItemBarcode,
                    ManufacturerPartNumber = ItemMpNumber,
                    Description = ExceptionLog,
                    SecondaryDescription = SecondaryLog
                });

                await ParentViewModel.RefreshItemAsync();
            }
            finally
            {
                this.Wait(false);
            }
        }

        /// <summary>
        /// Follows the same upload, attach and refresh steps as OpenCameraAsync.
        /// </summary>
        private async Task UploadLogoAsync()
        {
            try
            {
                this.Wait(true);
                var fileModel = (await _fileStorageService.Upload(new FileStreamModel())).FirstOrDefault();
                if (fileModel != null)
                {
                    await _itemService.SellingItemUploadImageFileStorage(new SellingItemUploadImageFileStorageParamsModel
                    {
                        FileId = ((BaseDto)fileModel).Id,
                        ItemId = ItemId.GetValueOrDefault()
                    }, 0);

                    await ParentViewModel.RefreshItemAsync();
                }
            }
            finally
            {
                this.Wait(false);
            }
        }

        private async Task OpenBarcodeLookupAsync()
        {
            await OpenBarcodeLookupAsync(false);
        }

        private async Task OpenMpNumberLookupAsync()
        {
            await OpenBarcodeLookupAsync(true);
        }

        /// <summary>
        /// For a manufacturer part number lookup the two values are swapped: the part number goes
        /// out as the barcode and the barcode as the manufacturing SKU, while name and description
        /// are sent unchanged.
        /// </summary>
        private async Task OpenBarcodeLookupAsync(bool isMpNumber)
        {
            var barcode = ItemBarcode;
            var mpNumber = ItemMpNumber;
            
            if (isMpNumber)
            {
                barcode = ItemMpNumber;
                mpNumber = ItemBarcode;
            }
            
            this.Wait(true);
            var image = await _barcodeManager.GetItemImageByBarcode(new ItemParamsModel
            {
                Barcode = barcode,
                ManufacturingSKU = mpNumber,
                Name = ItemName,
                Description = ItemDescription
            });
            this.Wait(false);
            if (image?.Image != null)
            {
                FileStreamModel file;
                // The lookup returns either raw bytes or a file path string. Bytes are wrapped in
                // a MemoryStream named after the barcode and image type, and a path is opened
                // directly with its file name kept.
                if (image.Image is byte[] imageBytes)
                {
                    var stream = new MemoryStream(imageBytes);
                    file = new FileStreamModel
                    {
                        Content = stream,
                        ContentType = BarcodeApiContentType.JSON,
                        FileName = $"{ItemBarcode}.{image.ImageType}",
                        Length = stream.Length
                    };
                }
                else
                {
                    var path = (string)image.Image;
                    file = new FileStreamModel
                    {
                        Content = File.Open(path, FileMode.Open),
                        ContentType = BarcodeApiContentType.JSON,
                        FileName = Path.GetFileName(path)
                    };
                }
                
                // A found image is uploaded only when an item is loaded; otherwise nothing more
                // happens after the lookup.
                if (file != null && ItemId.HasValue)
                {
                    this.Wait(true);
                    var fileModel = (await _fileStorageService.Upload(file)).FirstOrDefault();
                    
                    if (fileModel != null)
                    {
                        await _itemService.SellingItemUploadImageFileStorage(new SellingItemUploadImageFileStorageParamsModel
                        {
                            FileId = ((BaseDto)fileModel).Id,
                            ItemId = ItemId.GetValueOrDefault()
                        }, 0);

                        await ParentViewModel.RefreshItemAsync();
                    }
                    this.Wait(false);
                }
            }
            else
            {
                // Reached only when the lookup found no image data.
                _navigationExplorer.ShowMessageBoxDialog(x =>
                {
                    x.Title = RS.GenericErrorText;
                    x.Message = "No image found!";
                });
            }
        }

        private void OpenItem()
        {
            // Passes the item id to the quick edit view through ViewParams.
            ViewParams["Id"] = ItemId;
            _navigationExplorer.ShowQuickItemEdit();
        }

        /// <summary>
        /// Returns false after showing a message when no item is loaded or no label printer
        /// settings exist; otherwise it prints and returns true.
        /// </summary>
        public async Task<bool> PrintLabelAsync(BaseChildControl window)
        {
            if (ItemId.HasValue == false)
            {
                _navigationExplorer.ShowMessageBoxDialog(x =>
                {
                    x.Title = RS.ValidationErrorText;
                    x.Message = "Please select an item.";
                });

                return false;
            }

            if ((_printerSettingManager.GetLabelPrinterSettings() == null))
            {
                // Do NOT print if no printers are set
                _navigationExplorer.ShowMessageBoxDialog(x =>
                {
                    x.Title = RS.ValidationErrorText;
                    x.Message = "No label printer is set.";
                });

                return false;
            }

            this.Wait(true);

            // Only a boxed decimal in the control's data context is used; null or any other type
            // gives an amendment of 0.
            var printedLabelsAmendment = window.LeftPanelCustomDataContext as decimal? ?? 0;

            await _labelPrintProvider.PrintLabelForReceivedItem(ItemId, printedLabelsAmendment);

            this.Wait(false);

            return true;
        }

        /// <summary>
        /// Name or barcode alone is enough to enable the command, but PrintLabelAsync still refuses
        /// with a message when ItemId is missing.
        /// </summary>
        private bool CanPrintLabel(BaseChildControl window)
        {
            // Disable print label if there is no item
            return ItemId.HasValue || !string.IsNullOrEmpty(ItemName) || !string.IsNullOrEmpty(ItemBarcode);
        }
    }
}
