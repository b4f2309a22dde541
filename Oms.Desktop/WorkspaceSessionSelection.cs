namespace Oms.Desktop;

/// <summary>
/// One seller account's label selection, kept while the operator switches accounts: the chosen
/// documents, the label filters and each page's Include tick ("DocumentId:Page" keys).
/// </summary>
internal sealed record WorkspaceSessionSelection(
    string[] DocumentIds,
    bool TodayOnly,
    bool IncludeHistory,
    Dictionary<string, bool> IncludedPages);
