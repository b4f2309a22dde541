/*
 * Client-side wrapper for the server's VendorItems endpoints, which handle the links between
 * vendors and items. Each public method follows the same path: it builds or maps a request object,
 * sends it through the shared HttpApiClient with GET or POST under a route name, and maps the
 * returned transfer objects into domain models with VendorItemsMapper or OrderNoteMapper. The
 * constructor fixes the client's root segments, so every later call passes only the final route
 * name. Calls are independent and need no particular order.
 */
using OMS.Core.Base;
using OMS.Domain.Models.Filter;
using OMS.Domain.Models.Note;
using OMS.Domain.Models.PurchaseOrders;
using OMS.Domain.Models.VendorItems;
using OMS.Models.Shared;
using OMS.Models.Shared.Base;
using OMS.Models.Shared.ExcelModels;
using OMS.Models.Shared.ExcelModels.VendorItem;
using OMS.Models.Shared.Filter.Vendor;
using OMS.Models.Shared.Vendor;
using OMS.Models.Shared.VendorItem.Params;
using OMS.Remote.Mappers;
using OMS.Remote.Mappers.Vendor;
using OMS.Remote.Services.Interfaces;
using OMS.Shared.Common.Enums;
using VendorItemsMapper = OMS.Remote.Mappers.Vendor.VendorItemsMapper;

namespace OMS.Remote.Services;

/// <summary>
/// Serves as the search service for linked item-vendor models filtered by VendorItemFilterModel,
/// besides its create, link, price and suggestion calls.
/// </summary>
public class VendorItemsService : ISearchService<LinkedItemVendorModel, VendorItemFilterModel>
{
    private readonly VendorItemsMapper _vendorItemsMapper;
    private readonly HttpApiClient _httpClient;
    private readonly OrderNoteMapper _orderNoteMapper;

    public VendorItemsService(VendorItemsMapper vendorItemsMapper, HttpApiClient httpClient, OrderNoteMapper orderNoteMapper)
    {
        _vendorItemsMapper = vendorItemsMapper;
        _httpClient = httpClient;
        _orderNoteMapper = orderNoteMapper;
        // Done once, at construction, so that the route names passed below ("Search", "BulkCreate"
        // and the rest) are all sent relative to this root.
        _httpClient.SetRootSegments("VendorItems");
    }

    /// <summary>
    /// Posts the raw info rows with the vendor id and gets back the created items together with any
    /// inputs the server skipped.
    /// </summary>
    public async Task<CreateNewObjectResult<LinkedItemVendorModel, VendorItemInfo>> CreateByInfo(IList<VendorItemInfo> info, long vendorId)
    {
        var result = await _httpClient.Post<CreateNewVendorItemsModel, CreateNewObjectResult<Models.Shared.VendorItem.LinkedItemVendorDto, VendorItemInfo>>("CreateByInfo",
            new CreateNewVendorItemsModel { Info = info, VendorId = vendorId });

        // SkippedInputs is passed through unchanged, because it already holds the caller's own
        // VendorItemInfo type. Only the created DTO items are converted to domain models.
        return new CreateNewObjectResult<LinkedItemVendorModel, VendorItemInfo>
        {
            SkippedInputs = result.SkippedInputs,
            Items = result.Items.Select(_vendorItemsMapper.Map).ToList()
        };
    }

    /// <summary>
    /// Unlike CreateByInfo, this returns only the created items and gives the caller no list of
    /// skipped inputs.
    /// </summary>
    public async Task<IList<LinkedItemVendorModel>> BulkCreate(IList<VendorItemInfo> info, long vendorId)
    {
        var dto = new CreateNewVendorItemsModel
        {
            Info = info,
            VendorId = vendorId
        };
        var response = await _httpClient.PostList<CreateNewVendorItemsModel, Models.Shared.VendorItem.LinkedItemVendorDto>("BulkCreate", dto);
        return response.List.ToList().Select(_vendorItemsMapper.Map).ToList();
    }

