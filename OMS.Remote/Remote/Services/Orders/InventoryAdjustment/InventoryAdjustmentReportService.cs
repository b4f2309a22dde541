/*
 * Client-side calls for inventory adjustment reports, under the Reports/InventoryAdjustmentReports
 * root that the constructor sets on the injected client. One method fetches a single data-source
 * row for a set of adjustment ids. The others post a list filter and get back an Excel stream.
 * ExportToExcel only wraps the list filter in a ReportFilter typed as Excel and delegates to
 * CreateInventoryAdjustmentExcelReport.
 */
using OMS.Core.Base;
using OMS.Models.Shared.Item.Filters;
using OMS.Models.Shared.InventoryAdjustment;
using OMS.Models.Shared.Base;
using OMS.Reports.DataSources.InventoryAdjustment;

namespace OMS.Remote.Services.Orders.InventoryAdjustment;

public class InventoryAdjustmentReportService
{
    private readonly HttpApiClient _httpClient;

    public InventoryAdjustmentReportService(HttpApiClient httpClient)
    {
        _httpClient = httpClient;
        _httpClient.SetRootSegments(["Reports", "InventoryAdjustmentReports"]);
    }

    /// <summary>
    /// Several ids produce one row, not one row per id; the ids are wrapped in an IdsModel before
    /// posting.
    /// </summary>
    public async Task<InventoryAdjustmentDataSourceRow> CreateDataSource(IList<long> ids)
    {
        var model = new IdsModel { Ids = ids };

        var row = await _httpClient.Post<IdsModel, InventoryAdjustmentDataSourceRow>("CreateDataSourceByIds", model);

        return row;
    }

    public async Task<Stream> CreateInventoryAdjustmentExcelReport(ReportFilter<InventoryAdjustmentListFilter> filter)
    {
        var report = await _httpClient.PostStream("CreateInventoryAdjustmentExcelReport", filter);

        return report;
    }

    /// <summary>
    /// The spreadsheet of the adjustments the list filter finds; the caller disposes the stream.
    /// </summary>
    public Task<Stream> ExportToExcel(InventoryAdjustmentListFilter filter)
    {
        return CreateInventoryAdjustmentExcelReport(new ReportFilter<InventoryAdjustmentListFilter>
        {
            ObjectFilter = filter,
            ReportType = ReportExportType.Excel
        });
    }
}
