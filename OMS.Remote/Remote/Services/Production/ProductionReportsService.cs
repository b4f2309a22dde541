/*
 * Requests production report files. Each method posts a model to the client under the
 * "Reports"/"ProductionReports" root segments and returns the response body as a Stream.
 */
using OMS.Core.Base;
using OMS.Models.Shared.Base;
using OMS.Models.Shared.ProductionRequest.Reports;

namespace OMS.Remote.Services.Production;

public class ProductionReportsService
{
    private readonly HttpApiClient _httpClient;

    public ProductionReportsService(HttpApiClient httpClient)
    {
        _httpClient = httpClient;
        _httpClient.SetRootSegments("Reports", "ProductionReports");
    }

    public async Task<Stream> BuildSizeReportStream(IList<ProductionRequestExcelGroupModel> groupsList, IList<NameDto> prodRequestNumbersList)
    {
        // Both lists travel together in one ProductionRequestExcelReportModel.
        return await _httpClient.PostStream("BuildSizeReportStream", new ProductionRequestExcelReportModel
        {
            GroupsList = groupsList,
            ProdRequestNumbersList = prodRequestNumbersList
        });
    }

    public async Task<Stream> CreateProductionRequestMarkerReport(long[] ids)
    {
        // The ids array is wrapped in an IdsModel body.
        return await _httpClient.PostStream("CreateProductionRequestMarkerReport", new IdsModel { Ids = ids });
    }
}
