/*
 * Wraps the server's price-level dictionary endpoints, one HTTP call per method, with the client's
 * root segments set in the constructor. Unlike the other dictionary services here, it implements
 * no search interface. Several reads return lighter NameDto values instead of full PriceLevelDto
 * ones. The uniqueness checks send a nullable id together with the name or code being checked.
 */
using OMS.Core.Base;
using OMS.Models.Shared.Base;
using OMS.Models.Shared.Base.Filter;
using OMS.Models.Shared.Dictionaries;
using OMS.Shared.Common.Enums;

namespace OMS.Remote.Services.Dictionaries;

public class PriceLevelService
{
    private readonly HttpApiClient _httpClient;

    public PriceLevelService(HttpApiClient httpClient)
    {
        _httpClient = httpClient;
        _httpClient.SetRootSegments("Dictionaries", "PriceLevel");
    }

    public async Task<IList<PriceLevelDto>> GetAllAsync()
    {
        var priceLevels = await _httpClient.GetList<PriceLevelDto>("GetAll");
        return priceLevels.List;
    }

    public async Task<IList<NameDto>> Search(NameFilter filter)
    {
        var priceLevels = await _httpClient.PostList<NameFilter, NameDto>("Search", filter);
        return priceLevels.List;
    }

    public async Task<SavePriceLevelResultModel> Save(PriceLevelDto model)
    {
        // Save returns a SavePriceLevelResultModel rather than the saved DTO, so callers read the
        // outcome from that model.
        var result = await _httpClient.Post<PriceLevelDto, SavePriceLevelResultModel>("Save", model);
        return result;
    }

    public async Task<NameDto> Get(long id)
    {
        return await _httpClient.Get<object, NameDto>("Get", new { id });
    }

    public async Task<bool> NameUnique(long? id, string name)
    {
        return await _httpClient.Get<object, bool>("NameUnique", new { id, name });
    }

    public async Task<bool> CodeUnique(long? id, string code)
    {
        return await _httpClient.Get<object, bool>("CodeUnique", new { id, code });
    }

    public async Task<PriceLevelType> GetPriceLevelType(long id)
    {
        return await _httpClient.Get<object, PriceLevelType>("GetPriceLevelType", new { id });
    }

    public async Task<PriceLevelDto> BulkAdd(CancellationToken cancellationToken = default)
    {
        // No request body is built. Only the action name and the caller's cancellation token are
        // passed, and the server returns one PriceLevelDto.
        return await _httpClient.Post<PriceLevelDto>("BulkAdd", cancellationToken: cancellationToken);
    }

    public async Task<IList<PriceLevelDto>> GetEnabledPriceLevelsAsync()
    {
        // Enabled and used levels come from separate actions, and neither takes a filter.
        var result = await _httpClient.GetList<PriceLevelDto>("GetEnabledPriceLevels");
        return result.List;
    }

    public async Task<IList<PriceLevelDto>> GetUsedPriceLevelsAsync()
    {
        var result = await _httpClient.GetList<PriceLevelDto>("GetUsedPriceLevels");
        return result.List;
    }
}
