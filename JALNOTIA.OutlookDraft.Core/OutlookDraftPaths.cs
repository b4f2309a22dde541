/*
 * Defines where drafts live: a fixed folder under the user's local application data. It also gives
 * that folder as a full path with a trailing separator for prefix checks, and creates it on
 * demand.
 */
namespace JALNOTIA.OutlookDraft.Core;

public static class OutlookDraftPaths
{
    public const string DraftExtension = ".eml";

    public static string GetDirectory()
    {
        string localData = Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData);
        return Path.Combine(localData, "SquidERP", "OutlookDrafts");
    }

    public static string GetAllowedRoot()
    {
        return Path.GetFullPath(GetDirectory()) + Path.DirectorySeparatorChar;
    }

    public static string EnsureDirectory()
    {
        string path = GetDirectory();
        Directory.CreateDirectory(path);
        return path;
    }
}
