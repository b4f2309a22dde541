/*
 * Forwards vendor type dictionary operations to a remote HTTP API through HttpApiClient, with no
 * offline fallback. The constructor sets the root segments on the client, and each method then
 * supplies only its action name. Lookups by id send an anonymous query object, while writes and
 * id-list loads post a typed body.
 */
using OMS.Core.Base;
using OMS.Models.Shared.Base.Filter;
using OMS.Models.Shared.Dictionaries.VendorType;
using OMS.Remote.Services.Interfaces;

namespace OMS.Remote.Services.Dictionaries;

public class VendorTypeService : ISearchService<VendorTypeDto, NameFilter>
{
    private readonly HttpApiClient _httpClient;

    public VendorTypeService(HttpApiClient httpClient)
    {
        _httpClient = httpClient;
        // Set once here; every method below passes only an action name such as "Search" or "Save".
        _httpClient.SetRootSegments("Dictionaries", "VendorType");
    }

    public async Task<IList<VendorTypeDto>> Search(NameFilter filter)
    {
        return (await _httpClient.PostList<NameFilter, VendorTypeDto>("Search", filter)).List;
    }

    public async Task<long> Save(VendorTypeDto model)
    {
        return await _httpClient.Post<VendorTypeDto, long>("Save", model);
    }

    public async Task<bool> Delete(long id)
    {
        // Sends the id inside an IdModel body, not as a query object like IsInUse and Get.
        return await _httpClient.Post<Models.Shared.Base.IdModel, bool>("Delete", new Models.Shared.Base.IdModel { Id = id });
    }

    public async Task<bool> IsInUse(long id)
    {
        return await _httpClient.Get<object, bool>("IsInUse", new { id });
    }

    public async Task<bool> NameUnique(long? id, string name)
    {
        return await _httpClient.Get<object, bool>("NameUnique", new { id, name });
    }

    public async Task<VendorTypeDto> Get(long id)
    {
        return await _httpClient.Get<object, VendorTypeDto>("Get", new { id });
    }

    public async Task<IList<VendorTypeDto>> LoadByIds(IList<long> ids)
    {
        // ToList copies the server's list into a new List, whereas Search returns the server's
        // list as is.
        return (await _httpClient.PostList<Models.Shared.Base.IdsModel, VendorTypeDto>("LoadByIds", new Models.Shared.Base.IdsModel { Ids = ids })).List.ToList();
    }
}
