using System.Globalization;
using OMS.Models.Shared.Settings;

namespace OMS.View.Core.Helpers.Settings;

/// <summary>
/// The regional settings the program runs with: the language of its texts follows the settings'
/// language code.
/// </summary>
public class RegionalSettingsManager
{
    public static RegionalSettingsManager Instance { get; } = new();

    /// <summary>
    /// The settings last applied, null before any.
    /// </summary>
    public RegionalSettingsDto Current { get; private set; }

    /// <summary>
    /// Applies the settings; a missing or unknown language code keeps the current language.
    /// </summary>
    public void SetRegionalSettings(RegionalSettingsDto settings)
    {
        Current = settings;

        if (string.IsNullOrWhiteSpace(settings?.LanguageCodeResource))
        {
            return;
        }

        CultureInfo culture;
        try
        {
            culture = CultureInfo.GetCultureInfo(settings.LanguageCodeResource);
        }
        catch (CultureNotFoundException)
        {
            return;
        }

        CultureInfo.DefaultThreadCurrentUICulture = culture;
        CultureInfo.CurrentUICulture = culture;
    }
}
