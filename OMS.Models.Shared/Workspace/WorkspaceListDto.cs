/*
 * List entry for a workspace, extending NameDto with its type, owner, assigned user ids, document
 * types and a flag for viewing all reminders. DocumentTypes arrives as JSON text in
 * DocumentTypesJson, which is hidden from serialization, and Parse must run to fill the list.
 */
using OMS.Models.Shared.Base;
using OMS.Shared.Common.Enums;
using OMS.Shared.Common.Enums.Workspaces;
using System;
using System.Collections.Generic;
using Newtonsoft.Json;

namespace OMS.Models.Shared.Workspace
{
    public class WorkspaceListDto : NameDto
    {
        /// <summary>
        /// Both lists start empty, so a row whose DocumentTypesJson is empty still holds an empty
        /// list, not null, after Parse.
        /// </summary>
        public WorkspaceListDto()
        {
            DocumentTypes = new List<BusinessObjectType>();
            AssignedUserIds = new List<long>();
        }
        
        public WorkspaceType Type { get; set; }
        public long UserId { get; set; }
        public string UserName { get; set; }
        public IList<long> AssignedUserIds { get; set; }
        public IList<BusinessObjectType> DocumentTypes { get; set; }
        public bool ViewAllReminders { get; set; }
        [JsonIgnore]
        public string DocumentTypesJson { get; set; }
        [JsonIgnore]
        public string AssignedUsersJson { get; set; }

        /// <summary>
        /// Returns without change on null or empty text, keeping the current list. Malformed JSON
        /// throws from JsonConvert and leaves DocumentTypes as it was.
        /// </summary>
        public void Parse()
        {
            if (!string.IsNullOrEmpty(DocumentTypesJson))
            {
                // A JSON "null" literal falls back to an empty list, like the status DTOs.
                DocumentTypes = JsonConvert.DeserializeObject<List<BusinessObjectType>>(DocumentTypesJson)
                    ?? new List<BusinessObjectType>();
            }
        }
    }
}
