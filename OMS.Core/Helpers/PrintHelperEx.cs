/*
 * Extension methods that send DevExpress reports to a printer or to a print preview. With no
 * printer name, the methods show a preview. Otherwise they print asynchronously to that printer,
 * optionally setting copies and collation. PrintReportCopiesAsync builds several clones of a
 * report into a single merged document that is printed as one job.
 */
using DevExpress.XtraReports.UI;
using OMS.Reports.Base;
using OMS.Reports.Core.Helpers;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using DevExpress.XtraPrinting;

using DevExpressPrintHelper = DevExpress.Xpf.Printing.PrintHelper;

namespace OMS.Core.Helpers;

public static class PrintHelperEx
{
    /// <summary>
    /// Starts the print and returns without waiting for it to finish.
    /// </summary>
    public static void PrintReport(this XtraReport report, System.Windows.FrameworkElement window, string selectedPrinter = null)
    {
        PrintReportAsync(report, window, selectedPrinter);
    }

    public static Task PrintReportAsync(this XtraReport report, System.Windows.FrameworkElement window = null, string selectedPrinter = null, short? pageCopies = null, bool collate = false)
    {
        // With no printer named, the preview is shown and the task completes at once, so
        // pageCopies and collate are ignored.
        if (string.IsNullOrEmpty(selectedPrinter))
        {
            DevExpressPrintHelper.ShowPrintPreview(window, report);
            return Task.CompletedTask;
        }

        try
        {
            // Copies and collation are set only for more than one copy and not for the "Microsoft
            // Print to PDF" printer; the StartPrint handler applies them to the print document's
            // printer settings.
            if (pageCopies.HasValue && pageCopies > 1 && !selectedPrinter.Equals("Microsoft Print to PDF"))
                {
                    report.PrintingSystem.StartPrint += (sender, e) =>
                    {
                        e.PrintDocument.PrinterSettings.Copies = pageCopies.Value;
                        e.PrintDocument.PrinterSettings.Collate = collate;
                    };
                }
                return report.PrintAsync(selectedPrinter);
            }
        catch (Exception ex)
        {
            // Synchronous failures are returned as a faulted task rather than thrown.
            return Task.FromException(ex);
        }
    }

    /// <summary>
    /// Prints straight to the named printer (no owner window), in the given number of copies.
    /// </summary>
    public static Task PrintReportAsync(this XtraReport report, string printerName, short copies = 1)
        => PrintReportAsync(report, null, printerName, copies);

    /// <summary>
    /// With quickPrint, the report goes straight to the printer and exceptions thrown while
    /// starting are swallowed; otherwise an empty printer name opens the preview.
    /// </summary>
    public static void QuickPrintReport(this XtraReport report, System.Windows.FrameworkElement window = null, bool quickPrint = false, string selectedPrinter = null)
    {
        if (quickPrint)
        {
            try
            {
                report.PrintAsync(selectedPrinter);
            }
            catch
            {
                // ignored
            }
        }
        else
        {
            PrintReportAsync(report, window, selectedPrinter);
        }
    }

    /// <summary>
    /// Each copy is a clone that shares the source's DataSource and is laid out separately, so the
    /// merged report holds copies times the page set; a copies value of 0 prints an empty report.
    /// </summary>
    public static async Task PrintReportCopiesAsync<T>(this T report, System.Windows.FrameworkElement window, int copies = 1, string selectedPrinter = null, bool isVerticalAlignment = false)
        where T : XtraReport, new()
    {
        var reportMerge = new XtraReport();
        // Creates the empty merged document first so that ModifyDocument below has a document to
        // add pages to.
        await reportMerge.CreateDocumentAsync();
        List<XtraReport> reports = new List<XtraReport>();
        for (var i = 0; i < copies; i++)
        {
            var newReport = ReportCopyHelper.Clone(report);
            newReport.DataSource = report.DataSource;

            if (newReport is IVerticalAlignmentReport alignmentReport)
            {
                alignmentReport.IsVerticalAlignment = isVerticalAlignment;
            }

            await newReport.CreateDocumentAsync();
            reports.Add(newReport);
        }

        var pages = reports.SelectMany(r => r.Pages).ToList();
        reportMerge.ModifyDocument(
            x => { x.AddPages(pages); }
        );

        // No owner window is passed, so when no printer is named the preview opens without one.
        await PrintReportAsync(reportMerge, null, selectedPrinter);
    }
}
