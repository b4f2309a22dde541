/*
 * Loads an Image from a stream after rewinding it to the start. It returns null, rather than
 * throwing, when the stream is null or cannot be read as an image.
 */
using System;
using System.Drawing;
using System.IO;

namespace OMS.Shared.Common.Extensions
{
    public static class ImageExtension 
    {
        public static Image FromStreamSafe(Stream stream)
        {
            if (stream == null) return null;

            try
            {
                stream.Seek(0, SeekOrigin.Begin);

                var image = Image.FromStream(stream);
                return image;
            }
            catch (Exception)
            {
                return null;
            }
        }
    }
}
