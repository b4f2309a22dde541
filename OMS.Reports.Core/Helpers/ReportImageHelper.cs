/*
 * Loads a DevExpress image from a stream after rewinding it, returning null for a null stream or
 * whenever seeking or decoding throws.
 */
using DevExpress.Drawing;
using System;
using System.IO;

namespace OMS.Reports.Core.Helpers
{
    public static class ReportImageHelper
    {
        public static DXImage? FromStreamSafe(Stream stream)
        {
            if (stream == null)
                return null;

            try
            {
                stream.Seek(0, SeekOrigin.Begin);
                return DXImage.FromStream(stream);
            }
            catch (Exception)
            {
                return null;
            }
        }
    }
}
