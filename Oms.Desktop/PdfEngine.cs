/*
 * Wraps the PDFium native library to open a PDF from memory, read page text, find the bounds of
 * the last match of a word, and render page regions to frozen WPF bitmaps. PrintLayout sizes those
 * renders to grid slots on a sheet and writes a multi-page PDF through PdfSharp. Every PdfEngine
 * member that calls PDFium takes the shared static lock, opens its page, and closes it in a
 * finally block, so page handles never outlive the call. The file bytes stay pinned while the
 * document is open; Dispose closes the document before releasing the pin. Export embeds the source
 * page as a vector form when the label's render matches that page, and otherwise draws the bitmap.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Buffers;
using System.IO;
using System.Runtime.InteropServices;
using System.Text;
using System.Text.RegularExpressions;
using System.Windows;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using System.Windows.Media.Media3D;
using System.Linq;
using Oms.Domain;
using PdfSharp.Drawing;
using PdfSharp.Fonts;
using PdfSharp.Pdf;
using Oms.Application;

namespace Oms.Desktop;

/// <summary>Opens unencrypted PDF documents with PDFium and renders preview/print pages.</summary>
public sealed class PdfEngine:IDisposable
{
    // PDFium is unmanaged and not concurrency-safe, so every native call is serialised
    // through one shared gate.
    private static readonly object Gate=new();
    /// <summary>
    /// Set once under Gate, so FPDF_InitLibrary runs only for the first engine constructed in the
    /// process; it is never reset.
    /// </summary>
    private static bool initialized;
    /// <summary>
    /// Native document handle. Dispose sets it to IntPtr.Zero, which OpenPage checks so that a
    /// disposed engine is rejected.
    /// </summary>
    private IntPtr document;
    /// <summary>
    /// Pinned handle on the file bytes given to PDFium. It must stay allocated while document is
    /// open, so it is freed only after FPDF_CloseDocument or when loading fails.
    /// </summary>
    private GCHandle data;
    public int PageCount{get;}

    /// <summary>Loads an unencrypted marketplace PDF for preview, rendering and crop detection.</summary>
    public PdfEngine(string path)
    {
        // The cap is checked against the file on disk before the whole file is read into memory;
        // 200 MB here is 209,715,200 bytes.
        const long maxPdfBytes=200L*1024*1024;
        if(new FileInfo(path).Length>maxPdfBytes)
            throw new ArgumentException("PDF must be under 200 MB.");

        lock(Gate)
        {
            if(!initialized)
            {
                Native.FPDF_InitLibrary(); initialized=true;
            }
            // The array is pinned so the garbage collector cannot move it while PDFium holds a
            // pointer into it. A null password means encrypted files fail to load and reach the
            // error below.
            byte[]payload=File.ReadAllBytes(path);
            data=GCHandle.Alloc(payload,GCHandleType.Pinned);
            document=Native.FPDF_LoadMemDocument64(
                data.AddrOfPinnedObject(),(nuint)payload.Length,null);
            if(document==IntPtr.Zero) {
                // No document exists for Dispose to close, so the pin is released here; without
                // this the array would stay pinned.
                data.Free();
                throw new ArgumentException(
                    "Cannot open PDF. Use an unencrypted, valid PDF downloaded from the marketplace.");
            }
            // Fixed at load time; OpenPage validates 1-based page numbers against it.
            PageCount=Native.FPDF_GetPageCount(document);
        }
    }

    /// <summary>
    /// Maps a 1-based page number to PDFium's 0-based index: page 1 loads index 0, while 0 or
    /// PageCount+1 throws. Callers must hold Gate and close the returned page.
    /// </summary>
    private IntPtr OpenPage(int page)
    {
        if(document==IntPtr.Zero)throw new ObjectDisposedException(nameof(PdfEngine));
        if(page<1||page>PageCount) throw new ArgumentOutOfRangeException(nameof(page));
        var opened=Native.FPDF_LoadPage(document,page-1);
        if(opened==IntPtr.Zero) throw new ArgumentException("PDF page could not be opened.");
        return opened;
    }

    /// <summary>
    /// Returns the page text capped at 100,000 characters, or an empty string when no text layer
    /// loads. The text page is closed before its page through the nested finally blocks.
    /// </summary>
    public string Text(int page)
    {
        lock(Gate) {
            var pdfPage=OpenPage(page);
            try {
                var textPage=Native.FPDFText_LoadPage(pdfPage);if(textPage==IntPtr.Zero)return"";
                try{
                    var count=Math.Min(100_000,Native.FPDFText_CountChars(textPage));
                    // The buffer holds count UTF-16 units plus a terminator, at two bytes each.
                    var buffer=new byte[(count+1)*2];
                    var read=Native.FPDFText_GetText(textPage,0,count,buffer);
                    // GetText's count includes the trailing null, so read-1 units are decoded: 5
                    // characters give read 6 and 10 bytes. Math.Max guards a read of 0.
                    return Encoding.Unicode.GetString(buffer,0,Math.Max(0,read-1)*2);
                } finally{Native.FPDFText_ClosePage(textPage);}
            } finally{Native.FPDF_ClosePage(pdfPage);}
        }
    }

    /// <summary>
    /// The crop is given as fractions of the page, and dpi converts points (1/72 inch) to pixels.
    /// Rotation is applied afterwards by WPF, not by PDFium.
    /// </summary>
    public BitmapSource Render(int page,int dpi,CropArea?crop=null,int rotation=0)
    {
        // A null crop means the whole page. Validation happens before the lock is taken.
        crop??=new CropArea(0,0,1,1);crop.Validate();
        lock(Gate) {
            var pdfPage=OpenPage(page);var bitmap=IntPtr.Zero;
            try{
                var widthPoints=Native.FPDF_GetPageWidth(pdfPage);
                var heightPoints=Native.FPDF_GetPageHeight(pdfPage);
                if(widthPoints<=0||heightPoints<=0||dpi<=0)
                    throw new ArgumentException("Invalid PDF page size or resolution.");

                // For example, a 595.28-point width at 300 dpi gives ceil(2480.33)=2481 pixels.
                // checked makes an extreme dpi throw OverflowException instead of producing a
                // wrapped size.
                var pageWidth=checked((int)Math.Ceiling(widthPoints*dpi/72));
                var pageHeight=checked((int)Math.Ceiling(heightPoints*dpi/72));
                // The origin is clamped inside the page, and the size is kept between one pixel
                // and the remaining extent, so the bitmap is never empty or past the edge. With a
                // width of 2481, X 0.5 and Width 0.6, left is 1240 and width is ceil(1488.6)=1489,
                // clamped to 1241.
                var left=Math.Clamp((int)Math.Floor(crop.X*pageWidth),0,pageWidth-1);
                var top=Math.Clamp((int)Math.Floor(crop.Y*pageHeight),0,pageHeight-1);
                var width=Math.Clamp((int)Math.Ceiling(crop.Width*pageWidth),1,pageWidth-left);

                var height=Math.Clamp((int)Math.Ceiling(crop.Height*pageHeight),1,pageHeight-top);
                // Caps the area at 50 million pixels before any native allocation; the long cast
                // keeps the product from overflowing int.
                if((long)width*height>50_000_000L) throw new ArgumentException(
                    "Crop is too large at this DPI. Choose a lower DPI.");
                // Alpha 0 creates a 4-byte-per-pixel bitmap with no alpha, which matches Bgr32
                // below.
                bitmap=Native.FPDFBitmap_Create(width,height,0);
                if(bitmap==IntPtr.Zero) throw new InvalidOperationException("Unable to allocate PDF bitmap.");
                // The white fill gives a paper background. The page is then rendered at its full
                // pixel size but shifted by -left,-top, so only the crop window lands in the
                // bitmap.
                Native.FPDFBitmap_FillRect(bitmap,0,0,width,height,0xffffffff);
                // FPDF_ANNOT | FPDF_PRINTING
                Native.FPDF_RenderPageBitmap(bitmap,pdfPage,-left,-top,pageWidth,pageHeight,0,
                    0x801);
                // Rows may be padded, so PDFium's stride is used both for the copy length and for
                // BitmapSource.
                var stride=Native.FPDFBitmap_GetStride(bitmap);

                var length=checked(stride*height);
                var pixels=new byte[length];
                Marshal.Copy(Native.FPDFBitmap_GetBuffer(bitmap),pixels,0,length);
                // The pixels are copied to a managed array so the native bitmap can be destroyed
                // in finally. The DPI stored on the image lets PrintLayout recover physical size
                // from PixelWidth/DpiX.
                var image=BitmapSource.Create(width,height,dpi,dpi,PixelFormats.Bgr32,null,
                    pixels,stride);
                // TransformedBitmap accepts only right-angle rotations, so rotation must be a
                // multiple of 90.
                if(rotation!=0)image=new TransformedBitmap(image,new RotateTransform(rotation));
                // Freezing makes the bitmap immutable and usable from other threads.
                image.Freeze();return image;
            } finally{
                if(bitmap!=IntPtr.Zero)Native.FPDFBitmap_Destroy(bitmap);
                Native.FPDF_ClosePage(pdfPage);
            }
        }
    }

    /// <summary>
    /// Returns the box of the last whole-word, case-insensitive match as page fractions with a
    /// top-left origin. Returns null when there is no text layer, no match, or no usable character
    /// box.
    /// </summary>
    public CropArea?LastTextBounds(int page,string word)
    {
        lock(Gate) {
            var p=OpenPage(page);IntPtr text=IntPtr.Zero;
            try {
                text=Native.FPDFText_LoadPage(p);
                if(text==IntPtr.Zero)return null;
                int count=Math.Min(100_000,Native.FPDFText_CountChars(text));
                var bytes=new byte[(count+1)*2];
                int read=Native.FPDFText_GetText(text,0,count,bytes);
                var value=Encoding.Unicode.GetString(bytes,0,Math.Max(0,read-1)*2);
                var matches=Regex.Matches(value,@"\b"+Regex.Escape(word)+@"\b",
                    RegexOptions.IgnoreCase);
                if(matches.Count==0) return null;
                // The match's index in the decoded string is passed straight to
                // FPDFText_GetCharBox as a character index.
                int at=matches[^1].Index;
                double left=double.MaxValue,right=0,bottom=double.MaxValue,top=0;
                // The boxes of the word's characters are unioned; characters whose box call
                // returns 0 are skipped, and the loop stops at count.
                for(int i=at;i<Math.Min(count,at+word.Length);i++)
                    if(Native.FPDFText_GetCharBox(text,i,out var l,out var r,out var b,out var t)!=0) {
                        left=Math.Min(left,l);right=Math.Max(right,r);
                        bottom=Math.Min(bottom,b);top=Math.Max(top,t);
                    }
                // left still equal to MaxValue means no box was found; a union with no width or
                // height is also rejected.
                if(left==double.MaxValue||right<=left||top<=bottom)return null;
                var pageWidth=Native.FPDF_GetPageWidth(p);
                var pageHeight=Native.FPDF_GetPageHeight(p);
                // PDF y grows upward, so Y is 1-top/height. With a page height of 842, top 800 and
                // bottom 780, Y≈0.050 and Height≈0.024.
                return new CropArea(
                    Math.Clamp(left/pageWidth,0,1),
                    Math.Clamp(1-top/pageHeight,0,1),
                    (right-left)/pageWidth,
                    (top-bottom)/pageHeight);
            } finally{if(text!=IntPtr.Zero)Native.FPDFText_ClosePage(text);Native.FPDF_ClosePage(p);}
        }
    }

    /// <summary>
    /// One point is 25.4/72 mm, so a 595.28-point width gives 210 mm.
    /// </summary>
    public Size PageSizeMm(int page)
    {
        lock(Gate) {
            var pdfPage=OpenPage(page);
            try{return new Size(
                Native.FPDF_GetPageWidth(pdfPage)*25.4/72,
                Native.FPDF_GetPageHeight(pdfPage)*25.4/72);
            } finally{Native.FPDF_ClosePage(pdfPage);}
        }
    }

    /// <summary>
    /// Encodes a bitmap as PNG bytes without touching PDFium, so it takes no lock.
    /// </summary>
    public static byte[] Png(BitmapSource image)
    {
        var encoder=new PngBitmapEncoder(); encoder.Frames.Add(BitmapFrame.Create(image));
        using var stream=new MemoryStream(); encoder.Save(stream); return stream.ToArray();
    }

    /// <summary>
    /// A repeated call finds the handle zero and the pin unallocated, so it does nothing. The
    /// document is closed before the bytes it reads are unpinned.
    /// </summary>
    public void Dispose()
    {
        lock(Gate) {
            if(document!=IntPtr.Zero){Native.FPDF_CloseDocument(document);document=IntPtr.Zero;}
            if(data.IsAllocated)data.Free();}
    }

    /// <summary>
    /// P/Invoke declarations for the pdfium library using the cdecl calling convention.
    /// </summary>
    private static class Native
    {
        const string Dll="pdfium";
        [DllImport(Dll,CallingConvention=CallingConvention.Cdecl)] internal static extern void FPDF_InitLibrary();
        [DllImport(Dll,CallingConvention=CallingConvention.Cdecl)] internal static extern IntPtr FPDF_LoadMemDocument64(IntPtr bytes,nuint length,[MarshalAs(UnmanagedType.LPUTF8Str)] string? password);
        [DllImport(Dll,CallingConvention=CallingConvention.Cdecl)] internal static extern int FPDF_GetPageCount(IntPtr doc);
        [DllImport(Dll,CallingConvention=CallingConvention.Cdecl)] internal static extern IntPtr FPDF_LoadPage(IntPtr doc,int index);
        [DllImport(Dll,CallingConvention=CallingConvention.Cdecl)] internal static extern void FPDF_ClosePage(IntPtr page);
        [DllImport(Dll,CallingConvention=CallingConvention.Cdecl)] internal static extern void FPDF_CloseDocument(IntPtr doc);
        [DllImport(Dll,CallingConvention=CallingConvention.Cdecl)] internal static extern double FPDF_GetPageWidth(IntPtr page);
        [DllImport(Dll,CallingConvention=CallingConvention.Cdecl)] internal static extern double FPDF_GetPageHeight(IntPtr page);
        [DllImport(Dll,CallingConvention=CallingConvention.Cdecl)] internal static extern IntPtr FPDFBitmap_Create(int w,int h,int alpha);
        [DllImport(Dll,CallingConvention=CallingConvention.Cdecl)] internal static extern void FPDFBitmap_FillRect(IntPtr bitmap,int x,int y,int w,int h,uint color);
        [DllImport(Dll,CallingConvention=CallingConvention.Cdecl)] internal static extern void FPDF_RenderPageBitmap(IntPtr bitmap,IntPtr page,int x,int y,int w,int h,int rotate,int flags);
        [DllImport(Dll,CallingConvention=CallingConvention.Cdecl)] internal static extern IntPtr FPDFBitmap_GetBuffer(IntPtr bitmap);
        [DllImport(Dll,CallingConvention=CallingConvention.Cdecl)] internal static extern int FPDFBitmap_GetStride(IntPtr bitmap);
        [DllImport(Dll,CallingConvention=CallingConvention.Cdecl)] internal static extern void FPDFBitmap_Destroy(IntPtr bitmap);
        [DllImport(Dll,CallingConvention=CallingConvention.Cdecl)] internal static extern IntPtr FPDFText_LoadPage(IntPtr page);
        [DllImport(Dll,CallingConvention=CallingConvention.Cdecl)] internal static extern int FPDFText_CountChars(IntPtr text);
        [DllImport(Dll,CallingConvention=CallingConvention.Cdecl)] internal static extern int FPDFText_GetText(IntPtr text,int start,int count,[Out] byte[] buffer);
        /// <summary>
        /// Returns nonzero on success; the box is in page points with a bottom-left origin.
        /// </summary>
        [DllImport(Dll,CallingConvention=CallingConvention.Cdecl)] internal static extern int FPDFText_GetCharBox(IntPtr text,int index,out double left,out double right,out double bottom,out double top);
        [DllImport(Dll,CallingConvention=CallingConvention.Cdecl)] internal static extern void FPDFText_ClosePage(IntPtr text);
    }
}

/// <summary>
/// Maps every family, bold and italic request to Arial and reads arial.ttf from the Windows Fonts
/// folder, so PdfSharp text always uses regular Arial.
/// </summary>
internal sealed class WindowsArialResolver:IFontResolver
{public FontResolverInfo ResolveTypeface(string familyName,bool isBold,bool isItalic)=>new("Arial");
 public byte[] GetFont(string faceName)=>File.ReadAllBytes(Path.Combine(
     Environment.GetFolderPath(Environment.SpecialFolder.Fonts),"arial.ttf"));}
/// <summary>
/// Source supplies the file path and page number, Image the render, and Text an optional overlay.
/// Crop and Rotation decide whether Export can embed the vector page.
/// </summary>
public sealed record PreparedLabel(LabelPage Source,BitmapSource Image,string Text="",CropArea?Crop=null,
    int Rotation=0);

public static class PrintLayout
{
    /// <summary>
    /// Chooses a DPI so the render's pixel density suits its slot. For a 100×150 mm crop in a
    /// 95×135 mm slot at a preset Dpi of 300, fit=min(0.95,0.9)=0.9 and the target is 270 dpi. A
    /// rotation of 90 or 270 swaps the label dimensions before fitting.
    /// </summary>
    public static BitmapSource RenderForPrint(PdfEngine pdf,int page,PrintPreset preset,CropArea crop)
    {
        var mediaSize=pdf.PageSizeMm(page);
        var labelWidth=mediaSize.Width*crop.Width;
        var labelHeight=mediaSize.Height*crop.Height;
        if(preset.Rotation is 90 or 270) (labelWidth,labelHeight)=(labelHeight,labelWidth);
        var slotWidth=(preset.PaperWidthMm-2*preset.MarginMm-
            (preset.Columns-1)*preset.GapMm)/preset.Columns;
        var slotHeight=(preset.PaperHeightMm-2*preset.MarginMm-
            (preset.Rows-1)*preset.GapMm)/preset.Rows;

        // ActualSize keeps fit at 1. The DPI is clamped between 30 and 1,200.
        var fit=preset.ActualSize?1:Math.Min(slotWidth/labelWidth,
            slotHeight/labelHeight);
        // Scale the resolution to the slot and keep it within a bounded DPI range.
        var targetDpi=Math.Clamp((int)Math.Ceiling(preset.Dpi*fit),30,1_200);
        return pdf.Render(page,targetDpi,crop,preset.Rotation);
    }

    /// <summary>Computes label geometry in the units requested by the caller.</summary>
    public static Rect Placement(BitmapSource image,PrintPreset preset,double unitsPerMm,int slot=0)
    {
        // Validates the preset and rejects slot numbers outside the sheet before doing any
        // division.
        preset.Validate();
        if(slot<0||slot>=preset.LabelsPerSheet) throw new ArgumentOutOfRangeException(nameof(slot));
        // Each slot is the paper minus two margins and the inner gaps, divided by the count: 210
        // mm paper, 5 mm margins, 2 columns and a 4 mm gap give (210-10-4)/2=98 mm.
        var slotWidth=(preset.PaperWidthMm-2*preset.MarginMm-
            (preset.Columns-1)*preset.GapMm)/preset.Columns*unitsPerMm;
        var slotHeight=(preset.PaperHeightMm-2*preset.MarginMm-
            (preset.Rows-1)*preset.GapMm)/preset.Rows*unitsPerMm;
        // Physical size comes from pixels and DPI: 2481 px at 300 dpi is 8.27 in, about 210 mm,
        // then converted to caller units.
        var imageWidth=image.PixelWidth/image.DpiX*25.4*unitsPerMm;
        var imageHeight=image.PixelHeight/image.DpiY*25.4*unitsPerMm;
        var fit=preset.ActualSize?1:Math.Min(slotWidth/imageWidth,
            slotHeight/imageHeight);
        // At actual size an image larger than its slot throws; the 0.01 tolerance is in caller
        // units.
        if(preset.ActualSize&&
            (imageWidth>slotWidth+0.01||imageHeight>slotHeight+0.01))
            throw new ArgumentException(
                "Crop is larger than its label slot at actual size. Use fit, a smaller crop or fewer labels per sheet.");
        var targetWidth=imageWidth*fit;
        var targetHeight=imageHeight*fit;
        // Slots fill row by row: with 3 columns, slot 4 is column 1, row 1. The image is then
        // centred in its slot.
        var xBase=preset.MarginMm*unitsPerMm+
            (slot%preset.Columns)*(slotWidth+preset.GapMm*unitsPerMm);
        var yBase=preset.MarginMm*unitsPerMm+
            (slot/preset.Columns)*(slotHeight+preset.GapMm*unitsPerMm);

        return new(xBase+(slotWidth-targetWidth)/2,
            yBase+(slotHeight-targetHeight)/2,
            targetWidth,targetHeight);
    }

    /// <summary>Calculates the number of sheets required for a queued print batch.</summary>
    public static int SheetCount(int labels,PrintPreset preset)=>(labels+preset.LabelsPerSheet-1)/preset.LabelsPerSheet;

    /// <summary>
    /// Lays out the labels LabelsPerSheet per page, with slot i on each page, then saves
    /// atomically. Empty input throws before any file is written.
    /// </summary>
    public static void Export(string path,IEnumerable<PreparedLabel> pages,PrintPreset preset)
    {
        preset.Validate();
        // ??= installs the resolver only when none is set globally.
        PdfSharp.Fonts.GlobalFontSettings.FontResolver??=new WindowsArialResolver();
        // Generate to a unique sibling first and replace the target only once the PDF is
        // fully saved, so a failure never leaves a torn file at the selected location.
        var target=Path.GetFullPath(path);
        var folder=Path.GetDirectoryName(target)??throw new IOException(
            "The selected PDF folder is invalid.");
        if(!Directory.Exists(folder))
            throw new DirectoryNotFoundException(
                "The selected PDF folder does not exist: "+folder);
        // The dot-prefixed, GUID-named sibling keeps File.Move on the same volume. CreateNew
        // throws rather than overwriting a file that already has that name.
        var temporaryPath=Path.Combine(folder,
            $".{Path.GetFileName(target)}.{Guid.NewGuid():N}.tmp");
        // Caches one XPdfForm per source path, ignoring case, across all sheets; every cached form
        // is disposed in finally.
        var vectorForms=new Dictionary<string,XPdfForm>(StringComparer.OrdinalIgnoreCase);
        try{
            using var doc=new PdfDocument();
            doc.Info.Title="OMS marketplace print batch";
            XFont?label=null;

            // Chunk makes the last sheet partial: 7 labels at 4 per sheet give sheets of 4 and 3.
            foreach(var sheet in pages.Chunk(preset.LabelsPerSheet))
            {
                var page=doc.AddPage();
                page.Width=XUnit.FromMillimeter(preset.PaperWidthMm);
                page.Height=XUnit.FromMillimeter(preset.PaperHeightMm);

                using var gr=XGraphics.FromPdfPage(page);

                for(var i=0;i<sheet.Length;i++) {
                    // XUnit.FromMillimeter(1).Point is about 2.835, so rect is in PDF points.
                    var rect=Placement(sheet[i].Image,preset,XUnit.FromMillimeter(1).Point,i);
                    if(!TryDrawVector(gr,sheet[i],rect,vectorForms)) {
                        // This is the raster fallback: the image is converted to 24-bit BGR,
                        // dropping Bgr32's unused fourth byte, and passed to PdfSharp as a BMP
                        // stream.
                        using var ms=new MemoryStream();
                        var enc=new BmpBitmapEncoder();
                        var printable=new FormatConvertedBitmap(sheet[i].Image,
                            PixelFormats.Bgr24,null,0);
                        enc.Frames.Add(BitmapFrame.Create(printable));
                        enc.Save(ms);
                        ms.Position=0;
                        using var xImage=XImage.FromStream(ms);
                        gr.DrawImage(xImage,rect.X,rect.Y,rect.Width,rect.Height);
                    }
                    // Overlay text is drawn in 1-point white Arial at the slot's top-left; the
                    // font is created once, on first use.
                    if(!string.IsNullOrWhiteSpace(sheet[i].Text)) {
                        gr.DrawString(sheet[i].Text,label??=new("Arial",1),
                            XBrushes.White,rect.X,rect.Y+1);
                    }
                }
            }
            if(doc.PageCount==0)throw new ArgumentException("Select label pages first.");
            using(var output=new FileStream(temporaryPath,FileMode.CreateNew,
                FileAccess.Write,FileShare.None)) {
                // closeStream is false because the using block owns the stream; flushToDisk forces
                // the bytes to disk before the move.
                doc.Save(output,closeStream:false);
                output.Flush(flushToDisk:true);
            }

            if(!File.Exists(temporaryPath)||new FileInfo(temporaryPath).Length==0)
                throw new IOException("PDF export produced an empty file.");
            // Overwrites any existing target.
            File.Move(temporaryPath,target,true);
            if(!File.Exists(target)||new FileInfo(target).Length==0)
                throw new IOException("PDF export did not create a usable file at the selected location.");
        } finally {
            foreach(var form in vectorForms.Values) form.Dispose();
            // Removes the temporary file after any failure before the move.
            if(File.Exists(temporaryPath)) File.Delete(temporaryPath);
        }
    }

    /// <summary>
    /// Embeds the source page as a form clipped to the crop. Returns false, which triggers the
    /// raster fallback, when there is no crop, the label is rotated, the file is missing, the sizes
    /// disagree, or any exception other than OutOfMemoryException is thrown.
    /// </summary>
    private static bool TryDrawVector(XGraphics g,PreparedLabel label,Rect rect,
        Dictionary<string,XPdfForm> forms)
    {
        var crop=label.Crop;
        if(crop is null||label.Rotation!=0||string.IsNullOrWhiteSpace(label.Source.FilePath)||
            !File.Exists(label.Source.FilePath)) return false;
        try {
            if(!forms.TryGetValue(label.Source.FilePath,out var form)) {
                form=XPdfForm.FromFile(label.Source.FilePath);
                forms[label.Source.FilePath]=form;
            }
            form.PageNumber=label.Source.Page;
            var pageWidth=form.PointWidth;
            var pageHeight=form.PointHeight;
            if(!double.IsFinite(pageWidth+pageHeight)||pageWidth<=0||pageHeight<=0)return false;
            // Rebuilds the page size from the render: 1241 px at 300 dpi is 297.84 pt, and
            // dividing by a crop width of 0.5 gives 595.68 pt. That is within 1.5% of a
            // 595.28-point page, so the render matches this page.
            var renderedWidth=label.Image.PixelWidth/label.Image.DpiX*72/crop.Width;
            var renderedHeight=label.Image.PixelHeight/label.Image.DpiY*72/crop.Height;
            if(Math.Abs(renderedWidth-pageWidth)>pageWidth*.015||
                Math.Abs(renderedHeight-pageHeight)>pageHeight*.015)return false;
            // A small tolerance covers rounding while refusing any non-uniform scaling of the
            // designed artwork.
            var cropWidth=pageWidth*crop.Width;
            // The scale comes from the rect width; a height ratio off by more than 2% rejects the
            // vector path.
            var scale=rect.Width/cropWidth;
            if(!double.IsFinite(scale)||scale<=0||Math.Abs(rect.Height/(pageHeight*crop.Height)-scale)>scale*.02)return false;
            // Saving and restoring the graphics state keeps this clip from affecting later labels
            // on the sheet.
            var state=g.Save();
            try{
                g.IntersectClip(new XRect(rect.X,rect.Y,rect.Width,rect.Height));
                // The whole page is drawn scaled and offset by the crop origin, so the crop region
                // lands exactly on rect.
                g.DrawImage(form,rect.X-crop.X*pageWidth*scale,rect.Y-crop.Y*pageHeight*scale,
                    pageWidth*scale,pageHeight*scale);
            } finally{g.Restore(state);}
            return true;
        } catch(Exception ex) when(ex is not OutOfMemoryException)
        {return false;}
    }
}
