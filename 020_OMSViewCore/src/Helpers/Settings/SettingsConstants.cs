namespace OMS.View.Core.Helpers.Settings;

/// <summary>
/// Keys of the values the program keeps on this machine (UiSettingStorage's local data). Read by
/// the code, not declared in the first commit.
/// </summary>
public static class SettingsConstants
{
    /// <summary>
    /// The last QuickBooks connection time the user was told about.
    /// </summary>
    public const string QuickBooksLastOnline = nameof(QuickBooksLastOnline);
}
