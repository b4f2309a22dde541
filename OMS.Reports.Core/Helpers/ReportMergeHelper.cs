/*
 * Stamps text onto every page of an existing PDF and merges PDFs, using iText. The two stamping
 * methods open the input in read-write mode and draw strings in the standard Helvetica-Bold font
 * at fixed coordinates, where PDF space starts at the page's bottom-left corner. They write the
 * changed document to the output stream when it is disposed. MergePdfDocuments rewinds each input
 * MemoryStream and appends all of its pages, in list order, to a new document.
 */
using iText.Kernel.Colors;
using iText.Kernel.Font;
using iText.Kernel.Geom;
using iText.Kernel.Pdf;
using iText.Kernel.Pdf.Canvas;
using System.Collections.Generic;
using System.IO;

namespace OMS.Reports.Core.Helpers
{
    public class ReportMergeHelper
    {
        /// <summary>
        /// Fills in a cover template on every page: the date and number in white 14-point text at
        /// fixed positions from the bottom-left corner, then the customer name at 43 points and the
        /// address at 22 points, each right-aligned so that its right end sits 53 points from the
        /// right edge.
        /// </summary>
        public static void CreateCoverPdfDocument(Stream inputStream, Stream outputStream, string date, string number, string customerName, string address)
        {
            using PdfReader reader = new PdfReader(inputStream);
            using PdfWriter writer = new PdfWriter(outputStream);
            using PdfDocument pdfDoc = new PdfDocument(reader, writer);
            // The font is created once per call and shared by every page and string.
            PdfFont fontBold = PdfFontFactory.CreateFont("Helvetica-Bold");

            #region Numbers
            // iText pages are 1-based, so the loop runs from 1 to the page count inclusive.
            for (int i = 1; i <= pdfDoc.GetNumberOfPages(); i++)
            {
                PdfPage page = pdfDoc.GetPage(i);
                Rectangle pageSize = page.GetPageSize();
                // One color object is shared by the customer name and the address.
                DeviceRgb orange = new DeviceRgb(43, 41, 42);

                // Each string gets its own canvas on the page, and the text is drawn over the
                // page's existing content.
                PdfCanvas dateCanvas = new PdfCanvas(page);
                float q = 14;
                dateCanvas.BeginText().SetFontAndSize(fontBold, q).SetFillColor(ColorConstants.WHITE);
                float x = 181, y = 536;
                dateCanvas.MoveText(x, y).ShowText(date).EndText();

                PdfCanvas numberCanvas = new PdfCanvas(page);
                numberCanvas.BeginText().SetFontAndSize(fontBold, q).SetFillColor(ColorConstants.WHITE);
                float numberX = 220, numberY = 498;
                numberCanvas.MoveText(numberX, numberY).ShowText(number).EndText();

                PdfCanvas customerNameCanvas = new PdfCanvas(page);
                int q1 = 43;
                customerNameCanvas.BeginText().SetFontAndSize(fontBold, q1).SetFillColor(orange);
                float customerNameWidth = fontBold.GetWidth(customerName, q1);
                // Right alignment example: on a 595-point-wide page with a name measuring 200
                // points at size 43, x = 595 - 200 - 53 = 342.
                float customerNameX = pageSize.GetWidth() - customerNameWidth - 53;
                // The y offsets are measured down from the top edge, so the name and address keep
                // their distance from the top on pages of any height, unlike the date and number.
                float customerNameY = pageSize.GetHeight() - 487;
                customerNameCanvas.MoveText(customerNameX, customerNameY).ShowText(customerName).EndText();

                PdfCanvas addressCanvas = new PdfCanvas(page);
                int q2 = 22;
                addressCanvas.BeginText().SetFontAndSize(fontBold, q2).SetFillColor(orange);
                float addressWidth = fontBold.GetWidth(address, q2);
                float addressX = pageSize.GetWidth() - addressWidth - 53;
                float addressY = pageSize.GetHeight() - 525;
                addressCanvas.MoveText(addressX, addressY).ShowText(address).EndText();
            }
            #endregion Numbers
        }
        
