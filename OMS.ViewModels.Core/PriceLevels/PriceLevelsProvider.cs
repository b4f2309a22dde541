/*
 * Caches the full price-level list from PriceLevelService under a single key for five minutes and
 * calls the service only when the cache returns null. Clean empties the cache so the next Get goes
 * back to the service.
 */
using OMS.Models.Shared.Dictionaries;
using OMS.Remote.Services.Dictionaries;
using OMS.Shared.Common.Providers.Cache;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace OMS.ViewModels.Core.PriceLevels;

public class PriceLevelsProvider
{
    private const string CacheKey = "price_levels";
    
    private readonly PriceLevelService _priceLevelService;
    private readonly ICacheProvider<IList<PriceLevelDto>> _cache;

    private readonly TimeSpan _defaultCacheTime = TimeSpan.FromMinutes(5);

    public PriceLevelsProvider(PriceLevelService priceLevelService, ICacheProvider<IList<PriceLevelDto>> cache)
    {
        _priceLevelService = priceLevelService;
        _cache = cache;
    }

    public async Task<IList<PriceLevelDto>> Get()
    {
        var result = _cache.Get(CacheKey);
        if (result != null)
            return result;

        result = await _priceLevelService.GetAllAsync();

        _cache.Set(CacheKey, result, _defaultCacheTime);

        return result;
    }

    public void Clean()
    {
        // Clean takes no key, so it is called on the cache as a whole rather than on CacheKey.
        _cache.Clean();
    }
}
