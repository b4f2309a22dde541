// Stand-in for ZXing.Net.Bindings.Windows.Compatibility's BitmapLuminanceSource (package not served by
// NuGet): hands the pixels of a System.Drawing.Bitmap on to ZXing.Net as a luminance source.
using System.Drawing;
using System.Drawing.Imaging;
using System.Runtime.InteropServices;

namespace ZXing.Windows.Compatibility
{
    public class BitmapLuminanceSource : RGBLuminanceSource
    {
        public BitmapLuminanceSource(Bitmap bitmap)
            : base(ReadPixels(bitmap), bitmap.Width, bitmap.Height, BitmapFormat.BGRA32)
        {
        }

        private static byte[] ReadPixels(Bitmap bitmap)
        {
            var rectangle = new Rectangle(0, 0, bitmap.Width, bitmap.Height);
            // The library reads the bitmap in its own pixel format; this stub locks it as 32bpp
            // ARGB and leaves the conversion to GDI+.
            var data = bitmap.LockBits(rectangle, ImageLockMode.ReadOnly, PixelFormat.Format32bppArgb);
            try
            {
                var rowBytes = bitmap.Width * 4;
                var pixels = new byte[rowBytes * bitmap.Height];
                for (var y = 0; y < bitmap.Height; y++)
                {
                    Marshal.Copy(data.Scan0 + y * data.Stride, pixels, y * rowBytes, rowBytes);
                }
                return pixels;
            }
            finally
            {
                bitmap.UnlockBits(data);
            }
        }
    }
}