        public static void CreatePdfDocument(Stream inputStream, Stream outputStream, string tag, string companyName, string customerName)
        {
            // פתיחת ה-PDF הקיים
            using (PdfReader reader = new PdfReader(inputStream))
            using (PdfWriter writer = new PdfWriter(outputStream))
            using (PdfDocument pdfDoc = new PdfDocument(reader, writer))
            {
                #region Numbers
                PdfFont fontBold = PdfFontFactory.CreateFont("Helvetica-Bold");

                for (int i = 1; i <= pdfDoc.GetNumberOfPages(); i++)
                {
                    PdfPage page = pdfDoc.GetPage(i);
                    Rectangle pageSize = page.GetPageSize();

                    #region General/Fixed
                    int q = 10;
                    string typeText = "Type: " + tag;

                    // --- Top ---
                    PdfCanvas customerNameCanvasBR = new PdfCanvas(page);
                    customerNameCanvasBR.BeginText().SetFontAndSize(fontBold, q).SetFillColor(ColorConstants.RED);
                    float customerNameWidth = fontBold.GetWidth(companyName, q);
                    float customerNameX = 20;
                    float customerNameY = pageSize.GetHeight() - 20;
                    customerNameCanvasBR.MoveText(customerNameX, customerNameY).ShowText(companyName).EndText();

                    PdfCanvas customerNameCanvasBL = new PdfCanvas(page);
                    customerNameCanvasBL.BeginText().SetFontAndSize(fontBold, q).SetFillColor(ColorConstants.RED);
                    float customerNameWidth1 = fontBold.GetWidth(customerName, q);
                    // Centering example: on a 595-point page with a name 95 points wide, x = (595
                    // - 95) / 2 = 250.
                    float customerNameX1 = (pageSize.GetWidth() - customerNameWidth1) / 2;
                    float customerNameY1 = pageSize.GetHeight() - 20;
                    customerNameCanvasBL.MoveText(customerNameX1, customerNameY1).ShowText(customerName).EndText();

                    PdfCanvas orderCanvasBR = new PdfCanvas(page);
                    orderCanvasBR.BeginText().SetFontAndSize(fontBold, q).SetFillColor(ColorConstants.RED);
                    float customerNameWidth2 = fontBold.GetWidth(typeText, q);
                    // The width is measured on the full "Type: " string, so the prefix is included
                    // in the right alignment.
                    float customerNameX2 = pageSize.GetWidth() - customerNameWidth2 - 20;
                    float customerNameY2 = pageSize.GetHeight() - 20;
                    orderCanvasBR.MoveText(customerNameX2, customerNameY2).ShowText(typeText).EndText();

                    // --- Bottom ---
                    PdfCanvas customerNameCanvasBS = new PdfCanvas(page);
                    customerNameCanvasBS.BeginText().SetFontAndSize(fontBold, q).SetFillColor(ColorConstants.RED);
                    float customerNameWidth3 = fontBold.GetWidth(companyName, q);
                    float customerNameX3 = 20;
                    // The footer y is a fixed 12 points from the bottom edge, whatever the page
                    // height.
                    float customerNameY3 = 12;
                    customerNameCanvasBS.MoveText(customerNameX3, customerNameY3).ShowText(companyName).EndText();

                    PdfCanvas customerNameCanvasSC = new PdfCanvas(page);
                    customerNameCanvasSC.BeginText().SetFontAndSize(fontBold, q).SetFillColor(ColorConstants.RED);
                    float customerNameWidth4 = fontBold.GetWidth(customerName, q);
                    float customerNameX4 = (pageSize.GetWidth() - customerNameWidth4) / 2;
                    float customerNameY4 = 12;
                    customerNameCanvasSC.MoveText(customerNameX4, customerNameY4).ShowText(customerName).EndText();

                    PdfCanvas orderCanvasBS = new PdfCanvas(page);
                    orderCanvasBS.BeginText().SetFontAndSize(fontBold, q).SetFillColor(ColorConstants.RED);
                    float customerNameWidth5 = fontBold.GetWidth(typeText, q);
                    float customerNameX5 = pageSize.GetWidth() - customerNameWidth5 - 20;
                    float customerNameY5 = 12;
                    orderCanvasBS.MoveText(customerNameX5, customerNameY5).ShowText(typeText).EndText();
                    #endregion General/Fixed
                }
                #endregion Numbers
            }
        }

        /// <summary>
        /// Merges multiple PDF documents (as MemoryStreams) into one PDF output stream.
        /// </summary>
        /// <param name="pdfStreams">List of input PDFs provided as MemoryStreams.</param>
        /// <param name="outputStream">Stream where the merged PDF will be written.</param>
        public static void MergePdfDocuments(List<MemoryStream> pdfStreams, Stream outputStream)
        {
            // Create PDF writer that writes the final merged document to the given output stream.
            using (PdfWriter writer = new(outputStream))
            using (PdfDocument pdfDoc = new(writer))
            {
                // Iterate through all input PDFs.
                foreach (MemoryStream input in pdfStreams)
                {
                    // Reset position to the beginning to ensure correct reading.
                    input.Position = 0;
                    // Open the input PDF for reading.
                    using (PdfReader reader = new(input))
                    using (PdfDocument sourceDoc = new(reader))
                    {
                        // Copy all pages from the source PDF and append them to the target document.
                        sourceDoc.CopyPagesTo(1, sourceDoc.GetNumberOfPages(), pdfDoc);
                    }
                }
                // Closing finishes writing the merged document to outputStream; the using blocks
                // then dispose the document and the writer.
                pdfDoc.Close();
            }
        }
    }
}
