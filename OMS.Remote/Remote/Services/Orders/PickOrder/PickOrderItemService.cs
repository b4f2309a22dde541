/*
 * Client-side wrapper for the pick order item endpoints: each public method builds a request body,
 * posts it through the injected HttpApiClient under an action name, and returns the server's
 * reply. Domain models go out through PickOrderMapper, and for ConvertToDefault and
 * LoadRelatedOrderItemsInfo the results come back through it too. The other calls pass shared
 * models, DTOs or bare ids unchanged. The class holds no state besides the client and mapper, so
 * it puts no order on its calls beyond construction.
 */
using OMS.Core.Base;
using OMS.Domain.Models.PickOrder;
using OMS.Models.Shared;
using OMS.Models.Shared.Base;
using OMS.Models.Shared.PickOrder;
using OMS.Models.Shared.PickOrder.DeleteItem;
using OMS.Models.Shared.PickOrder.Flip;
using OMS.Models.Shared.PickOrder.SubstituteItem;
using OMS.Remote.Mappers.PickOrder;
using OMS.Server.ApiResponse.Shared.Models;
using OMS.Shared.Common.Enums.PickOrder;

namespace OMS.Remote.Services.Orders.PickOrder;

public class PickOrderItemService {
    private readonly HttpApiClient    _httpClient;
    private readonly PickOrderMapper _mapper;


    public PickOrderItemService(HttpApiClient httpClient, PickOrderMapper mapper) {
        _httpClient = httpClient;
        _mapper     = mapper;
        // The root segments are set on the injected client before any method can run, and every
        // action name posted below goes through this same client, so all of them share this root.
        _httpClient.SetRootSegments([
            "PickOrderItem"
        ]);
    }

    /// <summary>
    /// The id is assigned after mapping, so it overrides whatever PickOrderId the mapper copied
    /// from the item. For example, an item whose mapped DTO carries 0 is sent with the given
    /// pickOrderId, such as 57. The long in the server's reply is returned unchanged.
    /// </summary>
    public async Task<long> Save(PickOrderItemModel item, long pickOrderId) {
        var dto = _mapper.MapItem(item);
        dto.PickOrderId = pickOrderId;
        return await _httpClient.Post<PickOrderItemDto, long>("Save", dto);
    }

    /// <summary>
    /// The three scalar arguments are packed into one parameter object because the post takes a
    /// single body. The bool is the server's reply, passed through unchanged.
    /// </summary>
    public async Task<bool> SplitInventoriesByPallet(long pickOrderItemId, long palletId, decimal qty) {
        var param = new SplitPickOrderItemInventoriesByPalletParam {
            PickOrderItemId = pickOrderItemId,
            PalletId        = palletId,
            Qty             = qty
        };

        return await _httpClient.Post<SplitPickOrderItemInventoriesByPalletParam, bool>(
            "SplitInventoriesByPallet",
            param
        );
    }

    /// <summary>
    /// Each model is mapped in input order and the whole list is posted in one request. The
    /// returned DTOs are then mapped back with PickOrderStatus.None as the status argument. An
    /// empty input posts an empty list.
    /// </summary>
    public async Task<IList<PickOrderItemModel>> ConvertToDefault(IList<PickOrderItemModel> models) {
        var dtos = new List<PickOrderItemDto>();

        foreach (var model in models) {
            var dto = _mapper.MapItem(model);
            dtos.Add(dto);
        }

        var list = await _httpClient.PostList<IList<PickOrderItemDto>, PickOrderItemDto>("ConvertToDefault", dtos);

        return _mapper.MapItems(list.List.ToList(), PickOrderStatus.None);
    }

    /// <summary>
    /// The ids are wrapped in IdsModel rather than posted as a bare list. Each returned DTO is
    /// turned into a model by the mapper's Map overload, and the results are collected into a new
    /// list.
    /// </summary>
    public async Task<IList<PickOrderItemRelationInfoModel>> LoadRelatedOrderItemsInfo(IList<long> orderItemIds) {
        var list = await _httpClient.PostList<IdsModel, PickOrderItemRelationInfoDto>(
            "LoadRelatedOrderItemsInfo",
            new IdsModel { Ids = orderItemIds }
        );

        return list.List.Select(_mapper.Map).ToList();
    }

    /// <summary>
    /// Unlike the loader above, the server's DTO list is returned directly, without any mapping.
    /// </summary>
    public async Task<IList<OrderItemInfoForReserveDto>> LoadItemsInfoForReserve(LoadOrderItemsInfoForReserveModel model) {
        var list = await _httpClient.PostList<LoadOrderItemsInfoForReserveModel, OrderItemInfoForReserveDto>(
            "LoadItemsInfoForReserve",
            model
        );

        return list.List;
    }

