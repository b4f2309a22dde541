/*
 * Wraps the remote item/ItemSubstitutedItem HTTP endpoints. Save maps each model to a contract
 * before posting the batch, and GetSubstitutedItemsByItemIds posts an id list and returns a copy
 * of the result list.
 */
using OMS.Core.Base;
using OMS.Domain.Models.SubstitutedItem;
using OMS.Models.Shared.Base;
using OMS.Models.Shared.Item.SubstitutedItem;
using OMS.Remote.Mappers;

namespace OMS.Remote.Services.Item;

public class ItemSubstitutedItemService
{
  private readonly HttpApiClient _httpClient;
  private readonly ItemSubstitutedItemMapper _itemSubstitutedItemMapper;

  public ItemSubstitutedItemService(HttpApiClient httpClient, ItemSubstitutedItemMapper itemSubstitutedItemMapper)
  {
    _httpClient = httpClient;
    _itemSubstitutedItemMapper = itemSubstitutedItemMapper;
    // The route is set in the constructor, before either method runs, so "Save" and the lookup
    // action resolve under it.
    _httpClient.SetRootSegments("item", "ItemSubstitutedItem");
  }

  public async Task<bool> Save(IList<SubstitutedItemModel> list)
  {
     // Models are mapped in input order; an empty list is still posted as an empty contract list.
     var contract = list.Select(_itemSubstitutedItemMapper.Map).ToList();

    return await _httpClient.Post<IList<ItemSubstitutedItemContract>, bool>("Save", contract);
  }

  public async Task<IList<ItemSubstitutedItemDto>> GetSubstitutedItemsByItemIds(IList<long> itemIds)
  {
    var resp = await _httpClient.PostList<IdsModel, ItemSubstitutedItemDto>("GetItemSubstitutedItemsByItemIds", new IdsModel { Ids = itemIds });

    // The spread copies resp.List into a new list.
    return [.. resp.List];
  }
}
