/*
 * Holds the allowed domain suffixes, which are empty by default.
 */
namespace JALNOTIA.OutlookDraft.Core;

public class OutlookDraftSettings
{
    public List<string> AllowedDomainSuffixes { get; set; } = new();
}
