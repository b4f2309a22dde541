using OMS.Resources;

namespace OMS.ViewModels.Reports;

/// <summary>
/// The report screens' texts by resource key.
/// </summary>
public static class Resource
{
    public const string RES_SaveFile = nameof(RES_SaveFile);

    /// <summary>
    /// The text of the key in the program's dictionary; the key itself when it has no such text.
    /// </summary>
    public static string GetString(string key) => OMS.Resources.Dictionary.ResourceManager.GetString(key) ?? key;
}
