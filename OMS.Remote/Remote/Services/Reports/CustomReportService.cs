/*
 * Remote access to saved custom report templates under the Reports/CustomReport root set in the
 * constructor. It loads them by filter, by id or by document types, and also saves and deletes
 * them, each through a single call.
 */
using OMS.Core.Base;
using OMS.Models.Shared.Base;
using OMS.Models.Shared.Reports;

namespace OMS.Remote.Services.Reports;

public class CustomReportService
{
    private readonly HttpApiClient _httpClient;

    public CustomReportService(HttpApiClient httpClient)
    {
        _httpClient = httpClient;
        _httpClient.SetRootSegments("Reports", "CustomReport");
    }

    public async Task<CustomReportDto> LoadById(long? id)
    {
        // This reuses the filtered Load endpoint with only Id set and takes the first row. With no
        // match it returns null, and the ! only silences the nullable warning.
        return (await _httpClient.PostList<CustomReportFilter, CustomReportDto>("Load", new CustomReportFilter { Id = id })).List.FirstOrDefault()!;
    }

    public async Task<IList<CustomReportDto>> Load(CustomReportFilter filter)
    {
        return (await _httpClient.PostList<CustomReportFilter, CustomReportDto>("Load", filter)).List;
    }

    /// <summary>
    /// The saved custom report templates for the kinds of documents, of the warehouse.
    /// </summary>
    public async Task<IList<CustomReportDto>> GetForDocuments(IList<OMS.Shared.Common.Enums.CustomReportDocumentSettingsType> documentTypes, long? warehouseId)
    {
        // The endpoint name comes from nameof, so renaming this method also changes the endpoint
        // it calls.
        return (await _httpClient.PostList<object, CustomReportDto>(nameof(GetForDocuments), new { DocumentTypes = documentTypes, WarehouseId = warehouseId })).List;
    }

    public async Task<long?> Save(CustomReportDto dto)
    {
        return await _httpClient.Post<CustomReportDto, long?>("Save", dto);
    }

    public async Task<bool> Delete(IdModel dto)
    {
        return await _httpClient.Post<IdModel, bool>("Delete", dto);
    }
}
