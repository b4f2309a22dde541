using System.Configuration;

namespace OMS.Utils.Helpers;

/// <summary>
/// Folders the program's settings name.
/// </summary>
public static class ConfigurationHelper
{
    /// <summary>
    /// The folder exports are offered in: the "ExportPath" setting, or the user's documents when
    /// the setting names none.
    /// </summary>
    public static string ExportPath
    {
        get
        {
            var path = ConfigurationManager.AppSettings["ExportPath"];
            return string.IsNullOrWhiteSpace(path) ? Environment.GetFolderPath(Environment.SpecialFolder.MyDocuments) : path;
        }
    }
}
