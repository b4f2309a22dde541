/*
 * Describes one carry-forward link to a related tag by its id, name, document type and the link's
 * direction.
 */
using OMS.Shared.Common.Enums;

namespace OMS.Models.Shared.Dictionaries.DocumentTag
{
    public class DocumentTagCarryForwardLinkDto
    {
        public long RelatedDocumentTagId { get; set; }

        public string RelatedTagName { get; set; }

        public BusinessObjectType RelatedBusinessObjectType { get; set; }

        public DocumentTagCarryForwardDirection Direction { get; set; }
    }
}
