/*
 * Keeps a lookup of price-level display names and codes loaded through PriceLevelsProvider, and
 * exposes them for binding with fallbacks when a level is missing or blank. Levels are loaded
 * during initialization and again when a company-settings reload message arrives. On that reload
 * the provider's cache is cleaned first. Each load then clears and refills the dictionary and
 * raises change notifications for the four name properties.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using MireDex.Client.Utils;
using OMS.Models.Shared.Settings;
using OMS.ViewModels.Core.Navigation;
using OMS.Utils.Helpers.Messenger;
using OMS.Shared.Common.Extensions;
using OMS.Shared.Common.Enums;
using OMS.Remote.Services.Dictionaries;
using OMS.ViewModels.Core.Managers;
using OMS.Models.Shared.Base;
using OMS.ViewModels.Core.Base;

namespace OMS.ViewModels.Core.PriceLevels;

public class PriceLevelsBindableViewModel : BaseViewModel, IPriceLevelsProvider
{
    #region Constants

    private const string CustomFallbackBadge = "CP";

    #endregion

    #region Fields

    private readonly PriceLevelsProvider _priceLevelsProvider;

    /// <summary>
    /// Keyed by level type; if the loaded list holds the same type twice, the later entry
    /// overwrites the earlier one.
    /// </summary>
    private readonly Dictionary<PriceLevelType, (string Name, string Code)> _levels = new();

    #endregion

    #region Ctor

    public PriceLevelsBindableViewModel(NavigationManager navigationManager, Messenger messenger, ViewParams viewParams, PriceLevelsProvider priceLevelsProvider) : base(navigationManager, messenger, viewParams)
    {
        _priceLevelsProvider = priceLevelsProvider;
    }

    #endregion

    #region Properties
    public string NameA => GetName(PriceLevelType.PriceLevelA);
    public string NameB => GetName(PriceLevelType.PriceLevelB);
    public string NameC => GetName(PriceLevelType.PriceLevelC);
    public string NameCustom => GetName(PriceLevelType.PriceLevelCustom);
    #endregion

    #region Public

    public string GetName(PriceLevelType priceLevelType)
    {
        // A missing entry and a null, empty or whitespace name both fall back to the enum's
        // description, so a blank server value is not shown as the label.
        return _levels.TryGetValue(priceLevelType, out var level) && !string.IsNullOrWhiteSpace(level.Name)
            ? level.Name
            : priceLevelType.GetEnumDescription();
    }

    public string GetCode(PriceLevelType priceLevelType)
    {
        // Fallback order is a non-blank loaded code, then "CP" for the custom level, then the enum
        // member's name; e.g. PriceLevelB loaded with code " " returns the GetEnumName result for
        // PriceLevelB.
        return _levels.TryGetValue(priceLevelType, out var level) && !string.IsNullOrWhiteSpace(level.Code)
            ? level.Code
            : priceLevelType == PriceLevelType.PriceLevelCustom ? CustomFallbackBadge : priceLevelType.GetEnumName();
    }

    #endregion
    #region Methods

    protected override async Task<bool> InitializeInternal()
    {
        var result = await base.InitializeInternal();

        await LoadLevels();

        return result;
    }

    protected override void AttachEvents()
    {
        base.AttachEvents();

        Messenger.Register<CompanySettingsDto>(EventMessageTypes.ReloadResourcesCompanySettings, CompanySettingsUpdated, this);
    }

    private async Task CompanySettingsUpdated(CompanySettingsDto model)
    {
        // Cleaning first makes the following Get fetch from the service instead of returning a
        // list cached up to five minutes earlier.
        _priceLevelsProvider.Clean();
        await LoadLevels();
    }

    private async Task LoadLevels()
    {
        var levels = await _priceLevelsProvider.Get();

        _levels.Clear();
        foreach (var priceLevelDto in levels)
        {
            _levels[priceLevelDto.Type] = (priceLevelDto.Name, priceLevelDto.Code);
        }

        // Only the four name properties are notified; callers of GetName or GetCode must call
        // again to see the new values.
        RaisePropertyChanged(() => NameA, false, true);
        RaisePropertyChanged(() => NameB, false, true);
        RaisePropertyChanged(() => NameC, false, true);
        RaisePropertyChanged(() => NameCustom, false, true);
    }

    #endregion
}
