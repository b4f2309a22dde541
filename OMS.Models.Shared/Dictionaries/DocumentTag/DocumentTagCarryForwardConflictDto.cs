/*
 * Reports a carry-forward clash: for a target document type, the conflicting name and the existing
 * tag's id.
 */
using OMS.Shared.Common.Enums;

namespace OMS.Models.Shared.Dictionaries.DocumentTag
{
    public class DocumentTagCarryForwardConflictDto
    {
        public BusinessObjectType TargetBusinessObjectType { get; set; }

        public string ConflictingName { get; set; }

        public long ExistingDocumentTagId { get; set; }
    }
}
