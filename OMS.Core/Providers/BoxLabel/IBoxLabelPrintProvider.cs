/*
 * Declares asynchronous printing of box label rows, with an owner WPF element, optional size and
 * chosen printer.
 */
using OMS.Models.Shared.Enums.LabelSize;
using OMS.Reports.DataSources.Label.BoxLabel;
using System.Windows;

namespace OMS.Core.Providers.BoxLabel;

public interface IBoxLabelPrintProvider
{
	Task PrintBoxLabels(FrameworkElement ownerWindow, IList<BoxLabelDataSource> rows, BoxLabelSize? size, string selectedPrinter);
}
