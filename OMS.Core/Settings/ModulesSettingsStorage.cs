/*
 * Reads the per-module settings from the modules service, caches the list for five minutes, and
 * answers which module types are enabled or were in use. For example, settings with A enabled and
 * B disabled but WasInUse give enabled [A] and was-in-use [B], so CanUseModuleAsync is true for A
 * only.
 */
using OMS.Models.Shared.Modules;
using OMS.Remote.Services;
using OMS.Shared.Common.Modules;
using OMS.Shared.Common.Providers.Cache;

namespace OMS.Core.Settings;

public class ModulesSettingsStorage
{
    private readonly ModulesService _modulesService;
    private readonly ICacheProvider<IList<ModuleSettingDto>> _cacheProvider;

    private const string CacheSettingsKey = "modules_settings";
    private readonly TimeSpan _defaultCacheTime = TimeSpan.FromMinutes(5);

    public ModulesSettingsStorage(
        ModulesService modulesService,
        ICacheProvider<IList<ModuleSettingDto>> cacheProvider)
    {
        _modulesService = modulesService;
        _cacheProvider = cacheProvider;
    }

    public async Task<IList<ModuleType>> GetEnabledModules()
    {
        var modulesInfo = await GetModulesInfo();
        return modulesInfo.Where(c => c.IsEnabled)
            .Select(c => c.ModuleType)
            .ToArray();
    }

    public async Task<IList<ModuleType>> GetWasInUseModules()
    {
        var modulesInfo = await GetModulesInfo();
        return modulesInfo.Where(c => c.WasInUse)
            .Select(c => c.ModuleType)
            .ToArray();
    }

    public async Task<bool> CanUseModuleAsync(ModuleType moduleType)
    {
        var modules = await GetEnabledModules();

        // Compares with Equals against the enabled list, so a module absent from the settings
        // counts as unusable.
        return modules.Any(c => c.Equals(moduleType));
    }

    /// <summary>
    /// Read-through cache with no lock: concurrent misses each load from the service and store
    /// their result.
    /// </summary>
    private async Task<IList<ModuleSettingDto>> GetModulesInfo()
    {
        var settings = _cacheProvider.Get(CacheSettingsKey);

        if (settings is not null)
            return settings;


        settings = await _modulesService.LoadModulesSettingsAsync();

        _cacheProvider.Set(CacheSettingsKey, settings, _defaultCacheTime);

        return settings;
    }
}
