/*
 * Produces spec sheet PDFs for saving or printing. Saving asks for a path first, then asks the
 * report data source service for a ready-built spec sheet stream and writes it to disk. Printing
 * builds the PDF on the client. It loads an optional cover PDF and stamps it with date, order and
 * address. It loads each item's PDF and stamps it with overflow text, company and customer names.
 * It merges them with the cover first and item order kept, then prints the merged pages through a
 * DevExpress report. A private helper turns a stored PDF into TIFF page images.
 */
using System.Collections.Generic;
using System.IO;
using System.Threading.Tasks;
using System.Windows;
using Microsoft.Win32;
using OMS.Core.Helpers;
using OMS.Models.Shared.Reports;
using OMS.Remote.Services;
using OMS.Reports;
using OMS.Reports.Client.Services;
using OMS.Shared.Common;
using OMS.View.Core.UserControls.Base;
using System;
using System.Drawing;
using System.Linq;
using DevExpress.Drawing;
using DevExpress.XtraPrinting;
using DevExpress.XtraReports.UI;
using OMS.Reports.Core.Helpers;
using OMS.Utils.Helpers;

namespace OMS.Helpers.Report
{
    public class SpecSheetPrintService
    {
        private readonly ReportDataSourceService _reportDataSourceService;
        private readonly FileStorageService _fileStorageService;
        private readonly DialogHelper _dialogHelper;

        public SpecSheetPrintService(ReportDataSourceService reportDataSourceService, FileStorageService fileStorageService, DialogHelper dialogHelper)
        {
            _reportDataSourceService = reportDataSourceService;
            _fileStorageService = fileStorageService;
            _dialogHelper = dialogHelper;
        }

        public async Task SaveMergedReport(BaseChildControl window, SpecSheetReportModel reportRequestModel, string orderNumber)
        {
            // A trailing "-D" is stripped before naming the file; any earlier "-D" is kept.
            orderNumber = orderNumber.EndsWith("-D") ? orderNumber.Substring(0, orderNumber.Length - 2) : orderNumber;

            // The default name uses the 12-hour "hh" with no AM/PM marker, so saves at the same
            // clock time in the morning and the evening get the same suggested name.
            var sfd = new SaveFileDialog
            {
                FileName = $"{orderNumber}_Spec_Sheet_{DateTime.Now:yyyy-MM-dd-hh_mm_ss}.pdf",
                Filter = "PDF|*.pdf",
            };

            // ShowDialog returns a nullable bool, so both Cancel (false) and a closed dialog
            // (null) end here before any report is built.
            if (sfd.ShowDialog() != true) return;

            // The report is built only after a path is chosen, and the stream is disposed when the
            // method returns.
            await using var stream = await _reportDataSourceService.BuildSpecSheetReport(reportRequestModel);

            await using (var fileStream = System.IO.File.Create(sfd.FileName))
            {
                // Rewinding makes the copy start at the first byte whatever position the builder
                // left the stream at.
                stream.Seek(0, SeekOrigin.Begin);
                await stream.CopyToAsync(fileStream);
            }

            // This runs after the file stream's using block has closed, so the file is fully
            // written when its folder is opened.
            _dialogHelper.OpenFolder(sfd.FileName, true);
        }

