/*
 * Client-side wrapper for the item class dictionary under Dictionaries/ItemClass, sending each
 * call to one named action on the shared HttpApiClient. Reads return DTOs or the response's List
 * directly. The bulk check and the bulk delete each send a list of ids in one IdsModel body.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using OMS.Core.Base;
using OMS.Models.Shared.Base;
using OMS.Models.Shared.Dictionaries.ItemClass;
using OMS.Models.Shared.Filter;
using OMS.Remote.Services.Interfaces;
using OMS.Server.ApiResponse.Shared.Models;

namespace OMS.Remote.Services.Dictionaries;

public class ItemClassService : ISearchService<ItemClassDto, ItemClassesFilter>
{
    private readonly HttpApiClient _httpClient;

    public ItemClassService(HttpApiClient httpClient)
    {
        _httpClient = httpClient;
        httpClient.SetRootSegments("Dictionaries", "ItemClass");
    }

    public async Task<IList<ItemClassDto>> Search(ItemClassesFilter filter)
    {
        var response = await _httpClient.PostList<ItemClassesFilter, ItemClassDto>("Search", filter);

        return response.List;
    }

    public async Task<IList<ItemClassDto>> GetAll()
    {
        // An empty anonymous object is passed as the query, so GetAll is called with no
        // parameters.
        var response = await _httpClient.GetList<object, ItemClassDto>("GetAll", new { });
        return response.List;
    }

    public async Task<IList<NameDescriptionDto>> GetAllShort()
    {
        // Calls the same GetAll action as the method above but decodes each item as a
        // NameDescriptionDto.
        var response = await _httpClient.GetList<object, NameDescriptionDto>("GetAll", new { });

        return response.List;
    }

    public async Task<ItemClassDto> Save(ItemClassDto model)
    {
        // Returns the stored ItemClassDto itself, not an id as the Save methods of the other
        // services do.
        return await _httpClient.Post<ItemClassDto, ItemClassDto>("Save", model);
    }

    public async Task<bool> NameUnique(long? id, string name)
    {
        return await _httpClient.Get<object, bool>("NameUnique", new { id, name });
    }

    public async Task<ItemClassDto> Get(long id)
    {
        return await _httpClient.Get<object, ItemClassDto>("Get", new { id });
    }

    public async Task<bool> AreInUse(IList<long> ids)
    {
        // A single bool answers for the whole id list in one POST.
        return await _httpClient.Post<IdsModel, bool>("AreInUse", new IdsModel { Ids = ids });
    }

    public async Task<bool> DeleteByIds(IList<long> ids)
    {
        return await _httpClient.Post<IdsModel, bool>("DeleteByIds", new IdsModel { Ids = ids });
    }
}
