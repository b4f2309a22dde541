// Stand-in for iText 7 (itext.kernel), which no registry serves here. Written from the one caller
// (OMS.Reports.Core ReportMergeHelper): only the members it calls. The PDF work is handed to PDFsharp:
// reading and saving documents, copying pages, drawing text on a page and measuring text width.
using PdfSharp.Drawing;
using PdfSharp.Fonts;
using PdfSharp.Pdf.IO;
using SharpDoc = PdfSharp.Pdf.PdfDocument;
using SharpPage = PdfSharp.Pdf.PdfPage;

namespace iText.Kernel.Geom
{
    public class Rectangle
    {
        private readonly float _x, _y, _width, _height;
        public Rectangle(float x, float y, float width, float height) { _x = x; _y = y; _width = width; _height = height; }
        public float GetX() => _x;
        public float GetY() => _y;
        public float GetWidth() => _width;
        public float GetHeight() => _height;
    }
}

namespace iText.Kernel.Colors
{
    public class Color
    {
        internal Color(int r, int g, int b) { R = r; G = g; B = b; }
        internal int R { get; }
        internal int G { get; }
        internal int B { get; }
        internal XColor ToXColor() => XColor.FromArgb(R, G, B);
    }

    public class DeviceRgb : Color
    {
        public DeviceRgb(int r, int g, int b) : base(r, g, b) { }
    }

    public static class ColorConstants
    {
        public static readonly Color BLACK = new DeviceRgb(0, 0, 0);
        public static readonly Color WHITE = new DeviceRgb(255, 255, 255);
        public static readonly Color RED = new DeviceRgb(255, 0, 0);
        public static readonly Color GREEN = new DeviceRgb(0, 255, 0);
        public static readonly Color BLUE = new DeviceRgb(0, 0, 255);
        public static readonly Color GRAY = new DeviceRgb(128, 128, 128);
    }
}

namespace iText.Kernel.Font
{
    /// <summary>A font named like the PDF standard fonts ("Helvetica-Bold"); drawn with a TrueType face
    /// found on the machine (see <see cref="SystemFontResolver"/>).</summary>
    public class PdfFont
    {
        internal PdfFont(string family, XFontStyleEx style) { Family = family; Style = style; }
        internal string Family { get; }
        internal XFontStyleEx Style { get; }
        internal XFont ToXFont(double size) => new XFont(Family, size, Style);

        /// <summary>Width of the text in points at the given size.</summary>
        public float GetWidth(string text, float fontSize)
        {
            if (string.IsNullOrEmpty(text)) return 0;
            var gfx = XGraphics.CreateMeasureContext(new XSize(10000, 10000), XGraphicsUnit.Point, XPageDirection.Downwards);
            return (float)gfx.MeasureString(text, ToXFont(fontSize)).Width;
        }
    }

    public static class PdfFontFactory
    {
        public static PdfFont CreateFont(string fontName)
        {
            SystemFontResolver.EnsureInstalled();
            var name = fontName ?? "Helvetica";
            var bold = name.Contains("Bold", StringComparison.OrdinalIgnoreCase);
            var italic = name.Contains("Oblique", StringComparison.OrdinalIgnoreCase) || name.Contains("Italic", StringComparison.OrdinalIgnoreCase);
            // Every family is drawn and measured with the sans-serif face SystemFontResolver
            // finds, so "Times-Roman" or "Courier" come out in it, unlike iText, which uses each
            // standard font's own metrics; "Helvetica-BoldOblique" gives family "Helvetica" with
            // BoldItalic.
            var family = name.Split('-')[0];
            var style = bold && italic ? XFontStyleEx.BoldItalic : bold ? XFontStyleEx.Bold : italic ? XFontStyleEx.Italic : XFontStyleEx.Regular;
            return new PdfFont(family, style);
        }
    }

    /// <summary>Maps every font family to a sans-serif TrueType file of the machine (Arial on Windows,
    /// Liberation Sans or DejaVu Sans elsewhere), in its regular or bold face.</summary>
    internal sealed class SystemFontResolver : IFontResolver
    {
        private static readonly object Gate = new object();
        private static readonly string[] Directories =
        {
            Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.Windows), "Fonts"),
            "/usr/share/fonts", "/usr/local/share/fonts", "/Library/Fonts", "/System/Library/Fonts",
        };
        private static readonly string[] Regular = { "arial.ttf", "LiberationSans-Regular.ttf", "DejaVuSans.ttf" };
        private static readonly string[] Bold = { "arialbd.ttf", "LiberationSans-Bold.ttf", "DejaVuSans-Bold.ttf" };

        internal static void EnsureInstalled()
        {
            lock (Gate)
            {
                if (GlobalFontSettings.FontResolver == null) GlobalFontSettings.FontResolver = new SystemFontResolver();
            }
        }

        public FontResolverInfo ResolveTypeface(string familyName, bool isBold, bool isItalic)
            => new FontResolverInfo(isBold ? "bold" : "regular", false, isItalic);

        public byte[] GetFont(string faceName)
        {
            var names = faceName == "bold" ? Bold : Regular;
            foreach (var name in names)
            foreach (var dir in Directories.Where(Directory.Exists))
            {
                var file = Directory.EnumerateFiles(dir, name, SearchOption.AllDirectories).FirstOrDefault();
                if (file != null) return File.ReadAllBytes(file);
            }
            // iText's standard fonts need no font file, but here drawing or measuring throws when
            // none of these files lies under any listed folder.
            throw new FileNotFoundException("No TrueType font found for " + faceName);
        }
    }
}

