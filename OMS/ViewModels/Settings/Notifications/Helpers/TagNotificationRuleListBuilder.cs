/*
 * Turns rule DTOs into display rows carrying resolved tag names, supplies the document-type filter
 * choices, and filters rows by type and by a tag-name search. A negative sentinel type stands for
 * "all types". It heads the filter options and makes the type check match every row.
 */
using OMS.Models.Shared.Notification;
using OMS.Shared.Common.Enums;
using OMS.Shared.Common.Enums.Notifications;

namespace OMS.ViewModels.Settings.Notifications.Helpers;

public class TagNotificationRuleListBuilder
{
    /// <summary>
    /// The -1 cast sits outside the listed supported types and is used only as the no-filter
    /// marker.
    /// </summary>
    public const BusinessObjectType AllDocumentTypes = (BusinessObjectType)(-1);

    public IList<TagNotificationRuleRowModel> BuildRows(
        IList<TagNotificationRuleDto> rules,
        IDictionary<(BusinessObjectType documentType, long tagId), string> tagNamesByTypeAndId)
    {
        var rows = new List<TagNotificationRuleRowModel>();
        if (rules == null)
            return rows;

        // Null rules are skipped. When the dictionary is null or has no entry for the type and tag
        // pair, tagName stays null and the row is still added.
        foreach (var rule in rules.Where(x => x != null))
        {
            string tagName = null;
            tagNamesByTypeAndId?.TryGetValue((rule.DocumentType, rule.DocumentTagId), out tagName);

            rows.Add(new TagNotificationRuleRowModel(rule, tagName));
        }

        return rows;
    }

    public IList<BusinessObjectType> BuildDocumentTypeFilterOptions()
    {
        var options = new List<BusinessObjectType> { AllDocumentTypes };
        options.AddRange(TagNotificationSupportedDocumentTypes.All);
        return options;
    }

    public IList<TagNotificationRuleRowModel> Filter(
        IList<TagNotificationRuleRowModel> rows,
        BusinessObjectType documentTypeFilter,
        string searchText)
    {
        if (rows == null)
            return new List<TagNotificationRuleRowModel>();

        // A whitespace-only search trims to empty, which matches every row.
        var search = searchText?.Trim();
        return rows
            .Where(row => MatchesDocumentType(row, documentTypeFilter) && MatchesSearch(row, search))
            .ToList();
    }

    public bool HasNoConfiguredRules(IList<TagNotificationRuleRowModel> allRows)
    {
        return allRows == null || allRows.Count == 0;
    }

    private bool MatchesDocumentType(TagNotificationRuleRowModel row, BusinessObjectType filter)
    {
        return filter == AllDocumentTypes || row.DocumentType == filter;
    }

    private bool MatchesSearch(TagNotificationRuleRowModel row, string search)
    {
        // Case-insensitive substring match, so "urg" matches "Urgent". A row with a null TagName
        // yields null >= 0, which is false, so it never matches a non-empty search.
        return string.IsNullOrEmpty(search) || row.TagName?.IndexOf(search, StringComparison.OrdinalIgnoreCase) >= 0;
    }
}
