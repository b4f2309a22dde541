/*
 * Wraps the server's ItemBarcode actions under the item root. Barcodes are loaded for one item id
 * through a GET query, or for many ids or a filter through POSTs. The class also saves and removes
 * barcodes and checks whether a barcode is unique. Each list call returns a copy of the response
 * List. ExecuteForSupportedServiceAsync does not touch the HTTP client; it resolves a service from
 * the IoC container provider's current container and runs the caller's action on it.
 */
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using OMS.Core.Base;
using OMS.Models.Shared.Base;
using OMS.Models.Shared.Base.Filter;
using OMS.Models.Shared.Item.Barcode;

namespace OMS.Remote.Services.Item;

public class ItemBarcodeService
{
    private readonly HttpApiClient _httpClient;

    public ItemBarcodeService(HttpApiClient httpClient)
    {
        _httpClient = httpClient;

        _httpClient.SetRootSegments("item", "ItemBarcode");
    }

    public async Task<IList<ItemBarcodeDto>> LoadByItemId(long itemId)
    {
        // The anonymous object carries itemId as the query value for the GET request.
        return (await _httpClient.GetList<object, ItemBarcodeDto>("LoadByItemId", new { itemId })).List.ToList();
    }
    
    public async Task<IList<ItemBarcodeDto>> LoadByItemIds(IList<long> itemIds)
    {
        return (await _httpClient.PostList<IdsModel, ItemBarcodeDto>("LoadByItemIds", new IdsModel { Ids = itemIds })).List.ToList();
    }

    public async Task<IList<ItemBarcodeDto>> Search(BaseFilter filter)
    {
        return (await _httpClient.PostList<BaseFilter, ItemBarcodeDto>("Search", filter)).List.ToList();
    }

    public async Task<bool> Save(IList<ItemBarcodeDto> barcodes)
    {
        return await _httpClient.Post<IList<ItemBarcodeDto>, bool>("Save", barcodes);
    }

    public async Task<bool> Remove(IList<long> ids)
    {
        return await _httpClient.Post<IdsModel, bool>("Remove", new IdsModel { Ids = ids });
    }

    public async Task<bool> BarcodeUnique(long? id, string barcode)
    {
        // id is nullable and goes into the query along with barcode, and the server's bool is
        // returned unchanged.
        return await _httpClient.Get<object, bool>("BarcodeUnique", new { id, barcode });
    }

    /// <summary>
    /// Runs the action on the application's service of type T (e.g. BrandService or
    /// CategoryService, which the barcode lookup also needs), taken from the container.
    /// </summary>
    public async Task ExecuteForSupportedServiceAsync<T>(Func<T, Task> action) where T : class
    {
        var service = MireDex.Common.IoC.IocContainerProvider.Instance.CurrentContainer.GetInstance<T>();

        await action(service);
    }
}
