/*
 * Turns calls about inventory locations into HTTP requests on the injected HttpApiClient, under
 * the root segments "Dictionaries" and "InventoryLocation" that the constructor sets. Each method
 * packs its arguments into a filter, a parameter model or an anonymous object. It then makes one
 * call to Get, Post, PostList or GetList, with the action name as a string. For list calls it
 * unwraps the response's List property. The one shared state is the client, so the constructor
 * must run before any call. Search is the member that serves the ISearchService contract.
 */
using OMS.Core.Base;
using OMS.Domain.Models.Filter;
using OMS.Models.Shared;
using OMS.Models.Shared.Base;
using OMS.Models.Shared.Filter.InventoryLocation;
using OMS.Models.Shared.Filter.Item;
using OMS.Models.Shared.InventoryLocation;
using OMS.Models.Shared.InventoryLocation.Params;
using OMS.Remote.Services.Interfaces;

namespace OMS.Remote.Services;

public class InventoryLocationService : ISearchService<InventoryLocationListDto, InventoryLocationFilter>
{
    private readonly HttpApiClient _httpClient;

    public InventoryLocationService(HttpApiClient httpClient)
    {
        _httpClient = httpClient;
        // The root segments are set once, on the injected client, and every action name passed
        // below is used together with them.
        _httpClient.SetRootSegments("Dictionaries", "InventoryLocation");
    }

    public async Task<IList<InventoryLocationDto>> SearchForReceive(InventoryReceiveLocationFilter filter)
    {
        // ToList copies the response's List into a new list, so the caller gets a list it can
        // change without touching the response object; most list methods below follow this
        // pattern.
        var result = await _httpClient.PostList<InventoryReceiveLocationFilter, InventoryLocationDto>("SearchForReceive", filter);
        return result.List.ToList();
    } 
    
    public async Task<IList<InventoryLocationDto>> LoadAll(SearchFilterModel filter)
    {
        var result = await _httpClient.PostList<SearchFilterModel, InventoryLocationDto>("LoadAll", filter);
        return result.List.ToList();
    }

    public async Task<IList<InventoryLocationDto>> SearchForReturn(InventoryReturnLocationFilter filter)
    {
        var result = await _httpClient.PostList<InventoryReturnLocationFilter, InventoryLocationDto>("SearchForReturn", filter);
        return result.List.ToList();
    }

    public async Task<IList<InventoryLocationDto>> LoadByIds(IList<long> ids, long? itemId, long? uomId = null)
    {
        // itemId and uomId travel with the ids in one model, so one request serves any number of
        // locations; uomId is left null unless given.
        var loadByIdsModel = new LoadInventoryLocationsByIdsModel() {Ids = ids, ItemId = itemId, UomId = uomId};
        var result = await _httpClient.PostList<LoadInventoryLocationsByIdsModel, InventoryLocationDto>("LoadByIds", loadByIdsModel);
        return result.List.ToList();
    }

    public async Task<InventoryLocationDto> LoadById(long id, long? itemId = null, long? uomId = null)
    {
        // The single id becomes a one-element list, so this goes through the same LoadByIds
        // endpoint; FirstOrDefault gives the first returned location, or null when the server
        // returns none.
        var result = await LoadByIds(new List<long>() { id}, itemId, uomId);
        return result?.FirstOrDefault();
    }

    public async Task<IList<InventoryLocationDto>> LoadDefaultByWarehouse(long warehouseId, IList<long> itemIds, InventoryLocationsUsingType type)
    {
        // The itemIds argument is stored in the model's Ids property, next to the warehouse id and
        // the using type.
        var param = new LoadDefaultByWarehouseParameter() {WarehouseId = warehouseId, Ids = itemIds, Type = type};
        var result = await _httpClient.PostList<LoadDefaultByWarehouseParameter, InventoryLocationDto>("LoadDefaultByWarehouse", param);
        return result.List.ToList();
    }

    public async Task<bool> NameUnique(long? id, long warehouseId, string name)
    {
        // id is nullable and is sent as null when absent, together with the warehouse id and the
        // name, as a query object; the server's bool is returned as is.
        return await _httpClient.Get<object, bool>("NameUnique", new {id, warehouseId, name});
    }

    public async Task<InventoryLocationEditDto> Save(InventoryLocationEditDto model)
    {
        return await _httpClient.Post<InventoryLocationEditDto, InventoryLocationEditDto>("Save", model);
    }

    /// <summary>
    /// The location as its editor shows it (Get); null without an id.
    /// </summary>
    public async Task<InventoryLocationEditDto> GetForEdit(long? id)
    {
        return id == null ? null : await Get(id.Value);
    }

