/*
 * Asks a remote report API to build production schedule pick-list reports, either as a rendered
 * stream or as a data-source row, from either full BOM pick items or just their ids. The
 * constructor fixes the route root once, so each method only names its action and posts a request
 * that also carries the local UTC offset.
 */
using OMS.Core.Base;
using OMS.Models.Schedule.Common;
using OMS.Models.Shared.Reports;
using OMS.Reports.DataSources.ProductionSchedule;
using OMS.Shared.Common.Helpers;

namespace OMS.Schedule.Production.Services;
public class ProductionScheduleReportService
{
    private readonly HttpApiClient _httpClient;

    public ProductionScheduleReportService(HttpApiClient httpClient)
    {
        _httpClient = httpClient;
        // The segments are set on the injected client itself, so all four calls below resolve
        // under them.
        _httpClient.SetRootSegments(["Reports", "ProductionScheduleReports"]);
    }

    public async Task<Stream> CreateReport(IList<ScheduleItemBOMPickInfoDto> items)
    {
        // Sends the full item list; the ids overload below sends only ids to a separate action.
        return await _httpClient.PostStream("CreateReport", new ReportRequestModel<dynamic, ScheduleItemBOMPickInfoDto>
        {
            Items = items,
            TimeZoneOffset = TimeZoneHelper.UtcOffset
        });
    }

    public async Task<Stream> CreateReport(IList<long> ids)
    {
        return await _httpClient.PostStream("CreateReportByIds", new ReportRequestByIdsModel
        {
            Ids = ids,
            TimeZoneOffset = TimeZoneHelper.UtcOffset
        });
    }

    public async Task<ProductionSchedulePickListDataSourceRow> CreateDataSource(IList<ScheduleItemBOMPickInfoDto> items)
    {
        return await _httpClient.Post<ReportRequestModel<dynamic, ScheduleItemBOMPickInfoDto>, ProductionSchedulePickListDataSourceRow>("CreateDataSource", new ReportRequestModel<dynamic, ScheduleItemBOMPickInfoDto>
        {
            Items = items,
            TimeZoneOffset = TimeZoneHelper.UtcOffset
        });
    }

    public async Task<ProductionSchedulePickListDataSourceRow> CreateDataSource(IList<long> ids)
    {
        // Same id payload as the stream overload, but the response is deserialized into a row
        // instead of returned as a stream.
        return await _httpClient.Post<ReportRequestByIdsModel, ProductionSchedulePickListDataSourceRow>("CreateDataSourceByIds", new ReportRequestByIdsModel
        {
            Ids = ids,
            TimeZoneOffset = TimeZoneHelper.UtcOffset
        });
    }
}