    /// <summary>
    /// The filter is mapped to its transfer form as in Search. The vendor list DTOs are returned as
    /// received, without mapping.
    /// </summary>
    public async Task<IList<VendorListDto>> SearchLinkedVendorsByItemId(VendorItemFilterModel filter)
    {
        var dto = _vendorItemsMapper.Map(filter);

        var result = await _httpClient.PostList<Models.Shared.Filter.Vendor.VendorItemFilter, VendorListDto>("SearchLinkedVendorsByItemId", dto);

        return result.List;
    }


    /// <summary>
    /// The filter is converted first, because the endpoint takes the transfer filter type and not
    /// the domain model.
    /// </summary>
    public async Task<IList<LinkedItemVendorModel>> Search(VendorItemFilterModel filter)
    {
        var dto = _vendorItemsMapper.Map(filter);

        var result = await _httpClient.PostList<Models.Shared.Filter.Vendor.VendorItemFilter, Models.Shared.VendorItem.LinkedItemVendorDto>("Search", dto);

        return result.List.Select(c => _vendorItemsMapper.Map(c)).ToList();
    }

    /// <summary>
    /// Uses the same filter mapping and result mapping as Search, but posts to a different route
    /// and returns a concrete List.
    /// </summary>
    public async Task<List<LinkedItemVendorModel>> SearchLinkedVendorItemsAsync(VendorItemFilterModel filter)
    {
        var dto = _vendorItemsMapper.Map(filter);

        var result = await _httpClient.PostList<Models.Shared.Filter.Vendor.VendorItemFilter, Models.Shared.VendorItem.LinkedItemVendorDto>("SearchLinkedVendorItems", dto);

        return result.List.Select(c => _vendorItemsMapper.Map(c)).ToList();
    }

    /// <summary>
    /// With the defaults, no unit of measure filter is sent and IsPreferred is false. For example,
    /// ([5], 2, true) posts Ids=[5], UnitOfMeasureId=2, IsPreferred=true.
    /// </summary>
    public async Task<IList<LinkedItemVendorModel>> GetLinkedVendorsByItemIdAsync(long[] id, long? unitOfMeasureId = null, bool isPreferred = false)
    {
        var dto = new Models.Shared.VendorItem.GetLinkedVendorsByItemIdModel { Ids = id, UnitOfMeasureId = unitOfMeasureId, IsPreferred = isPreferred };

        var result = await _httpClient.PostList<Models.Shared.VendorItem.GetLinkedVendorsByItemIdModel, Models.Shared.Item.VendorItem.LinkedItemVendorModel>("GetLinkedVendorsByItemId", dto);

        return result.List.Select(c => _vendorItemsMapper.Map(c)).ToList();
    }

    public async Task<bool> LinkVendorsToItemsAsync(LinkVendorsToItemsModel model)
    {
        var dto = _vendorItemsMapper.Map(model);

        return await _httpClient.Post<Models.Shared.VendorItem.LinkVendorsToItemsModel, bool>("LinkVendorsToItems", dto);
    }

    public async Task<IList<long>> GetVendorUnassignedItemIdsAsync(long vendorId)
    {
        // The vendor id goes as a query-style parameter object on a GET. The long ids come back
        // unmapped.
        var result = await _httpClient.GetList<object, long>("GetVendorUnassignedItemIds", new { vendorId });
        return result.List.ToList();
    }

    /// <summary>
    /// The item ids are wrapped in an IdsModel because the endpoint takes a single body object.
    /// Note that the route name differs from this method's name.
    /// </summary>
    public async Task<IList<RequestForQuotePreferredVendorModel>> GetQuoteRequestPreferredVendorsAsync(long[] itemIds)
    {
        var idsDto = new IdsModel { Ids = itemIds };

        var result = await _httpClient.PostList<Models.Shared.Base.IdsModel, Models.Shared.VendorItem.RequestForQuotePreferredVendorDto>("GetRequestForQuotePreferredVendors", idsDto);

        return result.List.Select(_vendorItemsMapper.Map).ToList();
    }

