/*
 * Client for the vendor item group endpoints that converts between VendorItemGroupModel and
 * VendorItemGroupDto with VendorItemGroupMapper, so callers deal only in models. Search, Get and
 * Save map each DTO that comes back, and Save also maps the outgoing model first. NameUnique,
 * IsInUse and DeleteById pass ids straight through.
 */
using OMS.Core.Base;
using OMS.Domain.Models.Filter;
using OMS.Domain.Models.VendorItems;
using OMS.Models.Shared.Base;
using OMS.Models.Shared.Base.Filter;
using OMS.Models.Shared.VendorItem;
using OMS.Remote.Mappers.Vendor;
using OMS.Remote.Services.Interfaces;

namespace OMS.Remote.Services;
public class VendorItemGroupService : ISearchService<VendorItemGroupModel, SearchFilterModel>
{
    private readonly VendorItemGroupMapper _vendorItemGroupMapper;
    private readonly HttpApiClient _httpClient;

    public VendorItemGroupService(VendorItemGroupMapper vendorItemGroupMapper, HttpApiClient httpClient)
    {
        _vendorItemGroupMapper = vendorItemGroupMapper;
        _httpClient = httpClient;
        _httpClient.SetRootSegments("VendorItemGroup");
    }

    /// <summary>
    /// Only the NameFilter produced by GetNameFilter is sent, so other parts of the search filter
    /// count only if that method carries them over.
    /// </summary>
    public async Task<IList<VendorItemGroupModel>> Search(SearchFilterModel filter)
    {
        return (await _httpClient.PostList<NameFilter, VendorItemGroupDto>(nameof(Search), filter.GetNameFilter())).List.ToList().Select(_vendorItemGroupMapper.Map).ToList();
    }

    /// <summary>
    /// The returned model is built from the server's response rather than from the argument, so any
    /// values the server sets reach the caller.
    /// </summary>
    public async Task<VendorItemGroupModel> Save(VendorItemGroupModel model)
    {
        var dto = _vendorItemGroupMapper.Map(model);
        var result = await _httpClient.Post<VendorItemGroupDto, VendorItemGroupDto>(nameof(Save), dto);
        return _vendorItemGroupMapper.Map(result);
    }

    public async Task<bool> NameUnique(long? id, string name)
    {
        return await _httpClient.Get<object, bool>(nameof(NameUnique), new { id, name });
    }

    public async Task<VendorItemGroupModel> Get(long id)
    {
        var dto = await _httpClient.Get<object, VendorItemGroupDto>(nameof(Get), new { id });
        return _vendorItemGroupMapper.Map(dto);
    }

    public async Task<bool> IsInUse(long id)
    {
        return await _httpClient.Get<object, bool>(nameof(IsInUse), new { id });
    }

    /// <summary>
    /// The id goes in an IdModel here, while IsInUse and Get send it in an anonymous object.
    /// </summary>
    public async Task<bool> DeleteById(long id)
    {
        return await _httpClient.Post<IdModel, bool>(nameof(DeleteById), new IdModel() { Id = id });
    }
}
