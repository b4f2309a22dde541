/*
 * Declares showing a DevExpress report preview over an owner element, or printing to an optional
 * printer.
 */
using DevExpress.XtraReports.UI;
using System.Windows;

namespace OMS.Core.Providers.BoxLabel;

public interface IBoxLabelReportPrintExecutor
{
	Task ShowPreview(XtraReport report, FrameworkElement ownerWindow);

	Task Print(XtraReport report, string? printerName);
}
