/*
 * Turns carry-forward links, given as DTOs or as models, into one comma-separated display string;
 * both public overloads reduce each link to its related object type and tag name and share one
 * formatter.
 */
using OMS.Models.Shared.Dictionaries.DocumentTag;
using OMS.Resources;
using OMS.Shared.Common.Enums;
using OMS.Shared.Common.Helpers;
using OMS.ViewModels.Dictionary.DocumentTag;

namespace OMS.Helpers;

public class CarryForwardLinkDescriber
{
    public string Describe(IEnumerable<DocumentTagCarryForwardLinkDto> links)
    {
        return Describe(links?.Select(link => (link.RelatedBusinessObjectType, link.RelatedTagName)));
    }

    public string Describe(IEnumerable<CarryForwardLinkModel> links)
    {
        return Describe(links?.Select(link => (link.RelatedBusinessObjectType, link.RelatedTagName)));
    }

    private string Describe(IEnumerable<(BusinessObjectType RelatedBusinessObjectType, string? RelatedTagName)>? links)
    {
        // Null input gives an empty string, and links that format to the same text are listed
        // once.
        return links == null
            ? string.Empty
            : string.Join(", ", links
                .Select(link => string.Format(Dictionary.l_CarryForwardLinkedTagName,
                    link.RelatedBusinessObjectType.GetName(), link.RelatedTagName))
                .Distinct());
    }
}
