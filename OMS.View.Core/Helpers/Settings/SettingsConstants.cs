namespace OMS.View.Core.Helpers.Settings;

/// <summary>
/// Keys of the values the program keeps on this machine (UiSettingStorage's local data).
/// </summary>
public static class SettingsConstants
{
    /// <summary>
    /// The last QuickBooks connection time the user was told about.
    /// </summary>
    public const string QuickBooksLastOnline = nameof(QuickBooksLastOnline);
}