namespace iText.Kernel.Pdf
{
    public class PdfReader : IDisposable
    {
        public PdfReader(Stream stream) { Stream = stream; }
        public PdfReader(string path) { Stream = File.OpenRead(path); }
        internal Stream Stream { get; }
        /// <summary>
        /// Close and Dispose of this reader and of PdfWriter do nothing, so their stream stays
        /// open, even one opened from a path; iText's reader and writer close their stream.
        /// </summary>
        public void Close() { }
        public void Dispose() { }
    }

    public class PdfWriter : IDisposable
    {
        public PdfWriter(Stream stream) { Stream = stream; }
        public PdfWriter(string path) { Stream = File.Create(path); }
        internal Stream Stream { get; }
        public void Close() { }
        public void Dispose() { }
    }

    /// <summary>A document read from a reader and/or written to a writer when closed.</summary>
    public class PdfDocument : IDisposable
    {
        private readonly PdfWriter _writer;
        private bool _closed;

        public PdfDocument(PdfWriter writer)
        {
            _writer = writer;
            Document = new SharpDoc();
        }

        public PdfDocument(PdfReader reader)
        {
            Document = PdfSharp.Pdf.IO.PdfReader.Open(reader.Stream, PdfDocumentOpenMode.Import);
        }

        public PdfDocument(PdfReader reader, PdfWriter writer)
        {
            _writer = writer;
            Document = PdfSharp.Pdf.IO.PdfReader.Open(reader.Stream, PdfDocumentOpenMode.Modify);
        }

        internal SharpDoc Document { get; }

        public int GetNumberOfPages() => Document.PageCount;

        /// <summary>Pages are numbered from 1.</summary>
        public PdfPage GetPage(int pageNumber) => new PdfPage(Document.Pages[pageNumber - 1]);

        /// <summary>Appends pages pageFrom..pageTo (from 1, inclusive) to the target document.</summary>
        public void CopyPagesTo(int pageFrom, int pageTo, PdfDocument toDocument)
        {
            // PDFsharp's AddPage imports pages only from a document opened in Import mode, so
            // copying from a document made from a reader and a writer (Modify mode) throws, which
            // iText allows; iText also returns the copied pages.
            for (var i = pageFrom; i <= pageTo; i++) toDocument.Document.AddPage(Document.Pages[i - 1]);
        }

        public void Close()
        {
            if (_closed) return;
            _closed = true;
            if (_writer != null) Document.Save(_writer.Stream, false);
            Document.Dispose();
        }

        public void Dispose() => Close();
    }

    public class PdfPage
    {
        internal PdfPage(SharpPage page) { Page = page; }
        internal SharpPage Page { get; }
        /// <summary>
        /// iText returns the media box with its own lower-left corner; this stub always puts the
        /// corner at (0, 0).
        /// </summary>
        public Geom.Rectangle GetPageSize() => new Geom.Rectangle(0, 0, (float)Page.Width.Point, (float)Page.Height.Point);
    }
}

namespace iText.Kernel.Pdf.Canvas
{
    using iText.Kernel.Colors;
    using iText.Kernel.Font;

    /// <summary>Text operations on a page. Positions are PDF user space (origin bottom-left, baseline);
    /// the text of a BeginText..EndText block is drawn when EndText is called.</summary>
    public class PdfCanvas
    {
        private readonly PdfPage _page;
        private PdfFont _font;
        private float _fontSize;
        private Color _fill = ColorConstants.BLACK;
        private float _lineX, _lineY, _x;
        private readonly List<(string Text, float X, float Y, PdfFont Font, float Size, Color Fill)> _pending = new();

        public PdfCanvas(PdfPage page) { _page = page; }

        public PdfCanvas BeginText() { _lineX = 0; _lineY = 0; _x = 0; return this; }

        public PdfCanvas SetFontAndSize(PdfFont font, float size) { _font = font; _fontSize = size; return this; }

        public PdfCanvas SetFillColor(Color color) { _fill = color; return this; }

        /// <summary>Moves the start of the text line by (x, y) from the start of the current line (PDF Td).</summary>
        public PdfCanvas MoveText(double x, double y) { _lineX += (float)x; _lineY += (float)y; _x = _lineX; return this; }

        public PdfCanvas ShowText(string text)
        {
            if (_font == null) throw new InvalidOperationException("Font and size must be set before showing text.");
            _pending.Add((text ?? string.Empty, _x, _lineY, _font, _fontSize, _fill));
            _x += _font.GetWidth(text, _fontSize);
            return this;
        }

        public PdfCanvas EndText()
        {
            // Text is only buffered until EndText, unlike iText, which writes each operator to the
            // page content at once; text shown after the last EndText never reaches the page.
            if (_pending.Count == 0) return this;
            var page = _page.Page;
            using (var gfx = XGraphics.FromPdfPage(page, XGraphicsPdfPageOptions.Append))
            {
                var height = page.Height.Point;
                foreach (var t in _pending)
                    gfx.DrawString(t.Text, t.Font.ToXFont(t.Size), new XSolidBrush(t.Fill.ToXColor()), t.X, height - t.Y, XStringFormats.BaseLineLeft);
            }
            _pending.Clear();
            return this;
        }
    }
}