    public async Task<bool> IncreaseRelatedOrderItems(IList<IncreaseRelatedOrderItemByPickOrderModel> models) {
        return await _httpClient.Post<IList<IncreaseRelatedOrderItemByPickOrderModel>, bool>(
            "IncreaseRelatedOrderItems",
            models
        );
    }
    
    public async Task<bool> ChangeItemLocations(IList<ChangePickOrderItemLocationModel> models) {
        return await _httpClient.Post<IList<ChangePickOrderItemLocationModel>, bool>(
            "ChangeItemLocations",
            models
        );
    }

    /// <summary>
    /// The serial and lot strings go out exactly as passed, with no trimming or null check in this
    /// method.
    /// </summary>
    public async Task<bool> UpdateLotSerialNumber(long pickOrderItemId, string serial, string lot, decimal qty) {
        var dto = new UpdateLotSerialNumberDto {
            PickOrderItemId = pickOrderItemId,
            SerialNumber    = serial,
            LotNumber       = lot,
            Qty             = qty
        };

        return await _httpClient.Post<UpdateLotSerialNumberDto, bool>("UpdateLotSerialNumber", dto);
    }

    /// <summary>
    /// Here the id list itself is the body, not an IdsModel wrapper as in
    /// LoadRelatedOrderItemsInfo, so these endpoints take differently shaped bodies.
    /// </summary>
    public async Task<IList<QtyModel>> LoadScannedQtyAsync(IList<long> pickOrderItemIds) {
        var result = await _httpClient.PostList<IList<long>, QtyModel>("LoadScannedQty", pickOrderItemIds);
        return result.List;
    }

    public async Task<PickOrderItemFlipModel> LoadFlipSuggestedLots(long pickOrderItemId) {
        return await _httpClient.Post<IdModel, PickOrderItemFlipModel>(
            "LoadFlipSuggestedLots",
            new IdModel { Id = pickOrderItemId }
        );
    }

    public async Task<bool> FlipAllocation(PickOrderFlipAllocationModel model) {
        return await _httpClient.Post<PickOrderFlipAllocationModel, bool>(
            "FlipAllocation",
            model
        );
    }

    public async Task<CanSubstitutePickOrderItemsResult> CanSubstituteItems(IList<long> pickOrderItemIds) {
        return await _httpClient.Post<IdsModel, CanSubstitutePickOrderItemsResult>(
            "CanSubstituteItems",
            new IdsModel { Ids = pickOrderItemIds }
        );
    }

    /// <summary>
    /// The reply's list of longs is returned as the server built it, with no mapping.
    /// DeleteItemsFromSaleOrder below follows the same pattern.
    /// </summary>
    public async Task<IList<long>> SubstituteItems(IList<SubstitutePickOrderItemModel> models) {
        var result = await _httpClient.PostList<IList<SubstitutePickOrderItemModel>, long>(
            "SubstituteItems",
            models
        );

        return result.List;
    }

    public async Task<IList<PickOrderItemSubstitutionInfoDto>> GetSubstitutionInfo(IList<long> pickOrderItemIds) {
        var result = await _httpClient.PostList<IdsModel, PickOrderItemSubstitutionInfoDto>(
            "GetSubstitutionInfo",
            new IdsModel { Ids = pickOrderItemIds }
        );

        return result.List;
    }

    public async Task<bool> UnReserveLinkedOrderItems(IList<long> pickOrderItemIds) {
        return await _httpClient.Post<IdsModel, bool>(
            "UnReserveLinkedOrderItems",
            new IdsModel { Ids = pickOrderItemIds }
        );
    }

    public async Task<DeletePickOrderItemsInfoResult> GetDeleteItemsInfo(IList<long> pickOrderItemIds) {
        return await _httpClient.Post<IdsModel, DeletePickOrderItemsInfoResult>(
            "GetDeleteItemsInfo",
            new IdsModel { Ids = pickOrderItemIds }
        );
    }

    public async Task<IList<long>> DeleteItemsFromSaleOrder(IList<DeletePickOrderItemsModel> models) {
        var result = await _httpClient.PostList<IList<DeletePickOrderItemsModel>, long>("DeleteItemsFromSaleOrder", models);
        return result.List;
    }

    public async Task<bool> MarkItemAttentionNeeded(MarkPickOrderItemAttentionNeededModel model) {
        return await _httpClient.Post<MarkPickOrderItemAttentionNeededModel, bool>(
            "MarkItemAttentionNeeded",
            model
        );
    }

    /// <summary>
    /// The single id is wrapped in IdModel because the post takes an object body, matching
    /// LoadFlipSuggestedLots.
    /// </summary>
    public async Task<bool> RemoveItemAttentionNeeded(long id) {
        return await _httpClient.Post<IdModel, bool>(
            "RemoveItemAttentionNeeded",
            new IdModel { Id = id }
        );
    }
}
