/*
 * Turns an image read from a stream into a pure black-and-white bitmap. Each pixel is reduced to
 * gray and thresholded, and any pixel left not fully opaque becomes opaque white. The decoded
 * source is disposed here, and the caller owns and disposes the returned bitmap.
 */
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;

namespace OMS.Utils.Helpers
{
    public class BitmapHelper
    {
        /// <summary>
        /// Each output red, green and blue gets 0.299R + 0.587G + 0.114B, the usual luminance
        /// weights, so every pixel turns gray before the threshold; alpha passes through unchanged.
        /// </summary>
        private static readonly float[][] GrayMatrix =
        {
            new float[] { 0.299f, 0.299f, 0.299f, 0, 0 },
            new float[] { 0.587f, 0.587f, 0.587f, 0, 0 },
            new float[] { 0.114f, 0.114f, 0.114f, 0, 0 },
            new float[] { 0, 0, 0, 1, 0 },
            new float[] { 0, 0, 0, 0, 1 }
        };

        /// <summary>
        /// Nothing is written anywhere: a null stream gives null, and an image that cannot be
        /// decoded makes Image.FromStream throw.
        /// </summary>
        public static Bitmap ConvertAndSave(Stream stream)
        {
            if (stream == null)
            {
                return null;
            }
            using (Bitmap inputBitmap = (Bitmap)Image.FromStream(stream))
            {
                return BlackAndWhite(inputBitmap);
            }
        }

        private static Bitmap BlackAndWhite(Bitmap inputBitmap)
        {
            Bitmap outputBitmap = new Bitmap(inputBitmap.Width, inputBitmap.Height);

            using (Graphics g = Graphics.FromImage(outputBitmap))
            {
                ImageAttributes attributes = new ImageAttributes();

                attributes.SetColorMatrix(new ColorMatrix(GrayMatrix));

                // Channels above 0.7 become full and the rest become zero, so a gray of 0.8 turns
                // white and a gray of 0.5 turns black.
                attributes.SetThreshold(0.7f);

                Rectangle rc = new Rectangle(0, 0, outputBitmap.Width, outputBitmap.Height);
                g.DrawImage(inputBitmap, rc, 0, 0, outputBitmap.Width, outputBitmap.Height, GraphicsUnit.Pixel, attributes);
                attributes.Dispose();
            }

            // The new bitmap starts fully transparent, and transparent source pixels stay so after
            // drawing; this pass makes them opaque white so they read as background.
            for (int i = 0; i < outputBitmap.Width; i++)
            {
                for (int j = 0; j < outputBitmap.Height; j++)
                {
                    if (outputBitmap.GetPixel(i, j).A != 255)
                    {
                        Color w = Color.FromArgb(255, Color.White);
                        outputBitmap.SetPixel(i, j, w);
                    }
                }
            }

            Bitmap result = outputBitmap.Clone(new Rectangle(0, 0, outputBitmap.Width, outputBitmap.Height), PixelFormat.Undefined);
            outputBitmap.Dispose();
            return result;
        }
    }
}
