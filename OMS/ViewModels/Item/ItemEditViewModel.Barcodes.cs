namespace OMS.ViewModels.Item
{
    /// <summary>
    /// The item fields the barcode lookup (ItemBarcodeEditViewModel.OpenBarcodeLookup) fills
    /// through IBarcodesOwner: Barcode is the looked-up code text, Image the product picture.
    /// </summary>
    public partial class ItemEditViewModel
    {
        private string _barcode;
        private System.Drawing.Image _image;

        public string Barcode { get => _barcode; set => SetProperty(() => Barcode, ref _barcode, value); }

        public System.Drawing.Image Image { get => _image; set => SetProperty(() => Image, ref _image, value); }
    }
}