    public async Task<InventoryLocationEditDto> Get(long id)
    {
        // Called by GetForEdit once it has a non-null id; the id is sent as an anonymous query
        // object.
        return await _httpClient.Get<object, InventoryLocationEditDto>("Get", new {id});
    }

    public async Task<IList<InventoryLocationListDto>> Search(InventoryLocationFilter filter)
    {
        // Unlike the other list methods, this returns the response's List itself without copying
        // it, which is the result the ISearchService contract exposes.
        var result = await _httpClient.PostList<InventoryLocationFilter, InventoryLocationListDto>("Search", filter);
        return result.List;
    }

    public async Task<IList<ItemStockInfoModel>> LoadInStockForLocations(IList<KeyValuePair<long, long>> idPairs, long? warehouseId)
    {
        // Each pair is a KeyValuePair of two longs; the whole list goes in one parameter model
        // with the optional warehouse id.
        var param = new LoadInStockForLocationsParam() {IdPairs = idPairs, WarehouseId = warehouseId};
        var result = await _httpClient.PostList<LoadInStockForLocationsParam, ItemStockInfoModel>("LoadInStockForLocations", param);
        return result.List.ToList();
    }

    public async Task<IList<InventoryLocationQtyDto>> SearchByItem(InventoryLocationItemFilter filter)
    {
        var result = await _httpClient.PostList<InventoryLocationItemFilter, InventoryLocationQtyDto>("SearchByItem", filter);
        return result.List.ToList();
    }

    public async Task<IList<InventoryLocationQtyDto>> LoadForItemByIds(IList<KeyValuePair<long, long>> idPairs)
    {
        // The pair list itself is the request body, with no wrapping model;
        // LoadLocationForItemByIds sends the same shape but gets location DTOs back instead of
        // quantity rows.
        var result = await _httpClient.PostList<IList<KeyValuePair<long, long>>, InventoryLocationQtyDto>("LoadForItemByIds", idPairs);
        return result.List.ToList();
    }

    public async Task<IList<InventoryLocationDto>> SearchForAdjustment(InventoryReturnLocationFilter filter)
    {
        // Takes the same filter type as SearchForReturn but calls its own SearchForAdjustment
        // action.
        var result = await _httpClient.PostList<InventoryReturnLocationFilter, InventoryLocationDto>("SearchForAdjustment", filter);
        return result.List.ToList();
    }

    public async Task<IList<InventoryLocationDto>> LoadLocationForItemByIds(IList<KeyValuePair<long, long>> idPairs)
    {
        var result = await _httpClient.PostList<IList<KeyValuePair<long, long>>, InventoryLocationDto>("LoadLocationForItemByIds", idPairs);
        return result.List.ToList();
    }

    public async Task<IList<InventoryLocationListDto>> GetAllByWarehouse(long warehouseId)
    {
        // Uses GetList with the warehouse id in a query object, not a posted body.
        var result = await _httpClient.GetList<object, InventoryLocationListDto>("GetAllByWarehouse", new {warehouseId});
        return result.List.ToList();
    }

    public async Task<IList<InventoryLocationDto>> SearchForMove(InventoryReceiveLocationFilter filter)
    {
        // Takes the same filter type as SearchForReceive but calls the SearchForMove action.
        var result = await _httpClient.PostList<InventoryReceiveLocationFilter, InventoryLocationDto>("SearchForMove", filter);
        return result.List.ToList();
    }

    public async Task<bool> CanSetCoreLocation(long? locationId, long warehouseId)
    {
        return await _httpClient.Get<object, bool>("CanSetCoreLocation", new {locationId, warehouseId});
    }

    public async Task<InventoryLocationListDto> LoadDefaultPalletLocationByWarehouseAsync(long warehouseId)
    {
        return await _httpClient.Get<object, InventoryLocationListDto>("LoadDefaultPalletLocationByWarehouse", new {warehouseId});
    }

    public async Task<InventoryLocationListDto> LoadDefaultReceiveLocationByWarehouseAsync(long warehouseId)
    {
        return await _httpClient.Get<object, InventoryLocationListDto>("LoadDefaultReceiveLocationByWarehouse", new {warehouseId});
    }

    public async Task<bool> TryDeleteLocations(IList<long> ids)
    {
        // All ids go in one IdsModel, and the server answers with a single bool for the whole
        // batch.
        return await _httpClient.Post<IdsModel, bool>("TryDeleteLocations", new IdsModel() { Ids = ids });
    }
    
    public async Task<long?> LoadInventoryLocationAsDefault(IList<long> ids)
    {
        // The result is a nullable long, so a null from the server comes through as null.
        return await _httpClient.Post<IdsModel, long?>("LoadInventoryLocationAsDefault", new IdsModel { Ids = ids });
    }

    public async Task<bool> HasItems(long id)
    {
        return await _httpClient.Get<object, bool>("HasItems", new {id});
    }
}
