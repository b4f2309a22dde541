/*
 * Shows a selling item passed in view params under "InputModel" and returns the edited model when
 * saved. View params are read before initialization. Initialization then loads the item's
 * thumbnail from file storage when the item has an image id and turns the stream into a bitmap.
 * Save hands Model to the hosting dialog container, and cancel hands it null.
 */
using System;
using System.IO;
using System.Threading.Tasks;
using System.Windows.Media.Imaging;
using MireDex.Client.Commands;
using MireDex.Client.Utils;
using OMS.Models.Shared.Item.SellingItem;
using OMS.Remote.Services;
using OMS.Utils.Helpers.Messenger;
using OMS.View.Core.Controls.Dialog;
using OMS.ViewModels.Core.Base;
using OMS.ViewModels.Core.Navigation;
using OMS.ViewModels.Core.Validation;

namespace OMS.ViewModels.SaleOrder.PointOfSale.Dialogs
{
    public class PointOfSaleItemDetailsDialogViewModel : EditViewModel<SellingItemModel>
    {
        private readonly FileStorageService _fileStorageService;

        #region Fields

        private long? _imageId;
        private BitmapFrame _image;

        #endregion

        #region Commands

        public DelegateCommand CancelDialogCommand => GetCommand<DelegateCommand, BaseDialogContent>(() => CancelDialogCommand, CancelDialog);
        public DelegateCommand SaveDialogCommand => GetCommand<DelegateCommand, BaseDialogContent>(() => SaveDialogCommand, SaveDialog);

        #endregion

        private SellingItemModel _param;

        public PointOfSaleItemDetailsDialogViewModel(IValidationManager validationManager, ViewParams viewParams,
            NavigationManager navigationManager, Messenger messenger, FileStorageService fileStorageService)
            : base(validationManager, viewParams, navigationManager, messenger)
        {
            _fileStorageService = fileStorageService;
        }

        #region Getters/Setters

        public long? ImageId => _imageId;

        public BitmapFrame Image
        {
            get => _image;
            private set => _image = value;
        }

        #endregion

        #region Protected methods

        protected override void InitViewParamsInternal()
        {
            if (ViewParams.HasValue<SellingItemModel>("InputModel"))
            {
                _param = ViewParams.Get<SellingItemModel>("InputModel");
            }
        }

        protected override async Task<bool> InitializeInternal()
        {
            await base.InitializeInternal();

            // Only items with an image id download a thumbnail; otherwise Image stays null.
            if (_param.ImageId.HasValue)
            {
                var image = await _fileStorageService.LoadThumbnailImage(_param.ImageId.Value);
                Image = ConvertImageStream(image);
            }

            return true;
        }

        #endregion

        #region Private methods

        /// <summary>
        /// Returns null for a null, unreadable or empty stream, and for any stream the decoder
        /// rejects. A bad image therefore leaves Image empty instead of failing initialization.
        /// OnLoad decodes the whole image when the frame is created, so the frame does not read
        /// from the stream afterwards.
        /// </summary>
        private BitmapFrame ConvertImageStream(Stream stream)
        {
            try
            {
                if (stream?.CanRead == true && stream.Length > 0)
                {
                    return BitmapFrame.Create(stream, BitmapCreateOptions.None, BitmapCacheOption.OnLoad);
                }
            }
            catch (Exception)
            {
                // Ignored
            }

            return null;
        }

        /// <summary>
        /// Null content sets no result. A null result is how the caller tells cancel apart from
        /// save.
        /// </summary>
        private void CancelDialog(BaseDialogContent dialog)
        {
            dialog?.DialogContainer.SetResult(null);
        }

        /// <summary>
        /// Returns the edited Model itself as the dialog result.
        /// </summary>
        private void SaveDialog(BaseDialogContent dialog)
        {
            dialog?.DialogContainer.SetResult(Model);
        }

        #endregion
    }
}
