/*
 * Loads a multi-frame image from a file path or a stream and splits it into one Bitmap per frame,
 * exposed through Images. The path constructor opens a file and hands it to the stream overload,
 * which walks the frames of the first frame dimension.
 */
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;

namespace OMS.Shared.Common
{
    public class TiffImage
    {
        private readonly IList<System.Drawing.Image> _images = new List<Image>();

        public TiffImage(string path)
        {
            ReadImage(path);
        }
        public TiffImage(Stream imageStream)
        {
            ReadImage(imageStream);
        }

        public IList<Image> Images => _images;

        private void ReadImage(string path)
        {
            // FileMode.Open throws FileNotFoundException if the file does not exist.
            using (var fs = new FileStream(path, FileMode.Open))
            {
                ReadImage(fs);
                fs.Close();
            }
        }

        private void ReadImage(Stream imageStream)
        {
            using (var img = System.Drawing.Image.FromStream(imageStream))
            {
                var objGuid = new FrameDimension(img.FrameDimensionsList[0]);

                var frameCount = img.GetFrameCount(objGuid);
                for (var j = 0; j < frameCount; j++)
                {
                    // Each frame is saved as a TIFF into its own memory stream and reloaded as a
                    // Bitmap, so the entries outlive img, which is disposed when the using block
                    // ends. The stream is left open because a Bitmap built from a stream needs it
                    // for its lifetime.
                    var byteArray = new MemoryStream();
                    img.SelectActiveFrame(objGuid, j);
                    img.Save(byteArray, ImageFormat.Tiff);
                    byteArray.Seek(0, SeekOrigin.Begin);
                    var frame = new Bitmap(byteArray);
                    _images.Add(frame);
                }
            }
        }
    }
}
