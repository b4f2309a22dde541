/*
 * Requests container load tracking reports from the server as rendered streams, report data rows
 * and Excel lists. Domain models are mapped to ContainerLoadOrderDto and ContainerLoadOrderItemDto
 * with ContainerLoadOrderMapper before sending. The ids, DTO and filter methods send their input
 * without mapping. Each model or ids request carries TimeZoneHelper.UtcOffset. LoadExcel only
 * wraps its arguments into a ContainerLoadTrackingReportFilter for CreateListExcelReport.
 */
using System.Threading.Tasks;
using OMS.Core.Base;
using OMS.Domain.Models.ContainerLoadTracking;
using OMS.Models.Shared.ContainerLoadOrder;
using OMS.Models.Shared.Filter.ContainerLoadOrder;
using OMS.Models.Shared.Reports;
using OMS.Remote.Mappers;
using OMS.Reports.DataSources.ContainerLoadTrackingReport;
using OMS.Shared.Common.Helpers;

namespace OMS.Remote.Services.Orders.ContainerLoadOrder;

public class ContainerLoadOrderReportService
{
    private readonly ContainerLoadOrderMapper _mapper;
    private readonly HttpApiClient _httpClient;

    public ContainerLoadOrderReportService(ContainerLoadOrderMapper mapper, HttpApiClient httpClient)
    {
        _mapper = mapper;
        _httpClient = httpClient;
        // Every action name below is resolved relative to these two root segments.
        _httpClient.SetRootSegments("Reports", "ContainerLoadOrderReports");
    }

    public async Task<Stream> CreateReport(ContainerLoadTrackingModel model, IList<ContainerLoadTrackingItemModel> items)
    {
        // Items are mapped one by one through the mapper's method group, and a null items list
        // throws before any request is sent.
        return await _httpClient.PostStream("CreateReport", new ReportRequestModel<ContainerLoadOrderDto, ContainerLoadOrderItemDto>
        {
            Model = _mapper.Map(model),
            Items = items.Select(_mapper.Map).ToList(),
            TimeZoneOffset = TimeZoneHelper.UtcOffset
        });
    }

    public async Task<Stream> CreateReport(IList<long> ids)
    {
        // Only the ids and the offset are sent, with no model content.
        return await _httpClient.PostStream("CreateReportByIds", new ReportRequestByIdsModel { Ids = ids, TimeZoneOffset = TimeZoneHelper.UtcOffset });
    }

    public async Task<ContainerLoadTrackingDataSourceRow> CreateDataSource(ContainerLoadOrderDto model, IList<ContainerLoadOrderItemDto> items)
    {
        var request = new ReportRequestModel<ContainerLoadOrderDto, ContainerLoadOrderItemDto>
        {
            Model = model,
            Items = items.ToList(),
            TimeZoneOffset = TimeZoneHelper.UtcOffset
        };

        return await _httpClient.Post<ReportRequestModel<ContainerLoadOrderDto, ContainerLoadOrderItemDto>, ContainerLoadTrackingDataSourceRow>("CreateDataSource", request);
    }

    public async Task<IList<ContainerLoadTrackingDataSourceRow>> CreateDataSources(IList<long> ids)
    {
        // Unlike BillReportService.CreateDataSources, this uses Post with an IList result rather
        // than PostList. The rows come back as the client deserializes them, with no ToList copy.
        return await _httpClient.Post<ReportRequestByIdsModel, IList<ContainerLoadTrackingDataSourceRow>>("CreateDataSourceByIds", new ReportRequestByIdsModel
        {
            Ids = ids,
            TimeZoneOffset = TimeZoneHelper.UtcOffset
        });
    }

    public async Task<Stream> Create3PlExcelReport(ContainerLoadTrackingModel model, IList<ContainerLoadTrackingItemModel> items)
    {
        // The body is built exactly as in CreateReport, and CreateSoldaVia3PlExcelReport builds it
        // the same way again. Only the action name differs, so a change to the mapping belongs in
        // all three methods.
        return await _httpClient.PostStream("Create3PlExcelReport", new ReportRequestModel<ContainerLoadOrderDto, ContainerLoadOrderItemDto>
        {
            Model = _mapper.Map(model),
            Items = items.Select(_mapper.Map).ToList(),
            TimeZoneOffset = TimeZoneHelper.UtcOffset
        });
    }

    public async Task<Stream> CreateSoldaVia3PlExcelReport(ContainerLoadTrackingModel model, IList<ContainerLoadTrackingItemModel> items)
    {
        return await _httpClient.PostStream("CreateSoldaVia3PlExcelReport", new ReportRequestModel<ContainerLoadOrderDto, ContainerLoadOrderItemDto>
        {
            Model = _mapper.Map(model),
            Items = items.Select(_mapper.Map).ToList(),
            TimeZoneOffset = TimeZoneHelper.UtcOffset
        });
    }

    /// <summary>
    /// The Excel list of the loads the filter finds, with the given columns, and their lines when
    /// showItems is set (CreateListExcelReport).
    /// </summary>
    public Task<Stream> LoadExcel(ContainerLoadOrderFilterModel filter, string[] visibleColumns, bool showItems)
    {
        // The task from CreateListExcelReport is returned directly rather than awaited, so this
        // method adds no async state machine of its own.
        return CreateListExcelReport(new ContainerLoadTrackingReportFilter
        {
            ObjectFilter = filter,
            VisibleColumns = visibleColumns,
            ShowItems = showItems
        });
    }

    public  async Task<Stream> CreateListExcelReport(ContainerLoadTrackingReportFilter filter)
    {
        return await _httpClient.PostStream("CreateContainerLoadTrackingListExcelReport", filter);
    }
}
