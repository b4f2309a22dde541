/*
 * Caches the form builder settings from the settings service for five minutes, loading them under
 * an exclusive async lock with a second cache check inside it so concurrent misses share one
 * request.
 */
using Nito.AsyncEx;
using OMS.Models.Shared.Settings.FormBuilder;
using OMS.Shared.Common.Providers.Cache;
using OMS.Utils;

namespace OMS.Core.Providers;

public class FormBuilderSettingsProvider
{
    private const string CacheKey = "form_builder_settings";
    private readonly ISettingsService _service;
    private readonly ICacheProvider<FormBuilderSettingsModel> _cacheProvider;
    private readonly TimeSpan _defaultCacheTime = TimeSpan.FromMinutes(5);
    private readonly AsyncReaderWriterLock _locker = new();

    public FormBuilderSettingsProvider(ISettingsService service, ICacheProvider<FormBuilderSettingsModel> cacheProvider)
    {
        _service = service;
        _cacheProvider = cacheProvider;
    }

    public async Task<FormBuilderSettingsModel> Get(bool forceLoadFromServer = false)
    {
        if (!forceLoadFromServer)
        {
            var settings = _cacheProvider.Get(CacheKey);

            if (settings is not null)
                return settings;
        }

        // A forced load skips both cache checks but still takes the lock, so it waits behind any
        // load in progress and then overwrites the cached value with a fresh server copy.
        using (await _locker.WriterLockAsync())
        {
            if (!forceLoadFromServer)
            {
                var settings = _cacheProvider.Get(CacheKey);

                if (settings is not null)
                    return settings;
            }

            var serverSettings = await _service.GetFormBuilderSettings();

            _cacheProvider.Set(CacheKey, serverSettings, _defaultCacheTime);

            return serverSettings;
        }
    }

    /// <summary>
    /// Always returns true after calling Clean on the cache.
    /// </summary>
    public bool Clean()
    {
        _cacheProvider.Clean();

        return true;
    }
}
