/*
 * Workspace category with color, index, UI visibility flag, statuses and document types. The
 * document types can arrive as a JSON string and be parsed into the list.
 */
using System.Collections.Generic;
using Newtonsoft.Json;
using OMS.Models.Shared.Base;
using OMS.Shared.Common.Enums;

namespace OMS.Models.Shared.Workspace
{
    public class WorkspaceCategoryDto : NameDto
    {
        public WorkspaceCategoryDto()
        {
            Statuses = new List<WorkspaceStatusListDto>();
            DocumentTypes = new List<BusinessObjectType>();
        }

        public string Color { get; set; }

        public IList<BusinessObjectType> DocumentTypes { get; set; }

        public IList<WorkspaceStatusListDto> Statuses { get; set; }

        /// <summary>
        /// Excluded from JSON; it holds the serialized document types that Parse reads, so code
        /// fills it rather than a payload.
        /// </summary>
        [JsonIgnore]
        public string DocumentTypesJson { get; set; }

        public int Index { get; set; }

        public virtual bool DoNotShowOnUi { get; set; }

        /// <summary>
        /// Call after DocumentTypesJson is set. "[1,3]" becomes a two-item list and JSON null
        /// yields an empty list. A null or empty string leaves the current list, empty from the
        /// constructor, unchanged. Malformed JSON throws from Newtonsoft.
        /// </summary>
        public void Parse()
        {
            if (!string.IsNullOrEmpty(DocumentTypesJson))
            {
                DocumentTypes = JsonConvert.DeserializeObject<List<BusinessObjectType>>(DocumentTypesJson) ??
                                new List<BusinessObjectType>();
            }
        }
    }
}
