namespace OMS.Models.Shared.GlobalSearch;

/// <summary>
/// Type-specific fields of a search hit or recent document. Its callers only
/// carry it (GlobalSearchResultRowDto.Metadata, RecentDocumentDto.Metadata) and read no member of it.
/// </summary>
public class GlobalSearchMetadataDto
{
}
