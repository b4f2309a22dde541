/*
 * Names a carry-forward target by document type and by optional tag id or by tag name.
 */
using OMS.Shared.Common.Enums;

namespace OMS.Models.Shared.Dictionaries.DocumentTag
{
    public class DocumentTagCarryForwardTargetDto
    {
        /// <summary>
        /// Starts true, so a target built without setting it counts as enabled.
        /// </summary>
        public bool Enabled { get; set; } = true;

        public BusinessObjectType TargetBusinessObjectType { get; set; }

        public long? TargetDocumentTagId { get; set; }

        public string TargetTagName { get; set; }
    }
}
