/*
 * Finds the crop rectangle of a rendered shipping-label page as fractions of the page size, using
 * the marketplace named in the page text, or else the caller's hint. For Flipkart it looks for a
 * framed panel built from long vertical rules joined by horizontal lines and crops to the largest
 * one. Otherwise, or when no panel is found, it crops to the bounding box of all ink. For
 * non-Flipkart pages it then cuts that box at a trailing separator line, and for Meesho it also
 * trims about 2 mm of bottom paper.
 */
namespace Oms.Desktop;

using System.Windows.Media;
using System.Windows.Media.Imaging;
using Oms.Application;
using Oms.Domain;

/// <summary>Content-aware label crop. It never upscales the PDF; it only removes blank paper.</summary>
public sealed record DetectedLabelCrop(CropArea Crop, Marketplace? Marketplace, string Description);

public static class LabelAutoCrop
{
    public static DetectedLabelCrop Detect(BitmapSource source, string text, Marketplace? hint = null, CropArea? totalText = null)
    {
        var detected = LabelMetadataDetector.MarketplaceOf(text);
        var marketplace = detected ?? hint;
        // Converting to Bgr32 gives four bytes per pixel, which is what the stride of w * 4 and
        // the offsets in Dark rely on.
        var bitmap = source.Format == PixelFormats.Bgr32 ? source : new FormatConvertedBitmap(source, PixelFormats.Bgr32, null, 0);
        int w = bitmap.PixelWidth, h = bitmap.PixelHeight, stride = w * 4;
        var pixels = new byte[stride * h];
        bitmap.CopyPixels(pixels, stride, 0);
        // A pixel counts as dark only when blue, green and red are all below the limit: 180 for
        // frame rules, 248 for any ink at all, and 150 for solid separator lines.
        bool Dark(int x, int y, int limit = 180)
        {
            int o = y * stride + x * 4;
            return pixels[o] < limit && pixels[o + 1] < limit && pixels[o + 2] < limit;
        }
        if (marketplace == Marketplace.Flipkart)
        {
            var rules = new List<(int X, int Top, int Bottom)>();
            for (int x = 0; x < w; x++)
            {
                int run = -1, top = -1, blanks = 0;
                // Going one row past the bottom flushes a run that reaches the page edge. Gaps of
                // up to two light pixels do not break a run.
                for (int y = 0; y <= h; y++)
                {
                    if (y < h && Dark(x, y)) { if (run < 0) run = y; top = y; blanks = 0; continue; }
                    if (run >= 0 && ++blanks > 2)
                    {
                        // A run is kept as a rule when it spans at least 20% of the page height,
                        // starts in the top quarter and ends above 90%. With h = 1000, a run from
                        // 200 to 700 qualifies.
                        if (top - run >= h * 0.2 && run < h * 0.25 && top < h * 0.9) rules.Add((x, run, top));
                        run = -1;
                    }
                }
            }
            (int Left, int Top, int Right, int Bottom)? best = null;
            double bestArea = 0;
            foreach (var left in rules)
                foreach (var right in rules)
                {
                    int width = right.X - left.X;
                    // Pairs whose right rule is not well right of the left one fail the
                    // minimum-width test. Tops must agree within 3.5% of page height, and bottoms
                    // within 4.5%.
                    if (width < w * 0.18 || width > w * 0.88 || Math.Abs(left.Top - right.Top) > h * 0.035 || Math.Abs(left.Bottom - right.Bottom) > h * 0.045) continue;
                    int top = Math.Min(left.Top, right.Top), bottom = Math.Min(left.Bottom, right.Bottom), height = bottom - top;
                    // The panel must be roughly portrait, from 0.8 to 4 times as tall as it is
                    // wide, and must end above 84% of the page.
                    if (height < width * 0.8 || height > width * 4 || bottom > h * 0.84) continue;
                    bool Spans(int y)
                    {
                        int c=0; for(int x=left.X;x<=right.X;x++) if(Dark(x,y)) c++;
                        // A row counts as a frame edge when over two thirds of the pixels between
                        // the two rules are dark.
                        return c > width*0.66;
                    }
                    bool topFound = false, bottomFound = false;
                    for (int y = Math.Max(0, top - 2); y <= Math.Min(h - 1, top + 4); y++) topFound |= Spans(y);
                    for (int y = Math.Max(top, bottom - 5); y <= Math.Min(h - 1, bottom + 2); y++) bottomFound |= Spans(y);
                    if (!topFound || !bottomFound) continue;
                    double area = width * height;
                    // Of all the framed candidates, the one with the largest area wins.
                    if (area > bestArea) { bestArea = area; best = (left.X, top, right.X, bottom); }
                }
            if (best is { } panel)
            {
                // Searches the lower part of the panel, starting at the later of 85% of its height
                // or 3.5% of page height above its bottom, for a nearly solid line. The first one
                // found becomes the new bottom.
                for (int y = Math.Max(panel.Top + (int)((panel.Bottom - panel.Top) * .85), panel.Bottom - (int)(h * .035)); y < panel.Bottom - 3; y++)
                {
                    int count = 0;
                    for (int x = panel.Left; x <= panel.Right; x++) if (Dark(x, y)) count++;
                    if (count > (panel.Right - panel.Left) * .9) { panel = panel with { Bottom = y }; break; }
                }
                double margin = Math.Max(1, Math.Min(w, h) * .003);
                // Right and Bottom are inclusive pixel indices, hence the +1. The margin is at
                // least one pixel, or 0.3% of the shorter side.
                double left = Math.Max(0, panel.Left - margin), top2 = Math.Max(0, panel.Top - margin), right = Math.Min(w, panel.Right + 1 + margin), bottom = Math.Min(h, panel.Bottom + 1 + margin);
                return new(new CropArea(left / w, top2 / h, (right - left) / w, (bottom - top2) / h), marketplace, "Flipkart shipping panel; detached tax invoice excluded");
            }
        }
        int minX = w, minY = h, maxX = -1, maxY = -1;
        for (int y = 0; y < h; y++) for (int x = 0; x < w; x++) if (Dark(x, y, 248)) { if (x < minX) minX = x; if (y < minY) minY = y; if (x > maxX) maxX = x; if (y > maxY) maxY = y; }
        // maxX stays -1 only when no pixel passed the 248 test.
        if (maxX < minX) return new(new CropArea(0, 0, 1, 1), marketplace, "Blank page; full page retained");
        double pad = Math.Max(2, w * .006), padY = Math.Max(2, h * .006);
        double left2 = Math.Max(0, minX - pad), top3 = Math.Max(0, minY - padY), right2 = Math.Min(w, maxX + 1 + pad), bottom2 = Math.Min(h, maxY + 1 + padY);
        if (marketplace != Marketplace.Flipkart)
        {
            int documentSeparator = -1;
            // The upward search stops at 45% of the ink height. For ink rows 100 to 1099 it checks
            // rows 1099 down to 550.
            int separatorStart = minY + (int)((maxY - minY + 1) * .45);
            for (int y = maxY; y >= separatorStart; y--)
            {
                int count = 0;
                for (int x = minX; x <= maxX; x++) if (Dark(x, y, 150)) count++;
                // The lowest row where at least 52% of the ink width is dark is taken as the line
                // separating the label from a document below it.
                if (count >= (maxX - minX + 1) * .52) { documentSeparator = y; break; }
            }
            if (documentSeparator >= separatorStart) bottom2 = Math.Min(bottom2, documentSeparator + 1 + padY);
            if (totalText is not null)
            {
                // Converts the bottom edge of the fractional totalText box to a pixel row. A
                // matching line within 4.5% of page height below it ends the crop.
                int total = Math.Clamp((int)Math.Ceiling((totalText.Y + totalText.Height) * h), 0, h - 1);
                int final = Math.Min(h - 1, total + (int)(h * .045));
                for (int y = total; y <= final; y++)
                {
                    int count = 0;
                    for (int x = minX; x <= maxX; x++) if (Dark(x, y, 150)) count++;
                    if (count > (maxX - minX + 1) * .52) { bottom2 = Math.Min(bottom2, y + 1 + Math.Max(1, h * .002)); break; }
                }
            }
        }
        // Meesho order labels have a substantially larger unprinted bottom margin.
        // Remove approximately 2 mm from that paper allowance; still a full-size, unscaled label.
        if (marketplace == Marketplace.Meesho)
        {
            // DpiY is in dots per inch, so 2 mm is 2/25.4 inch; at 300 dpi that is about 23.6
            // pixels.
            double bottomTrim = 2d * source.DpiY / 25.4d;
            // At least one pixel of height is always kept below the top.
            bottom2 = Math.Max(top3 + 1, bottom2 - bottomTrim);
        }
        return new(new CropArea(left2 / w, top3 / h, (right2 - left2) / w, (bottom2 - top3) / h), marketplace,
            "Printed-content crop; Meesho bottom trimmed by 2 mm; review before printing");
    }
}
