// Stand-in for DevExpress WPF printing (DevExpress.Xpf.Printing), written from the callers in this repository.
using System.Windows;
using DevExpress.XtraReports.UI;

namespace DevExpress.Xpf.Printing
{
    /// <summary>Shows a report in a modal preview window over the owner's window.</summary>
    public static class PrintHelper
    {
        public static Window ShowPrintPreview(FrameworkElement owner, XtraReport report)
        {
            if (report == null) throw new ArgumentNullException(nameof(report));
            var window = new Window
            {
                Owner = owner == null ? null : Window.GetWindow(owner),
                Title = string.IsNullOrEmpty(report.Name) ? report.GetType().Name : report.Name,
                WindowStartupLocation = WindowStartupLocation.CenterOwner,
                Tag = report
            };
            window.ShowDialog();
            return window;
        }

        /// <summary>Sends the report straight to the default printer.</summary>
        public static void Print(XtraReport report)
        {
            if (report == null) throw new ArgumentNullException(nameof(report));
            report.Print();
        }

        /// <summary>Shows the report's preview as a dialog over the owner window.</summary>
        public static void ShowPrintPreviewDialog(Window owner, XtraReport report) => ShowPrintPreview(owner, report);
    }
}
