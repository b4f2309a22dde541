/*
 * Stores and loads one layout setting of type T per table id. The value goes over the wire as a
 * JSON string, serialized with Newtonsoft.Json.
 */
using Newtonsoft.Json;
using OMS.Core.Base;
using OMS.Models.Shared.LayoutManager;

namespace OMS.Remote.Services;

public class LayoutManagerService<T>
{
    private readonly HttpApiClient _httpClient;

    public LayoutManagerService(HttpApiClient httpClient)
    {
        _httpClient = httpClient;
        _httpClient.SetRootSegments("LayoutManger");
    }

    public async Task<T> GetData(string tableId)
    {
        // Only deserialization is inside the try block. An exception from this Get call is not
        // caught by it.
        var res = await _httpClient.Get<object, string>("GetData", new {tableId});
        try
        {
            return JsonConvert.DeserializeObject<T>(res);
        }
        catch
        {
            // If the stored text does not deserialize to T, the result is default(T) rather than
            // an exception.
            return default;
        }
    }
    
    public async Task<bool> SaveData(string tableId, T data)
    {
        // The data is serialized to JSON here, which is the same text GetData later deserializes
        // back into T.
        var model = new LayoutManagerSaveSettingsDto { TableId = tableId, DataJSON = JsonConvert.SerializeObject(data) };
        return await _httpClient.Post<LayoutManagerSaveSettingsDto, bool>("SaveData", model);
    }
}
