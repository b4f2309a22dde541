// Stand-in for DevExpress.Drawing (DevExpress is not served by any registry); written from the callers.
// Plain value holders: fonts, images and margins keep what is set on them.
using System.Drawing;

namespace DevExpress.Drawing
{
    [Flags]
    public enum DXFontStyle { Regular = 0, Bold = 1, Italic = 2, Underline = 4, Strikeout = 8 }

    public enum DXGraphicsUnit { World = 0, Display = 1, Pixel = 2, Point = 3, Inch = 4, Document = 5, Millimeter = 6 }

    public enum DXStringTrimming { None = 0, Character = 1, Word = 2, EllipsisCharacter = 3, EllipsisWord = 4, EllipsisPath = 5 }

    public class DXFontAdditionalProperty
    {
        public DXFontAdditionalProperty(string name, object value) { Name = name; Value = value; }
        public string Name { get; }
        public object Value { get; }
    }

    public class DXFont : ICloneable
    {
        public DXFont(string name, float size) : this(name, size, DXFontStyle.Regular, DXGraphicsUnit.Point) { }
        public DXFont(string name, float size, DXFontStyle style) : this(name, size, style, DXGraphicsUnit.Point) { }
        public DXFont(string name, float size, DXFontStyle style, DXGraphicsUnit unit) : this(name, size, style, unit, null) { }
        public DXFont(string name, float size, DXFontStyle style, DXGraphicsUnit unit, DXFontAdditionalProperty[] additionalProperties)
        {
            Name = name; Size = size; Style = style; Unit = unit;
            AdditionalProperties = additionalProperties ?? Array.Empty<DXFontAdditionalProperty>();
        }
        public DXFont(DXFont prototype, DXFontStyle style) : this(prototype.Name, prototype.Size, style, prototype.Unit, prototype.AdditionalProperties) { }
        public DXFont(DXFont prototype, float size) : this(prototype.Name, size, prototype.Style, prototype.Unit, prototype.AdditionalProperties) { }
        public DXFont(DXFont prototype, float size, DXFontStyle style) : this(prototype.Name, size, style, prototype.Unit, prototype.AdditionalProperties) { }

        public string Name { get; }
        public string FamilyName => Name;
        public float Size { get; }
        public float SizeInPoints => Size;
        public DXFontStyle Style { get; }
        public DXGraphicsUnit Unit { get; }
        public DXFontAdditionalProperty[] AdditionalProperties { get; }
        public bool Bold => Style.HasFlag(DXFontStyle.Bold);
        public bool Italic => Style.HasFlag(DXFontStyle.Italic);
        public bool Underline => Style.HasFlag(DXFontStyle.Underline);
        public bool Strikeout => Style.HasFlag(DXFontStyle.Strikeout);

        public object Clone() => new DXFont(Name, Size, Style, Unit, AdditionalProperties);
        public DXFont WithSize(float size) => new DXFont(this, size);
        public DXFont WithStyle(DXFontStyle style) => new DXFont(this, style);
        public override string ToString() => $"{Name}, {Size}pt, {Style}";
    }

    /// <summary>Holds encoded image bytes.</summary>
    public class DXImage : IDisposable
    {
        private readonly byte[] _bytes;
        protected DXImage(byte[] bytes) { _bytes = bytes; }
        public static DXImage FromStream(Stream stream)
        {
            using var ms = new MemoryStream();
            stream.CopyTo(ms);
            return new DXImage(ms.ToArray());
        }
        public static DXImage FromBytes(byte[] bytes) => new DXImage(bytes);
        public static DXImage FromFile(string path) => new DXImage(File.ReadAllBytes(path));
        public byte[] GetBytes() => _bytes;
        public void Save(Stream stream) => stream.Write(_bytes, 0, _bytes.Length);
        public void Dispose() { }
    }

    public class DXMargins
    {
        public DXMargins() { }
        public DXMargins(int left, int right, int top, int bottom) { Left = left; Right = right; Top = top; Bottom = bottom; }
        public DXMargins(float left, float right, float top, float bottom) { Left = left; Right = right; Top = top; Bottom = bottom; }
        public float Left { get; set; }
        public float Right { get; set; }
        public float Top { get; set; }
        public float Bottom { get; set; }
    }
}

namespace DevExpress.Drawing.Printing
{
    public enum DXPaperKind
    {
        Custom = 0, Letter = 1, LetterSmall = 2, Tabloid = 3, Ledger = 4, Legal = 5, Statement = 6, Executive = 7,
        A3 = 8, A4 = 9, A4Small = 10, A5 = 11, B4 = 12, B5 = 13, Envelope10 = 20,
    }
}
