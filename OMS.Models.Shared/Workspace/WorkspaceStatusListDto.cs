/*
 * Lighter status row with color, category id and name, type, index and main document types, which
 * arrive as JSON text hidden from serialization.
 */
using OMS.Models.Shared.Base;
using OMS.Shared.Common.Enums;
using OMS.Shared.Common.Enums.Workspaces;
using System.Collections.Generic;
using Newtonsoft.Json;

namespace OMS.Models.Shared.Workspace
{
    public class WorkspaceStatusListDto : NameDto
    {
        public string Color { get; set; }
        public long WorkspaceCategoryId { get; set; }
        public string WorkspaceCategoryName { get; set; }
        public WorkspaceStatusType Type { get; set; }
        public IList<BusinessObjectType> DocumentTypes { get; set; }
        [JsonIgnore]
        public string DocumentTypesJson { get; set; }
        public int Index { get; set; }

        /// <summary>
        /// Fills only DocumentTypes. With empty DocumentTypesJson the list stays null, since no
        /// constructor sets it, while a JSON null literal yields an empty list. Malformed JSON
        /// throws from JsonConvert.
        /// </summary>
        public void Parse()
        {
            if (!string.IsNullOrEmpty(DocumentTypesJson))
            {
                DocumentTypes = JsonConvert.DeserializeObject<List<BusinessObjectType>>(DocumentTypesJson) 
                                ?? new List<BusinessObjectType>();
            }
        }
    }
}
