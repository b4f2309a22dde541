/*
 * Converts SkiaSharp images to Base64 text, and renders a caret-separated point list into a
 * transparent bitmap of line strokes. PointsToSKBitmap first sizes the bitmap from the largest
 * coordinates. It then walks the same list again, gathering points into a stroke and drawing it
 * when a break token arrives. Errors in SKImageToBase64 and PointsToSKBitmap are logged and
 * rethrown.
 */
using SkiaSharp;
using System;

namespace xCore
{
    public sealed class SkiaImageConverter
    {
        /// <summary>
        /// The temporary image made from the bitmap is disposed inside SKImageToBase64.
        /// </summary>
        public static string SKBitmapToBase64(SKBitmap image, SKEncodedImageFormat imageFormat)
        {
            return SKImageToBase64(SKImage.FromBitmap(image), imageFormat);
        }

        public static string SKImageToBase64(SKImage image, SKEncodedImageFormat imageFormat)
        {
            string text;
            try
            {
                modLogger.Logger.Log("Enter", "SKImageToBase64");
                using (var memoryStream = new System.IO.MemoryStream())
                {
                    // The image passed in is disposed here, so callers must not use it after this
                    // call.
                    using (SKImage sKImage = image)
                    {
                        // Quality 100 is the top of the 0 to 100 range; the encoded bytes are
                        // copied into the stream before Base64 conversion.
                        using (SKData data = sKImage.Encode(imageFormat, 100))
                            data.SaveTo(memoryStream);
                    }

                    text = System.Convert.ToBase64String(memoryStream.ToArray());
                }
            }
            catch (Exception ex)
            {
                modLogger.Logger.LogException_LogOnly(ex, "SKImageToBase64");
                throw;
            }
            finally
            {
                modLogger.Logger.Log("Exit", "SKImageToBase64");
            }

            return text;
        }

        public static SKBitmap PointsToSKBitmap(string points)
        {
            SKBitmap result;
            try
            {
                int xMax = 0;
                int yMax = 0;
                CalculateMaxCoordinates(points, ref xMax, ref yMax);
                // Each side is one more than the largest coordinate so that coordinate is a valid
                // pixel index, e.g. a largest x of 150 gives width 151; checked throws on int
                // overflow instead of wrapping.
                var bmp = new SKBitmap(checked(xMax + 1), checked(yMax + 1));
                using (var paint = new SKPaint())
                using (var canvas = new SKCanvas(bmp))
                {
                    paint.StrokeWidth = 2f;
                    // SKColor.Empty is fully transparent, so only the strokes show.
                    canvas.Clear(SKColor.Empty);
                    var list = new System.Collections.Generic.List<SKPoint>();
                    string[] pointTexts = (points ?? string.Empty).Split('^');
                    foreach (string point in pointTexts)
                    {
                        string[] coordinates = point.Split(',');
                        // Either "0,65535" or "~" ends the current stroke; a stroke is drawn only
                        // when one of these tokens follows it.
                        if (string.Compare(point, "0,65535", ignoreCase: true) == 0 || string.Compare(point, "~", ignoreCase: true) == 0)
                        {
                            if (list.Count == 0)
                                continue;

                            // A lone point forms no segment in polygon mode, so a second point one
                            // pixel down and right turns it into a short mark.
                            if (list.Count == 1)
                            {
                                list.Add(new SKPoint(list[0].X + 1f, list[0].Y + 1f));
                            }

                            canvas.DrawPoints(SKPointMode.Polygon, list.ToArray(), paint);
                            list.Clear();
                        }
                        else if (coordinates.Length == 2)
                        {
                            list.Add(new SKPoint(solvodexCore.NzInt(coordinates[0]), solvodexCore.NzInt(coordinates[1])));
                        }
                    }
                }

                // The bitmap is returned undisposed, so the caller owns it; paint and canvas are
                // already disposed.
                result = bmp;
            }
            catch (Exception ex)
            {
                modLogger.Logger.LogException_LogOnly(ex, "PointsToSKBitmap");
                throw;
            }

            return result;
        }

        /// <summary>
        /// Starts both maxima at 100, so the bitmap is never smaller than 101 by 101. Any entry
        /// other than "~" with at least two parts can raise them, but a y of 65535 or more is
        /// ignored so "0,65535" breaks do not stretch the height. Example:
        /// "10,20^150,30^0,65535^5,250" gives xMax 150 and yMax 250.
        /// </summary>
        private static void CalculateMaxCoordinates(string points, ref int xMax, ref int yMax)
        {
            xMax = 100;
            yMax = 100;
            if (!solvodexExtensions.IsNullOrEmpty(points))
            {
                foreach (string value in points.Split('^'))
                {
                    if (string.Compare(value, "~", ignoreCase: true) != 0)
                    {
                        string[] coordinates = value.Split(',');
                        if (coordinates.Length >= 2)
                        {
                            if (solvodexCore.NzInt(coordinates[0]) > xMax)
                            {
                                xMax = solvodexCore.NzInt(coordinates[0]);
                            }

                            if (solvodexCore.NzInt(coordinates[1]) > yMax && solvodexCore.NzInt(coordinates[1]) < 65535)
                            {
                                yMax = solvodexCore.NzInt(coordinates[1]);
                            }
                        }
                    }
                }
            }
        }

    }

}
