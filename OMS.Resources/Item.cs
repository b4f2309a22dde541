namespace OMS.Resources;

/// <summary>
/// Texts of the item and archive item screens (read from the key names).
/// </summary>
public static class Item
{
    public const string m_xSuccessArchiveItemsUploaded = "{0} archive items were uploaded, {1} were not.";

    public const string m_xErroredArchiveItemsUploaded = "{0} archive items were not uploaded, {1} were.";

    public const string i_DownloadNotProcessed = "Download not processed";
}
