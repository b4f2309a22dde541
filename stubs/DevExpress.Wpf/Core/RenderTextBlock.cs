// Stand-in for DevExpress WPF's RenderTextBlock (DevExpress.Xpf.Core.Native, not served by any registry), written
// from its one caller (OMS App startup): only the process-wide switch for glyph-run text rendering.
namespace DevExpress.Xpf.Core.Native
{
    public class RenderTextBlock
    {
        /// <summary>Whether render text blocks draw their text as glyph runs; set once at startup.</summary>
        public static bool DefaultAllowGlyphRunRendering { get; set; }
    }
}
