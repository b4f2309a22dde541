// Stand-in for ZXing.Net.Bindings.Windows.Compatibility's BarcodeReader (package not served by NuGet): a
// ZXing.Net barcode reader that decodes System.Drawing.Bitmap images.
using System.Drawing;

namespace ZXing.Windows.Compatibility
{
    public class BarcodeReader : BarcodeReader<Bitmap>
    {
        public BarcodeReader()
            : base(bitmap => new BitmapLuminanceSource(bitmap))
        {
        }
    }
}
