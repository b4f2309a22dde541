/*
 * Serves company settings and the preset day and time settings, keeping each in its own cache for
 * five minutes under the same key string and loading from the settings service on a miss. Get
 * guards the company-settings load with an exclusive async lock and checks the cache again inside
 * it, so concurrent first calls share one server request; the preset readers take no lock. Clean
 * resets all three caches, and RefreshAsync and UpdateTimeZoneOffset use it so the next read goes
 * back to the server.
 */
using Nito.AsyncEx;
using OMS.Models.Shared;
using OMS.Models.Shared.Base;
using OMS.Models.Shared.Filter;
using OMS.Models.Shared.PresetSettings;
using OMS.Models.Shared.Settings;
using OMS.Core.Base.Helpers;
using OMS.Shared.Common.Enums;
using OMS.Shared.Common.Providers.Cache;
using OMS.Utils;

namespace OMS.Core.Providers;

public class CompanySettingsProvider
{
    private readonly ISettingsService _service;
    private readonly ICacheProvider<CompanySettingsDto> _settingsCache;
    private readonly ICacheProvider<IList<PresetDaySettingDto>> _presetDaySettingsCache;
    private readonly ICacheProvider<IList<PresetTimeSettingDto>> _presetTimeSettingsCache;
    private readonly ILostServerConnectionHelper _lostServerConnectionHelper;

    private const string CacheSettingsKey = "company_settings";
    private readonly TimeSpan _defaultCacheTime = TimeSpan.FromMinutes(5);
    /// <summary>
    /// Only its writer side is taken, so it acts as a plain async mutex around the load in Get.
    /// </summary>
    private readonly AsyncReaderWriterLock _locker = new AsyncReaderWriterLock();

    public CompanySettingsProvider(ISettingsService service,
        ICacheProvider<CompanySettingsDto> settingsCache,
        ICacheProvider<IList<PresetDaySettingDto>> presetDaySettingsCache,
        ICacheProvider<IList<PresetTimeSettingDto>> presetTimeSettingsCache,
        ILostServerConnectionHelper lostServerConnectionHelper)
    {
        _service = service;
        _settingsCache = settingsCache;
        _presetDaySettingsCache = presetDaySettingsCache;
        _presetTimeSettingsCache = presetTimeSettingsCache;
        _lostServerConnectionHelper = lostServerConnectionHelper;
    }


    public async Task<CompanySettingsDto> Get()
    {
        var settings = _settingsCache.Get(CacheSettingsKey);

        if (settings is not null)
            return settings;

        // A cache hit returns without locking; on a miss callers queue here, and the re-check
        // below lets all but the first reuse the value it stored.
        using (await _locker.WriterLockAsync())
        {
            settings = _settingsCache.Get(CacheSettingsKey);

            if (settings is not null)
                return settings;

            settings = await _service.Get();

            // The retry-on-socket-error flag is pushed into the connection helper on every server
            // load, so it follows the settings only as often as they are refetched.
            _lostServerConnectionHelper.RetryHttpCallOnSocketException = settings.RetryHttpCallOnSocketException;

            _settingsCache.Set(CacheSettingsKey, settings, _defaultCacheTime);

            return settings;
        }
    }

    /// <summary>
    /// The company settings when they are in the cache; null when they are not loaded yet.
    /// </summary>
    public CompanySettingsDto GetCached() => _settingsCache.Get(CacheSettingsKey);

    /// <summary>
    /// The same cached company settings as Get, under the name several callers use.
    /// </summary>
    public Task<CompanySettingsDto> GetCompanySettings() => Get();

    /// <summary>
    /// The company settings, awaited as a property.
    /// </summary>
    public Task<CompanySettingsDto> CompanySettings => Get();

    /// <summary>
    /// The company settings that govern customers (its default customer and whether orders may use
    /// it); they stand among the company settings.
    /// </summary>
    public Task<CompanySettingsDto> GetCustomerCompanySettings() => Get();

    /// <summary>
    /// The same cached company settings as Get, under the async name some callers use.
    /// </summary>
    public Task<CompanySettingsDto> GetCompanySettingsAsync() => Get();

    /// <summary>
    /// Drops the caches and reads the company settings from the server again.
    /// </summary>
    public async Task<CompanySettingsDto> RefreshAsync()
    {
        // Clean must come first; otherwise Get would return the still-cached settings.
        Clean();
        return await Get();
    }

    public async Task<CompanyInfoSettingDto> LoadCompanyDataByVendor(long? vendorId, BusinessObjectType entityType)
    {
        return await _service.LoadCompanyDataByVendor(vendorId, entityType);
    }

    public async Task<CompanyInfoSettingDto> LoadCompanyDataByCustomer(long? customerId, long? salesRepresentativeId, BusinessObjectType entityType)
    {
        return await _service.LoadCompanyDataByCustomer(customerId, salesRepresentativeId, entityType);
    }

    public async Task<IList<PresetDaySettingDto>> GetFilteredPresetDaysSettings()
    {
        // No lock here, so simultaneous misses each call the service and each store their result.
        var settings = _presetDaySettingsCache.Get(CacheSettingsKey);

        if (settings is not null)
            return settings;

        settings = await _service.GetFilteredPresetDaysSettings();

        _presetDaySettingsCache.Set(CacheSettingsKey, settings, _defaultCacheTime);

        return settings;
    }

    public async Task<IList<PresetTimeSettingDto>> GetPresetTimesSettings()
    {
        // Same unlocked read-through pattern as the preset days.
        var settings = _presetTimeSettingsCache.Get(CacheSettingsKey);

        if (settings is not null)
            return settings;

        settings = await _service.GetPresetTimesSettings();

        _presetTimeSettingsCache.Set(CacheSettingsKey, settings, _defaultCacheTime);

        return settings;
    }

    public async Task<IList<CompanyInfoSettingDto>> LoadCompanyDocumentInfo(BusinessObjectType? businessObjectType = null)
    {
        return await _service.LoadCompanyDocumentInfo(businessObjectType);
    }

    public async Task<IEnumerable<NameDto>> SearchCompanyInfos(CompanyInfoFilter filter)
    {
        return await _service.SearchCompanyInfos(filter);
    }

    /// <summary>
    /// Resets all three caches together; the connection helper flag stays as the last load set it.
    /// </summary>
    public void Clean()
    {
        _settingsCache.Clean();
        _presetDaySettingsCache.Clean();
        _presetTimeSettingsCache.Clean();
    }

    public async Task UpdateTimeZoneOffset(int offset, string timeZoneId)
    {
        var settings = await Get();

        // The offset and zone id are written onto the settings object Get returned, before the
        // server update.
        settings.CurrentTimeZoneOffset = offset;
        settings.CurrentTimeZoneId = timeZoneId;

        await _service.UpdateTimeZoneOffset(offset, timeZoneId);

        // Clean runs only after the server call succeeds; if that call throws, the caches are not
        // reset and the next Get may return the earlier entry.
        Clean();
    }
}
