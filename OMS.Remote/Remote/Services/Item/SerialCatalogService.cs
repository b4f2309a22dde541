/*
 * Forwards serial-number catalog operations to the remote SerialCatalog HTTP endpoints and returns
 * the server's replies unchanged. Search fulfils the shared search interface. Validate and
 * BuildErrorReport post spreadsheet rows and return either rows or a report stream, and BulkSave
 * posts rows together with an entity; the code enforces no order among these calls.
 */
using OMS.Core.Base;
using OMS.Models.Shared.Base;
using OMS.Models.Shared.ExcelModels;
using OMS.Models.Shared.Filter.Item;
using OMS.Models.Shared.Item.Item.LotSerial;
using OMS.Remote.Services.Interfaces;

namespace OMS.Remote.Services.Item;

public class SerialCatalogService : ISearchService<SerialNumberCatalogDto, SerialFilter>
{
  private readonly HttpApiClient _httpClient;

  public SerialCatalogService(HttpApiClient httpClient)
  {
    _httpClient = httpClient;
    // Set before any call, so every action name below is relative to this route.
    _httpClient.SetRootSegments("SerialCatalog");
  }

  public async Task<IList<SerialNumberCatalogDto>> Search(SerialFilter filter)
  {
    var resp = await _httpClient.PostList<SerialFilter, SerialNumberCatalogDto>("Search", filter);
    return resp.List;
  }

  public async Task<bool> BulkSave(IList<SerialNumberCatalogExcelInfo> items, NameDto entity)
  {
    // Rows and entity travel together because one POST body has to carry both.
    var request = new SerialCatalogBulkSaveDto() { Items = items, Entity = entity };
    var resp = await _httpClient.Post<SerialCatalogBulkSaveDto, bool>("BulkSave", request);
    return resp;
  }

  public async Task<IList<SerialNumberCatalogExcelInfo>> Validate(IList<SerialNumberCatalogExcelInfo> items)
  {
    // The result is the list the server returns, not the rows passed in.
    var resp = await _httpClient.PostList<IList<SerialNumberCatalogExcelInfo>, SerialNumberCatalogExcelInfo>("Validate", items);

    return resp.List;
  }

  public async Task<Stream> BuildErrorReport(IList<SerialNumberCatalogExcelInfo> rows)
  {
    // The stream is handed back as received and is not disposed here, so the caller owns it.
    var resp = await _httpClient.PostStream("BuildErrorReport", rows);

    return resp;
  }
}
