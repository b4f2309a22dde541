/*
 * Workspace with template, type, owner user, completed status, assigned users and document types.
 * The template, user and completed status ids stay out of JSON, while the related objects are
 * serialized.
 */
using System.Collections.Generic;
using Newtonsoft.Json;
using OMS.Models.Shared.Base;
using OMS.Models.Shared.User;
using OMS.Shared.Common.Enums;
using OMS.Shared.Common.Enums.Workspaces;

namespace OMS.Models.Shared.Workspace
{
    public class WorkspaceDto : NameDto
    {
        public WorkspaceDto()
        {
            // Only DocumentTypes starts as an empty list; AssignedUserIds starts null.
            DocumentTypes = new List<BusinessObjectType>();
        }

        /// <summary>
        /// Hidden from JSON; the Template object below is what clients see.
        /// </summary>
        [JsonIgnore]
        public long? TemplateId { get; set; }

        public WorkspaceListDto Template { get; set; }

        public WorkspaceType Type { get; set; }

        /// <summary>
        /// Hidden from JSON; clients get the User object instead.
        /// </summary>
        [JsonIgnore]
        public long? UserId { get; set; }

        /// <summary>
        /// Hidden from JSON; CompletedStatus carries the status to clients.
        /// </summary>
        [JsonIgnore]
        public long? CompletedStatusId { get; set; }

        public WorkspaceStatusListDto CompletedStatus { get; set; }

        public UserDto User { get; set; }

        public bool ViewAllReminders { get; set; }

        public IList<long> AssignedUserIds { get; set; }

        public IList<BusinessObjectType> DocumentTypes { get; set; }

        /// <summary>
        /// Not serialized; Parse reads it into DocumentTypes.
        /// </summary>
        [JsonIgnore]
        public string DocumentTypesJson { get; set; }

        /// <summary>
        /// A non-empty string replaces DocumentTypes, JSON null gives an empty list, and a null or
        /// empty string keeps the current list.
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
