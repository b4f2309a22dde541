/*
 * Performs the last step of box label printing: it either sends a report to a named printer
 * asynchronously or opens the print preview for an owner element.
 */
using DevExpress.Xpf.Printing;
using DevExpress.XtraReports.UI;
using System.Threading.Tasks;
using System.Windows;

namespace OMS.Core.Providers.BoxLabel;

public class BoxLabelReportPrintExecutor : IBoxLabelReportPrintExecutor
{
    public async Task Print(XtraReport report, string printerName)
    {
        // Resumes on the captured context after printing.
        await report.PrintAsync(printerName).ConfigureAwait(true);
    }

    public Task ShowPreview(XtraReport report, FrameworkElement ownerWindow)
    {
        PrintHelper.ShowPrintPreview(ownerWindow, report);
        return Task.CompletedTask;
    }
}