    /// <summary>
    /// Both id arrays go in one request body, and each returned linked vendor item DTO is mapped.
    /// </summary>
    public async Task<IList<LinkedVendorItemModel>> GetLinkedVendorItemsAsync(long[] vendorIds, long[] itemIds)
    {
        var dto = new Models.Shared.VendorItem.GetLinkedVendorItemsModel
        {
            ItemIds = itemIds,
            VendorIds = vendorIds
        };

        var result = await _httpClient.PostList<Models.Shared.VendorItem.GetLinkedVendorItemsModel, Models.Shared.VendorItem.LinkedVendorItemDto>("GetLinkedVendorItemDtos", dto);

        return result.List.Select(c => _vendorItemsMapper.Map(c)).ToList();
    }

    public async Task<LinkedVendorItemModel> GetLinkedVendorItemAsync(long vendorId, long itemId)
    {
        var param = new { vendorId, itemId };
        var dto = await _httpClient.Get<object, Models.Shared.VendorItem.LinkedVendorItemDto>("GetLinkedVendorItemDto", param);

        return _vendorItemsMapper.Map(dto);
    }

    /// <summary>
    /// The model is already in transfer form, so it is posted without mapping, and the server's
    /// bool result is returned.
    /// </summary>
    public async Task<bool> UpdatePricesAsync(Models.Shared.VendorItem.UpdateVendorItemsPriceModel model)
    {
        return await _httpClient.Post<Models.Shared.VendorItem.UpdateVendorItemsPriceModel, bool>("UpdatePrices", model);
    }

    /// <summary>
    /// The vendor ids travel in an IdsModel. The result is materialized as an array, not a List.
    /// </summary>
    public async Task<IList<SuggestPurchaseOrderVendorItemModel>> LoadSuggestPurchaseOrderVendorItemsAsync(long[] vendorIds)
    {
        var result = await _httpClient.PostList<IdsModel, SuggestPurchaseOrderVendorItemDto>("LoadSuggestPurchaseOrderVendorItems", new IdsModel { Ids = vendorIds });

        return result.List.Select(_vendorItemsMapper.Map).ToArray();
    }
    /// <summary>
    /// A null vendorId is sent as is, so the request is not narrowed to one vendor.
    /// </summary>
    public async Task<IList<SuggestStockItemModel>> LoadSuggestStockWarehouseItemsAsync(long[] warehouseIds, long[] itemIds, long? vendorId)
    {
        var result = await _httpClient.PostList<LoadSuggestStockWarehouseItemsParams, SuggestStockItemDto>("LoadSuggestStockWarehouseItems", new LoadSuggestStockWarehouseItemsParams
        {
            WarehouseIds = warehouseIds,
            ItemIds = itemIds,
            VendorId = vendorId
        });

        return result.List.Select(_vendorItemsMapper.Map).ToArray();
    }

    public async Task<IList<long>> LoadItemIdsByVendor(long vendorId)
    {
        var result = await _httpClient.GetList<object, long>("LoadItemIdsByVendor", new { vendorId });
        return result.List.ToList();
    }
    /// <summary>
    /// The vendorId may be null. Both values are sent as GET parameters, and the single DTO is
    /// mapped.
    /// </summary>
    public async Task<LinkedItemVendorModel> LoadLinkedVendorItem(long itemId, long? vendorId)
    {
        var parameters = new { itemId, vendorId };
        var result = await _httpClient.Get<object, Models.Shared.VendorItem.LinkedItemVendorDto>("LoadLinkedVendorItem", parameters);
        return _vendorItemsMapper.Map(result);
    }
    /// <summary>
    /// Only the item and vendor ids go to the server. businessObjectType is used locally, and is
    /// handed to the mapper for every returned note.
    /// </summary>
    public async Task<IList<OrderNoteModel>> LoadNotes(long itemId, long vendorId, BusinessObjectType businessObjectType)
    {
        var linkedVendorItemParams = new { itemId, vendorId };
        var result = await _httpClient.GetList<object, Models.Shared.Notes.OrderNoteDto>("LoadNotes", linkedVendorItemParams);

        return result.List.Select(x => _orderNoteMapper.Map(x, businessObjectType)).ToList();
    }
}
