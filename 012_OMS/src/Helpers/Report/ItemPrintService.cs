using OMS.Core.Providers;
using OMS.Reports.Client.Services;
using OMS.View.Core.UserControls.Base;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace OMS.Helpers.Report;
/// <summary>
/// Builds discount-label rows for items and sends them to the label printer.
/// </summary>
public class ItemPrintService
{
    private readonly ReportDataSourceService _reportDataSourceService;
    private readonly LabelPrintProvider _labelPrintProvider;

    public ItemPrintService(ReportDataSourceService reportDataSourceService,
        LabelPrintProvider labelPrintProvider)
    {
        _reportDataSourceService = reportDataSourceService;
        _labelPrintProvider = labelPrintProvider;
    }

    public async Task<IList<OMS.Reports.DataSources.ItemDiscountLabelDataSourceRow>> CreateItemDiscountLabelDataSources(IList<long> ids, long? warehouseId)
    {
        return await _reportDataSourceService.BuildDiscountLabelsDataSources(ids, warehouseId);
    }


    /// <summary>
    /// The result is whatever the label provider reports; this method adds no check of its own for
    /// an empty id list.
    /// </summary>
    public async Task<bool> PrintDiscountLabelsByIds(IList<long> ids, long? warehouseId)
    {
        var dataSources = await CreateItemDiscountLabelDataSources(ids, warehouseId);
        return await _labelPrintProvider.PrintItemDiscountLabel(dataSources);
    }

}
