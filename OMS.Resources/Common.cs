namespace OMS.Resources;

/// <summary>
/// Texts shared by the list screens (read from the key names).
/// </summary>
public static class Common
{
    public const string m_workWithArchiveItemsWithoutVisibleColumns = "Some visible columns cannot be exported; the archive items are exported without them.";
}