        public async Task PrintMergedReport(BaseChildControl window, SpecSheetReportModel reportRequestModel)
        {
            // The data source carries the cover file id, the item rows and the header fields used
            // to stamp the pages.
            var dataSource = await _reportDataSourceService.BuildSpecSheetReportDataSource(reportRequestModel);

            var pdfStreams = new List<MemoryStream>();

            // A cover is added only when an id exists and the loaded file is not empty, and it is
            // added first so it leads the merged document.
            if (dataSource.CoverPdfFileId.HasValue)
            {
                var coverOutputStream = new MemoryStream();
                var stream = await _fileStorageService.Load(dataSource.CoverPdfFileId);
                stream.Position = 0;
                if (stream.Length > 0)
                {
                    ReportMergeHelper.CreateCoverPdfDocument(
                        stream,
                        coverOutputStream,
                        dataSource.FormattedDate,
                        dataSource.OrderNumber, dataSource.AddressLine ?? dataSource.CustomerName,
                        dataSource.FormattedAddress
                    );

                    // ToArray copies the written bytes into a fresh stream positioned at 0, so the
                    // merger reads each part from its start.
                    coverOutputStream = new MemoryStream(coverOutputStream.ToArray());
                    pdfStreams.Add(coverOutputStream);
                }
            }


            foreach (var row in dataSource.Items)
            {
                // Rows without a file id or with an empty file are skipped, and the remaining rows
                // keep their list order in the merge.
                if (!row.PdfFileId.HasValue)
                    continue;

                var stream = await _fileStorageService.Load(row.PdfFileId);
                stream.Position = 0;
                if (stream.Length == 0)
                    continue;

                var outputStream = new MemoryStream();

                ReportMergeHelper.CreatePdfDocument(
                    stream,
                    outputStream,
                    row.OverflowText,
                    dataSource.CompanyName,
                    dataSource.CustomerName
                );

                outputStream = new MemoryStream(outputStream.ToArray());

                pdfStreams.Add(outputStream);
            }

            var mergedStream = new MemoryStream();
            ReportMergeHelper.MergePdfDocuments(pdfStreams, mergedStream);

            // The merged bytes are copied into a new stream at position 0 before being handed to
            // the PdfReport.
            mergedStream = new MemoryStream(mergedStream.ToArray());

            var pdfReport = new PdfReport
            {
                PdfStream = mergedStream
            };

            await pdfReport.CreateDocumentAsync();

            // An empty report is created and given a document first, so ModifyDocument has pages
            // to append to. Page numbering is not continued across the added pages.
            var reportMerge = new XtraReport();
            reportMerge.PrintingSystem.ContinuousPageNumbering = false;
            await reportMerge.CreateDocumentAsync();

            var reports = new List<XtraReport>()
            {
                pdfReport
            };

            // Only the single PdfReport's pages are copied into the printable report.
            reportMerge.ModifyDocument(x => x.AddPages(reports.SelectMany(r => r.Pages)));

            await PrintHelperEx.PrintReportAsync(reportMerge, window);

            // The per-part streams are disposed only after printing has completed.
            foreach (var pdfStream in pdfStreams)
            {
                await pdfStream.DisposeAsync();
            }
        }

        /// <summary>
        /// Returns an empty list when storage gives back null or an empty stream. Otherwise it
        /// renders the PDF to a multi-page TIFF at 1200 DPI, with images rasterized and background
        /// transparency kept, and returns one image per TIFF frame.
        /// </summary>
        private async Task<List<Image>> ConvertPdfToImages(long? pdfId)
        {
            var pdfStream = await _fileStorageService.Load(pdfId);
            if (pdfStream == null || pdfStream.Length == 0)
            {
                return new List<Image>();
            }

            var report = new PdfReport { PdfStream = pdfStream };

            var ms = new MemoryStream();

            await report.ExportToPdfAsync(ms, new PdfExportOptions
            {
                Compressed = false,
                ImageQuality = PdfJpegImageQuality.Highest,
            });

            // The TIFF is written into the same stream as the PDF export above, after the PDF
            // bytes, and the stream is then read from where the TIFF starts.
            var tiffStart = ms.Position;
            await report.ExportToImageAsync(
                ms,
                new ImageExportOptions(DXImageFormat.Tiff)
                {
                    ExportMode = ImageExportMode.SingleFilePageByPage,
                    TextRenderingMode = TextRenderingMode.ClearTypeGridFit,
                    RetainBackgroundTransparency = true,
                    RasterizeImages = true,
                    RasterizationResolution = 1200
                }
            );

            // Reading starts at the TIFF bytes, so the PDF bytes written earlier in the same
            // stream are skipped.
            ms.Seek(tiffStart, SeekOrigin.Begin);
            var shotrenderer = new TiffImage(ms);
            return shotrenderer.Images.ToList();
        }
    }
}
