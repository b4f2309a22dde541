/*
 * Sends item discount labels to print. The report data source service builds label rows from item
 * ids and an optional warehouse id. PrintDiscountLabelsByIds builds those rows, hands them to the
 * label print provider and returns its result. PrintItemsDiscountLabel takes rows that are already
 * built and either opens a preview of the label layout or starts the label print without waiting
 * for it.
 */
using OMS.Core.Providers;
using OMS.Reports.Client.Services;
using OMS.View.Core.UserControls.Base;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace OMS.Helpers.Report;
public class ItemPrintService
{
    private readonly ReportDataSourceService _reportDataSourceService;
    private readonly LabelPrintProvider _labelPrintProvider;
    private readonly OMS.Reports.ReportDesigner.ReportTypeInitializer _reportTypeInitializer;

    public ItemPrintService(ReportDataSourceService reportDataSourceService,
        LabelPrintProvider labelPrintProvider, OMS.Reports.ReportDesigner.ReportTypeInitializer reportTypeInitializer)
    {
        _reportDataSourceService = reportDataSourceService;
        _labelPrintProvider = labelPrintProvider;
        _reportTypeInitializer = reportTypeInitializer;
    }

    /// <summary>
    /// Prints the rows' discount labels: to the discount label printer, or, for Preview, in a print
    /// preview of the label layout of the printer settings' size.
    /// </summary>
    public void PrintItemsDiscountLabel(OMS.Reports.Printing.PrintDestination destination,
        IList<OMS.Reports.DataSources.ItemDiscountLabelDataSourceRow> dataSources, OMS.Utils.Settings.PrinterSettingsModel printerSettings)
    {
        if (destination == OMS.Reports.Printing.PrintDestination.Preview)
        {
            // A null printerSettings gives a null size, which is passed on as is to choose the
            // label layout.
            var report = _reportTypeInitializer.GetItemDiscountLabel((int?)printerSettings?.ItemDiscountLabelSize);
            report.DataSource = dataSources;
            // The preview is opened with a null owner and the same rows bound to the chosen
            // layout.
            DevExpress.Xpf.Printing.PrintHelper.ShowPrintPreview(null, report);
            return;
        }

        // The print task is not awaited: the method returns at once, and the print's result and
        // any failure are not seen here.
        Microsoft.VisualStudio.Threading.TplExtensions.Forget(_labelPrintProvider.PrintItemDiscountLabel(dataSources));
    }

    public async Task<IList<OMS.Reports.DataSources.ItemDiscountLabelDataSourceRow>> CreateItemDiscountLabelDataSources(IList<long> ids, long? warehouseId)
    {
        return await _reportDataSourceService.BuildDiscountLabelsDataSources(ids, warehouseId);
    }


    public async Task<bool> PrintDiscountLabelsByIds(IList<long> ids, long? warehouseId)
    {
        // Rows are built first and then printed, so an empty or failed build reaches the provider
        // as whatever rows came back.
        var dataSources = await CreateItemDiscountLabelDataSources(ids, warehouseId);
        return await _labelPrintProvider.PrintItemDiscountLabel(dataSources);
    }

}
