/*
 * Represents one selectable image found by a barcode lookup in SearchBarcodeViewModel. It holds
 * the image source and caption, a selection flag that raises change notifications, and a weak link
 * back to the parent dialog.
 */
using OMS.Shared.Common;
using OMS.Shared.Common.Models;
using System.Linq.Expressions;
using MireDex.Client.ViewModels;

namespace OMS.ViewModels.Item.ScanLogHistory
{
    public class ImageListItemModel : NotificationObject, ISelectableItemViewModel
    {
        private bool _selected;
        private string _imageSource;
        /// <summary>
        /// Weak reference, so this item does not keep the parent dialog alive; ParentViewModel
        /// returns null once the parent is collected.
        /// </summary>
        private WeakReferenceEx<SearchBarcodeViewModel> _parentViewModel;

        /// <summary>
        /// An image a barcode lookup found: its address and caption, for the given dialog.
        /// </summary>
        public ImageListItemModel(bool selected, string imageSource, string imageName, SearchBarcodeViewModel parentViewModel)
        {
            _selected = selected;
            _imageSource = imageSource;
            ImageName = imageName;
            ParentViewModel = parentViewModel;
        }

        /// <summary>
        /// The caption the lookup gave the image.
        /// </summary>
        public string ImageName { get; }

        public SearchBarcodeViewModel ParentViewModel
        {
            get => _parentViewModel?.Target;
            set => _parentViewModel = new WeakReferenceEx<SearchBarcodeViewModel>(value);
        }
        public string ImageSource => _imageSource;

        public bool Selected { get => _selected; set => SetProperty(() => Selected, ref _selected, value); }

        /// <summary>
        /// Sets the field directly and always raises the notification, even when the value does not
        /// change.
        /// </summary>
        public void SetSelected(bool value)
        {
            _selected = value;
            RaisePropertyChanged(() => Selected);
        }
    }
}
