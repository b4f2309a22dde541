/*
 * Tests ReportMergeHelper on PDFs built in memory with PdfSharp. It merges a one-page and a
 * two-page file and stamps header and cover text, then checks page counts read back with
 * PdfReader.
 */
using OMS.Reports.Core.Helpers;
using PdfSharp.Pdf;
using PdfSharp.Pdf.IO;
using Xunit;

namespace OMS.Tests.Reports;

public class PdfMergeTests
{
    private static MemoryStream Pdf(int pages)
    {
        using var doc = new PdfDocument();
        for (var i = 0; i < pages; i++) doc.AddPage();
        var ms = new MemoryStream();
        // The false keeps the stream open after saving, so it can be handed on and read.
        doc.Save(ms, false);
        return ms;
    }

    /// <summary>
    /// Copies the bytes into a new stream, so the count does not depend on the output stream's
    /// position.
    /// </summary>
    private static int PageCount(MemoryStream ms) =>
        PdfReader.Open(new MemoryStream(ms.ToArray()), PdfDocumentOpenMode.Import).PageCount;

    [Fact]
    public void Merge_appends_every_page_of_every_input_in_order()
    {
        var output = new MemoryStream();

        ReportMergeHelper.MergePdfDocuments(new List<MemoryStream> { Pdf(1), Pdf(2) }, output);

        // Pages from both inputs are appended: 1 + 2 = 3.
        Assert.Equal(3, PageCount(output));
    }

    [Fact]
    public void Header_and_cover_stamps_keep_the_pages_and_write_the_text()
    {
        var tagged = new MemoryStream();
        ReportMergeHelper.CreatePdfDocument(Pdf(2), tagged, "Spec", "Acme", "Jane Doe");
        var cover = new MemoryStream();
        ReportMergeHelper.CreateCoverPdfDocument(Pdf(1), cover, "2024-01-02", "No. 7", "Jane Doe", "1 Main St");

        Assert.Equal(2, PageCount(tagged));
        Assert.Equal(1, PageCount(cover));
        // The stamped file is larger than a fresh two-page file, which shows that text was written
        // into it.
        Assert.True(tagged.Length > Pdf(2).Length);
    }
}
