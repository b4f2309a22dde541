/*
 * Client for the server's shipment-port dictionary, one HTTP call per method, through an injected
 * client pointed at its root segments in the constructor. Ports can be saved alone through Save,
 * or created and updated together with a list of warehouse ids through Create and UpdateById.
 * Those two wrap the port and the ids in one anonymous request object. Search sends the
 * ShipmentPortFilter unchanged.
 */
using OMS.Core.Base;
using OMS.Models.Shared;
using OMS.Models.Shared.Base;
using OMS.Models.Shared.Dictionaries.Shipment;
using OMS.Remote.Services.Interfaces;

namespace OMS.Remote.Services.Dictionaries;

public class ShipmentPortService : ISearchService<ShipmentPortDto, ShipmentPortFilter>
{
    private readonly HttpApiClient _httpClient;

    public ShipmentPortService(HttpApiClient httpClient)
    {
        _httpClient = httpClient;
        _httpClient.SetRootSegments("Dictionaries", "ShipmentPort");
    }

    public async Task<IList<ShipmentPortDto>> Search(ShipmentPortFilter filter)
    {
        var ports = await _httpClient.PostList<ShipmentPortFilter, ShipmentPortDto>("Search", filter);
        return ports.List;
    }

    public async Task<ShipmentPortDto> Save(ShipmentPortDto model)
    {
        var port = await _httpClient.Post<ShipmentPortDto, ShipmentPortDto>("Save", model);
        return port;
    }

    public async Task<bool> NameUnique(long? id, string name)
    {
        return await _httpClient.Get<object, bool>("NameUnique", new { id, name });
    }

    public async Task<ShipmentPortDto> Get(long id)
    {
        return await _httpClient.Get<object, ShipmentPortDto>("Get", new { id });
    }

    /// <summary>
    /// Creates a port linked to the given warehouses; null when the server saved nothing.
    /// </summary>
    public async Task<ShipmentPortDto> Create(ShipmentPortDto model, List<long?> warehouseIds)
    {
        // The body has two members, model and warehouseIds. The warehouse ids are nullable longs,
        // so the list is sent with any nulls it holds.
        return await _httpClient.Post<object, ShipmentPortDto>("Create", new { model, warehouseIds });
    }

    /// <summary>
    /// Updates the port with this id and replaces its warehouse links.
    /// </summary>
    public async Task<ShipmentPortDto> UpdateById(long? id, ShipmentPortDto model, List<long?> warehouseIds)
    {
        // Here the id travels beside the model rather than inside it, together with the warehouse
        // id list.
        return await _httpClient.Post<object, ShipmentPortDto>("UpdateById", new { id, model, warehouseIds });
    }

    public async Task<bool> IsInUse(long id)
    {
        return await _httpClient.Get<object, bool>("IsInUse", new { id });
    }

    public async Task<bool> DeleteById(long id)
    {
        return await _httpClient.Post<IdModel, bool>("DeleteById", new IdModel { Id = id });
    }
}
