/*
 * Fetches work order raw material reports as streams from endpoints under the Reports root. The
 * three Excel builders share one filter type and differ only in the stage-specific endpoint they
 * post to.
 */
using OMS.Core.Base;
using OMS.Models.Shared.Filter.Reports.WorkOrder;

namespace OMS.Remote.Services.Reports;

public class WorkOrderRawMaterialReportService
{
    private readonly HttpApiClient _httpClient;

    public WorkOrderRawMaterialReportService(HttpApiClient httpClient)
    {
        _httpClient = httpClient;

        // Only one root segment is set here, unlike the other report services, so endpoint names
        // resolve directly under Reports.
        _httpClient.SetRootSegments("Reports");
    }

    public async Task<Stream> BuildRequestStageRawMaterialExcelReport(WorkOrderRawMaterialInventoryReportFilter filter)
    {
        // The stream is passed straight through from PostStream and nothing here disposes it, so
        // the receiver must.
        return await _httpClient.PostStream<WorkOrderRawMaterialInventoryReportFilter>("BuildRequestStageRawMaterialExcelReport", filter);
    }

    public async Task<Stream> BuildScheduleStageRawMaterialExcelReport(WorkOrderRawMaterialInventoryReportFilter filter)
    {
        return await _httpClient.PostStream<WorkOrderRawMaterialInventoryReportFilter>("BuildScheduleStageRawMaterialExcelReport", filter);
    }

    public async Task<Stream> BuildInProductionRawMaterialExcelReport(WorkOrderRawMaterialInventoryReportFilter filter)
    {
        return await _httpClient.PostStream<WorkOrderRawMaterialInventoryReportFilter>("BuildInProductionRawMaterialExcelReport", filter);
    }

    /// <summary>
    /// The PDF report of the raw materials the work orders of the filtered production line
    /// schedule require; the caller owns the stream.
    /// </summary>
    public async Task<Stream> GetWorkOrderRawMaterialRequirementsPdfReport(WorkOrderRawMaterialsRequestDto request)
    {
        return await _httpClient.PostStream<WorkOrderRawMaterialsRequestDto>("GetWorkOrderRawMaterialRequirementsPdfReport", request);
    }
}
